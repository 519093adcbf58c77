/// <summary>
/// Medal grades from none up to gold; Size equals the number of grades.
/// </summary>
public enum MedalType
{
    NoneMedal,
    BronzeMedal,
    SilverMedal,
    GoldMedal,
    Size,
}
