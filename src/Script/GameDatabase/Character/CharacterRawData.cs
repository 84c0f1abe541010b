/*
 * Character record loaded from JSON that holds text ids, resource names and skill ids, resolves
 * its text ids through the translation manager, and builds a battle status from itself. Each text
 * getter returns the raw text id when the translation manager has no instance, after logging a
 * warning.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;
using UnityEngine;

public class CharacterRawData : DatabaseObject 
{
	public string 		CharacterNameTextID;
	public string 		CharacterDescriptionTextID;
    public string 		CharacterIntroduceTextID;
    public string       attackType;
    public string       projectileName;
    public string 		IllustResourceName;
	public string 		IconResourceName;
	public string 		Skill_1_ID;
	public string 		Skill_2_ID;
	public string 		Skill_3_ID;
    public List<string> AttackDialogTexts;

    public CharacterRawData(string _id) { DataID = _id; }

	public string GetTranslatedNameText()
	{
		var finalText = CharacterNameTextID;
		if(TranslateTextDataManager.Instance != null)
		{
			finalText = TranslateTextDataManager.Instance.GetNonParamText(CharacterNameTextID);
		}else{
			Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
		}
		return finalText;
	}
	
	public string GetTranslatedDescription()
	{
		var finalText = CharacterDescriptionTextID;
		if(TranslateTextDataManager.Instance != null)
		{
			finalText = TranslateTextDataManager.Instance.GetNonParamText(CharacterDescriptionTextID);
		}else{
			Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
		}
		return finalText;
	}
    public string GetTranslatedIntroduce()
    {
        var finalText = CharacterIntroduceTextID;
        if (TranslateTextDataManager.Instance != null)
        {
            finalText = TranslateTextDataManager.Instance.GetNonParamText(CharacterIntroduceTextID);
        }
        else
        {
            Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
        }
        return finalText;
    }

    /// <summary>
    /// Only an exact, case-sensitive match of the MELEE enum name gives MELEE; null, empty,
    /// lowercase or any other value gives RANGE, so "melee" yields RANGE.
    /// </summary>
    public AttackType GetAttackType()
    {
        if (attackType == AttackType.MELEE.ToString())
        {
            return AttackType.MELEE;
        }

        return AttackType.RANGE;
    }

    public CharacterStatus ToCharacterStatus()
    {
        // Only the attack type, projectile name and translated name and description come from this
        // record; every other field gets a fixed value, so unit id, faction, grade and the rest do
        // not reflect the JSON.
        return new CharacterStatus()
        {
            UnitID = 0,
            faction = Factions.DEMONS,
            gender = CharacterGender.NONE,
            attackType = GetAttackType(),
            characterAbilityType = CharacterAbilityType.NONE,
            Grade = 1,
            Rarity = 0,
            NameText = GetTranslatedNameText(),
            ExplainText = GetTranslatedDescription(),
            blockSkillId = 0,
            projectileName= projectileName
        };
    }
}
