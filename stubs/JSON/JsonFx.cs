// Stand-in for JsonFx.Json (JsonReader, JsonWriter): object (de)serialisation on System.Text.Json.
using System.Text.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) => JsonSerializer.Serialize(value, new JsonSerializerOptions { IncludeFields = true });
    }
}
