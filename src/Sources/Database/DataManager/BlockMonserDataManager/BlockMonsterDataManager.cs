/*
 * Turns each JSON row into a BlockMonsterData and answers id-list queries over the loaded database
 * dictionary. Field reads run inside a try block. If one read throws, the error is logged and the
 * partly filled record is still returned, with that field and every later one left at its default.
 * Both list methods follow the dictionary's enumeration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class BlockMonsterDataManager : GameDatabase<BlockMonsterData, BlockMonsterDataManager> {

    [Header("소환 몬스터 등급별 레벨에 따른 공격력 계수")]
    public CoeffientByLevel[] AttackCoeffients = new CoeffientByLevel[7];

    protected override void Start() {
        base.Start();  
    }

    protected override BlockMonsterData MakeDataObject(JSONObject jsonObj) {
        // The id comes from the numeric UNIT_ID as a string. It is created before the try block so
        // the catch can log which record failed.
        BlockMonsterData d = new BlockMonsterData(jsonObj.GetNumber("UNIT_ID").ToString());
        try {
            d.nameTextID = jsonObj.GetString("NAME_TEXT_ID");
            d.explainTextID = jsonObj.GetString("EXPLAIN_TEXT_ID");
            // Enum.Parse throws on an unknown faction name, which sends control to the catch.
            d.faction = (Factions)Enum.Parse(typeof(Factions),jsonObj.GetString("FACTION_ID"));
            d.gender = jsonObj.GetString("GENDER");
            d.characterAbilityType = jsonObj.GetString("CHARACTER_ABILITY_TYPE");

            d.attackType = jsonObj.GetString("ATTACK_TYPE");
            d.projectileName = jsonObj.GetString("PROJECTILE_NAME");

            d.grade = (int)jsonObj.GetNumber("GRADE");
            d.rarity = (float)jsonObj.GetNumber("RARITY");

            d.blockSkillID = (int)jsonObj.GetNumber("BLOCK_SKILL_ID");
            d.raceSkillID = (int)jsonObj.GetNumber("RACE_SKILL_ID");
            d.socketAbilityID = (jsonObj.GetString("SOCKET_ABILITY_ID"));

            // Numeric spine and ability table ids are kept as their string form.
            d.spineDataID = jsonObj.GetNumber("SPINE_DATA_ID").ToString();
            d.portraitImageName = jsonObj.GetString("PORTRAIT_IMAGE_NAME");
            d.IsObtainable = jsonObj.GetBoolean("IS_OBTAINABLE");
            d.effect = (CharacterEffects)Enum.Parse(typeof(CharacterEffects), jsonObj.GetString("EFFECT_NAME"));
            d.AbilityID = jsonObj.GetNumber("ABILITY_TABLE_ID").ToString();

            d.DropItemId = jsonObj.GetString("DROP_ITEM_ID");

            Debug.Log(d.nameTextID + " / Ability Table id = " + d.AbilityID);
        }
        catch {
            Debug.Log("몬스터 데이터 생성 실패 : DataID = " + d.DataID);
        }

        return d;
    }

    /// <summary>
    /// When UsableFilter is true, only monsters with IsObtainable set are listed. Otherwise every
    /// key is listed.
    /// </summary>
    public List<string> GetAllMonsterIDList(bool UsableFilter = false){
        List<string> retList = new List<string>();

        foreach(var kvp in database ) {
            if (UsableFilter) {
                if(kvp.Value.IsObtainable) {
                    retList.Add(kvp.Key);
                }
            }
            else {
                retList.Add(kvp.Key);
            }
        }

        return retList;
    }

    /// <summary>
    /// Lists only monsters that are both in the given faction and obtainable.
    /// </summary>
    public List<string> GetMonsterListByFaction(Factions _faction){
        List<string> retList = new List<string>();
        Debug.Log(_faction.ToString() + "진영의 몬스터 정보를 가져옵니다.");
        foreach(var kvp in database ) {
            if (kvp.Value.faction == _faction) {
                if(kvp.Value.IsObtainable) {
                    retList.Add(kvp.Key);
                }                
            }
        }

        return retList;
    }
}
