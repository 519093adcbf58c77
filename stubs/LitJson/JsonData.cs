// Stand-in for LitJson (LitJSON): JsonData, a parsed JSON value read by index or key and cast to int or string.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData
    {
        private JsonType type;
        private object value;
        private Dictionary<string, JsonData> obj;
        private List<JsonData> arr;

        internal JsonData(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    type = JsonType.Object;
                    obj = new Dictionary<string, JsonData>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = p.Value.ValueKind == JsonValueKind.Null ? null : new JsonData(p.Value);
                    break;
                case JsonValueKind.Array:
                    type = JsonType.Array;
                    arr = new List<JsonData>();
                    foreach (JsonElement i in e.EnumerateArray())
                        arr.Add(i.ValueKind == JsonValueKind.Null ? null : new JsonData(i));
                    break;
                case JsonValueKind.String:
                    type = JsonType.String;
                    value = e.GetString();
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    type = JsonType.Boolean;
                    value = e.GetBoolean();
                    break;
                case JsonValueKind.Number:
                    string raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt32(out int i32)) { type = JsonType.Int; value = i32; }
                    else if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long i64)) { type = JsonType.Long; value = i64; }
                    else { type = JsonType.Double; value = e.GetDouble(); }
                    break;
            }
        }

        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsArray { get { return type == JsonType.Array; } }

        public int Count
        {
            get
            {
                if (arr != null) return arr.Count;
                if (obj != null) return obj.Count;
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys { get { return Obj().Keys; } }

        public JsonData this[string key] { get { return Obj()[key]; } }

        /// <summary>
        /// Only arrays are indexed by number here; LitJSON also indexes an object by position,
        /// giving its nth property's value.
        /// </summary>
        public JsonData this[int index]
        {
            get
            {
                if (arr == null) throw new InvalidOperationException("Instance of JsonData is not an array");
                return arr[index];
            }
        }

        private Dictionary<string, JsonData> Obj()
        {
            if (obj == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        private static T Get<T>(JsonData d, JsonType t, string name)
        {
            if (d == null || d.type != t) throw new InvalidCastException("Instance of JsonData doesn't hold " + name);
            return (T)d.value;
        }

        /// <summary>
        /// A null JsonData gives InvalidCastException here; LitJSON reads its type first and throws
        /// NullReferenceException.
        /// </summary>
        public static explicit operator int(JsonData d) { return Get<int>(d, JsonType.Int, "an int"); }
        /// <summary>
        /// A null JsonData casts to a null string here, where LitJSON throws.
        /// </summary>
        public static explicit operator string(JsonData d) { return d == null ? null : Get<string>(d, JsonType.String, "a string"); }

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                case JsonType.None: return "Uninitialized JsonData";
                default: return value.ToString();
            }
        }
    }
}
