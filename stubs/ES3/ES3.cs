// Stand-in for Easy Save 3 (ES3): keys kept in SaveFile.es3 (JSON) under Application.persistentDataPath, read from disk
// on every call so that a restart sees what was saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES3
{
    /// <summary>
    /// Private fields marked SerializeField are left out here, unlike Easy Save, which saves them.
    /// </summary>
    static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
    {
        IncludeFields = true,
        IgnoreReadOnlyProperties = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SkipNonSerialized } },
        Converters = { new PairListDictionaryConverter() }
    };

    static void SkipNonSerialized(JsonTypeInfo info)
    {
        for (int i = info.Properties.Count - 1; i >= 0; i--)
            if (info.Properties[i].AttributeProvider is FieldInfo f && f.IsDefined(typeof(NonSerializedAttribute))) info.Properties.RemoveAt(i);
    }

    static string FilePath => Path.Combine(Application.persistentDataPath, "SaveFile.es3");

    static JsonObject Read() => File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();

    public static void Save<T>(string key, T value)
    {
        var file = Read();
        // The value is stored bare under its key, whereas Easy Save wraps it with its type name,
        // so files from one do not load in the other.
        file[key] = JsonSerializer.SerializeToNode(value, s_Options);
        File.WriteAllText(FilePath, file.ToJsonString());
    }

    public static T Load<T>(string key)
    {
        if (!Read().TryGetPropertyValue(key, out var node))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + FilePath + "\"");
        return node.Deserialize<T>(s_Options);
    }

    public static bool KeyExists(string key) => Read().ContainsKey(key);

    public static void DeleteKey(string key)
    {
        var file = Read();
        if (file.Remove(key)) File.WriteAllText(FilePath, file.ToJsonString());
    }

    // A dictionary whose keys JSON can't name (Vector3, ...) is kept as a list of key/value pairs.
    sealed class PairListDictionaryConverter : JsonConverterFactory
    {
        public override bool CanConvert(Type t)
        {
            if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(Dictionary<,>)) return false;
            var k = t.GetGenericArguments()[0];
            return !(k.IsPrimitive || k.IsEnum || k == typeof(string) || k == typeof(Guid) || k == typeof(DateTime) || k == typeof(decimal));
        }

        public override JsonConverter CreateConverter(Type t, JsonSerializerOptions o)
            => (JsonConverter)Activator.CreateInstance(typeof(Converter<,>).MakeGenericType(t.GetGenericArguments()));

        sealed class Pair<K, V>
        {
            public K Key;
            public V Value;
        }

        sealed class Converter<K, V> : JsonConverter<Dictionary<K, V>>
        {
            public override Dictionary<K, V> Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o)
                => JsonSerializer.Deserialize<List<Pair<K, V>>>(ref r, o)?.ToDictionary(p => p.Key, p => p.Value);

            public override void Write(Utf8JsonWriter w, Dictionary<K, V> d, JsonSerializerOptions o)
                => JsonSerializer.Serialize(w, d.Select(p => new Pair<K, V> { Key = p.Key, Value = p.Value }).ToList(), o);
        }
    }
}
