/// <summary>
/// Reward currencies, gold or dia; Size equals the number of kinds.
/// </summary>
public enum RewardType
{
    Gold,
    Dia,
    Size,
}
