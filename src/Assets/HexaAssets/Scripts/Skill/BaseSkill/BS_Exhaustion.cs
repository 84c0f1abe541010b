/*
 * Passive that lowers the attack target's AP by Amount each time a summoned monster of this
 * skill's monster grade attacks. The hook returns 0, so damage is left unchanged, and OnDebuff
 * removes the hook.
 */
using UnityEngine;

/// <summary>
/// 5블블럭 패시브 겔로
/// 공격시 상대 AP -{0}
/// </summary>
public class BS_Exhaustion : BaseBlockSkill
{
    public int Amount = 1;
    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);
        // Unsubscribe then subscribe, so repeated initialization never stacks the handler.
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }

    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        if (monster.ability.status.Grade == monsterData.status.Grade)
        {
            target.ability.DecreaseAP(Amount);
        }
        return adder;
    }

    public override void OnDebuff()
    {
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }

}
