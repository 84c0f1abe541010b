// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject. Files come from Resources/ beside the
// program (the game's src/Assets/Resources): a TextAsset is a file's text; a ScriptableObject is a .json file whose
// fields are set on a new instance; a GameObject or component is the prefab that the player registered under that
// path; other assets (art, sound) are blank placeholder objects named after their path, found when a placeholder
// file of that path is there. Anything else is null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loading works from plain files and registered builders rather than imported assets, so
    /// returned types and unloading differ from Unity as noted below.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_Builders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers the builder of the prefab found at a Resources path (the player's part).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_Builders[path] = build; s_Prefabs.Remove(path); }
        public static bool HasPrefab(string path) => s_Builders.ContainsKey(path);

        static GameObject Prefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var p) && p) return p;
            if (!s_Builders.TryGetValue(path, out var b)) return null;
            p = Engine.BuildAsset(b);
            if (p != null) p.name = Path.GetFileName(path);
            return s_Prefabs[path] = p;
        }
        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (type == typeof(GameObject) || type == typeof(Object) && s_Builders.ContainsKey(path)) return Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(path)?.GetComponent(type);
            if (s_Assets.TryGetValue((path.ToLowerInvariant(), type), out var cached) && cached) return cached;
            var file = FindFile(path);
            if (file == null) return null;
            Object asset;
            // With type Object every file becomes a TextAsset here, whereas Unity returns the
            // asset's own type, such as a texture.
            if (type == typeof(TextAsset) || type == typeof(Object) && new FileInfo(file).Length > 0 && !file.EndsWith(".json"))
                asset = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file));
            else if (type == typeof(Object))
                asset = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file));
            else if (type.IsAbstract) return null;
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                Engine.InitSerialized(asset);
                if (asset is ScriptableObject && file.EndsWith(".json") && new FileInfo(file).Length > 0)
                    JsonFields.Populate(asset, File.ReadAllText(file));
            }
            asset.name = Path.GetFileName(path);
            return s_Assets[(path.ToLowerInvariant(), type)] = asset;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Root, path);
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))) names.Add(Path.GetFileNameWithoutExtension(f));
            foreach (var k in s_Builders.Keys) if (Path.GetDirectoryName(k)?.Replace('\\', '/') == path.TrimEnd('/')) names.Add(Path.GetFileName(k));
            return names.Select(n => Load(path.TrimEnd('/') + "/" + n, type)).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// This completes at once, while Unity's unload runs asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        /// <summary>
        /// Does nothing, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    /// <summary>Sets the fields of an object from a JSON object (names as the fields are named).</summary>
    public static class JsonFields
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };
        public static void Populate(object target, string json)
        {
            using var doc = JsonDocument.Parse(json);
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                FieldInfo f = null;
                for (var t = target.GetType(); t != null && f == null; t = t.BaseType)
                    f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
                if (f == null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(target, p.Value.Deserialize(f.FieldType, s_Options));
            }
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text; readonly byte[] m_Bytes;
        public TextAsset() : this("", new byte[0]) { }
        public TextAsset(string text) : this(text, System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(string text, byte[] bytes) { m_Text = text; m_Bytes = bytes; }
        public string text => m_Text;
        public byte[] bytes => m_Bytes;
        public override string ToString() => m_Text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.InitSerialized(so);
            var m = Engine.FindMethod(type, "Awake", 0); if (m != null) Engine.Call(so, m);
            m = Engine.FindMethod(type, "OnEnable", 0); if (m != null) Engine.Call(so, m);
            return so;
        }
    }
}
