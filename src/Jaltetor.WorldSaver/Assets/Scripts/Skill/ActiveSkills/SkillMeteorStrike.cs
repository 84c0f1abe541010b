/*
 * Active skill that drops a meteor effect onto the field and then damages every living enemy.
 * SkillProgressing runs in stages: wait for the cast animation, wait for the skill animation, then
 * tween the meteor from MeteorStartPoint to MeteorDestinationPoint. Only after the tween completes
 * does it deal damage and invoke the end callback. Each wait polls a local flag set by a
 * completion callback, and IsSkillProgressing blocks a second activation while one is running.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;

public class SkillMeteorStrike : HXBaseActiveSkill
{
    public ParticleSystem MeteorParticle;
    public ParticleSystem ExplosionParticle;
    public Transform MeteorStartPoint;
    public Transform MeteorDestinationPoint;

    public AudioClip ImpactClip;
    public AudioSource ImpactAS;

    private bool IsSkillProgressing;

    // 스킬 레벨별 공격력
    public float[] MeteorDamage = new float[3];
    // 스턴 확률
    public float StunRate = 0.5f;

    override public void Calculate(ref CharacterAbility ability)
    {
    }

    override public void InitializeSkill()
    {
        Debug.Log("스킬 초기화 : " + gameObject.name);
    }

    public override void OnDebuff()
    {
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
        caster.controller.SpellCastAnimation(() =>
        {
            IsCasting = false;
        });

        while (IsCasting)
        {
            yield return new WaitForEndOfFrame();
        }

        bool IsSkillAni = true;

        caster.controller.SkillAnimation(() =>
        {
            IsSkillAni = false;
        });

        while (IsSkillAni)
        {
            yield return new WaitForEndOfFrame();
        }

        IsSkillAni = true;

        MeteorParticle.Play();
        // The start position is set after Play. The tween then moves the particle in world space
        // over 0.5 seconds at constant speed.
        MeteorParticle.transform.position = MeteorStartPoint.position;
        MeteorParticle.transform.DOMove(MeteorDestinationPoint.position, 0.5f).
            OnComplete(() =>
            {

                MeteorParticle.Stop();
                ImpactAS.PlayOneShot(ImpactClip);
                ExplosionParticle.Play();
                // Clearing the flag inside OnComplete releases the wait loop below, so the damage
                // lands after the impact.
                IsSkillAni = false;
                ProCamera2DShake.Instance.Shake("MeteorShake");
            }).SetEase(Ease.Linear);

        while (IsSkillAni)
        {
            yield return new WaitForEndOfFrame();
        }

        List<HXCharacterBehaviour> Enemies = BattleManager.Instance.GetAllAliveEnemies();
        // Pooled split as in the other area skills: attack 120, factor 2 and 4 enemies gives 120 ×
        // (2 + 2) / 4 = 120 each.
        float attackPoint = caster.ability.status.GetCalculatedAttackPoint() * (MeteorDamage[skillLevel] + Enemies.Count * 0.5f) / Enemies.Count;
        foreach (var e in Enemies)
        {
            e.ability.Damage(attackPoint, caster.controller);
        }

        // The panel hides right after the damage, with no extra hold.
        GameUIManager.Instance.HideSkillEffectPanel();
        GameUIManager.Instance.SpecialSkillBG.gameObject.SetActive(false);
        yield return null;

        // 끝
        IsSkillProgressing = false;
        OnEndcallback();
    }
}
