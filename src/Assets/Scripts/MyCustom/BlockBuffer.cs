using UnityEngine;
using UnityEngine.UI;
// 몬스터 블럭에게 해당 버프를 추가할 떄 인스턴스화 되어 각 몬스터에 설정되는 버프 컴포넌트
public class BlockBuffer : MonoBehaviour
{
    public Image blockImage;
    public bool IsBreakable;
    /// <summary>
    /// 몬스터 블럭이 황금으로 변할 때 일어날 파괴효과
    /// </summary>
    public EffectType BreakEffect;

    protected HexagonBlock block;

    protected virtual void OnSetBuffer()
    { }

    /// <summary>
    /// Reparents the buffer under the target's monster block and stretches its rect to fill it.
    /// SetAsLastSibling draws it above that block's other children. Subclasses hook in through
    /// OnSetBuffer after activation.
    /// </summary>
    public void SetBuffer(HexagonBlock target)
    {
        block = target;

        print("set buffer target = " + target.name);

        // 자식으로 붙인다.
        transform.SetParent(target.monsterBlock.transform, false);
        transform.position = target.transform.position;
        transform.localScale = Vector3.one;
        transform.SetAsLastSibling();

        var rect = GetComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = rect.offsetMax = Vector2.zero;

        gameObject.SetActive(true);

        OnSetBuffer();
    }

    /// <summary>
    /// The effect is placed at the buffer's position before this object goes back to the pool.
    /// </summary>
    public void BreakBlockBuffer()
    {
        var effect = Singleton<Effects>.Instance.GetEffect(BreakEffect);
        effect.transform.position = transform.position;
        effect.gameObject.SetActive(true);
        effect.Play();

        block = null;
        ObjectPool.current.PoolObject(this.gameObject);
    }
}
