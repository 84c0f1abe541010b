/*
 * Debuff that damages a living target by DamageAmount of its max HP each time the battle manager
 * raises OnBattleEndAction, with the target as the damage source. It removes itself once the
 * target is dead.
 */
using UnityEngine;
/// <summary>
/// 턴의 종료시점에 최대 HP 1% 데미지
/// </summary>
public class Debuff_Poison : HXBaseBuff
{

    public float DamageAmount = 0.01f;
    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
    }

    public override void OnCreate(HXCharacterBehaviour target, int _skill_id, int skill_level)
    {
        base.OnCreate(target, _skill_id, skill_level);
        BattleManager.Instance.OnBattleEndAction += OnActionEnd;
    }

    void OnActionEnd()
    {
        if (buffTarget.controller.CurrentState != CharacterState.DEAD)
        {
            // E.g. a max HP of 500 at 0.01 deals 5 damage.
            buffTarget.ability.Damage(buffTarget.ability.maxHP * DamageAmount, buffTarget.controller);
        }
        else
        {
            buffTarget.skillController.RemoveBuff(this);
        }
    }
    public override void OnDebuff()
    {
        BattleManager.Instance.OnBattleEndAction -= OnActionEnd;
        base.OnDebuff();
    }
}
