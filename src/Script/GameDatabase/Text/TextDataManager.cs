/*
 * Translation table loaded from JSON, with Korean, Japanese and English text for each id. Its
 * lookups fill in parameters, or return the id itself when the key is missing. An extra instance
 * destroys its own game object in Awake.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class TranslateTextDataManager : GameDatabase<TextData, TranslateTextDataManager> 
{
    // 한국어 , 영어, 일본어

    public SystemLanguage sl;

    protected override void Awake()
    {
		// FindObjectOfType returns one instance; if that is a different one, this game object is
		// destroyed.
		if(FindObjectOfType<TranslateTextDataManager>()!=null)
		{
			if(FindObjectOfType<TranslateTextDataManager>().gameObject.GetInstanceID() != base.gameObject.GetInstanceID())
			{
				Destroy(base.gameObject);
			}
		}

        base.Awake();
    }

    protected override void Start()
    {
    	base.Start();

		sl = TranslateLanguage.GetSystemLanguageSetting();
	}
    
	protected override TextData MakeDataObject(JSONObject jsonObj) 
	{
		TextData new_data = new TextData(jsonObj.GetString("ID").Trim());
		// Literal backslash-n pairs in the JSON text become real line breaks.
		new_data.AddLanguageData(SystemLanguage.Korean.ToString () , jsonObj.GetString("korean").Replace("\\n" , "\n"));
		new_data.AddLanguageData(SystemLanguage.Japanese.ToString () , jsonObj.GetString("japanese").Replace("\\n" , "\n"));
		new_data.AddLanguageData(SystemLanguage.English.ToString () , jsonObj.GetString("english").Replace("\\n" , "\n"));

		return new_data;
	}

	public string GetText(string textId, string[] param)
	{
		return GetText(new TranslateTextData(textId, param));
	}

	public string GetText(string textId, string param_1)
	{
		return GetText(new TranslateTextData(textId, new string[] { param_1 }));
	}
		
	public string GetText(TranslateTextData data)
	{
        // The lookup uses the trimmed id, which matches keys trimmed in MakeDataObject; a missing
        // key returns the trimmed id itself.
        var t_string = data.StringID.Trim();
		if(database.ContainsKey(t_string))
		{
			var text_data = database[t_string];
            return TranslateTextData.ReplaceParam( text_data.GetData(), data.Params );
        }

		// An empty id returns empty text without a warning.
		if (data.StringID != string.Empty)
		{
			Debug.LogWarning("TextDataManager : Key " + data.StringID + "는 존재하지 않습니다.");
		}

		return t_string;
    }

	public string GetNonParamText(string id)
	{
		// Unlike GetText, this does not trim, so an id with spaces around it misses a key stored
		// trimmed.
		if(database.ContainsKey(id))
		{
			var text_data = database[id];
			return TranslateTextData.ReplaceParam( text_data.GetData(), null );
		}

		if (id != string.Empty)
		{
			Debug.LogWarning("TextDataManager : Key " + id + "는 존재하지 않습니다.");
		}

		return id;
	}
}
