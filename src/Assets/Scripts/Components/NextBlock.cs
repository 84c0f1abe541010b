/*
 * Drives one preview slot: it shows a level, drops that level in, or flies its monster onto a
 * current block and hands the level over through a callback.
 */
using DG.Tweening;
using UnityEngine;

public class NextBlock : MonoBehaviour
{
  public HexagonBlock hexagonBlock;
  public int Level;
  Vector3 initLocalPosition;

  void Start()
  {
      initLocalPosition = transform.localPosition;
  }

  // 레벨을 세팅하는 메소드
  public void SetLevel(int level)
  {
    // Stored before the 0 to 7 check, so an out-of-range level is kept while the visuals stay
    // unchanged.
    Level = level;
    if (level < 0 || level > 7)
    {
      Debug.LogWarning("NextBlock :: 잘못된 레벨 입력값 = " + level);
      return;
    }
    // memo 이미 모두 각각 등급별 스크립트로 만들어놨으니 여기서는 등급을 세팅해준 뒤 상위 컴포넌트인 monsterBlock의 함수를 실행해주기만 하면 됨.
    hexagonBlock.SetBlockLevel(level);
    hexagonBlock.monsterBlock.SetLevel(level, false, null);
  }

  public void MoveToCurrentBlockPositionAnimation(HexagonBlock target, int ToLevel, System.Action<HexagonBlock, int> OnComplete)
  {
    hexagonBlock.monsterBlock.transform.DOMove(target.transform.position, 0.25f).SetEase(Ease.Linear)
    .OnComplete(delegate {
      // Snapping back leaves this slot ready for its next level; the callback then shows the level
      // on the target.
      hexagonBlock.monsterBlock.transform.localPosition = Vector3.zero;

      if(OnComplete != null)
        OnComplete(target, ToLevel);
    });
  }

  public void ShowNextNumberAnimation(int level, System.Action OnComplete)
  {
    SetLevel(level);
    // Finishing pending tweens keeps the relative From below from stacking; the monster starts 50
    // units up and falls to local zero in 0.5 s.
    hexagonBlock.monsterBlock.transform.DOComplete();
    hexagonBlock.monsterBlock.transform.localPosition = Vector3.zero;
    hexagonBlock.monsterBlock.transform.DOLocalMoveY(50f, 0.5f).From(true).SetEase(Ease.Linear)
    .OnComplete(delegate {
      transform.localPosition = initLocalPosition;

      if(OnComplete != null)
        OnComplete();
    });
  }
}
