/*
 * Builds one socket ability record from a JSON row: text ids, an effect type parsed by enum name,
 * and one integer per level.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;
using JsonFx.Json;

public class BlockMonsterSocketDataTable : GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable> {
    protected override BlockMonsterSocketData MakeDataObject(JSONObject jsonObj) {
        BlockMonsterSocketData d = new BlockMonsterSocketData(jsonObj.GetString("SOCKET_ID"));
        d.SocketNameTextId = jsonObj.GetString("SOCKET_EFFECT_NAME_TEXT_ID");
        d.SocketDescTextId = jsonObj.GetString("SOCKET_EFFECT_DESC_TEXT_ID");
        // Enum.Parse throws if ABILITY_TYPE is not an exact SocketEffectType name.
        d.effectType = (BlockMonsterSocketData.SocketEffectType)Enum.Parse(typeof(BlockMonsterSocketData.SocketEffectType), jsonObj.GetString("ABILITY_TYPE"));
        // Reads keys LV_1 through LV_12 in order, so index level - 1 holds that level's value.
        // Each number is cast to int, which truncates it.
        for (int i = 1; i <= BlockMonsterData.MAX_LEVEL; i++) {
            d.ValueList.Add((int)jsonObj.GetNumber("LV_" + i));
        }

        return d;
    }

}
