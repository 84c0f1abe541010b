/*
 * Builds the weapon upgrade database from JSON rows, where each row describes one WEAPON_LEVEL for
 * one CHARACTER_ID. Consecutive rows with the same character are collected into one
 * CharacterWeaponUpgradeData. That group is stored under the character ID when the ID changes, and
 * once more after the loop for the final group. Per-row construction is not used here, so
 * MakeDataObject returns null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
/// <summary>
/// Class : 무기 강화 정보 JSON 데이터를 로딩, DATABASE 형식으로 구성 클래스
/// </summary>
public class CharacterWeaponUpgradeTable : GameDatabase<CharacterWeaponUpgradeData, CharacterWeaponUpgradeTable> {


    public CharacterWeaponUpgradeTable() {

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

        string characterIndex = string.Empty;
        CharacterWeaponUpgradeData recentData = null;
        while (keyEnumrator.MoveNext()) {
            KeyValuePair<string, JSONValue> pair = (KeyValuePair<string, JSONValue>)keyEnumrator.Current;
            JSONObject jsonObj = pair.Value.Obj;

            // CHARACTER_ID is read as a string and used as the key as it stands, unlike the
            // numeric IDs in the other tables.
            string curCharacterIndex = (jsonObj.GetString("CHARACTER_ID")).ToString();

            // Rows of one character must be adjacent. If a character ID appears again after
            // another one, its second group is treated as a duplicate, logged and dropped. The
            // first row always takes this branch before any group exists, so the warning is logged
            // once.
            if (characterIndex.Equals(string.Empty) || characterIndex != curCharacterIndex || recentData == null) {
                if (recentData != null) {
                    if (database.ContainsKey(recentData.DataID)) {
                        // 여지껏 쌓아둔 데이터는 무조건 저장
                        Debug.LogError(gameObject.name + "(" + typeof(CharacterWeaponUpgradeData).ToString() + ") 중복키 발견 : " + recentData.DataID);
                    }
                    else {
                        Debug.Log("WeaponUpgradeData 추가 : " + characterIndex + " / " + recentData.UpgradeItemList.Count);
                        // characterIndex still holds the previous row's ID, which is the ID
                        // recentData was created with, so the checked key and the added key agree.
                        database.Add(characterIndex, recentData);
                    }
                }
                else {
                    Debug.LogWarning(gameObject.name + "(" + typeof(CharacterWeaponUpgradeData).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
                }
                recentData = new CharacterWeaponUpgradeData((jsonObj.GetString("CHARACTER_ID")).ToString());
            }

            // Enum.Parse throws if a status text is not exactly a StatusType name. That exception
            // ends the load before isDataInited is set.
            CharacterWeaponUpgradeItem costItem = new CharacterWeaponUpgradeItem() {
                Level = (int)jsonObj.GetNumber("WEAPON_LEVEL"),
                AtkPercent = (int)jsonObj.GetNumber("ATK_PERCENT"),
                AddStatus1 = (StatusType)(Enum.Parse(typeof(StatusType), jsonObj.GetString("ADD_STATUS_TYPE_1"))),
                AddStatus1_Value = (int)jsonObj.GetNumber("ADD_VALUE_1"),
                AddStatus2 = (StatusType)(Enum.Parse(typeof(StatusType), jsonObj.GetString("ADD_STATUS_TYPE_2"))),
                AddStatus2_Value = (int)jsonObj.GetNumber("ADD_VALUE_2"),
                GoldCost = (int)jsonObj.GetNumber("GOLD_COST"),

                ItemId_1 = jsonObj.GetString("ITEM_ID_1"),
                ItemId_1_count = (int)jsonObj.GetNumber("REQ_ITEM_AMOUNT_1"),
                ItemId_2 = jsonObj.GetString("ITEM_ID_2"),
                ItemId_2_count = (int)jsonObj.GetNumber("REQ_ITEM_AMOUNT_2")
            };

            // Rows keep file order, so GetUpgradeItemByLevel's index fast path only hits when each
            // character's rows are sorted by WEAPON_LEVEL starting at 1.
            recentData.AddItem(costItem);
            characterIndex = curCharacterIndex;
        }

        // Stores the final character's group, since no later ID change will store it. If there
        // were no rows, recentData stays null and only a warning is logged.
        if (recentData != null) {
            if (database.ContainsKey(recentData.DataID)) {
                // 여지껏 쌓아둔 데이터는 무조건 저장
                Debug.LogError(gameObject.name + "(" + typeof(CharacterWeaponUpgradeData).ToString() + ") 중복키 발견 : " + recentData.DataID);
            }
            else {
                Debug.Log("WeaponUpgradeData 추가 : " + characterIndex + " / " + recentData.UpgradeItemList.Count);
                database.Add(characterIndex, recentData);
            }
        }
        else {
            Debug.LogWarning(gameObject.name + "(" + typeof(CharacterWeaponUpgradeData).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
        }

        // Set once all rows are processed, even if some groups were dropped as duplicates. It
        // stays false if the file could not be loaded.
        isDataInited = true;
        Debug.Log(gameObject.name + "(" + typeof(CharacterWeaponUpgradeData).ToString() + ")" + "데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    protected override CharacterWeaponUpgradeData MakeDataObject(JSONObject jsonObj) {
        return null;
    }

    #endregion
}
