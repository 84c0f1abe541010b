/*
 * Passive that raises AP by Amount on each attack by this grade's summoned monster. It raises the
 * player's AP when UseToPlayer is set and the attack target's otherwise; the damage bonus it
 * returns is always 0.
 */
using UnityEngine;

/// <summary>
/// 2블럭 패시브 스핏파이어
/// 공격시 상대AP -{0}  = 서큐브스 => 플레이어의 AP를 {0} 증가
/// </summary>

public class BS_Spur : BaseBlockSkill
{
    public bool UseToPlayer = false;
    public int Amount = 1;
    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {
        base.InitializeSkill(data);
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }

    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        if (monster.ability.status.Grade == monsterData.status.Grade)
        {

            // The flag is read on every attack, so changing it during play takes effect on the
            // next attack.
            if (UseToPlayer)
                BattleManager.Instance.player.ability.IncreaseAP(Amount);
            else
                target.ability.IncreaseAP(Amount);
        }
        return adder;
    }

    public override void OnDebuff()
    {
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }

}
