// Stand-in for Boomlagoon.JSON (JSONObject, JSONValue, JSONArray): a JSON tree parsed by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; } = JSONValueType.Null;
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JSONObject Obj { get; private set; }
        public JSONArray Array { get; private set; }
        public bool Boolean { get; private set; }

        internal static JSONValue From(JsonElement e)
        {
            var v = new JSONValue();
            switch (e.ValueKind)
            {
                case JsonValueKind.String: v.Type = JSONValueType.String; v.Str = e.GetString(); break;
                case JsonValueKind.Number: v.Type = JSONValueType.Number; v.Number = e.GetDouble(); break;
                case JsonValueKind.True: v.Type = JSONValueType.Boolean; v.Boolean = true; break;
                case JsonValueKind.False: v.Type = JSONValueType.Boolean; break;
                case JsonValueKind.Object: v.Type = JSONValueType.Object; v.Obj = JSONObject.From(e); break;
                case JsonValueKind.Array:
                    v.Type = JSONValueType.Array;
                    v.Array = new JSONArray();
                    foreach (var item in e.EnumerateArray()) v.Array.m_Values.Add(From(item));
                    break;
            }
            return v;
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        internal readonly List<JSONValue> m_Values = new List<JSONValue>();

        public JSONValue this[int index] => m_Values[index];
        public int Length => m_Values.Count;
        public IEnumerator<JSONValue> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        readonly Dictionary<string, JSONValue> m_Values = new Dictionary<string, JSONValue>();

        /// <summary>The object parsed from the text, or null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                using (var doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? From(doc.RootElement) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        internal static JSONObject From(JsonElement e)
        {
            var obj = new JSONObject();
            foreach (var p in e.EnumerateObject()) obj.m_Values[p.Name] = JSONValue.From(p.Value);
            return obj;
        }

        JSONValue Get(string key) => m_Values.TryGetValue(key, out var v) ? v : null;
        /// <summary>Missing keys give null, NaN and false.</summary>
        public string GetString(string key) => Get(key)?.Str;
        public double GetNumber(string key) => Get(key)?.Number ?? double.NaN;
        public bool GetBoolean(string key) => Get(key)?.Boolean ?? false;
        public JSONArray GetArray(string key) => Get(key)?.Array;
        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
