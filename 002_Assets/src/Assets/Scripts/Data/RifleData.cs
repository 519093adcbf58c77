using UnityEngine;

public class RifleData : ItemData
{
    public string shotSoundName;
    public int durability;          // -1 : never wears out
    public float power;
    public float reloadSpeed;
    public int useDurability;
    public int repairDurabilityGold; // price of a full repair
    public int repairDurabilityDia;

    public int GetRepairPriceDia(int nowDurability)
    {
        return GetRepairPrice(repairDurabilityDia, nowDurability);
    }

    public int GetRepairPriceGold(int nowDurability)
    {
        return GetRepairPrice(repairDurabilityGold, nowDurability);
    }

    // The full-repair price times the part of the durability that is lost.
    int GetRepairPrice(int fullPrice, int nowDurability)
    {
        if (durability <= 0)
            return 0;

        return Mathf.CeilToInt(fullPrice * (durability - Mathf.Clamp(nowDurability, 0, durability)) / (float)durability);
    }
}
