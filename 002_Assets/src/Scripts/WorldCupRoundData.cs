// The rival's side of a world cup round.
public class WorldCupRoundData
{
    public int rivalBulletUsedCnt;
    public int rivalScore;
}
