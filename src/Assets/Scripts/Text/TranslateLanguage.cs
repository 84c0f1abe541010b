/*
 * Maps language names to SystemLanguage values, and saves or loads the chosen language in
 * ObscuredPrefs under KEY_LANGUAGE, falling back to "english" when nothing is saved.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TranslateLanguage : MonoBehaviour
{

    public static string KEY_LANGUAGE = "HXDP_KEY_LANGUAGE";

    public static SystemLanguage GetLanguageType( string langStr)
    {
        SystemLanguage ret;
        // Matching is case-insensitive; any other name, including an empty string, gives English.
        switch (langStr.ToLower())
        {
            case "korean":
                ret = SystemLanguage.Korean;
                break;
            case "japanese":
                ret = SystemLanguage.Japanese;
                break;
            case "english":
            default:
                ret = SystemLanguage.English;
                break;
        }

        return ret;
    }

    public static SystemLanguage GetSystemLanguageSetting()
    {
        string str = ObscuredPrefs.GetString(KEY_LANGUAGE, "english");

        return GetLanguageType(str);
    }

    public static void SetSystemLanguage(SystemLanguage lang)
    {
        // Stores the enum name, e.g. Japanese, which GetLanguageType reads back after lowercasing;
        // unlisted languages such as French load back as English.
        ObscuredPrefs.SetString(KEY_LANGUAGE, lang.ToString());
    }
}
