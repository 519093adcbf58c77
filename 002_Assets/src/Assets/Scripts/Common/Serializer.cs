using Newtonsoft.Json;

/// <summary>
///     객체와 문자열 사이의 직렬화 (유저 정보 저장용).
/// </summary>
public static class Serializer
{
    public static string ObjectToStringSerialize(object obj)
    {
        // UserInfo is saved through this. A public field that is renamed or removed loses its
        // saved value on the next load.
        return JsonConvert.SerializeObject(obj);
    }

    public static T Deserialize<T>(string value)
    {
        return JsonConvert.DeserializeObject<T>(value);
    }
}
