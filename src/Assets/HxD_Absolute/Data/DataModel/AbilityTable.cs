/*
 * Holds one ability ID's stat rows, one per level, and hands out copies of a chosen level's row. A
 * row is found by its Level field, with its list position tried first. Because a copy is returned,
 * callers can change stats with AddToStatusValue or read GetBattleScore without touching the
 * stored list.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 능력치 ID 별 레벨 능력치 목록
/// </summary>
public class AbilityTable : DatabaseObject {

    public List<AbilityByLevel> AbilityListByLevel = new List<AbilityByLevel>();

    public AbilityTable(string dataId) {
        DataID = dataId;
    }
    /// <summary>
    /// 입력한 레벨 능력치 리턴
    /// </summary>
    public AbilityByLevel GetAbilityByLevel(int level) {
        // Levels outside 1..Count are rejected before indexing. With 5 rows, level 0 or level 6
        // logs an error and returns null.
        if (level - 1 >= AbilityListByLevel.Count || level <= 0) {
            Debug.LogError("잘못된 레벨 정보 : " + level);
            return null;
        }

        // Rows are expected in ascending order from level 1, so level 3 is tried at index 2 first.
        // If that row holds another level, the linear scan below still finds level 3 by its Level
        // field.
        if (AbilityListByLevel[(level - 1)].Level == level) {
            return (AbilityByLevel)AbilityListByLevel[(level - 1)].Clone();
        }
        for (int i = 0; i < AbilityListByLevel.Count; i++) {
            if (AbilityListByLevel[i].Level == level) {
                return (AbilityByLevel)AbilityListByLevel[i].Clone();
            }
        }

        // 검색결과 못찾음
        Debug.LogError("레벨 정보를 찾을 수 없음 : " + level);
        return null;
    }
}
/// <summary>
/// 레벨 별 능력치
/// </summary>
[System.Serializable]
public class AbilityByLevel : System.ICloneable {
    public string AbilityID;
    public int Level;
    public int HP;
    public int Atk;
    public int Speed;
    public float Critical;
    public int Def;
    public float Evasion;
    public int Skill_1_ID;
    public int Skill_1_Level;
    public int Skill_2_ID;
    public int Skill_2_Level;

    public object Clone() {

        return new AbilityByLevel() {
            AbilityID = AbilityID,
            Level = Level,
            HP = HP,
            Atk = Atk,
            Speed = Speed,
            Critical = Critical,
            Def = Def,
            Evasion = Evasion,
            Skill_1_ID = Skill_1_ID,
            Skill_1_Level = Skill_1_Level,
            Skill_2_ID = Skill_2_ID,
            Skill_2_Level = Skill_2_Level
        };
    }
    /// <summary>
    /// 전투력 계산
    /// </summary>
    public int GetBattleScore() {
        // Example: HP 100, Atk 20, Def 10, Critical 0.1 and Speed 5 give (75 + 10 + 10 + 20) / 5 =
        // 23. A higher Speed lowers the score.
        return Mathf.RoundToInt((HP * 0.75f + Atk * 0.5f + Def + Critical * 100f * 2f) / Speed);
    }
    /// <summary>
    /// 능력치 타입에 값 추가 (치명타, 회피는 퍼센트 값)
    /// </summary>
    public void AddToStatusValue(StatusType _type, float _value) {
        switch (_type) {
            case StatusType.ATK:
                Atk += (int)_value;
                break;
            case StatusType.HP:
                HP += (int)_value;
                break;
            case StatusType.DEF:
                Def += (int)_value;
                break;
            case StatusType.CRI:
                // Critical and Evasion are stored as fractions, so an input of 5 percent adds
                // 0.05. The integer stats drop the fraction, so an input of 2.7 adds 2.
                Critical += _value * 0.01f;
                break;
            case StatusType.EVA:
                Evasion += _value * 0.01f;
                break;
            case StatusType.SPD:
                Speed += (int)_value;
                break;
        }
    }
}
