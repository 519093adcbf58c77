using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Util;

public partial class InGameManager : MonoBehaviour
{

    public UIRoot uiRoot;

    public GameObject magzineInfoUI;

    public UIButton contButton;
    // zoom button
    public UIButton zoomButton;

    public UIButton fireButton;
    // ingame time Object
    public GameObject inGameTimmerObject;
    public UILabel remainTimeLabel;

    public GameObject startGroup;

    public GameObject stageSuccessResultGroup;

    public GameObject stageFailResultGroup;

    public GameObject rushResultGroup;

    public GameObject levelupGroup;

    public GameObject exitButton;

    public Vector3 windVector = Vector3.zero;

    public GameObject loadingTopPanel;

    public UISprite remainScopeTimeGameOutUI;
    public UISprite remainScopeTimeGameZoomUI;
    public UISprite warringAlertUI;

    public GameObject windContainer;

    Coroutine stageControlLogicUpdate;

    public GameObject comboGroups;

    public GameObject loadingPanel;

    public GameObject playerTurnGroup;

    public bool isRivalDisConnected = false;



    // multi user score label
    public GameObject setWinnerGroup;
    public GameObject[] player_WinEffectObject;

    public GameObject confettiEffect;

    public GameObject multiTurnTimeOut;

    public GameObject multiResultContainer;
    //-------------------------------

    public bool isUsedContinue = false;

    public GameObject readyLabel;

    public GameObject goLabel;

    public string beforeStagePrefName;

    // stage infomations
    public StageInfoTopInfoContainer stageInfoTop;

    public SingleModeTopInfoContainer singleModeInfoTop;

    public MultiTurnBaseTopInfoContaier multiTunbaseInfoTop;

    public StageControllerBase stageController;
    public GameObject uiPopupCenterPanel;

    // item ui
    public UIGrid leftButtonsGrid;
    public GameObject changeWeaponButton;
    public GameObject disableWindUseItemButton;
    public GameObject zoomUseItemButton;

    public GameObject noWindItemEffect;
    public GameObject zoomItemEffect;
    //-------------------------------

    // equipment item values
    public GameObject bulletController;

    public UILabel zoomValueLabel;
    public UILabel reloadSpeedValueLabel;
    public UILabel bulletSpeedValueLabel;
    public UILabel windMinValueLabel;
    public UILabel windMaxValueLabel;
    public UILabel decWindPowerLabel;
    public UILabel attachWindLabel;
    //-------------------------------

    //debug message
#if !UNITY_EDITOR
    public GameObject debugButtonGroups;
#endif
    public UITextList debugView;
    //-------------------------------

    // Rifle repair ui (image off)
    public UILabel rifleRepairNoticeLabel;
    public UILabel rifleRepairCompleteNoticeLabel;
    public UILabel changeDefaltBulletNoticeLabel;

    public GameObject bulletRemainCountGroup;

    // turn alert on screen ui
    public GameObject rivalTurnAlertUI;

    public GameObject UnlockNewItem;

    // tutoral ui 
    public GameObject tutorial_1_EquipRifle_Desc;
    public GameObject tutorial_2_Aim_Desc;
    public GameObject tutorial_3_Shot_Desc;
    //-------------------------------

    public InGameFlowState gameFlowState;

    public GameObject weaponRepairAlert;
    public UIAnchor topAnchor;
    public UIAnchor topLeftAnchor;
    public UIAnchor topRightAnchor;

    public GameObject emoticonButton;
    public GameObject emoticonGroups;
    public GameObject nextButton, shareButton;

    private int appearBonusCount;
    private GameObject bonusTargetObject;

    private bool isMultiPauseLeaveRoom;
    private bool isGamePlaying;
    private int rifleRepairDiaPrice;
    private int rifleRepairGoldPrice;
    private float emoticonTimer;
    private int emoticonWaitingTime = 5;
    private int soundComboCount;
    private int stageContinueCount;
    public bool isChangeDefaltBullet;
    public bool isGameStart;
    private GameObject beforeBonusHitBulletObj;

    public GameObject stageClearBonusCoinRewardButton;
    public UILabel stageClearBonusCoinReward;
    private bool isRewardAdsSuccess;
    private int rewardVideoPrice;
    private int stageClearCoin;

    private bool isGoMainLobby;
    private GameObject exitDialogObject;

    private bool isHeartBeatSound;
    private bool isTimeTickSound;
    private float lastSendMoveAimTime;

    private void Awake()
    {
        Common.InGameManager = this;
        if (PlatformToolsManager.Instance.isiPhoneXDevice)
        {
            uiRoot.fitWidth = true;
            uiRoot.fitHeight = false;

            topAnchor.pixelOffset = new Vector2(0, -100);
            topLeftAnchor.pixelOffset = new Vector2(0, -100);
            topRightAnchor.pixelOffset = new Vector2(0, -100);
        }
        else
        {
            uiRoot.fitWidth = false;
            uiRoot.fitHeight = true;
        }

        isGameStart = false;

        StartCoroutine(Initialize());

        Evledex4Unity.Instance.LogGOsChildsName(stageFailResultGroup);
    }

    void OnDestroy()
    {
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex).prefName);
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetBulletData((int)Common.mainUserInfo.currentBulletIndex).prefName);
        Common.ResourceUnload("Prefabs/Bullet/" + GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentArmIndex).prefName);

        if (stageController != null)
            Destroy(stageController.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        AdMobMediationManager.Instance.DestroyBanner();
        AdMobMediationManager.Instance.LoadInterstitialAdx();
        UIEventListener.Get(fireButton.gameObject).onPress = OnContiShoot;

        StartCoroutine(SetGameState(InGameFlowState.Initilaize));
    }

    public void OnResultConfirm()
    {
        if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.Multi_1
            && (int)GameManager.Instance.gamePlayMode < (int)GamePlayMode.DeathMatch)
        {
            MultiAIManager.Instance.isMultiAIStart = false;
            NetworkManager.Instance.LeaveRoom();
        }
        else if ((int)GameManager.Instance.gamePlayMode >= (int)GamePlayMode.DeathMatch)
        {
            NetworkManager.Instance.ResetBattleInfo();
        }

        OnMoveLobby();
    }

    public void OnResultConfirmSingleMode()
    {
        OnMoveLobby();
    }

    public void OnStageContinueUseCash()
    {
        if (Common.stageContinueCashValue[stageContinueCount] > (int)Common.mainUserInfo.cash)
        {
            Evledex4Unity.Instance.plusLog("InGameManager.OnStageContinueUseCash.LakeCash");
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                "Watch Video To Get 2 diamonds",
                PopupType.MB_OKCancle, gameObject, "showAdGetCash");
        }
        else
        {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_StageContinueUseCashTitle"),
                string.Format(StringDatabase.GetString("UI_StageContinueUseCashDesc"), Common.stageContinueCashValue[stageContinueCount]),
                PopupType.MB_OKCancle, gameObject, "StageContinueUseCashStartSave");
        }


    }

    public void StageContinueUseCashStartSave()
    {
        Common.mainUserInfo.SetUserCash(-1 * Common.stageContinueCashValue[stageContinueCount], "StageContinue_" + Common.nowStageData.index);

        ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Continue");

        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            loadingTopPanel.SetActive(true);
            GameCloudSaveManager.Instance.SaveToCloud(gameObject, "StageContinueUseCashEndSave", true);
        }
        else
        {
            ContinueStage();
        }
    }

    public void StageContinueUseCashEndSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);
        ContinueStage();
    }

    public void OnStageContinueUseAD()
    {
        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, OnAdCancelCallback);
    }

    public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
            StartCoroutine(AdContinueStage());
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(false);
            PopupDialogController.Create(
                                    StringDatabase.GetString("UI_VideoAdFailTitle"),
                                    StringDatabase.GetString("UI_VideoAdFailDesc"),
                                    PopupType.MB_OK);
        }
    }

    public IEnumerator AdContinueStage()
    {
        loadingTopPanel.SetActive(false);

        // stage first time content 
        if ((GameContentDatabase.IsOpendContent(ContentType.Combo) == true && Common.mainUserInfo.stageContinueCount_Combo == 0)
            || (GameContentDatabase.IsOpendContent(ContentType.ScoreBonus) == true && Common.mainUserInfo.stageContinueCount_ScoreBonus == 0)
            || (!Common.mainUserInfo.isUsedContinue_FistWindFin && Common.mainUserInfo.currentStageIndex == StageIndex.NormalMode_WindFin)
            || (GameContentDatabase.IsOpendContent(ContentType.SpeedBonus) == true && Common.mainUserInfo.stageContinueCount_SpeedBonus == 0))
        {

            switch (Common.nowStageData.newContentType)
            {
                case ContentType.Combo:
                    Common.mainUserInfo.stageContinueCount_Combo = 1;
                    Common.mainUserInfo.SaveUserInfo();
                    break;

                case ContentType.ScoreBonus:
                    Common.mainUserInfo.stageContinueCount_ScoreBonus = 1;
                    Common.mainUserInfo.SaveUserInfo();
                    break;

                case ContentType.SpeedBonus:
                    Common.mainUserInfo.stageContinueCount_SpeedBonus = 1;
                    Common.mainUserInfo.SaveUserInfo();
                    break;
                default:
                    break;
            }

            if (Common.mainUserInfo.currentStageIndex == StageIndex.NormalMode_WindFin
                && !Common.mainUserInfo.isUsedContinue_FistWindFin)
            {
                Common.mainUserInfo.isUsedContinue_FistWindFin = true;
                Common.mainUserInfo.SaveUserInfo();
            }
        }
        //-------------------------------
        isGamePlaying = true;

        GameManager.Instance.showedInterstitialAdCount++;

        GameObject newStageController = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName)) as GameObject;
        if (newStageController == null)
        {
            Debug.LogError("Not found stage level data.");
            yield break;
        }

        newStageController.GetComponent<StageControllerBase>().currentScore = stageController.currentScore;
        newStageController.GetComponent<StageControllerBase>().currentStep =  stageController.currentStep;

        Destroy(stageController.gameObject);
        stageController = newStageController.GetComponent<StageControllerBase>();

        if (stageControlLogicUpdate != null)
            StopCoroutine(stageControlLogicUpdate);

        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

        // Add during gameplay variable
        isUsedContinue = true;
        stageController.isTimeOut = false;
        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        if (Common.nowStageData.limitTime != 0)
            stageController.remainTime = Common.nowStageData.limitTime;


        mainPlayer.equipGunController.remainBulletCount = Common.stageContinueAddBullet;
        stageInfoTop.remainBulletLabel.text = "" + mainPlayer.equipGunController.remainBulletCount;

        stageFailResultGroup.SetActive(false);
        //-------------------------------

        // Add stage continue count;
        if (Common.nowStageData.stageGrade != 0
            && stageContinueCount < Common.stageContinueCashValue.Length - 1)
            stageContinueCount++;

        // Stage start
        StartCoroutine(SetGameState(InGameFlowState.Wait));
    }

    public void OnAdCancelCallback()
    {
        loadingTopPanel.SetActive(false);
    }

    public void OnExitButton()
    {
        if (exitDialogObject != null || !isGamePlaying || isGoMainLobby)
            return;

        exitDialogObject = PopupDialogController.Create(
            StringDatabase.GetString("UI_DialogTitleExit"),
            StringDatabase.GetString("UI_EndGameGoToLobby"),
            PopupType.MB_OKCancle, gameObject, "OnExitButtonConfirm", "OnExitButtonCancel");

        PopupDialogController popupDialog = FindObjectOfType<PopupDialogController>();
        EquipmentViewContainer equipmentView = FindObjectOfType<EquipmentViewContainer>();
        ChargeShopContainer chargeShop = FindObjectOfType<ChargeShopContainer>();

        if ((popupDialog == null && chargeShop == null) || equipmentView == null)
        {
            mainPlayer.isPlayerControl = false;
            multiTunbaseInfoTop.PauseTimer();
            Time.timeScale = 0f;
            stageController.AllStopMoveTarget(true);
        }
    }

    public void OnExitButtonConfirm()
    {
        OnExitButtonCancel();
        OnResultConfirm();
    }

    public void OnRestart()
    {
        Evledex4Unity.Instance.plusLog("InGameManager.OnRestart");
        Evledex4Unity.Instance.HiddenVideoIcon();
        Evledex4Unity.Instance.ShowFullScreenAd("16");

        bool isFullAdCall =
            (GameManager.Instance.gamePlayMode == GamePlayMode.SinglePlay
                && stageController.stageEndState == StageEndState.Fail
                && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
            || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode
            || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini
            || (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount
                && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0);

        if (isFullAdCall)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy == true)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            if (AdMobMediationManager.Instance._Interstitial_Adx != null)
                AdMobMediationManager.Instance.ShowInterstitialAdx(Restart);
            else
                AdMobMediationManager.Instance.ShowInterstitial(Restart);
        }
        else
        {
            Restart();
        }

        Debug.Log("OnRestart");
    }

    public void Restart()
    {
        Debug.Log("Restart");

        if (!mainPlayer.audioListener.activeInHierarchy && Prefs.GetBoolean(PrefsKeys.SettingSFX, true))
            mainPlayer.audioListener.SetActive(true);

        if (loadingTopPanel.activeInHierarchy)
            loadingTopPanel.SetActive(false);

        if (!beforeStagePrefName.Contains(Common.nowStageData.stagePrefName))
            Common.ResourceUnload("Prefabs/StageLevelData/" + beforeStagePrefName);

        GameObject newStageController = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;
        if (newStageController == null)
        {
            Debug.LogError("Not found stage level data.");
            return;
        }

        Destroy(stageController.gameObject);
        stageController = newStageController.GetComponent<StageControllerBase>();
        stageController.isTimeOut = false;
        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        if (stageControlLogicUpdate != null)
            StopCoroutine(stageControlLogicUpdate);

        rushResultGroup.SetActive(false);
        stageSuccessResultGroup.SetActive(false);
        stageFailResultGroup.SetActive(false);

        mainPlayer.transform.rotation = Quaternion.Euler(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
        mainPlayer.ResetPlayerItem();
        mainPlayer.SetWaitPosition();

        StartCoroutine(SetGameState(InGameFlowState.Initilaize));

        beforeStagePrefName = Common.nowStageData.stagePrefName;
    }

    public void OnNextStage()
    {
        Evledex4Unity.Instance.plusLog("InGameManager.OnNextStage");
        Evledex4Unity.Instance.ShowFullScreenAd("17");

        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount
            && Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0)
        {
            loadingTopPanel.SetActive(true);

            if (mainPlayer.audioListener.activeInHierarchy == true)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            if (AdMobMediationManager.Instance._Interstitial_Adx != null)
                AdMobMediationManager.Instance.ShowInterstitialAdx(NextStage);
            else
                AdMobMediationManager.Instance.ShowInterstitial(NextStage);
        }
        else
        {
            NextStage();
        }

        Debug.Log("OnNextStage");
    }

    public void NextStage()
    {
        Debug.Log("NextStage");

        if (!mainPlayer.audioListener.activeInHierarchy && Prefs.GetBoolean(PrefsKeys.SettingSFX, true))
            mainPlayer.audioListener.SetActive(true);

        if (loadingTopPanel.activeInHierarchy)
            loadingTopPanel.SetActive(false);

        StageData nextStageData = GameDataBase.GetInstance().stageDatase[(int)Common.nowStageData.index + 1];
        if (nextStageData.mapSceneName != Common.nowStageData.mapSceneName)
        {
            StartCoroutine(ChangeScene(nextStageData));
            return;
        }

        Common.nowStageData = nextStageData;
        Restart();
    }

    public void OnExitButtonCancel()
    {
        PopupDialogController popupDialog = FindObjectOfType<PopupDialogController>();
        EquipmentViewContainer equipmentView = FindObjectOfType<EquipmentViewContainer>();
        ChargeShopContainer chargeShop = FindObjectOfType<ChargeShopContainer>();

        if ((popupDialog == null && chargeShop == null) || equipmentView == null)
        {
            mainPlayer.isPlayerControl = true;
            Time.timeScale = 1f;

            if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
            {
                OfflineBattleStopMoveTarget();
            }
            else
            {
                multiTunbaseInfoTop.StartTimer();
                stageController.AllStopMoveTarget(false);
            }
        }

        exitDialogObject = null;
    }

    public void ContinueStage()
    {
        Evledex4Unity.Instance.plusLog("InGameManager.ContinueStage");
        Evledex4Unity.Instance.HiddenVideoIcon();

        // Add stage continue count;
        if (stageContinueCount < Common.stageContinueCashValue.Length - 1)
            stageContinueCount++;

        isGamePlaying = true;

        GameManager.Instance.showedInterstitialAdCount++;

        GameObject newStageController = Instantiate(Common.ResourceLoad("Prefabs/StageLevelData/" + Common.nowStageData.stagePrefName, FileType.prefab, true)) as GameObject;
        if (newStageController == null)
        {
            Debug.LogError("Not found stage level data.");
            return;
        }

        newStageController.GetComponent<StageControllerBase>().currentScore = stageController.currentScore;
        newStageController.GetComponent<StageControllerBase>().currentStep = stageController.currentStep;

        Destroy(stageController.gameObject);
        stageController = newStageController.GetComponent<StageControllerBase>();

        if (stageControlLogicUpdate != null)
            StopCoroutine(stageControlLogicUpdate);

        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());

        // Add during gameplay variable
        isUsedContinue = true;
        stageController.isTimeOut = false;
        stageController.stageEndState = StageEndState.NotYet;
        stageController.stageData = Common.nowStageData;

        if (Common.nowStageData.limitTime != 0)
            stageController.remainTime = Common.nowStageData.limitTime;

        mainPlayer.equipGunController.remainBulletCount = Common.stageContinueAddBullet;
        stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

        stageFailResultGroup.SetActive(false);

        // Stage start
        StartCoroutine(SetGameState(InGameFlowState.Wait));
    }

    public void SetLoading()
    {
        if (loadingTopPanel.gameObject.activeInHierarchy == true)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(true);
        }
    }

    public void OnClickStageClearBonusCoinReward()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_DialogTitleMessage"),
                StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"),
                PopupType.MB_OK);
            return;
        }

        PopupDialogController.Create(
            StringDatabase.GetString("UI_DialogTitleMessage"),
            string.Format(StringDatabase.GetString("UI_StageClearBonusCoinDesc"), FMUtil.FormatComma(Common.stageClearBonusCoinReward)),
            PopupType.MB_OKCancle, gameObject, "StartStageClearBonusCoinReward");
    }

    public void StartStageClearBonusCoinReward()
    {
        loadingTopPanel.SetActive(true);
        isRewardAdsSuccess = false;

        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnRewardAdCallback, SetLoading);
    }

    public void OnRewardAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
            stageClearBonusCoinRewardButton.SetActive(false);
            rewardVideoPrice -= stageClearCoin;
            isRewardAdsSuccess = true;

            StartCoroutine(GoldRewardVideoStageEnd());
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            isRewardAdsSuccess = false;
            rewardVideoPrice = 0;
            loadingTopPanel.SetActive(false);
            RewardAdsEndBGMCheck();
        }
        else
        {
            rewardVideoPrice -= stageClearCoin;
            isRewardAdsSuccess = false;
            rewardVideoPrice = (GameDataBase.GetInstance().rewardVideoPrice / 2);

            StartCoroutine(GoldRewardVideoStageEnd());
        }
    }

    public IEnumerator AddRewardAds()
    {
        Common.mainUserInfo.SetUserCash(rewardVideoPrice, "AdsReward");
        AdMobMediationManager.Instance.SetSuccessAdsView();
        ExtraSDKManager.Instance.VideoRewardLog();
        Common.mainUserInfo.goldRewardVideoCheckCount++;

        Common.mainUserInfo.isRate = true;
        Prefs.SetBoolean(PrefsKeys.IsRateCheck, true);
        Common.mainUserInfo.SaveUserInfo();

        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            GameCloudSaveManager.Instance.SaveToCloud(gameObject, "RewardAdsEndCloudSave", true);
        }
        else
        {
            RewardAdsEndBGMCheck();
        }

        yield return null;
    }

    public void RewardAdsEndCloudSave(string endCloudSaveResultDesc)
    {
        loadingTopPanel.SetActive(false);

        if (isRewardAdsSuccess)
        {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_AdRewardSuccessTitle"),
                string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc,
                PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck");
        }
        else
        {
            PopupDialogController.Create(
                StringDatabase.GetString("UI_VideoAdFailTitle"),
                string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc,
                PopupType.MB_OK, gameObject, "RewardAdsEndBGMCheck");
        }
    }

    public void RewardAdsEndBGMCheck()
    {
    }

    public void OnMoveLobby()
    {
        isGoMainLobby = true;
        loadingTopPanel.SetActive(true);

        bool isFullAdCall = false;
        if (GameManager.Instance.showedInterstitialAdCount >= GameDataBase.GetInstance().interstitialAdGameCount)
        {
            if (Prefs.GetInt(PrefsKeys.ReviewPopupShowCount, 0) > 0 || (int)Common.mainUserInfo.currentStageIndex > 4)
            {
                isFullAdCall = true;
            }
        }

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
        {
            isFullAdCall = true;
        }

        if (isFullAdCall)
        {
            // for effect remove
            if (mainPlayer.audioListener.activeInHierarchy == true)
            {
                mainPlayer.audioListener.SetActive(false);
            }

            StartCoroutine(OnShowInterstitial());
        }
        else
        {
            GoMoveLobby();
        }

        Debug.Log("OnMoveLobby");
    }

    private IEnumerator OnShowInterstitial()
    {
        yield return null;

        Evledex4Unity.Instance.plusLog("InGameManager.OnMoveLobby");
        Evledex4Unity.Instance.ShowFullScreenAd("02");
        Evledex4Unity.Instance.HiddenVideoIcon();

        yield return null;

        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
        {
            AdMobMediationManager.Instance.ShowInterstitialAdx(GoMoveLobby);
            yield break;
        }

        AdMobMediationManager.Instance.ShowInterstitial(GoMoveLobby);
        
    }

    public void GoMoveLobby()
    {
        StartCoroutine(MoveLobby());
    }

    public bool isInitialize = false;

    private bool isUsedZoomItemInTurn = false;
    private bool isUsedNoWindItemInTurn = false;

    public PlayerManager mainPlayer;
    public PlayerManager rivalPlayer;
    public PlayerManager offlineBattlePlayer2;

    public float windMaxValue;
    public float windMinValue;
    private Vector3 netRivalWind = Vector3.zero;

    public void RefreshComboCount(int comboCount, bool isReset = false)
    {
        comboGroups.SetActive(true);
        comboGroups.GetComponentInChildren<UILabel>().text = comboCount.ToString();
        UIHelper.ResetForwardTweener(comboGroups);
    }

    public void DisComboCount()
    {
        comboGroups.SetActive(false);
    }

    // If the game adds a score
    public void AddScore(int addScore)
    {
        if ((int)GameManager.Instance.gamePlayMode == (int)GamePlayMode.SinglePlay)
        {
            stageController.currentScore += addScore;
            stageInfoTop.AddScore(addScore);
        }
        else if ((int)GameManager.Instance.gamePlayMode == (int)GamePlayMode.Single_Mini || (int)GameManager.Instance.gamePlayMode == (int)GamePlayMode.Single_Mode)
        {
            stageController.currentScore += addScore;
            singleModeInfoTop.AddScore(stageController.currentScore);
        }
        else
        {
            int changedScore;
            if (NetworkManager.Instance.isMyTurn)
                changedScore = NetworkManager.Instance.myScore += addScore;
            else
                changedScore = NetworkManager.Instance.rivalScore += addScore;

            multiTunbaseInfoTop.ResetScore(NetworkManager.Instance.isMyTurn, changedScore);
        }

    }

    public void ResetItemButtonsInfo()
    {
        disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
        disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();

        zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
        zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
    }

    public void OnUnLockNewItemMoveMenu()
    {
        OnNewItemOpenButton();
    }

    private int GetRewardGold(MedalType beforeMedal, MedalType nowMedal)
    {
        if (nowMedal == MedalType.NoneMedal)
            return Common.nowStageData.rewardGold0;
        else if (nowMedal == MedalType.SilverMedal)
            return Common.nowStageData.rewardGold1;
        else if (nowMedal == MedalType.GoldMedal)
            return Common.nowStageData.rewardGold2;
        else
            return Common.nowStageData.rewardGold0;
    }
}
