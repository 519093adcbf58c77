/*
 * Top bar for a stage: shows the mission text and remaining bullets, and passes score changes to
 * its ScoreGageContainer, which Initialize resets first.
 */
using UnityEngine;

public class StageInfoTopInfoContainer : MonoBehaviour {

    public UILabel missionLabel;
    public UILabel remainBulletLabel;
    public ScoreGageContainer scoreGageContainer;

    public void Initialize(string mission, int remainBulletCount)
    {
        scoreGageContainer.Initialize();
        missionLabel.text = mission;
        remainBulletLabel.text = remainBulletCount.ToString();
    }

    public void AddScore(int addScore)
    {
        scoreGageContainer.AddScore(addScore);
    }
}
