/*
 * Race trait that reads a level-1 factor and adds it as a mana cost change to each of the two
 * puzzle skill slots enabled at initialization; a slot enabled later is not changed here.
 */
using UnityEngine;


/// <summary>
/// 종족 특성 교활한 속임수 : 퍼즐기 - 마나 -5
/// </summary>
public class RS_CunningTrick : BaseBlockSkill
{
    public int ReduceManaAmount = -5;
    

    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill()
    {
        base.InitializeSkill();
        // The table value replaces the default of -5 and is passed as is, so its sign decides
        // whether the cost rises or falls.
        ReduceManaAmount = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, 1);

		if (SkillManager.Instance.puzzleSkillSlot1.SkillEnabled) {
            SkillManager.Instance.puzzleSkillSlot1.puzzleSkill.AddCostChangeAmount(ReduceManaAmount);
        }
        
        
        if (SkillManager.Instance.puzzleSkillSlot2.SkillEnabled) {
            SkillManager.Instance.puzzleSkillSlot2.puzzleSkill.AddCostChangeAmount(ReduceManaAmount);
        }

        Debug.Log("종족 특성 [교활한 속임수] 활성화 됨");
        UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }

    /// <summary>
    /// 퍼즐스킬 사용 마나 {0}감소
    /// </summary>
    public override void SetupSkillDescription()
    {
        base.SetupSkillDescription();
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        skillData.AddDescriptionParameter(ReduceManaAmount.ToString());
    }
}
