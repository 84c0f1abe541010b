/*
 * Keeps one character's weapon upgrade rows. Each row gives, for one weapon level, the attack
 * bonus, two extra stat bonuses, the gold cost, and two required items with their counts. A level
 * is found by its Level field, with the list index tried first, and a copy of the row is returned.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 캐릭터 무기 업그레이드 데이터
/// - 실제 게임 클라이언트에서 사용하는 아이템 클래스
/// </summary>
public class CharacterWeaponUpgradeData : DatabaseObject {

    public List<CharacterWeaponUpgradeItem> UpgradeItemList = new List<CharacterWeaponUpgradeItem>();

    public CharacterWeaponUpgradeData(string dataId) {
        DataID = dataId;
    }

    /// <summary>
    /// Rows keep the order of the calls; the table loader adds them in file order.
    /// </summary>
    public void AddItem(CharacterWeaponUpgradeItem item) {

        UpgradeItemList.Add(item);
    }
    /// <summary>
    /// 입력한 레벨 데이터 리턴
    /// </summary>
    public CharacterWeaponUpgradeItem GetUpgradeItemByLevel(int level) {
        // Valid levels are 1 through the row count. With 10 rows, level 0 or level 11 logs an
        // error and returns null.
        if (level - 1 >= UpgradeItemList.Count || level <= 0) {
            Debug.LogError("잘못된 레벨 정보 : " + level);
            return null;
        }

        // Level 4 is tried at index 3 first. If the rows are out of order, the scan below still
        // finds level 4 by its Level field.
        if (UpgradeItemList[(level - 1)].Level == level) {
            return (CharacterWeaponUpgradeItem)UpgradeItemList[(level - 1)].Clone();
        }
        for (int i = 0; i < UpgradeItemList.Count; i++) {
            if (UpgradeItemList[i].Level == level) {
                return (CharacterWeaponUpgradeItem)UpgradeItemList[i].Clone();
            }
        }

        // 검색결과 못찾음
        Debug.LogError("레벨 정보를 찾을 수 없음 : " + level);
        return null;
    }
}
/// <summary>
/// 아이템 데이터 돌려보내주기 클래스
/// </summary>
public class CharacterWeaponUpgradeItem : System.ICloneable {
    public int Level;
    public int AtkPercent;
    public StatusType AddStatus1;
    public int AddStatus1_Value;
    public StatusType AddStatus2;
    public int AddStatus2_Value;
    public int GoldCost;

    public string ItemId_1;
    public int ItemId_1_count;
    public string ItemId_2;
    public int ItemId_2_count;

    /// <summary>
    /// Every field is an enum, an int or a string, so this field-by-field copy shares no mutable
    /// state with the original.
    /// </summary>
    public object Clone() {

        return new CharacterWeaponUpgradeItem() {
            Level = Level,
            AtkPercent = AtkPercent,
            AddStatus1 = AddStatus1,
            AddStatus1_Value = AddStatus1_Value,
            AddStatus2 = AddStatus2,
            AddStatus2_Value = AddStatus2_Value,
            GoldCost = GoldCost,
            ItemId_1 = ItemId_1,
            ItemId_1_count = ItemId_1_count,
            ItemId_2 = ItemId_2,
            ItemId_2_count = ItemId_2_count
        };
    }
}
