/*
 * Builds skill records from JSON rows, keyed by the numeric SKILL_ID in its text form.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class SkillRawDataManager : GameDatabase<SkillRawData, SkillRawDataManager> 
{
    /// <summary>
    /// Holds three fixed values, at index 0 to 2.
    /// </summary>
    public int[] PuzzleSkillCostByLevel = { 1000, 10000, 25000 };

    protected override SkillRawData MakeDataObject(JSONObject jsonObj) 
	{
		var new_Data = new SkillRawData(jsonObj.GetNumber("SKILL_ID").ToString());
		try
		{
			new_Data.SkillNameTextID = jsonObj.GetString("SKILL_NAME_TEXT_ID");
			new_Data.SkillDescriptionTextID = jsonObj.GetString("SKILL_DESCRIPTION_TEXT_ID");
			new_Data.SkillIconResName = jsonObj.GetString("SKILL_ICON_RES_NAME");
            new_Data.SkillType = jsonObj.GetString("SKILL_TYPE");

        }
		catch
		{
			// A failed field is only logged, and the record still returns with the fields read
			// before it.
			Debug.LogWarning("Skill Raw 데이터를 불러오는 도중 오류 발생!");
		}

		return new_Data;
	}
}
