/*
 * Scriptable healing skill. Run picks recipients by targetType and computes a base for each from
 * healType. The level's PointHandlingType turns that base into the heal amount, and the healing
 * effect plays at each recipient. For TARGETS_ALL and A_MEMBER_OF_LOWEST_HP, only casters not
 * tagged Player heal anyone; Player casters go straight to the callback.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "meleeAttackSkill", menuName = "Skill/BaseSkills/Healing")]
public class BaseSkillTargetHeal : BaseSkill
{
    public enum HealingAmountType
    {
        None,
        ByAttackPower,
        ByMaxHP,
        ByCurrentHP
    }

    public enum HealingTargetType
    {
        SELF,
        TARGETS_ALL,
        A_MEMBER_OF_LOWEST_HP
    }

    /// <summary>
    /// Indexed with skill_level - 1, so level 1 uses the first entry.
    /// </summary>
    public PointHandlingType[] healingAmountByLevel;
    public HealingAmountType healType;
    public HealingTargetType targetType;

    public float skillEndDelay = 0.5f;

    public override void Run(Action callback, int skill_id, int skill_level)
    {
        switch (targetType)
        {
            case HealingTargetType.SELF:
                {
                    // The base is taken from the recipient itself; with ByMaxHP, each recipient
                    // heals a share of its own max HP.
                    caster.ability.HealHP(healingAmountByLevel[skill_level - 1].GetAmount(GetAmount(caster)));

                    ShowEffect(caster.transform.position);
                }
                break;
            case HealingTargetType.TARGETS_ALL:
                {
                    // Player-tagged casters fall into the empty branch and heal nobody.
                    if(caster.gameObject.CompareTag("Player"))
                    {
                    }
                    else
                    {
                        var list = EnemyManager.Instance.GetCurrentEnemyList();
                        for(int i = 0; i < list.Length; i++)
                        {
                            // Dead enemies are skipped, and each living one gets an amount based
                            // on its own stats.
                            if(list[i].controller.CurrentState != CharacterState.DEAD)
                            {
                                list[i].ability.HealHP(healingAmountByLevel[skill_level - 1].GetAmount(GetAmount(list[i].controller)));

                                ShowEffect(list[i].transform.position);
                            }
                        }
                    }
                }
                break;
            case HealingTargetType.A_MEMBER_OF_LOWEST_HP:
                {
                    if (caster.gameObject.CompareTag("Player"))
                    {
                    }
                    else
                    {
                        // Expects an HXEnemyCharacerAI on the caster. A null result heals nobody.
                        var target = caster.GetComponent<HXEnemyCharacerAI>().GetLowHPTeamMember();
                        if(target != null)
                        {
                            target.ability.HealHP(healingAmountByLevel[skill_level - 1].GetAmount(GetAmount(target.controller)));
                            ShowEffect(target.transform.position);
                        }
                    }   
                }
                break;
        }

        // The callback runs right after healing, whatever the target type.
        if (callback != null) callback();
    }

    private void ShowEffect(Vector3 position)
    {
        var effect = Singleton<Effects>.Instance.GetEffect(EffectType.HEALING);
        effect.gameObject.SetActive(true);
        effect.transform.position = position + Vector3.up * 0.1f;
        effect.Play();
    }
    
    private float GetAmount(HXCharacterController target)
    {
        float amount = 0;

        // None leaves the base at 0.
        switch (healType)
        {
            case HealingAmountType.ByAttackPower:
                amount = target.ability.status.GetCalculatedAttackPoint();
                break;
            case HealingAmountType.ByMaxHP:
                amount = target.ability.maxHP;
                break;
            case HealingAmountType.ByCurrentHP:
                amount = target.ability.CurrentHP;
                break;
        }
        return amount;
    }
}
