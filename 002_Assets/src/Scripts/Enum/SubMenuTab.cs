/// <summary>
/// Shop sub-tabs: standard items, premium items, and items already owned.
/// </summary>
public enum SubMenuTab
{
    Standard,
    Premium,
    Owned,
}
