public class MenuLimitedData
{
    public int index;
    public GamePlayMode type;
    public int level;       // user level that opens the menu
    public string title;
    public string message;
}
