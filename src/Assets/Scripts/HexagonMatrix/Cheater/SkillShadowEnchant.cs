/*
 * Passive skill that gains a charge each time the puzzle manager summons, up to five. The charges
 * are spent in the next ability calculation as a fractional attack bonus. The first charge turns
 * on the after-image effect and registers a hit listener on the attack state. That listener plays
 * the hit particle at the muzzle and turns the after-image off. Orbiting balls show the charge
 * count.
 */
using UnityEngine;
using DG.Tweening;

public class SkillShadowEnchant : HXBasePassiveSkill
{
    public static int maxChargeCount = 5;
    public int currentChargeCount = 0;
    public GameObject OnChargeParticlePrefab;
    public GameObject OnReleaseParticlePrefab;
    public ParticleSystem OnHitParticle;

    public OrbitController chargeBallController;

    /// <summary>
    /// Entry n-1 holds the fraction of calculated attack added when n charges are held.
    /// </summary>
    public float[] increaseAttackByCharge = new float[maxChargeCount];

    //조건에 의해 트리거 되는 함수
    public void Charge()
    {
        if (currentChargeCount < maxChargeCount)
        {
            // Only the step up from zero charges turns on the trail, so later charges do not try
            // to activate it again.
            if(currentChargeCount == 0)
            {
                caster.effectController.ActivateEffect(CharacterEffects.AFTER_IMAGE);
            }

            currentChargeCount++;
            chargeBallController.OrbitBallCount = currentChargeCount;

            if (currentChargeCount == 1)
            {
                (caster.controller.States[CharacterState.ATTACK] as BaseAttackStateNode).AddOnHitListener(OnAttackEffect);
            }
        }
    }

    public int Release()
    {
        return currentChargeCount;
    }

    public void OnAttackEffect()
    {
        var par = OnHitParticle;

        if (par != null)
        {
            par.transform.position = caster.controller.muzzle.transform.position;
            par.gameObject.SetActive(true);
            par.Play();
        }

        caster.effectController.DeactiveEffect(CharacterEffects.AFTER_IMAGE);
    }

    //스킬 초기화
    public override void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + this.gameObject.name);
        // Assignment replaces any earlier OnSummoning handler instead of adding to it.
        Singleton<PuzzleProcessManager>.Instance.OnSummoning = new System.Action(Charge);
    }

    //능력치 계산
    public override void Calculate(ref CharacterAbility ability)
    {
        if (currentChargeCount > 0)
        {
            // Example: calculated attack 100 with 3 charges and increaseAttackByCharge[2] = 0.3
            // adds 30.
            ability.status.AddAttackPoint(ability.status.GetCalculatedAttackPoint() * increaseAttackByCharge[currentChargeCount - 1]);
        }

        // Charges are consumed by every calculation, whether or not any were held.
        currentChargeCount = 0;
        chargeBallController.OrbitBallCount = currentChargeCount;
    }

    public override void OnDebuff()
    {
    }

    public override void OnCreate(HXCharacterBehaviour target, int skill_id, int skill_level)
    {
        base.OnCreate(target, skill_id, skill_level);
    }
}
