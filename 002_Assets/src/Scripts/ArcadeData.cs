// One arcade round's spot: its kind ("no_wind...", "big_wind...") and the game type played there.
public class ArcadeData
{
    public string spotType;
    public InGameModeType gameType;
}
