/*
 * Shows one player's name, photo, country flag, score, trophy row, shoot-off distance, turn marker
 * and emoticon. Initialize clears the slot for a new match. SetWinTrophy then reveals trophies one
 * by one, using trophyCount as the next slot.
 */
using UnityEngine;

public class PlayerInfoContainer : MonoBehaviour
{
    public UILabel nameLabel;
    public UITexture iconTexture;

    public GameObject[] trophys;
    public UILabel scoreLabel;

    public UILabel shootOffLabel;

    public GameObject isTurnBG;

    public int trophyCount = 0;

    public UISprite emoticonSprite;
    public UISprite flagSprite;

    string winTrophySpriteName;

    void Awake()
    {
        emoticonSprite.gameObject.SetActive(false);
        // The first trophy's sprite name is kept as the win sprite, so Initialize can restore
        // slots that SetWinTrophy switched to "trophy_lose".
        winTrophySpriteName = trophys[0].GetComponent<UISprite>().spriteName;
    }

    public void Initialize(string name, Texture2D icon, string flagName)
    {
        scoreLabel.text = "0";
        nameLabel.text = name;
        trophyCount = 0;
        // A null icon keeps whatever texture was set before.
        if (icon != null)
            iconTexture.mainTexture = icon;

        foreach (GameObject e in trophys)
        {
            e.SetActive(false);
            e.GetComponent<UISprite>().spriteName = winTrophySpriteName;
            e.transform.FindChild("BG").gameObject.SetActive(true);
        }

        if (flagName != string.Empty)
            flagSprite.spriteName = flagName;
        flagSprite.gameObject.SetActive(flagName != string.Empty);

        shootOffLabel.gameObject.SetActive(false);
        shootOffLabel.text = string.Empty;
    }

    /// <summary>
    /// Each call uses slot trophyCount and then advances it, so between two Initialize calls it can
    /// be called at most trophys.Length times.
    /// </summary>
    public void SetWinTrophy(bool isWin = true)
    {
        UIHelper.ResetForwardTweener(trophys[trophyCount], true);
        if (!isWin)
        {
            trophys[trophyCount].GetComponent<UISprite>().spriteName = "trophy_lose";
            trophys[trophyCount].transform.FindChild("BG").gameObject.SetActive(false);
        }
        trophys[trophyCount].SetActive(true);
        trophyCount++;
    }

    public void ResetScore(int score)
    {
        scoreLabel.text = score.ToString("#,0");
    }

    public void SetShootOffValue(float value)
    {
        shootOffLabel.gameObject.SetActive(true);
        // float.MaxValue marks a miss. The format has no digit placeholders, so it prints just
        // "MISS". Other values print up to two decimals; for example, 3.456 becomes "3.46CM".
        if (value == float.MaxValue)
            shootOffLabel.text = value.ToString("MISS");
        else
            shootOffLabel.text = value.ToString("0.##CM");
    }

    public void ResetShootOffValue()
    {
        shootOffLabel.gameObject.SetActive(false);
    }

    public void SetTurn(bool isTurn)
    {
        isTurnBG.SetActive(isTurn);
    }

    public void SetEmoticon(int emoticonIndex)
    {
        emoticonSprite.spriteName = "Emoticon_" + emoticonIndex;
        UIHelper.ResetForwardTweener(emoticonSprite.gameObject, true);
        emoticonSprite.gameObject.SetActive(true);
    }
}
