public class LevelData
{
    public int level;
    public int exp;     // total exp needed for this level
}
