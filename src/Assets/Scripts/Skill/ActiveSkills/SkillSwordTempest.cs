/*
 * Active skill that hits the caster's current target hard and every other living enemy for half
 * that amount. It waits for the cast animation, then starts the skill animation without waiting
 * for it and plays the effects. Damage comes from attack, skill level, the caster's current AP and
 * an optional critical multiplier from a linked SkillCriticalHit. The end callback fires after a
 * one-second hold and panel cleanup.
 */
using System.Collections;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class SkillSwordTempest : HXBaseActiveSkill
{
    public ParticleSystem ChargeParticle;
    public ParticleSystem ExplosionParticle;

    public AudioClip ImpactClip;
    public AudioClip TempestClip;
    public AudioSource ImpactAS;

    private bool IsSkillProgressing;

    /// <summary>
    /// Optional; when null, the critical multiplier is 1.
    /// </summary>
    public SkillCriticalHit skillCriticalHit;

    // 스킬 레벨별 공격력
    public float[] DamageArr = new float[3];

    override public void Calculate(ref CharacterAbility ability)
    {
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
    }

    override public void SkillActivate(System.Action OnEndcallback)
    {
        if (IsSkillProgressing == false)
        {
            StartCoroutine(SkillProgressing(OnEndcallback));
        }
    }

    IEnumerator SkillProgressing(System.Action OnEndcallback)
    {
        IsSkillProgressing = true;

        GameUIManager.Instance.ShowSkillEffectPanel(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(SkillNameTextID));
        GameUIManager.Instance.SpecialSkillBG.gameObject.SetActive(true);

        bool IsCasting = true;
        caster.controller.SpellCastAnimation(()=> { IsCasting = false; });
        ChargeParticle.Play();

        while (IsCasting)
        {
            yield return new WaitForEndOfFrame();
        }

        bool IsSkillAni = true;

        // The completion callback is empty, so the coroutine does not wait for this animation and
        // the effects start at once.
        caster.controller.SkillAnimation(()=> { });

        IsSkillAni = true;
        ExplosionParticle.Play();
        ProCamera2DShake.Instance.Shake("MeteorShake");
        ImpactAS.PlayOneShot(TempestClip);
        yield return new WaitForSeconds(0.2f);
        ImpactAS.PlayOneShot(ImpactClip);
        IsSkillAni = false;

        var Enemies = BattleManager.Instance.GetAllAliveEnemies();

        float criticalMultiply = skillCriticalHit != null ? skillCriticalHit.GetCriticalMultiplier() : 1;

        // Example: attack 100, factor 1.0, current AP 3, multiplier 1.5 gives 100 × (1 + 0.6) ×
        // 1.5 = 240 to the target and 120 splash to the rest.
        float TargetDamage = caster.ability.status.GetCalculatedAttackPoint() * (DamageArr[skillLevel] + caster.ability.currentAP * 0.2f) * criticalMultiply;
        float SplashDamage = TargetDamage * 0.5f;

        foreach (var e in Enemies)
        {
            // Matches by controller. If the current target is not among the living enemies, every
            // enemy takes splash damage.
            if (e.controller == caster.characterAI.GetTarget())
            {
                e.ability.Damage(TargetDamage, caster.controller);
            }
            else
            {
                e.ability.Damage(SplashDamage, caster.controller);
            }
        }

        yield return new WaitForSeconds(1);

        GameUIManager.Instance.HideSkillEffectPanel();
        GameUIManager.Instance.SpecialSkillBG.gameObject.SetActive(false);
        yield return null;

        // 끝
        IsSkillProgressing = false;
        OnEndcallback();
    }
}
