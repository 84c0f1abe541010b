/*
 * Holds the upgrade costs for one grade (the DataID) as a list of per-level entries.
 * GetUpgradeCost returns a clone, so callers can change the result without touching stored data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BlockMonsterUpgradeData : DatabaseObject {
    public List<MonsterUpgradeCostItem> CostItemList = new List<MonsterUpgradeCostItem>();

    public BlockMonsterUpgradeData(string _grade) {
        DataID = _grade;
    }

    public MonsterUpgradeCostItem GetUpgradeCost(int level) {
        // A level past the end of the list logs an error and returns null.
        if (level - 1 >= CostItemList.Count) {
            Debug.LogError("잘못된 레벨 정보 : " + level);
            return null;
        }

        // Fast path for a list sorted by level: level 3 checks CostItemList[2]. If that entry
        // holds another level, every entry is scanned instead.
        if (CostItemList[level - 1].Level == level) {
            return (MonsterUpgradeCostItem)CostItemList[level - 1].Clone();
        }
        else {
            for (int i = 0; i < CostItemList.Count; i++) {
                if (CostItemList[i].Level == level) {
                    return (MonsterUpgradeCostItem)CostItemList[i].Clone();
                }
            }
        }

        // Reached only when no entry has the requested level.
        Debug.LogError("레벨 정보를 찾을 수 없음 : " + level);
        return null;
    }
}

[Serializable]
public class MonsterUpgradeCostItem : System.ICloneable {
    public int Level;
    public int PieceCost;
    public int GoldCost;

    public object Clone() {
        var newItem = new MonsterUpgradeCostItem() {
            Level = this.Level,
            PieceCost = this.PieceCost,
            GoldCost = this.GoldCost
        };

        return newItem;
    }
}
