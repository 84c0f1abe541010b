/*
 * Passive that gives the player Amount SP and plays a mana effect just above the player whenever a
 * summoned monster of this skill's monster grade attacks; the attack hook never changes the
 * damage.
 */
using UnityEngine;

/// <summary>
/// 4블럭 패시브 스파크
/// 마나 {0} 생성
/// </summary>
public class BS_Evocation : BaseBlockSkill
{
    public float Amount = 3f;
    public override void Calculate(ref CharacterAbility ability)
    {

    }

    public override void InitializeSkill(CharacterAbility data)
    {

        base.InitializeSkill(data);
        // Removing before adding keeps a single subscription even though this overload runs its
        // body again on each call.
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }
    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;
        if (monster.ability.status.Grade == monsterData.status.Grade)
        {
            BattleManager.Instance.player.ability.IncreaseSP(Amount);
            var effect = Effects.Instance.GetEffect(EffectType.GENERATE_MANA);
            effect.gameObject.SetActive(true);
            effect.transform.position = BattleManager.Instance.player.transform.position + Vector3.up * 0.1f;
            effect.Play();
        }
        // Always 0, because the hook is used for its side effect rather than to add damage.
        return adder;
    }

    public override void OnDebuff()
    {
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }

}
