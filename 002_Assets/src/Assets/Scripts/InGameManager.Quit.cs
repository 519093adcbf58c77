/*
 * On application quit, an unfinished session is settled: arcade ranks are recorded, an open World
 * Cup round is counted, network sessions are dropped, and a running multi-AI match gets its World
 * Cup result.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using Assets.Scripts.Util;

public partial class InGameManager : MonoBehaviour
{
	public void OnApplicationQuit()
	{
		// A rank is recorded only after the first arcade round has passed.
		if (GamePlayMode.Single_Mode == GameManager.Instance.gamePlayMode && ArcadeModeManager.Instance.GetRoundNumber() > 1) {
			ArcadeModeManager.Instance.RecordArcadeModeRank();
		}

		//월드컵 게임 종료 시, 현재 진행중이던 라운드가 끝나지 않으면 해당 라운드는 지는 것으로 처리
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_World_Cup)
		{
			// An undecided World Cup round (tmpResult 0) is counted as a loss.
			if (InWorldCup.Instance.tmpResult == 0)
			{
				InWorldCup.Instance.tmpResult = 1;
			}
		}

		if (GameManager.Instance.gamePlayMode != GamePlayMode.Single_Stage && GameManager.Instance.gamePlayMode != GamePlayMode.Single_Story) {
			NetworkManager.Instance.DisConnect ();

			// Only modes other than arcade, World Cup and mini also mark the room with DEAD_ROOM.
			if (GamePlayMode.Single_Mode != GameManager.Instance.gamePlayMode && GamePlayMode.Single_World_Cup != GameManager.Instance.gamePlayMode && GamePlayMode.Single_Mini != GameManager.Instance.gamePlayMode) {
				GameCloudSaveManager.Instance.RoomStateChange(GameManager.DEAD_ROOM);
			}
		}

		if (MultiAIManager.Instance.isMultiAIStart) {
			ObscuredInt myUsedBulletCnt, myScore, enemyUsedBulletCnt, enemyScore;

			// Scores are read from the local user's side according to whether the main player is
			// that user. Only a strictly higher score wins, so ties lose, and fewer than 10 turns
			// always lose.
			if (NetworkManager.Instance.turnCount >= 10) {
				if (mainPlayer.userInfo == Common.mainUserInfo) {
					myUsedBulletCnt = InWorldCup.Instance.GetMyUsedBulletCnt ();
					myScore = InWorldCup.Instance.GetMyScore ();
					enemyUsedBulletCnt = InWorldCup.Instance.GetCurWorldCupRoundData ().rivalBulletUsedCnt;
					enemyScore = InWorldCup.Instance.GetCurWorldCupRoundData ().rivalScore;
				} else {
					myUsedBulletCnt = InWorldCup.Instance.GetCurWorldCupRoundData ().rivalBulletUsedCnt;
					myScore = InWorldCup.Instance.GetCurWorldCupRoundData ().rivalScore;
					enemyUsedBulletCnt = InWorldCup.Instance.GetMyUsedBulletCnt ();
					enemyScore = InWorldCup.Instance.GetMyScore ();
				}

				if (myScore > enemyScore) {
					InWorldCup.Instance.tmpResult = 0;
					InWorldCup.Instance.SetWorldCupRoundWinnerBgNo ();
				} else {
					InWorldCup.Instance.tmpResult = 1;
				}
			} else {
				InWorldCup.Instance.tmpResult = 1;
			}
		}
	}
}
