/// <summary>
/// Lobby tabs; LobbyScene builds one button for each value, named by ToString.
/// </summary>
public enum SelectedLobbyType
{
    Stage,
    TimeRace,
    Multi,
    Equipment,
    Size,
}
