/// <summary>
/// Lobby menus from stage to item shop; Size equals their count.
/// </summary>
public enum MainLobbyMenu
{
    Stage,
    TimeRace,
    Multi,
    ItemShop,
    Size,
}
