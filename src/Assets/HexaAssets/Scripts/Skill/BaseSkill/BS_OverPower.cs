/*
 * Passive for this grade's summoned monster: when the player's current AP is not above the
 * target's, each attack takes 1 AP from the target and adds half the monster's calculated attack
 * as bonus damage.
 */
using UnityEngine;


public class BS_OverPower : BaseBlockSkill
{
    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);
        // Paired removal and add keeps a single handler across repeated initialization.
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }
    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        if (monster.ability.status.Grade == monsterData.status.Grade)
        {
            // Equal AP also triggers; e.g. an attack of 80 then adds 40.
            if (BattleManager.Instance.player.ability.currentAP <= target.ability.currentAP)
            {
                target.ability.DecreaseAP(1);

                adder = monster.ability.status.GetCalculatedAttackPoint() * 0.5f;
                Debug.Log(monster.gameObject.name + "의 데미지 증가 : " + adder);
            }
        }
        return adder;
    }

    public override void OnDebuff()
    {
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }

}
