/// <summary>
/// Content a stage can newly open: none, combo, score bonus or speed bonus.
/// </summary>
public enum ContentType
{
    None,
    Combo,
    ScoreBonus,
    SpeedBonus,
}
