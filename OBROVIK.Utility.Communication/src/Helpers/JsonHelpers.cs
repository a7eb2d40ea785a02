/*
 * Thin wrappers over Json.NET; CreateFromJsonString returns default(T) for a null or empty string
 * instead of calling the deserializer.
 */
using Newtonsoft.Json;

namespace OBROVIK.Utility.Communication.Helpers
{
    public static class JsonHelpers
    {
        public static string Serialize<T>(this T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T CreateFromJsonString<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
