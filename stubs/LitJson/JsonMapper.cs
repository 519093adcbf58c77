// Stand-in for LitJson (LitJSON): JsonMapper, JSON text to JsonData or to a typed object and back (System.Text.Json).
using System.Text.Json;

namespace LitJson
{
    public class JsonMapper
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static JsonData ToObject(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return doc.RootElement.ValueKind == JsonValueKind.Null ? null : new JsonData(doc.RootElement);
            }
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
        }
    }
}
