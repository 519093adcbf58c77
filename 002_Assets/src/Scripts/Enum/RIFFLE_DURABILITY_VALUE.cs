// Rifle indexes rewarded by the top video icon.
public static class RIFFLE_DURABILITY_VALUE
{
    public static class TYPE
    {
        public const int BOW_1_IDX = 1;
    }
}
