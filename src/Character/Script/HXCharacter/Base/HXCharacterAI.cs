using UnityEngine;

/// <summary>
/// AI베이스를 상속하여 AI패턴을 만듦
/// 원하는 타겟을 리턴 해주어야 이동함
/// </summary>
[RequireComponent(typeof(HXCharacterBehaviour))]
public abstract class HXCharacterAI : MonoBehaviour
{
    /// <summary>
    /// 타깃 반환
    /// null을 반환하면, 공격하지 않음
    /// </summary>
    /// <returns></returns>
    public abstract HXCharacterController GetTarget();
    /// <summary>
    /// Used as the hit list for splash attacks.
    /// </summary>
    public abstract HXCharacterController[] GetAllTarget();

    /// <summary>
    /// Checked first by HXCharacterBehaviour.IsWillAction; true there overrides the player and AP
    /// checks.
    /// </summary>
    public abstract bool IsWillAction();

    /// <summary>
    /// Decides whether a skill is tried before falling back to a normal attack.
    /// </summary>
    public abstract bool CheckSkillActive();

    /// <summary>
    /// 스킬을 사용할 확률 설정
    /// </summary>
    [Range(0f, 1f)]
    public float skillActivationProbability = 0.8f;
}
