/*
 * Active skill that plays a cast animation and a skill animation, then damages every living enemy.
 * SkillProgressing waits on each animation by polling a local flag once per frame until the
 * animation's completion callback flips it. It shows the skill panel throughout and calls the
 * supplied callback only at the end. IsSkillProgressing blocks overlapping activations.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;

public class SkillShadowStrike : HXBaseActiveSkill
{
    public ParticleSystem ChargeParticle;
    public ParticleSystem ExplosionParticle;

    public AudioClip ImpactClip;
    public AudioSource ImpactAS;

    private bool IsSkillProgressing;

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
        caster.controller.SpellCastAnimation(() =>
        {
            IsCasting = false;
        });
        ChargeParticle.Play();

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

        ExplosionParticle.Play();
        // Short delay between the explosion effect and the impact sound.
        yield return new WaitForSeconds(0.2f);
        ImpactAS.PlayOneShot(ImpactClip);
        IsSkillAni = false;
        ProCamera2DShake.Instance.Shake("MeteorShake");
        List<HXCharacterBehaviour> Enemies = BattleManager.Instance.GetAllAliveEnemies();
        // The total damage pool is attack × (level factor + 0.5 per enemy), split evenly. Attack
        // 100, factor 1 and 3 enemies gives 100 × (1 + 1.5) / 3 ≈ 83.3 each. As the enemy count
        // grows, each share approaches half the attack.
        float attackPoint = caster.ability.status.GetCalculatedAttackPoint() * (DamageArr[skillLevel] + Enemies.Count * 0.5f) / Enemies.Count;
        foreach (var e in Enemies)
        {
            e.ability.Damage(attackPoint, caster.controller);
        }
        // Keeps the panel up for a second after the damage before hiding it.
        yield return new WaitForSeconds(1);

        GameUIManager.Instance.HideSkillEffectPanel();
        GameUIManager.Instance.SpecialSkillBG.gameObject.SetActive(false);
        yield return null;

        // 끝
        IsSkillProgressing = false;
        OnEndcallback();
    }
}
