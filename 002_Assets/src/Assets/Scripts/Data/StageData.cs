using UnityEngine;

public class StageData
{
    public int index;
    public string stageName;
    public string stagePrefName;
    public string mapSceneName;
    public int distStart;
    public int distEnd;
    public int cradleIndex;
    public int rewardGold0;
    public int rewardGold1;
    public int rewardGold2;
    public int rewardExp;
    public int score0;
    public int score1;
    public int score2 = int.MaxValue; // a stage built in code (the mini game) has no score that ends it early
    public int limitBullet;
    public int limitTime;
    public bool isRushMode;
    public float windMin;
    public float windMax;
    public int stageGrade;
    public ContentType newContentType;
    public ParticleSystem particleSnow;
}
