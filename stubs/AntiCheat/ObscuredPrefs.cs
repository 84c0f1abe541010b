// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs: the same values kept plainly in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Keys and values go into PlayerPrefs as they are, whereas Anti-Cheat Toolkit encrypts them.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key, float defaultValue = 0f) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void Save() => PlayerPrefs.Save();
    }
}
