/// <summary>
/// Seven languages numbered in order from 0; Size equals their count.
/// </summary>
public enum LanguageType
{
    English,
    Korean,
    Japanese,
    Chinese_Traditional,
    Spanish,
    Portuguese,
    Indonesian,
    Size,
}
