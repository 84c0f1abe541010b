/*
 * Runs a skill as a timed sequence of sub-steps and tracks its cost, cooldown and cast state.
 * ApplySkill is the entry point: it stores the end callback, pays the cost through UseCost, resets
 * the cooldown, then starts the SkillProgressing coroutine. The coroutine runs each entry of
 * skillData.ExeSkills in turn and waits for each to report back through ExeSkillEnd before moving
 * on. When every step is done, OnSkillEnd fires the stored callback. CheckCost and ReduceCoolDown
 * are called from outside to decide whether the skill may be used and to tick its cooldown down.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill : MonoBehaviour
{
    public HXCharacterController caster;
    public List<HXCharacterController> targets;

    public SkillData skillData;

    public ParticleSystem skillEffectParticle;

    /// <summary>
    /// Set by ApplySkill and invoked once by OnSkillEnd after the whole sequence finishes.
    /// </summary>
    Action OnSkillEndCallback;

    [HideInInspector]
    public SkillProperty initProperty;
    [HideInInspector]
    public SkillProperty currentProperty;

    private bool IsSkillPlaying;
    /// <summary>
    /// Cleared by ExeSkillEnd; SkillProgressing polls it each frame to know when the current
    /// sub-step has finished.
    /// </summary>
    private bool ExeSkillPlaying;

    public CharacterState skillMotion = CharacterState.NONE;
    public int projectileId = -1;

    public bool UseSkillAnimation = true;

    public string SkillName
    {
        get { return skillData.skillProperty.skillName; }
    }

    public int SkillID
    {
        get { return skillData.skillProperty.skillID; }
    }

    public bool IsEnable
    {
        get;set;
    }

    protected virtual void Start()
    {
        initProperty = skillData.skillProperty;

        currentProperty = skillData.skillProperty;
        currentProperty.coolDown = 0;
        currentProperty.duration = 0;
        currentProperty.castingTime = 0;
    }

    public bool IsCasting()
    {
        return (currentProperty.castingTime > 0f);
    }

    /// <summary>
    /// True only while a duration is still running and no cast is in progress; casting takes
    /// priority over duration.
    /// </summary>
    public bool IsSkillActivated()
    {
        if (currentProperty.castingTime > 0f)
        {
            return false;
        }
        if (currentProperty.duration > 0f)
        {
            return true;
        }
        return false;
    }

    protected virtual void OnSkillStart()
    {

    }

    protected virtual void OnSkillEnd()
    {
        // Only skills with the IMMEDIATLY trigger ask PlayManager to re-check the game condition;
        // this happens before the caller's callback runs.
        if (skillData.skillProperty.skillTriggerType == SkillTriggerType.IMMEDIATLY)
            PlayManager.Instance.CheckGameCondition();

        if (OnSkillEndCallback != null)
            OnSkillEndCallback();
    }

    public virtual void ApplySkill(Action onSkillEnd, int skill_level)
    {
        OnSkillEndCallback = onSkillEnd;

        UseCost();
        OnSkillStart();
        StartCoolDown();
        PlaySkill(skill_level);
    }

    void UseCost()
    {
        switch (currentProperty.costType)
        {
            // For the three currencies AllInCost only logs a warning, and the normal costAmount is
            // still consumed.
            case CostType.GOLD:
                if (currentProperty.AllInCost)
                    Debug.LogWarning("골드는 전부 사용 할수없습니다.");
                DataController.Instance.assets.Consume(AssetType.GOLD, currentProperty.costAmount);
                break;
            case CostType.GEM:
                if (currentProperty.AllInCost)
                    Debug.LogWarning("보석은 전부 사용 할수없습니다.");
                DataController.Instance.assets.Consume(AssetType.GEM, currentProperty.costAmount);
                break;
            case CostType.SOUL_CRYSTAL:
                if (currentProperty.AllInCost)
                    Debug.LogWarning("영혼석은 전부 사용 할수없습니다.");
                DataController.Instance.assets.Consume(AssetType.SOUL_CRYSTAL, currentProperty.costAmount);
                break;

            case CostType.AP:
                caster.ability.UseAP(currentProperty.AllInCost ? caster.ability.maxAP : currentProperty.costAmount);
                break;

            case CostType.HP:
                // AllInCost removes maxHP - 1 rather than the current HP; with maxHP 100 and
                // CurrentHP 100, HP drops to 1.
                caster.ability.CurrentHP -= currentProperty.AllInCost ? caster.ability.maxHP - 1 : currentProperty.costAmount;
                break;
            case CostType.SP:
                caster.ability.UseSP(currentProperty.AllInCost ? caster.ability.maxSP : currentProperty.costAmount);
                break;
            case CostType.MANA:
                ArcanaSystem.Instance.Use(currentProperty.AllInCost ? ArcanaSystem.MAX_MANA : currentProperty.costAmount);
                break;
        }
    }

    public bool CheckCost(bool showToast = true)
    {
        bool check = false;
        // Outside the PUZZLE state the skill is never affordable, and no toast is shown.
        if (PlayManager.Instance.currentState != GameState.PUZZLE)
        {
            return false;
        }
        // Each comparison uses costAmount even when AllInCost is set. A cost type not listed here
        // leaves check false.
        switch (currentProperty.costType)
        {
            case CostType.GOLD:
                check = DataController.Instance.assets[AssetType.GOLD] >= currentProperty.costAmount;
                break;
            case CostType.GEM:
                check = (DataController.Instance.assets[AssetType.GEM] >= currentProperty.costAmount);
                break;
            case CostType.SOUL_CRYSTAL:
                check = DataController.Instance.assets[AssetType.SOUL_CRYSTAL] >= currentProperty.costAmount;
                break;
            case CostType.AP:
                check = caster.ability.currentAP >= currentProperty.costAmount;
                break;
            case CostType.HP:
                check = caster.ability.CurrentHP >= currentProperty.costAmount;
                break;
            case CostType.SP:
                check = (caster.ability.currentSP >= currentProperty.costAmount);
                break;
            case CostType.MANA:
                check = ArcanaSystem.Instance.IsEnough(currentProperty.costAmount);
                break;
        }

        if ( !check && showToast )
        {
            ToastPopupManager.Instance.NotEnoughToasts(currentProperty.costType);
        }

        return check;
    }

    public void StartCoolDown()
    {
        currentProperty.coolDown = initProperty.coolDown;
    }

    public int ReduceCoolDown(int downValue = 1)
    {
        // The cooldown is clamped at zero: coolDown 1 with downValue 3 gives -2, which becomes 0,
        // and 0 is returned.
        currentProperty.coolDown -= downValue;
        if (currentProperty.coolDown < 0)
            currentProperty.coolDown = 0;

        return currentProperty.coolDown;
    }

    public bool FindTarget()
    {
        HXCharacterController target = null;
                        
        // Uses the caster's HXCharacterAI to pick a target. When it returns one, the list is
        // replaced by that single target; when it returns null, the previous targets are kept.
        target = caster.GetComponent<HXCharacterAI>().GetTarget();

        if (target != null)
        {
            targets.Clear();
            targets.Add(target);
            return true;
        }
        else
        {
            Debug.LogWarning("타겟이 없습니다.");
        }
        
        return false;
    }

    public void PlaySkill(int skill_level)
    {
        if (IsSkillPlaying)
            return;
        StartCoroutine(SkillProgressing(skill_level));
    }

    IEnumerator SkillProgressing(int skill_level)
    {
        IsSkillPlaying = true;
        for (int i = 0; i < skillData.ExeSkills.Length; ++i)
        {
            // Set before the delay so that a stale value from the previous step cannot skip the
            // wait below.
            ExeSkillPlaying = true;

            if (skillData.ExeSkills[i].Delay > 0)
                yield return new WaitForSeconds(skillData.ExeSkills[i].Delay);
            if (skillData.ExeSkills[i].UseFindTarget == true)
                FindTarget();

            

            
            Singleton<AudioManager>.Instance.PlaySFX(this.skillData.skillProperty.SkillActiveSFX, 1f);

            // Each sub-step gets an array snapshot of the current targets, taken after any
            // retargeting for that step.
            skillData.ExeSkills[i].SkillReady(caster, targets.ToArray());
            skillData.ExeSkills[i].Run(ExeSkillEnd, SkillID, skill_level);
            
            // Waits one frame at a time until the sub-step calls ExeSkillEnd, so the steps run
            // strictly one after another.
            while (ExeSkillPlaying)
                yield return null;
        }

        IsSkillPlaying = false;
        OnSkillEnd();
    }

    void ExeSkillEnd()
    {
        ExeSkillPlaying = false;
    }

    protected virtual void OnAffectTarget()
    {

    }

    protected virtual void OnCreatBuff()
    {

    }


}
