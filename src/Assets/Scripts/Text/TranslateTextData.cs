/*
 * Serializable string id with its parameter list; ReplaceParam fills numbered placeholders, and
 * GetTranslatedText hands a copy of this struct to the text database.
 */
using UnityEngine;


[System.Serializable]
public struct TranslateTextData
{
	public string StringID;
	public string[] Params;

	public TranslateTextData(string _id, string[] _params)
	{
		StringID = _id;
		Params = _params;
	}


	public void SetUp(string _id, string[] _params)
	{
		StringID = _id;
		Params = _params;
	}

	public static string ReplaceParam(string text, string[] _params)
	{
		string result = text;

		if (_params != null)
		{
			for (int i = 0; i < _params.Length; ++i)
			{
				// Placeholders are 1-based: with params {"5","Sword"}, |%PARAM_1%| becomes 5 and
				// |%PARAM_2%| becomes Sword; the closing %| keeps PARAM_1 from matching inside
				// PARAM_10.
				string param = "|%PARAM_" + (i + 1) + "%|";
				result = result.Replace(param, _params[i]);
			}
		}

		return result;
		
	}

	public void UpdateParam(params string[] _params)
	{
		Params = null;
		Params = _params;
	}

	public string GetTranslatedText()
	{
		return GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(this);
	}
}
