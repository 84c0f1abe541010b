/*
 * Passive that heals the player when this grade's summoned monster attacks while powered up, by
 * HealRate of that monster's calculated attack, and plays a healing effect at the player; the
 * attack hook adds no damage.
 */
using UnityEngine;

public class BS_PlayerHeal : BaseBlockSkill
{
    public float HealRate = 0.1f;

    public override void Calculate(ref CharacterAbility ability)
    {
        // Calculate changes nothing; it only returns early on a null ability.
        if (ability == null)
        {
            return;
        }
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
            // A power-up level of 0 skips the heal; e.g. attack 200 at a rate of 0.1 heals 20.
            if(monster.ability.PowerUpLevel > 0)
            {
                BattleManager.Instance.player.ability.HealHP(monster.ability.status.GetCalculatedAttackPoint() * HealRate);
                var effect = Effects.Instance.GetEffect(EffectType.HEALING);
                effect.gameObject.SetActive(true);
                effect.transform.position = BattleManager.Instance.player.transform.position + Vector3.up * 0.1f;
                effect.Play();
            }

        }
        return adder;
    }

    public override void OnDebuff()
    {
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }

}
