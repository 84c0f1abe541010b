/*
 * Builds the monster upgrade cost database from JSON rows, where each row gives the piece cost and
 * gold cost of one LEVEL for one GRADE. Consecutive rows with the same GRADE are collected into
 * one BlockMonsterUpgradeData. That group is stored under its grade when the grade changes, and
 * once more after the loop for the last grade. The two getters look up a grade and return one cost
 * field for a level.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Class : 몬스터 강화 정보 JSON 데이터를 로딩, DATABASE 형식으로 구성 클래스
/// </summary>
public class BlockMonsterUpgradeTable : GameDatabase<BlockMonsterUpgradeData, BlockMonsterUpgradeTable> {


    public BlockMonsterUpgradeTable() {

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

        string gradeIndex = string.Empty;
        BlockMonsterUpgradeData recentData = null;
        while (keyEnumrator.MoveNext()) {
            KeyValuePair<string, JSONValue> pair = (KeyValuePair<string, JSONValue>)keyEnumrator.Current;
            JSONObject jsonObj = pair.Value.Obj;

            // GRADE is read as a number, so grade 3 becomes the key "3". This matches
            // grade.ToString() in the getters below.
            string curGradeIndex = jsonObj.GetNumber("GRADE").ToString();

            // Rows of one grade must be adjacent. If a grade appears again after another grade, it
            // forms a second group that is rejected as a duplicate, and the first group's costs
            // stay in place. On the first row no group exists yet, so the warning branch runs
            // once.
            if (gradeIndex.Equals(string.Empty) || gradeIndex != curGradeIndex || recentData == null) {
                if (recentData != null) {
                    if (database.ContainsKey(recentData.DataID)) {
                        // 여지껏 쌓아둔 데이터는 무조건 저장
                        Debug.LogError(gameObject.name + "(" + typeof(BlockMonsterUpgradeTable).ToString() + ") 중복키 발견 : " + recentData.DataID);
                    }
                    else {
                        Debug.Log("Monster Upgrade Info Table 추가 : " + gradeIndex + " / " + recentData.CostItemList.Count);
                        // gradeIndex is still the previous row's grade here, which is the value
                        // recentData was created with.
                        database.Add(gradeIndex, recentData);
                    }
                }
                else {
                    Debug.LogWarning(gameObject.name + "(" + typeof(BlockMonsterUpgradeTable).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
                }
                recentData = new BlockMonsterUpgradeData(jsonObj.GetNumber("GRADE").ToString());
            }

            MonsterUpgradeCostItem costItem = new MonsterUpgradeCostItem() {
                Level = (int)jsonObj.GetNumber("LEVEL"),
                PieceCost = (int)jsonObj.GetNumber("REQUIRED_PIECE_COUNT"),
                GoldCost = (int)jsonObj.GetNumber("GOLD_COST")
            };

            recentData.CostItemList.Add(costItem);

            gradeIndex = curGradeIndex;
        }

        // Stores the last grade's group, since no later grade change will store it. An empty file
        // leaves recentData null and only logs a warning.
        if (recentData != null) {
            if (database.ContainsKey(recentData.DataID)) {
                // 여지껏 쌓아둔 데이터는 무조건 저장
                Debug.LogError(gameObject.name + "(" + typeof(BlockMonsterUpgradeTable).ToString() + ") 중복키 발견 : " + recentData.DataID);
            }
            else {
                Debug.Log("Monster Upgrade Info Table 추가 : " + gradeIndex + " / " + recentData.CostItemList.Count);
                database.Add(gradeIndex, recentData);
            }
        }
        else {
            Debug.LogWarning(gameObject.name + "(" + typeof(BlockMonsterUpgradeTable).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
        }
        
        isDataInited = true;
        Debug.Log(gameObject.name + "(" + typeof(BlockMonsterUpgradeTable).ToString() + ")" + "데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    protected override BlockMonsterUpgradeData MakeDataObject(JSONObject jsonObj) {
        return null;
    }

    #endregion

    #region 지역 함수, 글로벌 함수
    /// <summary>
    /// 특정 등급의 몬스터 강화에 필요한 조각갯수 리턴
    /// </summary>
    public int GetPieceRequireCount(int grade, int level) {

        // If the grade was never loaded, GetObject returns null and this call throws instead of
        // returning a count. The level lookup itself is done by
        // BlockMonsterUpgradeData.GetUpgradeCost.
        return GetObject(grade.ToString()).GetUpgradeCost(level).PieceCost;
    }
    /// <summary>
    /// 특정 등급의 몬스터 강화에 필요한 골드 리턴
    /// </summary>
    public int GetGoldCost(int grade, int level) {
        // Works the same way as GetPieceRequireCount but reads GoldCost, so the grade must have
        // been loaded.
        return GetObject(grade.ToString()).GetUpgradeCost(level).GoldCost;
    }

    #endregion
}
