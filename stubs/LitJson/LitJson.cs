// Replacement for LitJson (no registry here serves it): what GameInfo and src/Assets/Plugins/LitJson use.
// The parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace LitJson
{
    public interface IJsonWrapper
    {
    }

    public class JsonWriter
    {
    }

    /// <summary>
    /// An int, or an object of string keys in the order they were set. A missing key throws, as in LitJson.
    /// </summary>
    public class JsonData : IJsonWrapper
    {
        int intValue;
        List<KeyValuePair<string, JsonData>> items;

        public JsonData this[string key]
        {
            // A missing key throws InvalidOperationException from First, where LitJson gives
            // KeyNotFoundException.
            get { return items.First(item => item.Key == key).Value; }
            set
            {
                items = items ?? new List<KeyValuePair<string, JsonData>>();
                int index = items.FindIndex(item => item.Key == key);
                var entry = new KeyValuePair<string, JsonData>(key, value);
                if (index < 0)
                {
                    items.Add(entry);
                }
                else
                {
                    items[index] = entry;
                }
            }
        }

        public static implicit operator JsonData(int value)
        {
            return new JsonData { intValue = value };
        }

        public static explicit operator int(JsonData data)
        {
            if (data.items != null)
            {
                throw new System.InvalidCastException("Instance of JsonData doesn't hold an int");
            }
            return data.intValue;
        }

        public string ToJson()
        {
            if (items == null)
            {
                return intValue.ToString();
            }
            return "{" + string.Join(",", items.Select(item => JsonSerializer.Serialize(item.Key) + ":" + item.Value.ToJson())) + "}";
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToData(document.RootElement);
            }
        }

        static JsonData ToData(JsonElement element)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                // Every value other than an object is read as an int, so a string, array, boolean
                // or fraction throws here, where LitJson keeps each as JsonData.
                return element.GetInt32();
            }
            var data = new JsonData();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                data[property.Name] = ToData(property.Value);
            }
            return data;
        }
    }
}
