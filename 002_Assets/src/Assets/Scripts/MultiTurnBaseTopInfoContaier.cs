/*
 * Drives the top bar of a two-player turn match. It fills two PlayerInfoContainer slots, index 0
 * for the local player and 1 for the rival, and runs a countdown for the current turn. ResetTimer
 * refills the clock and marks whose turn it is, and StartTimer and PauseTimer gate the countdown
 * in FixedUpdate. When the countdown reaches zero, the named function is sent to eventListener
 * once. Offline battles hide this timer and never start it.
 */
using UnityEngine;

public class MultiTurnBaseTopInfoContaier : MonoBehaviour
{
    public PlayerInfoContainer[] playerInfos;

    public UISprite timmerSprite;
    public UILabel timmerLabel;

    public UILabel setLabel;

    public UILabel offlineBattleSetLabel;

    public float currentTime;
    public bool isStartTimmer;

    public GameObject eventListener;
    public string eventListenerFunction;

    public GameObject timmer;
    public GameObject offLineBattleTimmer;

    public void Initialize()
    {
        // Without a local network player, both slots get placeholder names. In an offline battle
        // with players, only display names are shown, so photos and flags are left out.
        if (NetworkManager.Instance.myPlayer == null || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            if (NetworkManager.Instance.myPlayer == null)
            {
                playerInfos[0].Initialize("Player1", null, string.Empty);
                playerInfos[1].Initialize("Player2", null, string.Empty);
            }
            else
            {
                playerInfos[0].Initialize(NetworkManager.Instance.myPlayer.DisplayName, null, string.Empty);
                playerInfos[1].Initialize(NetworkManager.Instance.rivalPlayer.DisplayName, null, string.Empty);
            }
        }
        else
        {
            
            playerInfos[0].Initialize(NetworkManager.Instance.myPlayer.DisplayName, NetworkManager.Instance.myPlayer.BigPhoto, CountryCodeDatabase.GetNationalFlagName(Common.mainUserInfo.countryCode));
            playerInfos[1].Initialize(NetworkManager.Instance.rivalPlayer.DisplayName, NetworkManager.Instance.rivalPlayer.BigPhoto, CountryCodeDatabase.GetNationalFlagName(NetworkManager.Instance.rivalCountryCode));
        }

        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            isStartTimmer = false;
            timmer.SetActive(false);
            offLineBattleTimmer.SetActive(true);
        }
        else
        {
            timmer.SetActive(true);
            offLineBattleTimmer.SetActive(false);
        }
    }

    /// <summary>
    /// The bool picks the slot: true targets index 0 (local player), false targets index 1 (rival).
    /// </summary>
    public void ResetScore(bool myPlayer, int addScore)
    {
        playerInfos[myPlayer ? 0 : 1].ResetScore(addScore);
    }

    public void SetShootOffValue(bool myPlayer, float value)
    {
        playerInfos[myPlayer ? 0 : 1].SetShootOffValue(value);
    }

    public void ResetShootOffValue(bool myPlayer)
    {
        playerInfos[myPlayer ? 0 : 1].ResetShootOffValue();
    }

    public void ResetTimer(bool isMyPlayer)
    {
        timmerSprite.fillAmount = 1.0f;
        timmerLabel.text = Common.multiMaxTime.ToString();
        currentTime = Common.multiMaxTime;
        isStartTimmer = false;
        playerInfos[0].SetTurn(isMyPlayer);
        playerInfos[1].SetTurn(!isMyPlayer);
    }

    public void StartTimer()
    {
        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            return;

        isStartTimmer = true;
    }

    public void PauseTimer()
    {
        isStartTimmer = false;
    }

    void FixedUpdate()
    {
        if (isStartTimmer && GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
        {
            // FixedUpdate runs at the fixed step, so Time.deltaTime here is the fixed step length.
            currentTime -= Time.deltaTime;

            if (currentTime <= 0.0f)
                currentTime = 0.0f;

            timmerSprite.fillAmount = currentTime / Common.multiMaxTime;
            // Adding 0.4 before rounding to whole seconds shows the next whole second for most
            // fractions. For example, 4.2 s shows 5, while 4.05 s shows 4.
            timmerLabel.text = (currentTime + 0.4).ToString("0");

            if (currentTime <= 0.0f)
            {
                // isStartTimmer is cleared right after, so the event fires once per timeout.
                eventListener.SendMessage(eventListenerFunction);
                isStartTimmer = false;
            }
        }
    }
}
