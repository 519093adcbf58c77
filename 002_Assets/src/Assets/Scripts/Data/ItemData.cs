// The columns every equipment table shares.
public class ItemData
{
    public int index;
    public string name;
    public string prefName;
    public int gold;
    public int dia;
    public int limitLevel;
}
