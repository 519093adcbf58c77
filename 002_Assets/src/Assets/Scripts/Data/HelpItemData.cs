/// <summary>
/// Help item row: ItemData's shared columns plus a single count.
/// </summary>
public class HelpItemData : ItemData
{
    public int count;
}
