/*
 * Skill record holding text ids and an icon name, plus a list of description parameters that
 * SkillDesc substitutes into the translated description.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillRawData : DatabaseObject
{
    public string SkillNameTextID;
    public string SkillDescriptionTextID;
    public string SkillIconResName;
    public string SkillType;

    /// <summary>
    /// Parameters keep adding up across calls to AddDescriptionParameter until
    /// ClearDescriptionParameter empties them, so reusing a record needs a clear first or old
    /// values stay in the text.
    /// </summary>
    private List<string> skillDescParam = new List<string>();
    public SkillRawData(string _id) { DataID = _id;	}

	public string SkillName
	{
        get
		{
			var finalText = SkillNameTextID;
			if(TranslateTextDataManager.Instance != null)
			{
				finalText = TranslateTextDataManager.Instance.GetNonParamText(SkillNameTextID);
			}else{
				Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
			}
			return finalText;
		}
	}

	public string SkillDesc 
	{
        get
		{
			var finalText = SkillDescriptionTextID;
			if(TranslateTextDataManager.Instance != null)
			{
				finalText = TranslateTextDataManager.Instance.GetText(SkillDescriptionTextID, skillDescParam.ToArray());
			}
			else{
				Debug.LogWarning("번역텍스트 매니저가 초기화되지 않았습니다.");
			}
			return finalText;
		}
	}
    
    /// <summary>
    /// Returns the live list rather than a copy, so changes made through it show up in SkillDesc.
    /// </summary>
    public List<string> GetDescParam() { return skillDescParam; }
    public void AddDescriptionParameter(string param) { skillDescParam.Add(param); }
    public void ClearDescriptionParameter() { skillDescParam.Clear(); }
}
