// Stand-in for LitJson (JsonMapper, JsonData): JSON text and trees on System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public class JsonData
    {
        readonly JsonNode m_Node;

        public JsonData(JsonNode node) { m_Node = node; }

        public JsonData this[string key] => m_Node[key] == null ? null : new JsonData(m_Node[key]);
        /// <summary>A string's text, a number's or boolean's written form, or the JSON of an object or array.</summary>
        public override string ToString()
            => m_Node is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : m_Node.ToJsonString();
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => new JsonData(JsonNode.Parse(json));
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, new JsonSerializerOptions { IncludeFields = true });
    }
}
