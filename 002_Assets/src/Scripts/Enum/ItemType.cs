/// <summary>
/// Sorts items into two kinds, bullets and gear, with Bullet as zero.
/// </summary>
public enum ItemType
{
    Bullet,
    Gear,
}
