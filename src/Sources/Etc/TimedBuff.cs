using UnityEngine;

/// <summary>
/// 시간제한이 있는 버프를 구현하는 클래스
/// NTurnAttackBuff, N턴동안 증뎀 등등
/// </summary>
public class TimedBuff : MonoBehaviour {
    public float duration;
    public float repeatCount;

    [HideInInspector] public HXCommandActor target;

    private bool IsStarted = false;

    /// <summary>
    /// The buff ends once duration reaches 0 or below.
    /// </summary>
    protected bool CheckBuffDuration() {
        return duration > 0;
    }

    protected virtual void ApplyEffect() {
        if (!IsStarted) {
            IsStarted = true;
        }
    }

    // Turn이 끝날 때 호출되어 지속시간을 줄이고, 다 되면 버프를 끝낸다
    public virtual void Continue() {
        // Does nothing until ApplyEffect has run. A duration of 2 takes three calls: two
        // decrements, then EndEffect.
        if (IsStarted) {
            if (CheckBuffDuration()) {
                duration--;
            }
            else {
                EndEffect();
            }
        }
    }

    protected virtual void EndEffect() {
        IsStarted = false;
        Destroy(gameObject);
    }
}
