/*
 * Prepares the in-game scene and handles its follow-up flows. Initialize resets flags, wires
 * network callbacks, hides HUD and result UI, falls back to default data when no stage is set,
 * instantiates the stage prefab named by Common.nowStageData, and sets up the main and rival
 * players for the play mode. ChangeScene loads a stage's map scene asynchronously, stores that
 * stage in Common.nowStageData just before activation, then calls Restart. GoldRewardVideoStageEnd
 * pays the reward-video gold, and ShowInterstitialGoLobby shows an interstitial ad that returns to
 * the lobby through GoMoveLobby.
 */
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
//********************************************************
//
// 인게임 매니저
// 게임내에서 사용되는 모든 UI, 인터페이스 및 로직의 전담 매니저이다.
//
//********************************************************
public partial class InGameManager : MonoBehaviour {
    //
    // 인게임 매니저 Start
    //
    public IEnumerator Initialize() {
        //초기 변수 설정
        isChangeDefaltBullet = false;
        isMultiPauseLeaveRoom = false;
        isGoMainLobby = false;

        // These delegates are assigned on every Initialize, so each call replaces any handler set
        // earlier rather than adding to it.
        NetworkManager.Instance.OnDisconnectedRival = OnDisconnectedRival;
        NetworkManager.Instance.OnDisconnected = OnDisconnected;

        //InGame System 이벤트 함수 등록
        if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.Multi_1 &&
            (int)GameManager.Instance.gamePlayMode <= (int)GamePlayMode.Neighbor &&
            !MultiAIManager.Instance.isMultiAIStart) {

            // Packet handlers are registered only when the mode's integer value lies between
            // Multi_1 and Neighbor inclusive and the multi-AI path is not running, so this check
            // depends on the enum's declaration order.
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.StartWait, OnRecvStartWait);

            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EquipWeapon, OnRecvEquipWeapon);
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EquipWeaponCancel, OnRecvEquipWeaponCancel);
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.MoveAim, OnRecvMoveAim);
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.ShootBullet, OnRecvShootBullet);
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.ChangeWeapon, OnRecvChangeWeapon);

            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.EmoticonChat, OnRecvEmoticonChat);
            
            NetworkManager.Instance.SetEventRecvFunction(PacketHeader.TurnTimeOut, OnTurnTimeOut);
        }

        // This uses the same range without the AI check, so multi-AI games still get the emoticon
        // button; the emoticon groups start hidden in every mode.
        if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.Multi_1 &&
             (int)GameManager.Instance.gamePlayMode <= (int)GamePlayMode.Neighbor) {
            emoticonButton.SetActive(true);
            emoticonGroups.SetActive(false);
        }
        else {
            emoticonButton.SetActive(false);
            emoticonGroups.SetActive(false);
        }

        // 기본 설정
        if (GameDataBase.GetInstance().stageDatase.Count <= 0) {
            // An empty stage database means nothing was loaded before this scene, so prefs, game
            // data and a fresh user info are loaded here and the stage index is forced to 300.
            Prefs.Initialize();
            GameDataBase.GetInstance().LoadData();
            Common.mainUserInfo = new UserInfo();
            Common.mainUserInfo.LoadData();
            Common.mainUserInfo.currentStageIndex = 300;
        }

        // 스테이지 1로 테스트 중 일 경우 초기화한다.
        if (Common.nowStageData == null) {
            // With no stage chosen, the controller already placed in the scene is used; its object
            // name must be "Stage_" followed by digits, or int.Parse throws.
            stageController = FindObjectOfType<StageControllerBase>();

            int currentStage = int.Parse(stageController.gameObject.name.Replace("Stage_", string.Empty));
            GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;

            // Finds the stage whose stagePrefName equals the controller's name, e.g. "Stage_12",
            // and stops at the first match.
            for (int i = 0; i < GameDataBase.GetInstance().stageDatase.Count; i++) {
                if (GameDataBase.GetInstance().stageDatase[i].stagePrefName == stageController.name) {
                    Common.nowStageData = GameDataBase.GetInstance().stageDatase[i];
                    break;
                }
            }

            Common.mainUserInfo.currentStageIndex = 300;
            // Item counts are set to 99 only on this direct-launch path.
            Common.mainUserInfo.zoomItemCount = 99;
            Common.mainUserInfo.noWindItemCount = 99;
        }

        stageInfoTop.gameObject.SetActive(false);
        singleModeInfoTop.gameObject.SetActive(false);
        multiTunbaseInfoTop.gameObject.SetActive(false);

        // The turn panel reports a timeout by calling the method named OnMultiTurnTimeOut on this
        // object.
        multiTunbaseInfoTop.eventListener = this.gameObject;
        multiTunbaseInfoTop.eventListenerFunction = "OnMultiTurnTimeOut";


        inGameTimmerObject.SetActive(false);
        
        changeWeaponButton.SetActive(false);                // 총기 교체 버튼
        disableWindUseItemButton.SetActive(false);          // No Wind 사용 UI
        zoomUseItemButton.SetActive(false);                 // 안경 사용 UI

        bulletRemainCountGroup.gameObject.SetActive(false);         // 남은 탄수
        rifleRepairNoticeLabel.gameObject.SetActive(false);         // 수리 상태 레이블
        rifleRepairCompleteNoticeLabel.gameObject.SetActive(false); // 수리 완료 레이블
        weaponRepairAlert.SetActive(false);

        comboGroups.SetActive(false);       // 콤보 상태 레이블
        exitButton.SetActive(false);        // 퇴장 버튼

        stageSuccessResultGroup.SetActive(false);   // 결과창 #1
        stageFailResultGroup.SetActive(false);      // 결과창 #2
        rushResultGroup.SetActive(false);           // 결과창 #3

        startGroup.SetActive(false);

        windContainer.SetActive(false);

        remainScopeTimeGameZoomUI.gameObject.SetActive(false);
        warringAlertUI.gameObject.SetActive(false);

        //싱글, 스토리 멀티 모드
        levelupGroup.SetActive(false);

        //초기 팝업 오픈전 클라우드 대기
        loadingTopPanel.SetActive(false);

        // 스테이지를 로드한다.
        GameObject loadStageObject = Instantiate(Common.ResourceLoad(string.Format("Prefabs/StageLevelData/{0}", Common.nowStageData.stagePrefName), FileType.prefab, false)) as GameObject;

        // If the prefab cannot be loaded, the coroutine ends here and every setup step below is
        // skipped.
        if (null == loadStageObject) {
            Debug.LogError("Not found stage level data.");
            yield break;
        }

        // A controller that was already in the scene is destroyed, so only the freshly loaded
        // stage stays.
        if (null != stageController) {
            Destroy(stageController.gameObject);
        }

        stageController = loadStageObject.GetComponent<StageControllerBase>();
        stageController.stageData = Common.nowStageData;

        // The tutorial sphere is hidden only when the stage index is 0, the mode is Normal and the
        // child exists.
        if (Common.mainUserInfo.currentStageIndex == 0 &&
            stageController.transform.FindChild("TutorialPointSphere") != null &&
            GameManager.Instance.gamePlayMode == GamePlayMode.Normal) {
            stageController.transform.FindChild("TutorialPointSphere").gameObject.SetActive(false);
        }

        //사용자 플레이어 설정
        if (null != Common.mainUserInfo) {
            // When Common.mainUserInfo is null, the player keeps whatever userInfo it already had.
            mainPlayer.userInfo = Common.mainUserInfo;
        }

        mainPlayer.Initialize();

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Normal ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
            GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini) {
            // Single-player modes never show the rival.
            mainPlayer.gameObject.SetActive(true);
            rivalPlayer.gameObject.SetActive(false);
        }
        else {
            //상대 플레이어 설정
            if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                rivalPlayer = offlineBattlePlayer2;

            // A networked game without multi-AI returns to the lobby and stops if the rival info
            // is missing, the rival has disconnected, or the connection is down; offline battle
            // and multi-AI games skip this check.
            if (GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle && !MultiAIManager.Instance.isMultiAIStart &&
                (Common.rivalUserInfo == null ||
                NetworkManager.Instance.isDisconnectedRival || !NetworkManager.Instance.isConnected)) {
                this.OnMoveLobby();
                yield break;
            }
            else {
                rivalPlayer.userInfo = Common.rivalUserInfo;
                rivalPlayer.Initialize();

                // Exactly one of the two players is visible at the start, picked by isFirstPlayer.
                mainPlayer.gameObject.SetActive(NetworkManager.Instance.isFirstPlayer);
                rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isFirstPlayer);
            }
        }

        // The turn timer is reset in every mode, including single-player.
        multiTunbaseInfoTop.ResetTimer(NetworkManager.Instance.isFirstPlayer);

        tutorial_1_EquipRifle_Desc.SetActive(false);
        tutorial_2_Aim_Desc.SetActive(false);
        tutorial_3_Shot_Desc.SetActive(false);

        // Preloading the equipped rifle's shot sound avoids a load on the first shot.
        SoundManager.Instance.PreloadSFX(Common.mainUserInfo.GetEquipRifleData().shotSoundName);

        rifleRepairDiaPrice = 0;
        rifleRepairGoldPrice = 0;

        //싱글 스토리 멀티 모드
        emoticonTimer = 0f;
        // Emoticons have a 5-second initial wait.
        emoticonWaitingTime = 5;    //초기 이모티콘 대기 시간

        // Yielding once ends the coroutine one frame later.
        yield return null;
    }

    //
    // 스테이지 맵 씬을 로드한다.
    //
    public IEnumerator ChangeScene(StageData stageData) {
        loadingTopPanel.SetActive(true);

        AsyncOperation async = SceneManager.LoadSceneAsync(stageData.mapSceneName, LoadSceneMode.Single);
        // Holding activation lets the next stage be recorded before the new scene takes over.
        async.allowSceneActivation = false;

        while (!async.isDone) {
            // While activation is held, Unity stops progress at 0.9, so this is the point where
            // loading is done and only activation is left.
            if (async.progress >= 0.9f) {
                // Initialize reads Common.nowStageData, so it has to be set before activation is
                // allowed.
                Common.nowStageData = stageData;
                async.allowSceneActivation = true;
                SoundManager.Instance.StopBGM();
                break;
            }

            yield return null;
        }

        // Because the loop breaks instead of waiting for isDone, the panel is hidden and Restart
        // is called in the same frame that activation is allowed.
        loadingTopPanel.SetActive(false);
        Restart();
    }

    //
    // 보상 동영상 시청 후 골드를 지급한다.
    //
    public IEnumerator GoldRewardVideoStageEnd() {
        // Waits half a second before paying out.
        yield return new WaitForSeconds(.5f);

        // The prize label shows the clear coins plus the video reward, e.g. 100 + 50 shows 150.
        stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = (stageClearCoin + rewardVideoPrice).ToString();
        Common.mainUserInfo.SetUserGold(rewardVideoPrice, "ShowGoldRewardVideoStage");

        // When the game service is not connected, no cloud save happens; a popup is shown and
        // closing it calls RewardAdsEndBGMCheck.
        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
            loadingTopPanel.SetActive(false);

            // isRewardAdsSuccess only picks between the success and failure texts, and both quote
            // rewardVideoPrice.
            if (isRewardAdsSuccess)
                PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false);
            else
                PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty, string.Empty, false);
        }
        else {
            // When connected, the progress is saved to the cloud and the result is reported
            // through RewardAdsEndCloudSave.
            GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "RewardAdsEndCloudSave", true);
        }
    }
    
    //
    // 전면 광고를 보여준 뒤 로비로 이동한다.
    //
    public IEnumerator ShowInterstitialGoLobby() {
        yield return new WaitForSeconds(0.1f);
        // The Adx interstitial is used when its ad object exists, and the default one otherwise;
        // either way GoMoveLobby runs as the callback.
        if (AdMobMediationManager.Instance._Interstitial_Adx != null)
            AdMobMediationManager.Instance.ShowInterstitialAdx(GoMoveLobby);
        else
            AdMobMediationManager.Instance.ShowInterstitial(GoMoveLobby);
    }
}
