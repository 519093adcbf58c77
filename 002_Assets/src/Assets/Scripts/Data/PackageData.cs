/*
 * One store package: wind item, zoom item, gold and cash amounts, a price with its local price
 * text, and a purchase count.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PackageData
{
    public int index;
    public int winditemvalue;
    public int zoomitemvalue;
    public int goldvalue;
    public int cashvalue;
    public int price;
    public string localPrice;
    public bool isShow;
    public ObscuredString itemId;   // "none" : not sold in the store
    public int purchasePossibleCount;
}
