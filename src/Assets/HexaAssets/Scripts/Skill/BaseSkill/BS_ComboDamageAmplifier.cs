/*
 * Block skill that sums a per-level factor from the block skill factor table over the monsters of
 * grades 1 to 7 that carry this skill. It passes that sum to the battle manager as flat bonus
 * damage per combo, and shows the same sum in the buff list and in the skill description.
 */
using UnityEngine;

/// <summary>
/// Attacker Block type Exclusive buff
/// </summary>
public class BS_ComboDamageAmplifier : BaseBlockSkill
{
    public int TotalAmplifiedDamage = 0;

    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);

        //몬스터 블록 레벨 총합만큼의 1 콤보당 추가 데미지 적용 해주기
        if (BattleManager.Instance != null)
        {
            // Reset first, so a repeated initialize recomputes the total rather than adding to the
            // old one; e.g. two matching monsters with factors 3 and 5 give 8.
            TotalAmplifiedDamage = 0;
            for (int i = 1; i <= 7; i++)
            {
                var monster = BattleMonsterManager.Instance.GetMonsterByGrade(i);
                if (monster.ability.status.blockSkillId == skill_id)
                {
                    TotalAmplifiedDamage += GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, monster.ability.status.Level);
                }
            }

            BattleManager.Instance.SetComboBonusDamageAdder(TotalAmplifiedDamage);
            UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
        }
    }

    /// <summary>
    /// 1콤보당 추가 데미지 +{0}
    /// </summary>
    public override void SetupSkillDescription()
    {
        base.SetupSkillDescription();
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        skillData.AddDescriptionParameter(TotalAmplifiedDamage.ToString());
    }
}
