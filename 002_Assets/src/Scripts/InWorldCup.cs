using UnityEngine;
using System.Collections.Generic;

// World cup: a round against a rival, scored like a multi battle.
public class InWorldCup : MonoBehaviour
{
    private static InWorldCup _instance;

    // 0: won, 1: lost, 3: left the room.
    public int tmpResult;

    // Winner of each round played (0: me, 1: rival), shown as the round's background.
    private List<int> roundWinnerBgNo = new List<int>();

    public static InWorldCup Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType<InWorldCup>();

                if (null == _instance)
                {
                    GameObject newObj = new GameObject("InWorldCup");
                    _instance = newObj.AddComponent<InWorldCup>();
                    DontDestroyOnLoad(newObj);
                }
            }

            return _instance;
        }
    }

    public void SetWorldCupRoundWinnerBgNo()
    {
        roundWinnerBgNo.Add(tmpResult == 0 ? 0 : 1);
    }

    public int GetMyScore()
    {
        return NetworkManager.Instance.myScore;
    }

    public int GetMyUsedBulletCnt()
    {
        return GetUsedBulletCnt(NetworkManager.Instance.isFirstPlayer);
    }

    public WorldCupRoundData GetCurWorldCupRoundData()
    {
        WorldCupRoundData data = new WorldCupRoundData();
        data.rivalScore = NetworkManager.Instance.rivalScore;
        data.rivalBulletUsedCnt = GetUsedBulletCnt(!NetworkManager.Instance.isFirstPlayer);
        return data;
    }

    // Turns go by halves, the first player shooting first.
    private int GetUsedBulletCnt(bool isFirstPlayer)
    {
        float turnCount = NetworkManager.Instance.turnCount;
        return isFirstPlayer ? Mathf.CeilToInt(turnCount) : Mathf.FloorToInt(turnCount);
    }
}
