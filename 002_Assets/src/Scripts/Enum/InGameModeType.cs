/// <summary>
/// The game types that an arcade spot or a result panel's next rounds can use.
/// </summary>
public enum InGameModeType
{
    MODE_IN_GAME,
    MODE_WIND_OFF,
    MODE_BIG_WIND,
    MODE_DEFFENCE,
    MODE_HORDE,
    MODE_BATTLE,
}
