/*
 * Serializable value type holding a unit's identity fields, a cloned level ability, and attack and
 * defense points derived from it. SetAbilityByLevel must run before the Init and accessor methods,
 * since they read currentStatus. Base changes such as SetBaseAttackPoint alter the ability itself
 * and reach the computed attack only on the next InitAttackPoint, while the Add and Multiply
 * methods change the computed points directly.
 */
using BackEnd.Tcp;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public struct CharacterStatus
{
    #region BasicInfo

    [Header("Basic Data")]
    public int UnitID;
    public Factions faction;
    public CharacterGender gender;
    public AttackType attackType;
    public string projectileName;
    public CharacterAbilityType characterAbilityType;
    public bool IsSummonedCharacter;
    [Range(1, 99)]
    public int Grade;
    [Range(0,1)]
    public float Rarity;
    public string NameText;
    public string ExplainText;

    #endregion

    #region Ability

    [Header("Ability Data")]

    private AbilityByLevel currentStatus;

    /// <summary>
    /// Attack value used in battle; InitAttackPoint resets it to the base Atk.
    /// </summary>
    private float CalculatedAtk;

    private float BaseDefendRate;

    float DefendRatePoint;
    float DefendValuePoint;

    public List<int> PassiveSkillList;

    public int blockSkillId;
    public int raceSkillId;

    public int Level;
    public int BlockLevel;

    public void SetAbilityByLevel(AbilityByLevel ab)
    {
        currentStatus = (AbilityByLevel)ab.Clone();
    }

    public AbilityByLevel GetCurrentStatus()
    {
        return currentStatus;
    }

    public void InitAttackPoint()
    {
        Debug.Log("공격력 초기화");
        CalculatedAtk = currentStatus.Atk;
    }

    public void InitDefendPoint()
    {
        Debug.Log("방어력 초기화");
        DefendRatePoint = BaseDefendRate;
        DefendValuePoint = currentStatus.Def;
    }

    public float GetCalculatedAttackPoint()
    {
        return CalculatedAtk;
    }

    /// <summary>
    /// Truncates to int, so 2.9 adds 2.
    /// </summary>
    public void AddToBaseAttackPoint(float attackPoint)
    {
        currentStatus.Atk += (int)attackPoint;
    }

    public void SetBaseAttackPoint(float atk)
    {
        currentStatus.Atk = (int)atk;
    }

    public void AddAttackPoint(float damage)
    {
        CalculatedAtk += damage;
    }

    public void MultiplyAttackPoint(float multiply)
    {
        CalculatedAtk *= multiply;
    }
    /// <summary>
    /// Adds a fraction of the current value: 0.5 on 200 gives 300.
    /// </summary>
    public void AddMultiplyAttackPoint(float multiply)
    {
        CalculatedAtk += CalculatedAtk * multiply;
    }
    /// <summary>
    /// Floors the rate at 0 only.
    /// </summary>
    public void AddDefendRatePoint(float rate)
    {
        DefendRatePoint += rate;
        if(DefendRatePoint < 0)
        {
            DefendRatePoint = 0;
        }
    }
    public void SetSpeed(int speed)
    {
        currentStatus.Speed = speed;
    }
    public void SetHp(int hp)
    {
        currentStatus.HP = hp;
    }

    public void AddDefendValuePoint(float value)
    {
        DefendValuePoint += value;
    }

    /// <summary>
    /// Removes the rate share, then the flat defense, and keeps at least 1: 100 damage with rate
    /// 0.2 and defense 10 gives 70.
    /// </summary>
    public float CalculateDamage(float damagePoint)
    {
        Debug.Log("데미지 감소 계산 1 = " + damagePoint);
        damagePoint -= damagePoint * DefendRatePoint;
        damagePoint -= DefendValuePoint;

        damagePoint = Mathf.Max(damagePoint, 1);
        Debug.Log("데미지 감소 계산 2 = " + damagePoint);
        return damagePoint;
    }

    #endregion
}
