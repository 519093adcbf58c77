using CodeStage.AntiCheat.ObscuredTypes;

public class ShopData
{
    public enum ChargeType
    {
        _Dia,
        _Gold,
    }

    public int index;
    public ChargeType type;
    public int value;
    public int bonus;       // percent of value given on top
    public int price;
    public string localPrice;
    public bool isShow;
    public ObscuredString itemId;   // "none" : not sold in the store

    public int bonusValue
    {
        get { return value * bonus / 100; }
    }

    public int totalValue
    {
        get { return value + bonusValue; }
    }
}
