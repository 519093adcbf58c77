// How a round was lost.
public enum BattleFailState
{
    /// <summary>
    /// None is 0, the value of an unset field.
    /// </summary>
    None,
    Other,
    NoFall,
}
