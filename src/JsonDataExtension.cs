using LitJson;

/// <summary>
/// Key test on a JSON object, as LoveLetter's message handlers write it.
/// </summary>
public static class JsonDataExtension
{
    public static bool Contains(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }
}
