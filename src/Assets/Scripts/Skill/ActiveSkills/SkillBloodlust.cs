/*
 * Active skill that, once cast, raises attack in proportion to the target's current AP and heals
 * the caster on each hit. For its duration it also lowers the caster's Speed and maxAP by one.
 * SkillProgressing runs the cast as a coroutine and sets SkillActivated and CurrentDuration.
 * Calculate and OnHit read SkillActivated, while OnTurnEnd counts turns down until FinishSkill
 * restores Speed and maxAP. Both handlers are subscribed in InitializeSkill, which must run before
 * these effects can fire.
 */
using System.Collections;
using UnityEngine;

public class SkillBloodlust : HXBaseActiveSkill
{
    public ParticleSystem AuraEffect;
    public ParticleSystem SlashEffect;
    /// <summary>
    /// Turns left while active. Reset to Duration at each activation and decremented by OnTurnEnd.
    /// </summary>
    private int CurrentDuration;

    public AudioClip ActiveSFX;
    public AudioClip ImpactClip;

    private bool SkillActivated;
    /// <summary>
    /// Makes SkillActivate ignore a second activation until the coroutine finishes.
    /// </summary>
    private bool IsSkillProgressing;

    public float[] Damage = new[] { 0.5f, 0.6f, 0.75f };
    public float[] HPAbsorb = new[] { 0.1f, 0.1f, 0.15f };

    public int APDec = 1;
    public int Duration = 8;

    override public void Calculate(ref CharacterAbility ability)
    {
        if (SkillActivated)
        {
            HXCharacterController target = caster.characterAI.GetTarget();

            if (target != null && target.CurrentState != CharacterState.DEAD)
            {
                // Bonus = attack × target's currentAP × level factor. For example, attack 100,
                // target AP 3, level 1: 100 × 3 × 0.6 = 180 added.
                ability.status.AddAttackPoint(ability.status.GetCalculatedAttackPoint() * target.ability.currentAP * Damage[skillLevel]);
            }
        }
    }

    public override void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
        PlayManager.Instance.OnTurnEndAction += OnTurnEnd;
        caster.controller.OnHit += OnHit;
    }

    private void OnTurnEnd()
    {
        if (SkillActivated)
        {
            // With Duration 8, FinishSkill runs on the eighth turn end counted while the skill is
            // active.
            CurrentDuration--;
            if (CurrentDuration <= 0)
            {
                FinishSkill();
            }
        }
    }

    private void OnHit()
    {
        if (SkillActivated)
        {
            SlashEffect.Play();
            AudioManager.Instance.PlaySFXOneShot(ImpactClip);
            // Heals a fraction of the caster's calculated attack, e.g. attack 100 at level 2 heals
            // 15.
            caster.ability.HealHP(caster.ability.status.GetCalculatedAttackPoint() * HPAbsorb[skillLevel]);
        }
    }

    private void FinishSkill()
    {
        AuraEffect.Stop();
        // Reverses the Speed drop applied near the end of SkillProgressing and resyncs maxAP to
        // the new Speed.
        caster.ability.status.SetSpeed(caster.ability.status.GetCurrentStatus().Speed + 1);
        caster.ability.maxAP = caster.ability.status.GetCurrentStatus().Speed;
        SkillActivated = false;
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

        // The duration and active flag are set before the animations, so Calculate already applies
        // the bonus during the caster's action further down.
        CurrentDuration = Duration;
        SkillActivated = true;

        bool IsCasting = true;
        caster.controller.SpellCastAnimation(() =>
        {
            IsCasting = false;
        });

        AuraEffect.Play();

        while (IsCasting)
        {
            yield return new WaitForEndOfFrame();
        }

        bool IsSkillAni = true;

        AudioManager.Instance.PlaySFXOneShot(ActiveSFX);

        caster.controller.SkillAnimation(() =>
        {
            IsSkillAni = false;
        });

        while (IsSkillAni)
        {
            yield return new WaitForEndOfFrame();
        }

        IsSkillAni = true;

        // The caster takes an action with the bonus active, and the coroutine waits for its
        // completion callback before going on.
        caster.ActionStart(() =>
        {
            IsSkillAni = false;
        }, true);

        while (IsSkillAni)
        {
            yield return new WaitForEndOfFrame();
        }

        // maxAP follows Speed, so both drop by one. InitAP then refreshes AP against the new
        // maximum.
        caster.ability.status.SetSpeed(caster.ability.status.GetCurrentStatus().Speed - 1);
        caster.ability.maxAP = caster.ability.status.GetCurrentStatus().Speed;
        caster.ability.InitAP();

        GameUIManager.Instance.HideSkillEffectPanel();
        GameUIManager.Instance.SpecialSkillBG.gameObject.SetActive(false);
        yield return null;


        // 끝
        IsSkillProgressing = false;
        // The callback runs only after the progress flag is cleared, so the caller can start the
        // skill again from inside it.
        OnEndcallback();
    }
}
