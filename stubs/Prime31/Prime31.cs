// Stand-in for the Prime31 plugin helpers (namespace Prime31): JsonExtensions parses JSON for real
// with System.Text.Json; Utils.logObject prints an object.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    public static class JsonExtensions
    {
        // Null when the text is not a JSON object.
        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement) as Dictionary<string, object>;
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var v in e.EnumerateArray()) l.Add(Convert(v));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long n;
                    return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public static class Utils
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static void logObject(object obj)
        {
            Console.WriteLine(obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), options));
        }
    }
}
