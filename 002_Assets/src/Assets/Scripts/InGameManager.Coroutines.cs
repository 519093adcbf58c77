/*
 * Coroutines that drive the timed parts of an in-game round: a delayed emoticon reply, async scene
 * loads that hold activation until Unity reports 0.9 progress, reward-ad completion, an
 * interstitial before the lobby, and end-of-round handling. CoEndState is the main flow. It
 * freezes both players, hides the HUD, and then splits on success or failure and on the play mode
 * (arcade Single_Mode or Single_World_Cup). For each, it updates the next-round data, captures a
 * screenshot, replaces the stage controller and opens a result panel. The Restart,
 * OnResultConfirmSingleMode and OnMoveLobby callbacks decide what happens next. State is shared
 * through Common statics and the manager singletons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Util;

public partial class InGameManager : MonoBehaviour
{
	#region emoticon
	protected IEnumerator OnSendEmoticon(int point)
	{
		int emoticonNumber;
		MultiAIManager.Instance.GetTargetNo ();
		if (point < 10) {
			// Random.Range with int arguments excludes the upper bound, so each branch is a coin
			// flip between two numbers: a score under 10 picks 4 or 5, anything else picks 1 or 3
			// (for example point 7 with a roll of 1 gives 5).
			emoticonNumber = Random.Range (0, 2) != 0 ? 5 : 4;
		} else {
			emoticonNumber = Random.Range (0, 2) != 0 ? 3 : 1;
		}

		// The chosen emoticon appears on playerInfos[1] only after a two-second pause.
		yield return new WaitForSeconds (2.0f);
		multiTunbaseInfoTop.playerInfos [1].SetEmoticon (emoticonNumber);
	}
	#endregion

	#region load new stage level
	//<summary>
	//씬과 스테이지를 다시 불러온다
	//<summary>
	private IEnumerator LoadNewSceneAndStageLevel(StageData stageData)
	{
		loadingTopPanel.SetActive (true);
		AsyncOperation async = SceneManager.LoadSceneAsync (stageData.mapSceneName);

		// Activation is held back so Common.nowStageData can be set and the BGM stopped before the
		// new scene takes over.
		async.allowSceneActivation = false;

		while (!async.isDone) {
			// While activation is off, Unity keeps progress at 0.9, so reaching it means the load
			// itself is finished.
			if (async.progress >= 0.9f) {
				Common.nowStageData = stageData;
				async.allowSceneActivation = true;
				SoundManager.Instance.StopBGM ();
				// The loop exits here instead of waiting for isDone, so the loading panel is
				// hidden and Restart is called in the same frame that activation is allowed.
				break;
			} else {
				yield return null;
			}
		}

		loadingTopPanel.SetActive (false);
		Restart ();
	}

	//<summary>
	//스테이지 레벨을 리로드한다
	//<summary>
	private IEnumerator ReLoadStageLevel()
	{
		// After a half-second pause, the loading panel is hidden and the current stage resumes
		// through ContinueStage without any scene load.
		yield return new WaitForSeconds(0.5f);
		loadingTopPanel.SetActive (false);
		ContinueStage ();
	}

	#endregion

	#region reward ads
	private IEnumerator GoldRewardEnd()
	{
		// After half a second, the prize label shows the clear coins plus the video bonus (100 +
		// 50 shows "150"), and the bonus is added to the user's gold.
		yield return new WaitForSeconds (0.5f);

		((UILabel)stageSuccessResultGroup.transform.FindChild ("PrizeLabel").GetComponent("UILabel")).text = (stageClearCoin + rewardVideoPrice).ToString();

		//코인 획득
		Common.mainUserInfo.SetUserGold (rewardVideoPrice, "ShowGoldRewardVideoStage");

		// With no game-service connection, the loading panel is hidden and a popup is shown here;
		// otherwise a cloud save starts, and this branch leaves the panel up.
		if (UM_ConnectionState.CONNECTED != SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate) {
			loadingTopPanel.SetActive (false);

			//은행에 돈 보너스 받았다는 팝업 띄우기.
			if (isRewardAdsSuccess) {
				// isRewardAdsSuccess only chooses the success or failure text; both popups format
				// rewardVideoPrice with comma grouping and send OK to RewardAdsEndBGMCheck.
				PopupDialogController.Create (StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format (StringDatabase.GetString ("UI_AdRewardSuccessDesc"), FMUtil.FormatComma(rewardVideoPrice)),
					PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty);
			} else {
				PopupDialogController.Create (StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format (StringDatabase.GetString ("UI_VideoAdFailDesc"), FMUtil.FormatComma(rewardVideoPrice)),
					PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck", string.Empty);
			}
		} else {
			GameCloudSaveManager.Instance.SaveToCloud (gameObject, "RewardAdsEndCloudSave");
		}
	}

	private IEnumerator AdsResourceLoad()
	{
		yield return new WaitForSeconds (0.1f);
		//플레이 시간 체크 / 인터스티셜
		if (AdMobMediationManager.Instance._Interstitial_Adx != null)
		{
			// The Adx interstitial is preferred when it exists; either path gets GoMoveLobby as
			// its completion callback.
			AdMobMediationManager.Instance.ShowInterstitialAdx(GoMoveLobby);
		}
		else
		{
			AdMobMediationManager.Instance.ShowInterstitial(GoMoveLobby);
		}
	}
	private IEnumerator MoveLobby()
	{
		Evledex4Unity.Instance.plusLog ("InGameManager.MoveLobby(IE)");
		Evledex4Unity.Instance.HiddenVideoIcon();

		// The lobby scene loads with activation held, using the same 0.9 progress gate as the
		// stage loader.
		AsyncOperation async = SceneManager.LoadSceneAsync ("1_Lobby");

		async.allowSceneActivation = false;

		while (!async.isDone) {
			if (async.progress == 0.9f) {
				async.allowSceneActivation = true;
			}

			// Unlike the stage loader, this loop keeps yielding until isDone, so the coroutine
			// ends only after the lobby is active.
			yield return null;
		}
	}

	/// <summary>
	/// The state parameter only separates SUCCESS from every other outcome; any non-success state
	/// takes the failure path.
	/// </summary>
	private IEnumerator CoEndState(InGameFlowState state)
	{
		bool isEndSceneLoaded = false;

		// In multiplayer modes a disconnect is only reserved here and not performed at once.
		if (GameManager.Instance.gamePlayMode == GamePlayMode.Multi_Normal || GameManager.Instance.gamePlayMode == GamePlayMode.Multi_Hard) {
			NetworkManager.Instance.DisconnectReserve = true;
		}

		if (null != mainPlayer) {
			mainPlayer.gameObject.GetComponent<FMEngineInput> ().state = PlayerState.WAITING;
		}

		if (null != rivalPlayer) {
			rivalPlayer.gameObject.GetComponent<FMEngineInput> ().state = PlayerState.WAITING;
		}

		// All in-round controls, notices and the turn timer are hidden or paused before any result
		// handling, whatever the outcome.
		inGameTimmerObject.SetActive (false);

		changeWeaponButton.SetActive (false);
		disableWindUseItemButton.SetActive (false);
		zoomUseItemButton.SetActive (false);
		bulletRemainCountGroup.gameObject.SetActive (false);
		rifleRepairNoticeLabel.gameObject.SetActive (false);
		rifleRepairCompleteNoticeLabel.gameObject.SetActive (false);
		weaponRepairAlert.SetActive (false);
		comboGroups.SetActive (false);
		exitButton.SetActive (false);
		multiTunbaseInfoTop.PauseTimer ();

		Debug.Log ("InGameManager.CoEndState 11111");

		if (state == InGameFlowState.SUCCESS) {
			SoundManager.Instance.PlaySFX (SOUND_RESOURCES.EFF_CLEAR, Vector3.zero);

			// Both upcoming modes default to MODE_IN_GAME and keep that value unless a branch
			// below replaces them.
			InGameModeType nextModeType = InGameModeType.MODE_IN_GAME;
			InGameModeType afterNextModeType = InGameModeType.MODE_IN_GAME;

			if (global::GamePlayMode.Single_Mode == GameManager.Instance.gamePlayMode) {
				//아케이드 레벨업인 경우
				if (ArcadeModeManager.Instance.isLevelUp) {
					//다음으로 넘어가기
					ArcadeModeManager.Instance.MoveToNextFromDialog ();
					// An arcade level-up hands control to ArcadeModeManager and ends the
					// coroutine, so no screenshot or result panel comes from here.
					yield break;
				}

				//다음 라운드로 초기화
				ArcadeModeManager.Instance.LoadNextSpotData ();

				ArcadeModeManager.Instance.nextArcadeData = ArcadeModeManager.Instance.GetArcadeNextSpotData ();

				if (null != ArcadeModeManager.Instance.nextArcadeData) {
					// The spot type prefix sets the next mode: "no_wind…" gives MODE_WIND_OFF,
					// "big_wind…" gives MODE_BIG_WIND, and any other prefix keeps MODE_IN_GAME.
					if (ArcadeModeManager.Instance.nextArcadeData.spotType.StartsWith ("no_wind")) {
						nextModeType = InGameModeType.MODE_WIND_OFF;
					} else if (ArcadeModeManager.Instance.nextArcadeData.spotType.StartsWith ("big_wind")) {
						nextModeType = InGameModeType.MODE_BIG_WIND;
					}

					InGameModeType[] tempArray;
					tempArray = new InGameModeType[] { InGameModeType.MODE_DEFFENCE, InGameModeType.MODE_HORDE, InGameModeType.MODE_BATTLE };
					// The mode after next is drawn uniformly from the three entries, since the
					// index range 0 to 2 excludes Length.
					afterNextModeType = tempArray[Random.Range (0, tempArray.Length)];
				}
			} else if (global::GamePlayMode.Single_World_Cup == GameManager.Instance.gamePlayMode) {
				// Round keys are built from the stage index, so index 3 reads "integrated_3".
				string roundKey = "integrated_" + Common.mainUserInfo.worldcup_Normal_currentStageIndex;
				WorldCupData data = GameDataBase.GetInstance ().GetWorldCupData (roundKey);
				if (data.spotType.StartsWith ("no_wind")) {
					nextModeType = InGameModeType.MODE_WIND_OFF;
				} else if (data.spotType.StartsWith ("big_wind")) {
					nextModeType = InGameModeType.MODE_BIG_WIND;
				}

				InGameModeType[] tempArray;
				tempArray = new InGameModeType[] { InGameModeType.MODE_DEFFENCE, InGameModeType.MODE_HORDE, InGameModeType.MODE_BATTLE };
				afterNextModeType = tempArray[Random.Range (0, tempArray.Length)];
			}

			stageController.isRemainTimeStop = true;
			mainPlayer.playerState = PlayerActionState.Wait;
			if (null != rivalPlayer) rivalPlayer.playerState = PlayerActionState.Wait;

			mainPlayer.bulletFollowCamera.ShakeCamera (1f);

			nextButton.SetActive (false);
			shareButton.SetActive (false);
			// The one-frame-scale wait lets the hidden next and share buttons drop out of the
			// frame before the screenshot is captured.
			yield return new WaitForSeconds(0.01f);

			ScreenCapture.CaptureScreenshot ("screenshot.png");

			if (global::GamePlayMode.Single_World_Cup == GameManager.Instance.gamePlayMode) {
				// tmpResult is 0 on success and 1 on failure; when isMultiPauseLeaveRoom is set,
				// it is overridden with 3 after the winner background is chosen.
				InWorldCup.Instance.tmpResult = 0;
				InWorldCup.Instance.SetWorldCupRoundWinnerBgNo ();

				if (isMultiPauseLeaveRoom) {
					InWorldCup.Instance.tmpResult = 3;
				}
			}

			if (global::GamePlayMode.Single_Mode == GameManager.Instance.gamePlayMode) {
				/*如果是胜利，更新数据库的阿凯迪成绩*/
				ArcadeModeManager.Instance.TryRecordArcadeRank ();

				// The next spot is first promoted to "now" and given nextModeType, then the
				// following spot gets afterNextModeType; each spot type is copied into Common
				// before both references are read again from the manager.
				ArcadeModeManager.Instance.nowArcadeData = ArcadeModeManager.Instance.GetArcadeNextSpotData ();
				ArcadeModeManager.Instance.SetNextSpotType (nextModeType);
				Common.nowArcadeModeType = ArcadeModeManager.Instance.nowArcadeData.spotType;

				ArcadeModeManager.Instance.nextArcadeData = ArcadeModeManager.Instance.GetArcadeNextSpotData ();
				ArcadeModeManager.Instance.SetNextSpotType (afterNextModeType);
				Common.nextArcadeModeType = ArcadeModeManager.Instance.nextArcadeData.spotType;

				//다시 데이터 초기화
				ArcadeModeManager.Instance.nowArcadeData = ArcadeModeManager.Instance.GetArcadeNowSpotData ();
				ArcadeModeManager.Instance.nextArcadeData = ArcadeModeManager.Instance.GetArcadeNextSpotData ();

				StageData data = Common.nowStageData;

				string particleName = "Wings_NoWind_Right02(Clone)";

				// An explicit wind mode picks its matching wing particle; any other mode uses the
				// spot type, where only a "no_wind" prefix gives the NoWind effect and everything
				// else gives BigWind.
				switch (ArcadeModeManager.Instance.nowArcadeData.gameType) {
				case InGameModeType.MODE_WIND_OFF:
					particleName = "Wings_NoWind_Right02(Clone)";
					break;
				case InGameModeType.MODE_BIG_WIND:
					particleName = "Wings_BigWind_Right02(Clone)";
					break;
				default:
					if (ArcadeModeManager.Instance.nowArcadeData.spotType.StartsWith ("no_wind")) {
						particleName = "Wings_NoWind_Right02(Clone)";
					} else {
						particleName = "Wings_BigWind_Right02(Clone)";
					}
					break;
				}

				// Find matches the exact instance name including "(Clone)", so an active object
				// with that name must already be in the scene.
				data.particleSnow = GameObject.Find (particleName).GetComponent<ParticleSystem> ();

				Debug.Log ("others + " + ArcadeModeManager.Instance.nowArcadeData.gameType);
				Debug.Log ("others + " + ArcadeModeManager.Instance.nextArcadeData.gameType);

				// A fresh copy of the current stage prefab is spawned, and the old controller's
				// object is destroyed before the result panel opens.
				Object tmpObject = Common.ResourceLoad ("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName);
				GameObject stageObject = Instantiate ((GameObject)tmpObject) as GameObject;
				Destroy (stageController.gameObject);
				isMultiPauseLeaveRoom = false;
				ArcadeRewardResultPanel.Create (data, nextModeType, afterNextModeType, Restart, OnResultConfirmSingleMode, OnMoveLobby);
			} else if (global::GamePlayMode.Single_World_Cup == GameManager.Instance.gamePlayMode) {
				string roundKey = "integrated_" + Common.mainUserInfo.worldcup_Normal_currentStageIndex;
				WorldCupData data = GameDataBase.GetInstance ().GetWorldCupData (roundKey);
				// A win marks the current round clear and the next index ready, so index 3 clears
				// "integrated_3" and readies "integrated_4".
				data.clear = true;

				WorldCupData nextData = GameDataBase.GetInstance ().GetWorldCupData ("integrated_" + (Common.mainUserInfo.worldcup_Normal_currentStageIndex + 1));
				nextData.ready = true;

				Object tmpObject = Common.ResourceLoad ("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName);
				GameObject stageObject = Instantiate ((GameObject)tmpObject) as GameObject;
				Destroy (stageController.gameObject);
				isMultiPauseLeaveRoom = false;
				InWorldCupRewardResultPanel.Create (data, nextModeType, afterNextModeType, Restart, OnResultConfirmSingleMode, OnMoveLobby);
			}
		}
		//SUCCESS END
		else {
			SoundManager.Instance.PlaySFX (SOUND_RESOURCES.EFF_FAIL, Vector3.zero);
			// deathPoint starts at 0 and stays there when no stage controller exists. Otherwise it
			// takes the safety points, minus 1.0 only for NoFall on passable ground (5 becomes 4).
			Common.deathPoint = 0;

			if (null != stageController) {
				if (!stageController.IsPassableGround ()) {
					Common.deathPoint = FMPlayer.GetSafetyPoints ();
				}
				// 즉사상태
				else if (Common.deathType == BattleFailState.None) {
					Common.deathPoint = FMPlayer.GetSafetyPoints ();
				}
				// 충돌
				else if (Common.deathType == BattleFailState.Other) {
					Common.deathPoint = FMPlayer.GetSafetyPoints ();
				}
				// 돌발적 사망
				else if (Common.deathType == BattleFailState.NoFall) {
					Common.deathPoint = FMPlayer.GetSafetyPoints () - 1.0f;
				}
				// 슬라이드 사망
				else {
					Common.deathPoint = FMPlayer.GetSafetyPoints ();
				}
			}
			if (null != stageController) stageController.isRemainTimeStop = true;
			mainPlayer.playerState = PlayerActionState.Wait;
			if (null != rivalPlayer) rivalPlayer.playerState = PlayerActionState.Wait;
			yield return new WaitForSeconds(0.01f);
			ScreenCapture.CaptureScreenshot("screenshot.png");

			SoundManager.Instance.PlaySFX (SOUND_RESOURCES.EFF_JINGLE_BAD);

			if (global::GamePlayMode.Single_World_Cup == GameManager.Instance.gamePlayMode) {
				InWorldCup.Instance.tmpResult = 1;
				InWorldCup.Instance.SetWorldCupRoundWinnerBgNo ();
				if (isMultiPauseLeaveRoom) {
					InWorldCup.Instance.tmpResult = 3;
				}
			}

			if (global::GamePlayMode.Single_Mode == GameManager.Instance.gamePlayMode) {
				Object tmpObject = Common.ResourceLoad ("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName);
				if (null != stageController) Destroy(stageController.gameObject);
				isMultiPauseLeaveRoom = false;
				// No next modes are passed after an arcade loss.
				ArcadeRewardResultPanel.Create (Common.nowStageData, null, null, Restart, OnResultConfirmSingleMode, OnMoveLobby);
			} else if (global::GamePlayMode.Single_World_Cup == GameManager.Instance.gamePlayMode) {
				string roundKey = "integrated_" + Common.mainUserInfo.worldcup_Normal_currentStageIndex;
				WorldCupData data = GameDataBase.GetInstance ().GetWorldCupData (roundKey);

				Object tmpObject = Common.ResourceLoad ("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName);
				if (null != stageController) Destroy(stageController.gameObject);
				isMultiPauseLeaveRoom = false;
				// After a World Cup loss, the panel gets MODE_WIND_OFF for both upcoming modes
				// instead of computed ones.
				InWorldCupRewardResultPanel.Create (data, InGameModeType.MODE_WIND_OFF, InGameModeType.MODE_WIND_OFF, Restart, OnResultConfirmSingleMode, OnMoveLobby);
			}
		}
		if (isEndSceneLoaded) {
			GameObject sceneObject = GameObject.Find (Common.RESOURCES_CAMERA);
			if (null != sceneObject) {
				Destroy (sceneObject);
			}
		}
	}

	#endregion
}
