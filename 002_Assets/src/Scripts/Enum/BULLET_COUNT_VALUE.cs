// Bullet indexes rewarded by the top video icon.
public static class BULLET_COUNT_VALUE
{
    public static class TYPE
    {
        /// <summary>
        /// A const, so callers compile in the value 1 and must be rebuilt if it changes.
        /// </summary>
        public const int BASIC = 1;
    }
}
