/// <summary>
/// Help items, wind disabling and zoom; WindOff is another name for DiableWind.
/// </summary>
public enum HelpItemType
{
    DiableWind,
    Zoom,
    WindOff = DiableWind,
}
