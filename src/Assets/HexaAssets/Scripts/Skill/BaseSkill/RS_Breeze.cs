/*
 * Race trait that, once initialized, generates mana at every turn end equal to this skill's
 * level-1 factor and shows floating text at the buff target. It also adds a buff list slot, and
 * the description shows the same amount.
 */
using UnityEngine;

/// <summary>
/// 종족 특성 따뜻한 바람 : 3턴 적중시 마나 2 생성
/// </summary>
public class RS_Breeze : BaseBlockSkill
{
    public int GenerateManaAmount = 2;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
        base.InitializeSkill();
        GenerateManaAmount = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, 1);
        // The handler is an anonymous lambda, so nothing can unsubscribe it later.
        PlayManager.Instance.OnTurnEndAction += () => {
            ArcanaSystem.Instance.GenerateMana(GenerateManaAmount);
            GameUIManager.Instance.ShowRaisingText("2", buffTarget.transform.position, Vector3.up, Color.blue, 1f, 1f, true, 20);
        };
        Debug.Log("종족 특성 [따뜻한 바람] 활성화 됨");
        UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }

    /// <summary>
    /// 마나 {0}획득
    /// </summary>
    public override void SetupSkillDescription()
    {
        base.SetupSkillDescription();
        skillData.ClearDescriptionParameter();//이거 지우면 에러남
        skillData.AddDescriptionParameter(GenerateManaAmount.ToString());
    }
}
