/// <summary>
/// Tags goods as gotten or used: two values, with Get as zero.
/// </summary>
public enum GoodsRetentionType
{
    Get,
    Used,
}
