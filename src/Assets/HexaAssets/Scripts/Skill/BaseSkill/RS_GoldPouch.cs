using UnityEngine;

/// <summary>
/// 종족 특성 금화주머니 : 보상으로 획득하는 코인 보너스(2배 보너스) 5% 증가
/// </summary>
public class RS_GoldPouch : BaseBlockSkill
{
    public float BonusRate = 0.05f;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
        base.InitializeSkill();
        // The factor is a percentage: 5 becomes 0.05. It is added to the play data's bonus rate
        // once per initialization.
        BonusRate = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, 1)*0.01f;

        PlayDataController.Instance.AddBonusRate(BonusRate);
        Debug.Log("종족 특성 [금화 주머니] 활성화 됨");
        UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }

    /// <summary>
    /// 보상으로 획득하는 코인 보너스(2배 보너스) {0}% 증가
    /// </summary>
    public override void SetupSkillDescription()
    {
        base.SetupSkillDescription();
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        // Multiplied back by 100 for display.
        skillData.AddDescriptionParameter((BonusRate*100).ToString());
    }
}
