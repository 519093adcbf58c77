/// <summary>
/// Resource file kinds, prefab or json, both named in lowercase.
/// </summary>
public enum FileType
{
    prefab,
    json,
}
