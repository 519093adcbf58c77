/// <summary>
/// A single-mode entry: prefab, scene, distance, bullet and time limits, wind range, stage limit.
/// </summary>
public class SingleModeData
{
    public int index;
    public string stagePrefName;
    public string mapSceneName;
    public int distStart;
    public int distEnd;
    public int limitBullet;
    public int limitTime;
    public float windMin;
    public float windMax;
    public int limitStage;
}
