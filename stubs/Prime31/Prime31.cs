// Stand-in for the Prime31 plugin helpers (namespace Prime31): JsonExtensions parses JSON for real
// (System.Text.Json, through the MiniJSON stand-in); Utils.logObject prints an object.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
    public static class JsonExtensions
    {
        // Null when the text is not a JSON object; parsed as the SDK's MiniJSON stand-in parses.
        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            return Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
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
