/*
 * Buff that sets the battle manager's combo bonus damage coefficient to
 * ComboBonusDamageIncreaseAmount when created, and sets it to 1 on debuff rather than to any value
 * held before.
 */
using UnityEngine;

/// <summary>
/// 콤보 데미지 증가율 증가 버프
/// </summary>
public class Buff_ComboDamageIncreaseRateUp : HXBaseBuff
{
    /// <summary>
    /// 콤보데미지의 배율
    /// </summary>
    public int ComboBonusDamageIncreaseAmount = 2;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
    }

    public override void OnCreate(HXCharacterBehaviour target, int _skill_id, int skill_level)
    {
        base.OnCreate(target, _skill_id, skill_level);
        BattleManager.Instance.ComboBonusDamageCoefficient = ComboBonusDamageIncreaseAmount;    
    }

    public override void OnDebuff()
    {
        base.OnDebuff();
        BattleManager.Instance.ComboBonusDamageCoefficient = 1;
    }

}
