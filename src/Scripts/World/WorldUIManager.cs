/*
 * Shows floating text taken from the object pool under the "RaisingText" key. The text is parented
 * here, set up and played, then handed back to the pool by the Play callback. It also forwards
 * aim-marker placement to AimMarker.
 */
using DG.Tweening;
using UnityEngine;

public class WorldUIManager : Singleton<WorldUIManager>
{
    public AimMarker aimMarker;

    public Vector3 TargetingArrowOffset = new Vector3(0, 0.6f, 0);

    protected override void Start()
    {
        base.Start();
    }

    public void ShowRaisingText(string content, Vector3 startPos, Vector3 normal, Color _color, float speed = 1, float time = 1, bool useFade = true, int fontsize = 20)
    {
        RaisingText rt = ObjectPool.current.GetObject("RaisingText").GetComponent<RaisingText>();
        rt.transform.SetParent(transform);
        // The local position is reset because the pooled object may hold an old position; Setup
        // then places it from startPos.
        rt.transform.localPosition = Vector3.zero;

        rt.gameObject.SetActive(true);

        rt.Setup(content, startPos, normal, _color, speed, time, useFade, fontsize);
        rt.Play((obj) =>
        {
            ObjectPool.current.PoolObject(obj);
        });
    }

    public void ShowDamageText(int damageAmount, Vector3 startPos, Vector3 normal, Color _color, float speed = 1, float time = 1, bool useFade = true, int fontsize = 20)
    {
        RaisingText rt = ObjectPool.current.GetObject("RaisingText").GetComponent<RaisingText>();
        rt.transform.SetParent(transform);
        // A zero-duration scale sets the text to 2 at once; the tween below shrinks it back to 1
        // over 0.5 seconds, which makes damage numbers pop.
        rt.transform.DOScale(2, 0f);
        rt.transform.localPosition = Vector3.zero;

        rt.gameObject.SetActive(true);

        rt.Setup(damageAmount.ToString(), startPos, normal, _color, speed, time, useFade, fontsize);
        rt.Play((obj) =>
        {
            ObjectPool.current.PoolObject(obj);
        });

        rt.transform.DOScale(1, .5f);
    }

    public void SetAimMarkerPosition(Transform targetTransform, bool ByTouch)
    {
        this.aimMarker.SetPosition(targetTransform, ByTouch);
    }
}
