/*
 * Builds character records from JSON rows, reading text ids, resource names, attack type,
 * projectile name, three skill ids and a list of attack dialog texts.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class PlayerCharacterRawDM : GameDatabase<CharacterRawData, PlayerCharacterRawDM> 
{
	protected override CharacterRawData MakeDataObject(JSONObject jsonObj) 
	{
		// The id is read before the try block, so a row whose other fields fail still yields a
		// record with this id.
		var new_character_data = new CharacterRawData(jsonObj.GetString("CHARACTER_ID"));
		try
		{
			new_character_data.CharacterNameTextID = jsonObj.GetString("NAME_TEXT_ID");
			new_character_data.CharacterDescriptionTextID = jsonObj.GetString("DESCRIPTION_TEXT_ID");
            new_character_data.CharacterIntroduceTextID = jsonObj.GetString("INTRODUCE_TEXT_ID");
            new_character_data.IconResourceName = jsonObj.GetString("ICON_RES_NAME");
			new_character_data.IllustResourceName = jsonObj.GetString("ILLUST_RES_NAME");
            new_character_data.attackType = jsonObj.GetString("ATTACK_TYPE");
            new_character_data.projectileName = jsonObj.GetString("PROJECTILE_NAME");
            // Skill ids arrive as JSON numbers and are kept as their text form, so 1001 becomes
            // "1001".
            new_character_data.Skill_1_ID = jsonObj.GetNumber("SKILL_1_ID").ToString();
			new_character_data.Skill_2_ID = jsonObj.GetNumber("SKILL_2_ID").ToString();
			new_character_data.Skill_3_ID = jsonObj.GetNumber("SKILL_3_ID").ToString();

            JSONArray attack_dialog_text_id_array = jsonObj.GetArray("ATTACK_DIALOG_TEXTS");
            new_character_data.AttackDialogTexts = new System.Collections.Generic.List<string>();
            // A missing dialog array leaves an empty list, not null.
            if (attack_dialog_text_id_array != null)
            {
                foreach (var text in attack_dialog_text_id_array)
                {
                    new_character_data.AttackDialogTexts.Add(text.Str);
                }
            }
        }
        catch
		{
			// A failure is only logged, and the record is still returned. Fields set before the
			// failure keep their values, and the rest stay at their defaults.
			Debug.Log("캐릭터 기본 데이터 생성 실패 : DataID = " + new_character_data.DataID);
		}
		return new_character_data;
	}
}
