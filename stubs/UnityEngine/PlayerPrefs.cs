// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.json under Application.persistentDataPath, written on
// each change, so values survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The file is read on first use and read again whenever the data path changes.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null || s_Path != FilePath)
                {
                    s_Path = FilePath;
                    s_Values = File.Exists(s_Path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_Path))
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }
        /// <summary>Forgets what was read, as a restart of the program does; the file is read again on the next use.</summary>
        public static void Reload() => s_Values = null;
        /// <summary>
        /// Every set writes the file at once, while Unity holds changes until Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (v.TryGetInt32(out var i) ? i : (int)v.GetDouble()) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }
}
