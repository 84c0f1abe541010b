/*
 * Builds the monster ability database from JSON rows, where each row is one level of one ability
 * ID. Rows are read in order, and consecutive rows that share an ABILITY_ID are collected into one
 * AbilityTable. When the ID changes, the finished group is stored under its ID and a new one is
 * started; the last group is stored after the loop. Per-row construction is not used here, so
 * MakeDataObject returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using System.Linq;

/// <summary>
/// Class : 몬스터 능력치 JSON 데이터를 로딩, DATABASE 형식으로 구성 클래스
/// </summary>
public class MonsterAbilityTable : GameDatabase<AbilityTable, MonsterAbilityTable> {
    public MonsterAbilityTable() {
        
    }

    #region 초기화
    // Awake
    // JSON 데이터 로딩 및 파싱
    // JSON 계층 구조를 유지한 채 Dictionary 에 모든 데이터 담아두기
    
    public override void ConstructItemDatabase() {
        LoadJsonData(filePath);

        if (jsonData == null) {
            return;
        }

        IEnumerator keyEnumrator = jsonData.GetEnumerator();
                
        string abilityDataId = string.Empty;
        AbilityTable recentData = null;
        while (keyEnumrator.MoveNext()) {
            KeyValuePair<string, JSONValue> pair = (KeyValuePair<string, JSONValue>)keyEnumrator.Current;
            JSONObject jsonObj = pair.Value.Obj;

            // GetNumber yields a number, so an ID of 1001 becomes the key "1001". Lookups must use
            // the same text form.
            string curAbilityId = jsonObj.GetNumber("ABILITY_ID").ToString();

            // A group closes whenever the ID differs from the previous row's ID, so all rows of
            // one ID must be adjacent. If an ID reappears after another ID, its second group hits
            // the duplicate-key branch and is logged and dropped, and the first group is kept.
            if (abilityDataId.Equals(string.Empty) || abilityDataId != curAbilityId || recentData == null) {
                if (recentData != null) {
                    if (database.ContainsKey(recentData.DataID)) {
                        // 여지껏 쌓아둔 데이터는 무조건 저장
                        Debug.LogError(gameObject.name + "(" + typeof(MonsterAbilityTable).ToString() + ") 중복키 발견 : " + recentData.DataID);
                    }
                    else {
                        Debug.Log("Ability Table 추가 : " + abilityDataId + " / " + recentData.AbilityListByLevel.Count);
                        // abilityDataId still holds the previous row's ID here, which is the ID
                        // recentData was created with, so the checked key and the added key match.
                        database.Add(abilityDataId, recentData);
                    }
                }
                else {
                    Debug.LogWarning(gameObject.name + "(" + typeof(MonsterAbilityTable).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
                }
                recentData = new AbilityTable(jsonObj.GetNumber("ABILITY_ID").ToString());
            }


            AbilityByLevel itemAbility = new AbilityByLevel() {
                AbilityID = curAbilityId,
                Level = (int)jsonObj.GetNumber("LEVEL"),
                HP = (int)jsonObj.GetNumber("HP"),
                Atk = (int)jsonObj.GetNumber("ATK"),
                Speed = (int)jsonObj.GetNumber("SPEED"),
                Critical = (float)jsonObj.GetNumber("CRI"),
                Def = (int)jsonObj.GetNumber("DEF"),
                Evasion = (float)jsonObj.GetNumber("EVA"),
                Skill_1_ID = (int)jsonObj.GetNumber("SKILL_1_ID"),
                Skill_1_Level = (int)jsonObj.GetNumber("SKILL_1_LEVEL"),
                Skill_2_ID = (int)jsonObj.GetNumber("SKILL_2_ID"),
                Skill_2_Level = (int)jsonObj.GetNumber("SKILL_2_LEVEL")
            };

            // Rows are appended in file order, so GetAbilityByLevel's index fast path only hits
            // when each ID's rows are sorted by LEVEL starting at 1.
            recentData.AbilityListByLevel.Add(itemAbility);
            abilityDataId = curAbilityId;
        }

        // A group is only stored when the next ID arrives, so the final group is stored here. If
        // there were no rows at all, recentData stays null and only a warning is logged.
        if (recentData != null) {
            if (database.ContainsKey(recentData.DataID)) {
                // 여지껏 쌓아둔 데이터는 무조건 저장
                Debug.LogError(gameObject.name + "(" + typeof(MonsterAbilityTable).ToString() + ") 중복키 발견 : " + recentData.DataID);
            }
            else {
                Debug.Log("Ability Table 추가 : " + abilityDataId + " / " + recentData.AbilityListByLevel.Count);
                database.Add(abilityDataId, recentData);
            }
        }
        else {
            Debug.LogWarning(gameObject.name + "(" + typeof(MonsterAbilityTable).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
        }

        isDataInited = true;
        Debug.Log(gameObject.name + "(" + typeof(MonsterAbilityTable).ToString() + ")" + "데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    protected override AbilityTable MakeDataObject(JSONObject jsonObj) {
        return null;
    }
    #endregion
}
