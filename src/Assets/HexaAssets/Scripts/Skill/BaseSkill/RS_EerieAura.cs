/*
 * Race trait that rolls a percent chance, read from the table, on any summoned monster attack. On
 * success it lowers the target's AP by ApReduceAmont and shows floating text; it never adds
 * damage.
 */
using UnityEngine;

/// <summary>
/// 종족 특성 으스스한 기운 : 10% 확률로 1턴간 이번 턴에 사용할 수 있는 AP +1
/// </summary>
public class RS_EerieAura : BaseBlockSkill
{
    public float ApReduceChance = 0.1f;

    public int ApReduceAmont = 1;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
        base.InitializeSkill();
        // Table percent to fraction: a factor of 10 becomes 0.1, so about one attack in ten
        // triggers.
        ApReduceChance = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, 1) * 0.01f;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
        Debug.Log("종족 특성 [으스스한 기운] 활성화 됨");
        UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }


    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        // Rolls above the chance exit early; a roll equal to it still triggers.
        if (Random.value > ApReduceChance)
        {
            return 0;
        }

        target.ability.DecreaseAP(ApReduceAmont);
        GameUIManager.Instance.ShowRaisingText("AP +1", target.transform.position, Vector3.up, Color.yellow, 1f, 1f, true, 20);
        return adder;
    }

    /// <summary>
    /// 공격당 {0}% 확률로 AP +1
    /// </summary>
    public override void SetupSkillDescription()
    {
        base.SetupSkillDescription();
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        skillData.AddDescriptionParameter((ApReduceChance * 100f).ToString());
    }
}
