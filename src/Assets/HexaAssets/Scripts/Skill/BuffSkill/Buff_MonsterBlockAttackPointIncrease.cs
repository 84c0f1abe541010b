/*
 * Buff that, while active, adds a share of the summoning attack power to attacks by monsters whose
 * grade is listed in TargetBlockLevels. It hooks the attack calculation in OnCreate and unhooks it
 * in OnDebuff.
 */
using UnityEngine;

/// <summary>
/// 몬스터 블럭의 공격력 증가 버프
/// </summary>
public class Buff_MonsterBlockAttackPointIncrease : HXBaseBuff
{
    public int[] TargetBlockLevels;
    public float atkIncreaseRate = 0.25f;



    public override void Calculate(ref CharacterAbility ability)
    {
    }

    public override void InitializeSkill()
    {
    }

    public override void OnCreate(HXCharacterBehaviour target, int _skill_id, int skill_level)
    {
        base.OnCreate(target, _skill_id, skill_level);
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack += BeforeCalculateDamage;
    }

    float BeforeCalculateDamage(HXCharacterController monster, HXCharacterController target)
    {
        float adder = 0;

        for (int i = 0; i < TargetBlockLevels.Length; i++)
        {
            if (monster.ability.status.Grade == TargetBlockLevels[i])
            {
                // Assigned, not summed, so a grade listed twice still counts once; e.g. a power of
                // 40 at 0.25 adds 10.
                adder = BattleManager.Instance.GetSummoningAttackPower(monster, 0f)* atkIncreaseRate;

            }
        }


        return adder;
    }

    public override void OnDebuff()
    {
        UnityEngine.Debug.Log("오븐 치킨 디버프!");
        BattleManager.Instance.BeforeCalculateSummoningMonsterAttack -= BeforeCalculateDamage;
    }
}
