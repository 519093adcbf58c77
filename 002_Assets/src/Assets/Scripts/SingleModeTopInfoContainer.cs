/*
 * Switches the single-player top bar between a normal layout with best and current score and a
 * mini-game layout with score and remaining bullets. Each score label has a child "BG" label that
 * is kept showing the same text.
 */
using UnityEngine;

public class SingleModeTopInfoContainer : MonoBehaviour {

    public UILabel bestScoreLabel;
    public UILabel nowScoreLabel;

    public UILabel miniGameMowScoreLabel;

    public UILabel remainBulletLabel;

    public GameObject singleMode;
    public GameObject miniGame;

    public void Initialize(int bestScore)
    {
        singleMode.SetActive(true);
        miniGame.SetActive(false);
        bestScoreLabel.text = bestScore.ToString("#,0");
        nowScoreLabel.text = "0";
        nowScoreLabel.transform.FindChild("BG").GetComponent<UILabel>().text = "0";
    }

    public void InitializeMini(int remainBulletCount)
    {
        singleMode.SetActive(false);
        miniGame.SetActive(true);
        miniGameMowScoreLabel.text = "0";
        miniGameMowScoreLabel.transform.FindChild("BG").GetComponent<UILabel>().text = "0";
        remainBulletLabel.text = remainBulletCount.ToString();
    }

    /// <summary>
    /// The argument is written as the shown total, not added to the old one; for example, 12345
    /// becomes "12,345". It goes to whichever layout is active and does nothing if neither is.
    /// </summary>
    public void AddScore(int addScore)
    {
        if (singleMode.activeInHierarchy)
        {
            UILabel shadowLabel = nowScoreLabel.transform.FindChild("BG").GetComponent<UILabel>();
            string result = addScore.ToString("#,0");
            nowScoreLabel.text = result;
            shadowLabel.text = result;

            // Replaying the tween from the start animates the label on each score change.
            UIHelper.ResetForwardTweener(nowScoreLabel.gameObject, true);
        }
        else if (miniGame.activeInHierarchy)
        {
            UILabel shadowLabel = miniGameMowScoreLabel.transform.FindChild("BG").GetComponent<UILabel>();
            string result = addScore.ToString("#,0");
            miniGameMowScoreLabel.text = result;
            shadowLabel.text = result;

            UIHelper.ResetForwardTweener(miniGameMowScoreLabel.gameObject, true);
        }
    }
}
