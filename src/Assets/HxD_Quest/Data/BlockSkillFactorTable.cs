/*
 * Loads skill effect values from JSON, one row per skill with columns LV_1 through LV_ up to
 * BlockMonsterData.MAX_LEVEL. It then returns a skill's value for a given level.
 */
using Boomlagoon.JSON;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// Class : 블록 스킬 효과 수치 JSON 데이터를 로딩, DATABASE 형식으로 구성 클래스
/// </summary>
public class BlockSkillFactorTable : GameDatabase<BlockSkillFactorData, BlockSkillFactorTable> {
    public BlockSkillFactorTable() {
      
    }
    #region 초기화

    protected override BlockSkillFactorData MakeDataObject(JSONObject jsonObj) {
        BlockSkillFactorData item = new BlockSkillFactorData(jsonObj.GetNumber("SKILL_ID").ToString());

        // Enum.Parse is case-sensitive here, so it throws unless FACTOR_TYPE is exactly PERCENT or
        // VALUE.
        item.factorType = (BlockSkillFactorData.FactorType)(System.Enum.Parse(typeof(BlockSkillFactorData.FactorType), jsonObj.GetString("FACTOR_TYPE")));

        for (int i = 1; i <= BlockMonsterData.MAX_LEVEL; i++) {
            item.AddFactor((int)jsonObj.GetNumber("LV_" + (i)));
        }

        return item;
    }

    #endregion
    #region 글로벌 함수
    public int GetFactorData (int skill_id, int skill_level) {
        // If the skill id is unknown, GetObject returns null and this call throws.
        return ((BlockSkillFactorData)GetObject(skill_id.ToString()).Clone()).GetFactor(skill_level);
    }

    #endregion
}
