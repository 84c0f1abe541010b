/*
 * Holds one text entry's translations as language and content pairs, and looks up the content for
 * a given language or for the language saved by TranslateLanguage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///<summary>
/// 단어 하나에 대한 데이터
///</summary>
public class TextData : DatabaseObject
{
    public List<LanguageStringSet> data = new List<LanguageStringSet>();

    public TextData(string _id)
    {
        DataID = _id;
    }

    public void AddLanguageData(string languageType, string content)
    {
        LanguageStringSet lss;
        lss.Content = content;
        // The name goes through GetLanguageType, so an unrecognized language name is stored as
        // English.
        lss.language = TranslateLanguage.GetLanguageType(languageType);

        data.Add(lss);
    }

    public string GetData(SystemLanguage language)
    {
        // The first matching entry wins, so a duplicate language added later is never returned; no
        // match gives an empty string.
        foreach (var item in data)
        {
            if (item.language == language)
            {
                return item.Content;
            }
        }

        return string.Empty;
    }

    public string GetData()
    {
        return GetData(TranslateLanguage.GetSystemLanguageSetting());
    }

}
