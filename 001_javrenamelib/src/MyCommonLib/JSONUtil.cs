using Newtonsoft.Json;

namespace MyCommonLib
{
    /// <summary>
    /// JSON text for the values kept in INI files (string arrays, OrderedDictionary).
    /// </summary>
    public static class JSONUtil
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
