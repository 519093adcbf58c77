/// <summary>
/// Currency a purchase is paid in, gold or dia; Size equals their count.
/// </summary>
public enum BuyType
{
    Gold,
    Dia,
    Size,
}
