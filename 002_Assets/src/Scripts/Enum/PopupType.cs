/// <summary>
/// Popup button layouts, OK alone or OK with cancel; OK equals MB_OK.
/// </summary>
public enum PopupType
{
    MB_OK,
    MB_OKCancle,
    OK = MB_OK,
}
