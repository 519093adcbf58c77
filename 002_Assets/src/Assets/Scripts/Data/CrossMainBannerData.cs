/// <summary>
/// Banner entry: type, icon name, two titles, Google and Apple market URLs.
/// </summary>
public class CrossMainBannerData
{
    public CrossMainBannerType type;
    public string iconName;
    public string titleName_1;
    public string titleName_2;
    public string market_google_url;
    public string market_apple_url;
}
