/*
 * Tracks the arcade round number and a list of spots, one per round, that grows on demand. Looking
 * up the current or next spot creates any missing spots first, so the next spot exists and can
 * have its game type set before the round advances. LoadNextSpotData moves the round on and
 * refreshes the cached current and next spot fields. The best round reached is kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

// Arcade mode: a run of rounds, each played on a spot (calm or windy) with a game type.
public class ArcadeModeManager : MonoBehaviour
{
    private const string RankKey = "ArcadeModeRank";

    private static ArcadeModeManager _instance;

    public bool isLevelUp;
    public ArcadeData nowArcadeData;
    public ArcadeData nextArcadeData;

    /// <summary>
    /// Counts from 1; the spot for round n is spots[n - 1].
    /// </summary>
    private int roundNumber = 1;
    private List<ArcadeData> spots = new List<ArcadeData>();

    public static ArcadeModeManager Instance
    {
        get
        {
            if (null == _instance)
            {
                // A manager already in the scene is reused; otherwise one is made and kept across
                // scene loads.
                _instance = FindObjectOfType<ArcadeModeManager>();

                if (null == _instance)
                {
                    GameObject newObj = new GameObject("ArcadeModeManager");
                    _instance = newObj.AddComponent<ArcadeModeManager>();
                    DontDestroyOnLoad(newObj);
                }
            }

            return _instance;
        }
    }

    public int GetRoundNumber()
    {
        return roundNumber;
    }

    public ArcadeData GetArcadeNowSpotData()
    {
        return GetSpotData(roundNumber);
    }

    public ArcadeData GetArcadeNextSpotData()
    {
        return GetSpotData(roundNumber + 1);
    }

    public void SetNextSpotType(InGameModeType gameType)
    {
        // Creates the next spot if needed, so the type set here is what LoadNextSpotData later
        // reads as the current spot.
        GetArcadeNextSpotData().gameType = gameType;
    }

    public void LoadNextSpotData()
    {
        roundNumber++;
        nowArcadeData = GetArcadeNowSpotData();
        nextArcadeData = GetArcadeNextSpotData();
    }

    public void MoveToNextFromDialog()
    {
        isLevelUp = false;
        LoadNextSpotData();
    }

    public void TryRecordArcadeRank()
    {
        // Writes only when the current round beats the stored best, which reads as 0 when nothing
        // is stored.
        if (roundNumber > PlayerPrefs.GetInt(RankKey, 0))
            RecordArcadeModeRank();
    }

    public void RecordArcadeModeRank()
    {
        PlayerPrefs.SetInt(RankKey, roundNumber);
        PlayerPrefs.Save();
    }

    // Spots alternate calm and windy until a round's game type is set.
    private ArcadeData GetSpotData(int round)
    {
        // Example: asking for round 3 on an empty list adds three spots, no_wind, big_wind,
        // no_wind, and returns the third.
        while (spots.Count < round)
        {
            ArcadeData spot = new ArcadeData();
            spot.spotType = spots.Count % 2 == 0 ? "no_wind" : "big_wind";
            spot.gameType = InGameModeType.MODE_IN_GAME;
            spots.Add(spot);
        }

        return spots[round - 1];
    }
}
