/*
 * Scriptable melee skill that packs its targets and damage into an AttackParameter and passes it
 * to caster.Attack. The caster calls back through OnHit on each hit and through the given callback
 * when the attack state ends.
 */
using System;
using UnityEngine;

/// <summary>
/// 근접 공격 스킬에 상속, 이 스크립터블 오브젝트를 상속 받은 오브젝트만 파라미터로서 설정하는것이 적합함.
/// </summary>
[CreateAssetMenu(fileName = "meleeAttackSkill", menuName = "Skill/BaseSkills/MeleeAttack")]
public class BaseSkillMeleeAttack : BaseSkillAttack
{
    public bool IsSplashAttack;

    public float dashSpeed = 1; // 돌격 속도
    public string dashAnimationName = "dash"; // 돌격 애니메이션 명

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        AttackParameter atkParam = new AttackParameter();
        // The first target is both the movement target and the main target, and all targets
        // receive hits. Needs a non-empty targets array from SkillReady.
        atkParam.MoveTarget = targets[0];
        atkParam.MainTarget = targets[0];
        atkParam.HitTargets = targets;
        // skill_level is 1-based, so level 1 reads index 0.
        atkParam.Damage = attackPointByLevel[skill_level - 1].GetAmount(caster.ability.status.GetCalculatedAttackPoint());
        atkParam.StateEndCallback = callback;
        atkParam.OnHitCallback = OnHit;

        caster.Attack(atkParam);
    }

    public void OnHit()
    {
        Debug.Log("On Hit! baseSkillAttack");
        // Places the charge-attack effect at the caster's muzzle on each hit.
        var effect = Singleton<Effects>.Instance.GetEffect(EffectType.SKILL_CHARGE_ATTACK);
        effect.transform.position = caster.muzzle.transform.position;
        effect.gameObject.SetActive(true);
        effect.Play();
    }
}
