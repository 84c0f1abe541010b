using System;
using UnityEngine;
/// <summary>
/// 추상 스킬, 스킬 계열 스크립터블 오브젝트는 이 오브젝트를 상속 받는다.
/// </summary>
public abstract class BaseSkill : ScriptableObject
{
    public ParticleSystem skillParticle;

    // 스킬 파티클 붙일 본 이름, 스킬 포즈 애니메이션 이름
    public string skillParticleSettingBoneName = string.Empty;
    public string skillPoseAnimationName = string.Empty;

    // 스킬을 발동 시킨자
    protected HXCharacterController caster;
    // 스킬 대상
    protected HXCharacterController[] targets;
    // 타겟 찾기 사용 여부
    public bool UseFindTarget;
    // 타격 판정 사용 여부
    public bool UseOnHit;
    // 딜레이
    public float Delay;

    /// <summary>
    /// 스킬을 활성화 합니다.
    /// </summary>
    public virtual void SkillReady(HXCharacterController _caster, HXCharacterController[] _targets)
    {
        caster = _caster;
        targets = _targets;
    }

    /// <summary>
    /// 스킬을 시작 하기위해 호출 합니다.
    /// </summary>
    public abstract void Run(Action callback, int skill_id, int skill_level);
    
    /// <summary>
    /// 타겟 히트시 호출
    /// </summary>
    public virtual void OnHitTarget()
    {
        Debug.Log("On Hit Target : ScriptableObject");
    }
}
