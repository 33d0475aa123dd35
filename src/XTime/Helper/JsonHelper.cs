using Newtonsoft.Json;

namespace QuaviNia.XTime.Helper;

/// <summary>
/// JSON 序列化
/// </summary>
public static class JsonHelper
{
    public static string SerializeObject(object value)
    {
        return value == null ? null : JsonConvert.SerializeObject(value);
    }

    public static T Deserialize<T>(string value)
    {
        return string.IsNullOrEmpty(value) ? default : JsonConvert.DeserializeObject<T>(value);
    }
}
