// Stand-in for Unity's asset types (sprites, textures, materials, shaders, fonts, sound clips): blank placeholders
// named after their Resources path, holding what the code sets on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; set; } = new Vector2(50, 50);
        public float pixelsPerUnit { get; set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => m_Values[name] = (float)value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => m_Values.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public Vector4 GetVector(string name) => m_Values.TryGetValue(name, out var v) && v is Vector4 c ? c : Vector4.zero;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        /// <summary>
        /// Always true here. Unity answers whether the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) => true;
        public void EnableKeyword(string k) => m_Values["kw:" + k] = 1f;
        public void DisableKeyword(string k) => m_Values.Remove("kw:" + k);
    }
    public class Font : Object { }
    public class AudioClip : Object
    {
        /// <summary>Length in seconds (a placeholder clip has a fixed length of one second).</summary>
        public float length { get; set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency => 44100;
        public int channels => 2;
    }
}
