/*
 * Stand-in for the MiniJSON parser, over System.Text.Json: objects become Dictionary<string, object>,
 * arrays List<object>, numbers long (whole) or double, and invalid JSON gives null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    /// <summary>
    /// Parses JSON text through System.Text.Json's JsonDocument and converts each element
    /// recursively; null input or a JsonException gives null instead of throwing.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return ToObject(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dictionary[property.Name] = ToObject(property.Value);
                    return dictionary;
                case JsonValueKind.Array: return element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out long l) ? l : (object)element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
