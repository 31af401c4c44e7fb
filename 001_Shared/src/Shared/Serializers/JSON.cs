using Newtonsoft.Json;

namespace Shared.Serializers
{
    /// <summary>
    /// JSON text through Newtonsoft. Deserializing null or empty text gives default(T).
    /// </summary>
    public static class JSON
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default(T);

            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
