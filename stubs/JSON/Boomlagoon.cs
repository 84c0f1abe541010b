// Stand-in for Boomlagoon.JSON (JSONObject, JSONValue, JSONArray): a JSON tree parsed by System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; set; }
        public double Number { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public bool Boolean { get; set; }

        public JSONValue(JSONValueType type) { Type = type; }
        public JSONValue(string str) { Type = JSONValueType.String; Str = str; }
        public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
        public JSONValue(JSONObject obj) { Type = obj == null ? JSONValueType.Null : JSONValueType.Object; Obj = obj; }
        public JSONValue(JSONArray array) { Type = JSONValueType.Array; Array = array; }
        public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }

        public static implicit operator JSONValue(string str) => new JSONValue(str);
        public static implicit operator JSONValue(double number) => new JSONValue(number);
        public static implicit operator JSONValue(JSONObject obj) => new JSONValue(obj);
        public static implicit operator JSONValue(JSONArray array) => new JSONValue(array);
        public static implicit operator JSONValue(bool boolean) => new JSONValue(boolean);

        internal static JSONValue From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(e.GetString());
                case JsonValueKind.Number: return new JSONValue(e.GetDouble());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                case JsonValueKind.Object: return new JSONValue(JSONObject.From(e));
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (var item in e.EnumerateArray()) arr.Add(From(item));
                    return new JSONValue(arr);
                default: return new JSONValue(JSONValueType.Null);
            }
        }

        public override string ToString()
        {
            switch (Type)
            {
                case JSONValueType.String: return JSONObject.Quote(Str);
                case JSONValueType.Number: return Number.ToString(CultureInfo.InvariantCulture);
                case JSONValueType.Object: return Obj.ToString();
                case JSONValueType.Array: return Array.ToString();
                case JSONValueType.Boolean: return Boolean ? "true" : "false";
                default: return "null";
            }
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        readonly List<JSONValue> m_Values = new List<JSONValue>();

        public JSONValue this[int index] { get => m_Values[index]; set => m_Values[index] = value; }
        public int Length => m_Values.Count;
        public void Add(JSONValue value) => m_Values.Add(value);
        public IEnumerator<JSONValue> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => "[" + string.Join(",", m_Values.Select(v => v.ToString())) + "]";
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        readonly Dictionary<string, JSONValue> m_Values = new Dictionary<string, JSONValue>();
        static readonly JsonSerializerOptions s_Text = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        internal static string Quote(string s) => JsonSerializer.Serialize(s, s_Text);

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

        public JSONValue this[string key] { get => GetValue(key); set => m_Values[key] = value; }
        public bool ContainsKey(string key) => m_Values.ContainsKey(key);
        public void Add(string key, JSONValue value) => m_Values[key] = value;
        public JSONValue GetValue(string key) => m_Values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => GetValue(key)?.Str;
        public double GetNumber(string key) => GetValue(key)?.Number ?? double.NaN;
        public bool GetBoolean(string key) => GetValue(key)?.Boolean ?? false;
        public JSONObject GetObject(string key) => GetValue(key)?.Obj;
        public JSONArray GetArray(string key) => GetValue(key)?.Array;
        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() => m_Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString()
            => "{" + string.Join(",", m_Values.Select(p => Quote(p.Key) + ":" + p.Value)) + "}";
    }
}
