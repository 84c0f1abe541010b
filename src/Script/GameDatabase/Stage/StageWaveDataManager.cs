/*
 * Loads wave records, each keyed by its NO number in text form, and gathers the waves of one stage
 * for StageData.ToStageItemData.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class StageWaveDataManager : GameDatabase<StageWaveData, StageWaveDataManager> 
{
	protected override StageWaveData MakeDataObject(JSONObject jsonObj) 
	{
		StageWaveData new_data = new StageWaveData(jsonObj.GetNumber("NO").ToString());

		new_data.StageID = jsonObj.GetString("STAGE_ID");
		new_data.WaveNo = (int)jsonObj.GetNumber("WAVE_NO");
		new_data.IsBoss = jsonObj.GetBoolean("IS_BOSS");
        // BOSS_FEATURE must name a BossFeature member exactly, or Enum.Parse throws.
        new_data.bossFeature = (BossFeature)System.Enum.Parse(typeof(BossFeature), jsonObj.GetString("BOSS_FEATURE"));

        new_data.CharacterScale = (float)jsonObj.GetNumber("CHARACTER_SCALE");
		new_data.UseCustomSkill = jsonObj.GetBoolean("USE_CUSTOM_SKILL");

		new_data.MonsterID = (int)jsonObj.GetNumber("MONSTER_ID");
		new_data.MonsterLevel = (int)jsonObj.GetNumber("MONSTER_LEVEL");
        new_data.PreemptiveStrikeSkillId = (int)jsonObj.GetNumber("PREEMPTIVE_STRIKE_SKILL_ID");

        JSONArray skill_number_array = jsonObj.GetArray("MONSTER_SKILL_ID_LIST"); 
		new_data.MonsterSkillIDList = new List<int>();
		// A missing array leaves an empty list, not null; the same holds for the level list below.
		if(skill_number_array != null)
		{
			foreach(var data in skill_number_array)
			{
				new_data.MonsterSkillIDList.Add((int)data.Number);
			}
		}

		JSONArray skill_level_array = jsonObj.GetArray("MONSTER_SKILL_LEVEL_LIST"); 
		new_data.MonsterSkillLevelList = new List<int>();
		if(skill_level_array != null)
		{
			foreach(var data in skill_level_array)
			{
				new_data.MonsterSkillLevelList.Add((int)data.Number);
			}
		}

		new_data.SkillActiveProbability = (float)jsonObj.GetNumber("SKILL_ACTIVE_PROBABILITY");
		return new_data;
	}

	//JSON 데이터를 StageData형으로 불러와서 생성 이후 배틀 시스템에 넘겨준다.
	public List<StageWaveMonsterData> GetMonsterListByStage(string stage_id)
	{
		// Scans every wave record. The result follows the order in which database enumerates and
		// is not sorted by WaveNo. A stage with no waves gives an empty list.
		List<StageWaveMonsterData> list = new List<StageWaveMonsterData>();

		foreach(KeyValuePair<string, StageWaveData> entry in database)
		{
			if (entry.Value.StageID != stage_id)
				continue;

            list.Add(entry.Value.ToWaveMonsterData());
		}
		return list;
	}
}
