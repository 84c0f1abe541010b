/*
 * One socket ability record: name and description text ids, an effect type, and per-level integer
 * values. Clone makes a copy with its own ValueList.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockMonsterSocketData : DatabaseObject, System.ICloneable
{
    /// <summary>
    /// MOB_DAMAGE_ADD_n has the value n - 1, and the socket manager compares that value to grade -
    /// 1. Reordering these members changes which grade each one matches.
    /// </summary>
    public enum SocketEffectType {
        MOB_DAMAGE_ADD_1 = 0,
        MOB_DAMAGE_ADD_2,
        MOB_DAMAGE_ADD_3,
        MOB_DAMAGE_ADD_4,
        MOB_DAMAGE_ADD_5,
        MOB_DAMAGE_ADD_6,
        MOB_DAMAGE_ADD_7,
        ADD_CRI,
        ADD_HP,
        ADD_DEF,
        ADD_EVA
    }

    public string SocketNameTextId;
    public string SocketDescTextId;

    public SocketEffectType effectType;
    public List<int> ValueList = new List<int>();

    public BlockMonsterSocketData(string dataId) {
        this.DataID = dataId;
    }

    public object Clone() {
        var newData = new BlockMonsterSocketData(this.DataID) {
            SocketNameTextId = this.SocketNameTextId,
            SocketDescTextId = this.SocketDescTextId,
            effectType = this.effectType,
            ValueList = this.ValueList.Select(item => item).ToList()
        };
        return newData;
    }
}
