/*
 * Race trait that, at initialization, adds a percent of the player's current attack to the base
 * attack once; e.g. a factor of 20 with attack 50 adds 10.
 */
using UnityEngine;

/// <summary>
/// 종족 특성 맹수의 힘 : 플레이어의 고유 공격력 10% 증가
/// </summary>
public class RS_WildStrength : BaseBlockSkill
{
    public float AddDamageRate = 0.2f;

    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
        base.InitializeSkill();
        // The table percent replaces the 0.2 default.
        AddDamageRate = GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(skill_id, 1) * 0.01f;
        BattleManager.Instance.player.ability.status.AddToBaseAttackPoint(BattleManager.Instance.player.ability.status.GetCurrentStatus().Atk * AddDamageRate);  
        Debug.Log("종족 특성 [으스스한 기운] 활성화 됨");
        UI_BuffListManager.Instance.AddSlot(skill_id.ToString(), this);
    }
}
