/// <summary>
/// Names the background music tracks; one, the lobby track, is declared.
/// </summary>
public enum BGMSound
{
    bgm_lobby,
}
