/*
 * Runs the main lobby screen: it sets up the top bar, tab buttons, banners and back-key handling,
 * and launches game modes. Awake loads core data if nothing has loaded it yet and fixes the layout
 * for the device. Start picks the opening tab from MoveOpenMenuManager, the last play mode or a
 * one-time random roll, then clears those hints. Tab changes go through SelectedMainLobbyButton,
 * keyed by a button's name parsed into SelectedLobbyType. Every mode start builds a StageData and
 * hands it to the ChangeScene coroutine. Rewarded-ad results flow from OnAdCallback through
 * AddRewardAds to a popup, with an optional cloud save in between.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Util;
using System;
using System.Diagnostics;
using SA.Common.Pattern;


public class MainLobbyController : MonoBehaviour
{
	/// <summary>
	/// Name of the method the OK button calls in the EndSocialCloudSave popup; the popup calls it
	/// on this GameObject by name.
	/// </summary>
	String moveSocialMenu = string.Empty;
	/// <summary>
	/// Static handle to the lobby, assigned in Awake; a later Awake replaces it.
	/// </summary>
	public static MainLobbyController _instance;

	/// <summary>
	/// Also blocks the back key in Update while it is active, and is toggled by SetLoading during
	/// ads.
	/// </summary>
	public GameObject loadingTopPanel;	// Show when loading on this screen
	/// <summary>
	/// Indexed by (int)SelectedLobbyType, so the array order must match the enum order from Stage
	/// up to, but not including, Size.
	/// </summary>
	public GameObject[] mainLobbyButtons;
	public GameObject currentViewTab;
	public GameObject miniGameButton;

	public LobbyStageViewContainer lobbyViewContainer;
	public LobbyTimeRaceViewContainer timeRaceViewContainer;
	public LobbyMultiViewContainer multiViewContainer;
	public EquipmentViewContainer equipmentViewContainer;

	public SettingContainer settingContainer;
	public ChargeShopContainer chargeShopContainer;
	public PackageShopContainer packageShopContainer;

	/// <summary>
	/// Size means "no tab selected yet"; any other value is the tab whose button is highlighted.
	/// </summary>
	public SelectedLobbyType selectedLobbyType;
	public UIPanel crossPromotionBannerPanel;
	public UITexture crossPromotionBannerTexture;
	/// <summary>
	/// When true, the next SelectedMainLobbyButton call rebuilds the tab even if it is already
	/// selected; that call then clears the flag.
	/// </summary>
	public bool stageListReset = false;

	public UILabel userLevelLabel;
	public UILabel userExpLabel;
	public UILabel goldLabel;
	public UILabel cashLabel;		//=diamond
	public UILabel rewardVideoRemainTimeLabel;
	public UIProgressBar userExpProgressLabel;
	public GameObject freeCoinButton;
	bool isPossibleShowRewardVideo;

	/// <summary>
	/// Chooses between the success popup and the fail popup once the ad reward has been granted.
	/// </summary>
	bool isRewardAdsSuccess;
	/// <summary>
	/// Gold granted for the current ad: the full database price, half of it, or 0.
	/// </summary>
	int rewardVideoPrice;
	
	public UIRoot uiRoot;
	public UIAnchor topAnchor;
	public UIAnchor topLeftAnchor;
	public UIAnchor topRightAnchor;
	public UIAnchor bottomAnchor;
	public UIAnchor crossBannertopRightAnchor;
	public GameObject iPhoneXPanel;

	public UISprite admobBannerBG;
	public GameObject crossMainBanner;

	void Awake()
	{
		// An empty stage list means no earlier scene has loaded the database, so prefs, game data,
		// user info and the menu manager are set up here before anything reads them.
		if(GameDataBase.GetInstance().stageDatase.Count <= 0)
		{
			Prefs.Initialize();
			GameDataBase.GetInstance().LoadData();
			Common.mainUserInfo = new UserInfo();
			Common.mainUserInfo.LoadData();
			MoveOpenMenuManager.Instance.Initialize();
		}

		Evledex4Unity.Instance.plusLog("MainLobbyController.awake");
		Evledex4Unity.Instance.showTopVideoIcon();
		Evledex4Unity.Instance.LogGOsChildsName(freeCoinButton);

		// Marks "no tab selected" so the first SelectedMainLobbyButton call skips deactivating a
		// previous button.
		selectedLobbyType = SelectedLobbyType.Size;
		lobbyViewContainer.gameObject.SetActive(true);
		timeRaceViewContainer.gameObject.SetActive(false);
		multiViewContainer.gameObject.SetActive(false);
		equipmentViewContainer.gameObject.SetActive(false);
		settingContainer.gameObject.SetActive(false);
		_instance = this;

		isRewardAdsSuccess = false;
		rewardVideoPrice = 0;
		
		// Fills the free-coin button text with the reward price from the database, formatted with
		// thousands separators.
		freeCoinButton.transform.FindChild("FreeCoinDescLabel").GetComponent<UILabel>().text
			= string.Format(StringDatabase.GetString("UI_FreeCoinDesc"), FMUtil.FormatComma(GameDataBase.GetInstance().rewardVideoPrice));

		AdMobMediationManager.Instance.CheckLoadReward();

		// iPhoneX대응을 위해 가로사이즈 기준으로 노드 사이즈 맞추기
		if(PlatformToolsManager.Instance.isiPhoneXDevice)
		{
			// The scaling is based on width instead of height, and the anchors are pushed in from
			// the edges: top anchors move down 100 px, the bottom anchor moves up 100 px and the
			// cross-banner anchor moves down 220 px.
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;
			iPhoneXPanel.SetActive(true);
			topAnchor.pixelOffset = new Vector2(0.0f, -100.0f); 
			topLeftAnchor.pixelOffset = new Vector2(0.0f, -100.0f);
			topRightAnchor.pixelOffset = new Vector2(0.0f, -100.0f);
			bottomAnchor.pixelOffset = new Vector2(0.0f, 100.0f);
			crossBannertopRightAnchor.pixelOffset = new Vector2(0.0f, -220.0f);
		} else
		{
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
			iPhoneXPanel.SetActive(false);
		}
	}

	// Use this for initialization
	void Start()
	{
		Common.GetCountryCode();
		MultiAIManager.Instance.isMultiAIStart = false;

		if(!SoundManager.Instance.IsPlayBGM())
			SoundManager.Instance.PlayBGM(BGMSound.bgm_lobby);

		// Hides the selected-state icon on every tab button before a tab is chosen; the loop
		// relies on Stage being the lowest value below Size.
		for(SelectedLobbyType i = SelectedLobbyType.Stage; i < SelectedLobbyType.Size; i++)
		{
			mainLobbyButtons[(int)i].transform.FindChild("ICONGroup").gameObject.SetActive(false);
		}

		// 최초 진입이거나, 스페셜 클리어 후 돌아 올 땐 메뉴 랜덤 노출
		if(MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Size &&
			 Common.mainUserInfo.currentStageIndex >= 15 &&
			 !Common.isRandomShowedMainMenu)
		{
			// Random.Range with int arguments excludes the upper bound, so randValue is 1 to 99.
			// The table is read as cumulative thresholds. For example, with thresholds 30, 60 and
			// 100 and a roll of 45, index 0 fails and index 1 wins. If no threshold reaches the
			// roll, the menu hint stays Size.
			int randValue = UnityEngine.Random.Range(1, 100);
			for(int i = 0; i < Common.randomShowMainMenu.Length; i++)
			{
				if(Common.randomShowMainMenuProbability[i] >= randValue )
				{
					MoveOpenMenuManager.Instance.moveMainLobbyMenu = Common.randomShowMainMenu[i];
					break;
				}
			}
		}
		// Set whether or not a roll happened, so later lobby entries skip the random pick unless
		// something else clears the flag.
		Common.isRandomShowedMainMenu = true;

		// Either the mode just played or an explicit menu hint chooses the tab. A new GameObject
		// is created only to carry a name that SelectedMainLobbyButton parses into
		// SelectedLobbyType.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode
			 || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.TimeRace)
		{
			SelectedMainLobbyButton(new GameObject("TimeRace"));
			StartCoroutine(crossMainBanner.GetComponent<CrossMainBannerController>().UpdateCrossMainBannerRandom());
		}
		else if(((int)GamePlayMode.Multi_1 <= (int)GameManager.Instance.gamePlayMode && (int)GameManager.Instance.gamePlayMode <= (int)GamePlayMode.OfflineBattle)
			 || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Multi)
		{
			SelectedMainLobbyButton(new GameObject("Multi"));
			StartCoroutine(crossMainBanner.GetComponent<CrossMainBannerController>().UpdateCrossMainBannerRandom());
		}
		else if(MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.ItemShop)
		{
			SelectedMainLobbyButton(new GameObject("Equipment"));
			StartCoroutine(crossMainBanner.GetComponent<CrossMainBannerController>().UpdateCrossMainBannerRandom());
		}
		else if(GameObject.Find("Stage") == null || MoveOpenMenuManager.Instance.moveMainLobbyMenu == MainLobbyMenu.Stage)
		{
			// 스테이지 데이터를 읽지 못한 경우인데, 성공할 때까지 요청하도록 변경하여 어차피 있을 수 없음
			SelectedMainLobbyButton(new GameObject("Stage"));
		}
		else
		{
			// An active object named "Stage" exists here, so it is passed in directly.
			SelectedMainLobbyButton(GameObject.Find("Stage").gameObject);
		}
		// Clears the hint after use so the next lobby entry is not forced back to the same tab.
		MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Size;

		UpdateUserInfo();

		crossPromotionBannerPanel.gameObject.SetActive(false);

		//----cp-linked용    최초실행일 때는 OnBanner를 받기 전에 Admob배너 광고 표시////
		CheckFirstShowMoreGame();

		rewardVideoRemainTimeLabel.gameObject.SetActive(false);
		freeCoinButton.gameObject.SetActive(true);
		miniGameButton.gameObject.SetActive(false);
		isPossibleShowRewardVideo = false;
		// Reset only after the tab choice above has read the previous mode.
		GameManager.Instance.gamePlayMode = GamePlayMode.Size;

		packageShopContainer.PackageShopInitialize();

		if(Prefs.GetBoolean(PrefsKeys.isFirstPlay, true) == true)
		{
			Prefs.SetBoolean(PrefsKeys.isFirstPlay, false);
		}
	}

	/// <summary>
	/// Shows the downloaded cross-promotion image only if it exists, has not been shown and has a
	/// URL. Otherwise the panel stays hidden and an ad banner is loaded in its place.
	/// </summary>
	void CrossPromotionBanner()
	{
		Evledex4Unity.Instance.plusLog("MainLobbyController.CrossPromotionBanner");
		if(null != GameManager.Instance.crossPromotionBannerImage 
			 && !GameManager.Instance.crossPromotionBannerShowed
			 && GameManager.Instance.crossPromotionBannerImage_url != string.Empty)
		{
			crossPromotionBannerTexture.mainTexture = GameManager.Instance.crossPromotionBannerImage;
			crossPromotionBannerPanel.gameObject.SetActive(true);
		}
		else
		{
			crossPromotionBannerPanel.gameObject.SetActive(false);
			AdMobMediationManager.Instance.LoadBannerAdx();
		}
	}

	void FixedUpdate()
	{
	}

	/// <summary>
	/// Makes the reward video available again: it hides the countdown and mini-game button and
	/// shows the free-coin button.
	/// </summary>
	void UpdateRewardAdsTime()
	{
		isPossibleShowRewardVideo = true;
		rewardVideoRemainTimeLabel.gameObject.SetActive(false);
		miniGameButton.gameObject.SetActive(false);
		freeCoinButton.gameObject.SetActive(true);
	}

	// Update is called once per frame
	void Update()
	{
		// Handle back button presses
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// 날짜가 바뀌어서 새롭게 불러오는 중에는 백 키를 무시해야 함
			if (loadingTopPanel.activeInHierarchy || chargeShopContainer.loadingTopPanel.activeInHierarchy)
			{
				return;
			}

			// FindObjectOfType only returns active objects, so a null here means that kind of
			// overlay is not on screen.
			PopupDialogController popupDialogController = UnityEngine.Object.FindObjectOfType(typeof(PopupDialogController)) as PopupDialogController;
			EquipmentViewContainer equipmentViewController = UnityEngine.Object.FindObjectOfType(typeof(EquipmentViewContainer)) as EquipmentViewContainer;
			MoreGameContainer moreGameContainer = UnityEngine.Object.FindObjectOfType(typeof(MoreGameContainer)) as MoreGameContainer;

			if (popupDialogController != null)
			{
				popupDialogController.AndroidBackKey();
			}
			else if(moreGameContainer != null)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				moreGameContainer.OnClose();
			}
			// Close order: cross banner -> Package Shop -> user setting -> Shop -> view StageSelectBoard -> view AbilityHelpInfoPopup -> multi room
			else if(this.crossPromotionBannerPanel.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				OnClickCrossPromotionBannerClose();
			}
			else if(this.packageShopContainer.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.packageShopContainer.OnClose();
			}
			else if(settingContainer.gdprController.settingGDPRAppCloseObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.settingContainer.gdprController.OnClickCloseAppQuit();
			}
			else if(settingContainer.gdprController.settingGDPRCheckObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.settingContainer.gdprController.OnCloseSettingGDPRCheckObject();
			}
			else if(settingContainer.languageTypeSelect.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.settingContainer.OnCloseLanguageTypeSelect();
			}
			else if(this.settingContainer.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.settingContainer.OnClickCloseSetting();
			}
			else if(this.chargeShopContainer.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.chargeShopContainer.OnClose();
			}
			else if(this.lobbyViewContainer.stageInfoPopup.gameObject.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.lobbyViewContainer.OnCloseStagePopup();
			}
			else if(equipmentViewController != null && equipmentViewController.abilityHelpInfoPopup.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				equipmentViewController.OnCloseAbilityInfoPopup();
			}
			else if(this.multiViewContainer.leaveRoomButton.activeInHierarchy)
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				this.multiViewContainer.OnLeaveRoom();
			}
			else
			{
				SoundManager.Instance.PlaySFX("sys_back_button", 0f, false);
				// The quit popup calls OnConfirmApplicationQuit on this GameObject by name, so
				// renaming that method breaks the OK button.
				PopupDialogController.Create(StringDatabase.GetString("UI_ApplicationQuitTitle"), 
					StringDatabase.GetString("UI_ApplicationQuitMsg"), PopupType.MB_OKCancle, this.gameObject, "OnConfirmApplicationQuit", string.Empty, string.Empty, true);
				
				Evledex4Unity.Instance.ShowFullScreenAd("13");
			}
		}
	}

	/// <summary>
	/// Refreshes the top bar from Common.mainUserInfo; gold and cash are cast to int before comma
	/// formatting.
	/// </summary>
	public void UpdateUserInfo()
	{
		userLevelLabel.text = Common.mainUserInfo.level.ToString();
		userExpLabel.text = Common.mainUserInfo.expValue.ToString();
		goldLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.gold);
		cashLabel.text = FMUtil.FormatComma((int)Common.mainUserInfo.cash);

		if(GameDataBase.GetInstance().IsMaxLevel(Common.mainUserInfo.level))
		{
			userExpLabel.text = "MAX";
			userExpProgressLabel.value = 1.0f;
		}
		else
		{
			// Not at max level: shows progress within the current level. For example, a display
			// exp of 30 out of 120 shows "30/120" and fills the bar to 0.25. The label set above
			// is overwritten in both branches.
			float userExp = GameDataBase.GetInstance().DisplayExp(Common.mainUserInfo.level, Common.mainUserInfo.expValue);
			float maxExp = GameDataBase.GetInstance().DisplayNextExp(Common.mainUserInfo.level);
			userExpLabel.text = string.Format("{0}/{1}", userExp, maxExp);
			userExpProgressLabel.value = userExp / maxExp;
		}
	}

	/// <summary>
	/// The button's name must parse into SelectedLobbyType, and that value indexes
	/// mainLobbyButtons.
	/// </summary>
	public void SelectedMainLobbyButton(GameObject selectedButton)
	{
		// 선택한 버튼이 같은 버튼인지 체크
		if(!stageListReset && selectedLobbyType == EnumUtil<SelectedLobbyType>.Parse(selectedButton.name))
		{
			return;
		}

		// 이전 버튼을 비 활성화 시키고, 클릭한 버튼을 활성화 한다.
		if(selectedLobbyType != SelectedLobbyType.Size)
		{
			GameObject previousButton = mainLobbyButtons[(int)selectedLobbyType];
			UIHelper.ResetForwardTweener(previousButton, false);
			previousButton.transform.FindChild("ICONGroup").gameObject.SetActive(false);
		}

		// If the parsed type matches none of the four branches below, currentViewTab still refers
		// to the tab just hidden, so the closing tween is skipped.
		selectedLobbyType = EnumUtil<SelectedLobbyType>.Parse(selectedButton.name);
		GameObject nowSelectedButton = mainLobbyButtons[(int)selectedLobbyType];

		UIHelper.ResetReverseTweener(nowSelectedButton, false);
		nowSelectedButton.transform.FindChild("ICONGroup").gameObject.SetActive(true);

		// 이전 Tab window를 비 활성화 시킨다.
		if(null != currentViewTab)
		{
			currentViewTab.SetActive(false);
		}

		Evledex4Unity.Instance.plusLog("MainLobbyController.SelectedMainLobbyButton== " + selectedLobbyType.ToString());
		// 이동하려는 Tab Window를 찾아 활성화 시킨다.
		if(selectedLobbyType == SelectedLobbyType.Stage)
		{
			Evledex4Unity.Instance.ShowFullScreenAd("15");
			lobbyViewContainer.ResetViewContainer();
			currentViewTab = lobbyViewContainer.gameObject;
			currentViewTab.SetActive(true);

			// 일정 확률로 랭킹 배너 노출
			StartCoroutine(crossMainBanner.GetComponent<CrossMainBannerController>().UpdateCrossMainBannerRandom());
		}
		else if(selectedLobbyType == SelectedLobbyType.TimeRace)
		{
			currentViewTab = timeRaceViewContainer.gameObject;
			currentViewTab.SetActive(true);
		}
		else if(selectedLobbyType == SelectedLobbyType.Multi)
		{
			currentViewTab = multiViewContainer.gameObject;
			currentViewTab.SetActive(true);
		}
		else if(selectedLobbyType == SelectedLobbyType.Equipment)
		{
			currentViewTab = equipmentViewContainer.gameObject;
			currentViewTab.SetActive(true);
			
			if(GameObject.Find("Rifle") == null)
			{
				// No active "Rifle" object exists yet, so a named placeholder opens the equipment
				// view on that sub-tab.
				equipmentViewContainer.OnSelectedMainTab(new GameObject("Rifle"));
			}
			else
			{
				equipmentViewContainer.OnSelectedMainTab(GameObject.Find("Rifle").gameObject);
			}
		}

		if (currentViewTab.activeInHierarchy) 
		{
			UIHelper.ResetForwardTweener(currentViewTab, true);
		}

		// Clears the one-shot reset so later clicks on this tab go back to being ignored.
		if(stageListReset == true)
		{
			stageListReset = false;
		}
	}

	/// <summary>
	/// The chosen stage's data is passed to ChangeScene unchanged; only the play mode is set first.
	/// </summary>
	public void OnEnterStage(StageData selectedStageData)
	{
		GameManager.Instance.gamePlayMode = GamePlayMode.Single_Stage;
		StartCoroutine(ChangeScene(selectedStageData));
	}

	/// <summary>
	/// Copies the single-mode settings into a fresh StageData. The prefab name gets a random suffix
	/// of _0 or _1, because the int Range excludes 2.
	/// </summary>
	public void OnStartSingleMode()
	{
		StageData stageData = new StageData();

		GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mode;

		stageData.mapSceneName = Common.singleModeData.mapSceneName;
		stageData.windMin = Common.singleModeData.windMin;
		stageData.windMax = Common.singleModeData.windMax;
		stageData.stagePrefName = Common.singleModeData.stagePrefName + "_" + UnityEngine.Random.Range(0, 2);
		stageData.limitTime = Common.singleModeData.limitTime;
		stageData.limitBullet = Common.singleModeData.limitBullet;
		stageData.distStart = Common.singleModeData.distStart;
		stageData.distEnd = Common.singleModeData.distEnd;

		stageData.isRushMode = true;
		StartCoroutine(ChangeScene(stageData));
	}

	/// <summary>
	/// The switch uses playMode for the map and wind; Multi_3 to Multi_5 share the same map and
	/// wind range.
	/// </summary>
	public void OnStartMultiGame(GamePlayMode playMode) // Multi Battle start
	{
		StageData stageData = new StageData();
		switch (playMode)
		{
		case GamePlayMode.Multi_1:
			stageData.mapSceneName = "InDoorStadiumMap";
			stageData.windMin = 1.0f;
			stageData.windMax = 1.2f;
			break;
		case GamePlayMode.Multi_2:
			stageData.mapSceneName = "OutDoorStadiumMap";
			stageData.windMin = 1.5f;
			stageData.windMax = 2.0f;
			break;
		case GamePlayMode.Multi_3:
			stageData.mapSceneName = "SurvivalGameMap";
			stageData.windMin = 2.0f;
			stageData.windMax = 2.5f;
			break;
		case GamePlayMode.Multi_4:
			stageData.mapSceneName = "SurvivalGameMap";
			stageData.windMin = 2.0f;
			stageData.windMax = 2.5f;
			break;
		case GamePlayMode.Multi_5:
			stageData.mapSceneName = "SurvivalGameMap";
			stageData.windMin = 2.0f;
			stageData.windMax = 2.5f;
			break;
		}

		// The prefab name comes from GameManager.Instance.gamePlayMode, so that field must already
		// hold the mode before this call. Modes past Multi_4 reuse the Multi_3 prefab, so Multi_5
		// yields "Stage_Multi_3"; Multi_2 yields "Stage_Multi_2" through the enum's name.
		if((int)GameManager.Instance.gamePlayMode > (int)GamePlayMode.Multi_4)
		{
			stageData.stagePrefName = "Stage_" + GamePlayMode.Multi_3;
		}
		else
		{
			stageData.stagePrefName = "Stage_" + GameManager.Instance.gamePlayMode;
		}
		stageData.limitBullet = 9999;

		// If loading takes too long and the panel is closed, the multiplayer view drops the battle
		// through this callback.
		loadingTopPanel.GetComponent<LoadingTopPanel>().closeCallback = multiViewContainer.OnLongWatingLoadingDisconnectBattle;
		StartCoroutine(ChangeScene(stageData));
	}

	public void StartOfflineBattle()
	{
		StageData stageData = new StageData();
		stageData.mapSceneName = "OutDoorStadiumMap";
		stageData.stagePrefName = "Stage_Offline_Battle";
		stageData.windMin = 1.5f;
		stageData.windMax = 2.0f;
		stageData.limitBullet = 9999;

		// Set here as well as in ChangeScene, so Common.nowStageData holds the offline stage from
		// the start of loading.
		Common.nowStageData = stageData;
		StartCoroutine(ChangeScene(stageData));
	}

	public void OnStartMiniGame()
	{
		// Switches Common.singleModeData to the mini-game data before copying it into the
		// StageData.
		Common.singleModeData = GameDataBase.GetInstance().singleMiniDatase;
		StageData stageData = new StageData();
		GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mini;

		stageData.mapSceneName = Common.singleModeData.mapSceneName;
		stageData.windMin = Common.singleModeData.windMin;
		stageData.windMax = Common.singleModeData.windMax;
		stageData.stagePrefName = Common.singleModeData.stagePrefName;
		stageData.limitTime = Common.singleModeData.limitTime;
		stageData.limitBullet = Common.singleModeData.limitBullet;
		stageData.distStart = Common.singleModeData.distStart;
		stageData.distEnd = Common.singleModeData.distEnd;

		// Mini 진입 후 메인으로 돌아올 떄 이전에 보던 메뉴로 복귀할 수 있도록 정보 저장
		if (selectedLobbyType == SelectedLobbyType.Stage)
		{
			MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Stage;
		}
		else if(selectedLobbyType == SelectedLobbyType.TimeRace)
		{
			MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.TimeRace;
		}
		else if(selectedLobbyType == SelectedLobbyType.Multi)
		{
			MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Multi;
		}
		else if(selectedLobbyType == SelectedLobbyType.Equipment)
		{
			MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.ItemShop;
		}
		else
		{
			MoveOpenMenuManager.Instance.moveMainLobbyMenu = MainLobbyMenu.Stage;
		}

		stageData.isRushMode = true;
		StartCoroutine(ChangeScene(stageData));
	}

	/// <summary>
	/// With allowSceneActivation false, Unity holds an async load at progress 0.9 until activation
	/// is allowed. The loop polls once per frame; at 0.9 it publishes the stage data, lets the
	/// scene switch and stops the lobby music. The loading panel stays up until the new scene
	/// replaces this one.
	/// </summary>
	IEnumerator ChangeScene(StageData stageData)
	{
		loadingTopPanel.SetActive(true);

		AsyncOperation asyncSceneOper = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(stageData.mapSceneName);
		asyncSceneOper.allowSceneActivation = false;

		while(!asyncSceneOper.isDone) // Loading 중인 경우
		{
			if(asyncSceneOper.progress >= 0.9f)
			{
				Common.nowStageData = stageData;
				asyncSceneOper.allowSceneActivation = true;
				SoundManager.Instance.StopBGM();
				break;
			}
			yield return null;
		}
	}

	public void OnClickCrossPromotionBanner()
	{
		Evledex4Unity.Instance.plusLog("MainLobbyController.OnClickCrossPromotionBanner");
	}

	/// <summary>
	/// Clears every cross-promotion field in GameManager so CrossPromotionBanner will not show it
	/// again, then loads an ad banner in its place.
	/// </summary>
	public void OnClickCrossPromotionBannerClose()
	{
		Evledex4Unity.Instance.plusLog("MainLobbyController.OnClickCrossPromotionBannerClose");

		this.crossPromotionBannerPanel.gameObject.SetActive(false);
		GameManager.Instance.crossPromotionBannerShowed = true;
		GameManager.Instance.crossPromotionBannerImage_url = string.Empty;
		GameManager.Instance.crossPromotionBannerImage = null;
		GameManager.Instance.crossPromotionBannerLink_url = string.Empty;

		AdMobMediationManager.Instance.LoadBannerAdx();
	}
		
	public void OnChargeButton(GameObject button)
	{
		// The button's name must parse into ShopData.ChargeType; the shop calls UpdateUserInfo by
		// name so the currency labels refresh afterwards.
		chargeShopContainer.SetShopData(EnumUtil<ShopData.ChargeType>.Parse(button.name), this.gameObject, "UpdateUserInfo", false);
	}

	//============cloudsave checkpoint==================================
	public void StartSocialCloudSave()
	{
	}

	public void EndSocialCloudSave(string endCloudSaveResultDesc)
	{
		// Hides the loading panel before showing the cloud-save result.
		loadingTopPanel.SetActive(false);

		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), endCloudSaveResultDesc, PopupType.MB_OK, this.gameObject, moveSocialMenu, "OnCancel");
	}

	public void OnShowLeaderboard()
	{
	}

	public void StartShowLeaderboard()
	{
		// The settings login button is refreshed after the service UI is opened.
		UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
		settingContainer.GoogleLoginButtonUpdate();
	}

	public void OnShowAchievement()
	{
	}

	public void StartShowAchievement()
	{
		UM_GameServiceManager.Instance.ShowAchievementsUI();
		settingContainer.GoogleLoginButtonUpdate();
	}

	public void ShowRewardedVideoAd()
	{
		// With no network the ad is not requested at all and only an error popup appears.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupDialogController.Create(
				StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK);
			return;
		}

		// Clears the previous ad's result before the new request. SetLoading is handed over as a
		// callback that toggles the loading panel.
		isRewardAdsSuccess = false;
		rewardVideoPrice = 0;
		AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, SetLoading);
	}

	/// <summary>
	/// Rewarded grants the full price. Closed grants nothing and clears the loading panel. Any
	/// other result still grants half the price with integer division, so 301 becomes 150, and
	/// reports it through the fail popup.
	/// </summary>
	public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
	{

		if(adResult == AdMobMediationManager.AdsResult.Rewarded)
		{
			isRewardAdsSuccess = true;
			rewardVideoPrice = GameDataBase.GetInstance().rewardVideoPrice;
			StartCoroutine(AddRewardAds());
		}
		else if(adResult == AdMobMediationManager.AdsResult.Closed)
		{
			isRewardAdsSuccess = false;
			rewardVideoPrice = 0;
			loadingTopPanel.SetActive(false);

			RewardAdsEndBGMCheck();
		}
		else
		{
			isRewardAdsSuccess = false;
			rewardVideoPrice = GameDataBase.GetInstance().rewardVideoPrice / 2;

			StartCoroutine(AddRewardAds());
		}
	}

	/// <summary>
	/// The gold is granted and the watch time is recorded in UTC before any popup, so the reward
	/// stands even if the popup is dismissed.
	/// </summary>
	public IEnumerator AddRewardAds()
	{
		// 바로 addReward 호출하면, 화면 전환 경계선이 밑에 다 이동되지 않은 상태라 홈 버튼에 금액이 노출되지 않아,
		// 잠시 delay 준 후 addReward 호출
		yield return new WaitForSeconds(0.5f);

		isPossibleShowRewardVideo = false;

		Common.mainUserInfo.SetShowRewardVideoTime(DateTime.UtcNow);
		Common.mainUserInfo.SetUserGold(rewardVideoPrice, "ShowGoldRewardVideo");
		UpdateUserInfo();

		// Without a game-service connection the popup is shown right away. Otherwise the loading
		// panel stays up during the cloud save, and RewardAdsEndCloudSave is called by name when
		// the save finishes.
		if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			loadingTopPanel.SetActive(false);
			if(isRewardAdsSuccess)
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), 
					FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty);
			}
			else
			{
				PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), 
					FMUtil.FormatComma(rewardVideoPrice)), PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty);
			}
		}
		else
		{
			GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "RewardAdsEndCloudSave", true);
		}
	}

	/// <summary>
	/// Same popups as the offline branch of AddRewardAds, with the save result appended on a new
	/// line.
	/// </summary>
	public void RewardAdsEndCloudSave(string endCloudSaveResultDesc)
	{
		loadingTopPanel.SetActive(false);

		if(isRewardAdsSuccess)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_AdRewardSuccessDesc"), 
				FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty);
		}
		else
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_VideoAdFailTitle"), string.Format(StringDatabase.GetString("UI_VideoAdFailDesc"), 
				FMUtil.FormatComma(rewardVideoPrice)) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty);
		}
	}

	public void RewardAdsEndBGMCheck()
	{
	}

	//============cloudsave checkpoint==================================
	public void OnGameCloudSave()
	{
	}

	public void StartGameCloudSave()
	{
		loadingTopPanel.SetActive(true);
	}

	/// <summary>
	/// Flips the panel on each call, so calls must come in pairs to leave it hidden.
	/// </summary>
	public void SetLoading()
	{
		if (this.loadingTopPanel.gameObject.activeInHierarchy)
		{
			this.loadingTopPanel.SetActive(false);
		}
		else
		{
			this.loadingTopPanel.SetActive(true);
		}
	}

	public void OnClickSetting()
	{
		settingContainer.Initialize(loadingTopPanel);
	}

	/// <summary>
	/// On first play the banner state is cleared and an ad banner is loaded. Later, if there are no
	/// more-game packages or they were already shown, the cross-promotion banner is tried.
	/// Otherwise the more-game popup is opened once its download is complete.
	/// </summary>
	public void CheckFirstShowMoreGame()
	{
		//DEFAULT : 기본 true
		if(Prefs.GetBoolean(PrefsKeys.isFirstPlay, true) == true)
		{
			GameManager.Instance.isFirstShowMoreGame = true;

			OnClickCrossPromotionBannerClose();
			return;
		}

		if(MoreGameManager.Instance.moreGamePackages.Count <= 0 || GameManager.Instance.isFirstShowMoreGame)
		{
			GameManager.Instance.isFirstShowMoreGame = true;
			CrossPromotionBanner();
		}
		else
		{
			GameManager.Instance.crossPromotionBannerShowed = true;
			GameManager.Instance.crossPromotionBannerImage_url = string.Empty;
			GameManager.Instance.crossPromotionBannerImage = null;
			GameManager.Instance.crossPromotionBannerLink_url = string.Empty;

			if(!MoreGameManager.Instance.isDownloadComplete)
			{
				// Returns before setting isFirstShowMoreGame, so a later call can still open the
				// popup once the download finishes.
				return;
			}

			GameManager.Instance.isFirstShowMoreGame = true;

			// Requires a child named "CenterAnchor"; the popup is parented there and reset to unit
			// scale at the local origin.
			GameObject centerAnchor = this.transform.FindChild("CenterAnchor").gameObject;

			GameObject moreGameObject =
				Instantiate(Common.ResourceLoad("Prefabs/UI/MoreGameContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, centerAnchor.transform)
					as GameObject;
			moreGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			moreGameObject.transform.localPosition = Vector3.zero;
			// The popup calls OnCloseMoreGame on this GameObject by name when it closes.
			moreGameObject.GetComponent<MoreGameContainer>().SetMoreGame(this.gameObject, "OnCloseMoreGame");
		}
	}

	public void OnCloseMoreGame()
	{
		// Marks the popup as shown, then loads the ad banner that would otherwise have appeared.
		GameManager.Instance.isFirstShowMoreGame = true;

		AdMobMediationManager.Instance.LoadBannerAdx();
	}

	public void OnClickMoreGame()
	{
		Evledex4Unity.Instance.plusLog("MainLobbyController.OnClickMoreGame");
		Evledex4Unity.Instance.ShowVideoAd("14");
		// Registers AdCallbackDiamond to run when the video ad reports back.
		AdVedioCallBack.Instance.SetCallback(AdCallbackDiamond);
	}

	public IEnumerator MoreGame()
	{
		yield return null;
	}

	/// <summary>
	/// Called by name from the quit popup. SDK resources are released before the current process is
	/// killed.
	/// </summary>
	void OnConfirmApplicationQuit()
	{
		// kill all the threads that are running in this application
		ExtraSDKManager.Instance.Release();

		foreach(ProcessThread thread in Process.GetCurrentProcess().Threads)
		{
			thread.Dispose();
		}

		// Then kill the process to halt the running of the application completely
		Process.GetCurrentProcess().Kill();

		Application.Quit();
	}

	public void CloseInterstitial()
	{
		Evledex4Unity.Instance.plusLog("MainLobbyController.CloseInterstitial");
		loadingTopPanel.SetActive(false);
	}

	public void AdCallbackDiamond()
	{
		// Grants a fixed 2 cash and refreshes the top bar before showing the fixed-text popup.
		Common.mainUserInfo.SetUserCash(2, "ShowGoldRewardVideo");
		UpdateUserInfo();

		PopupDialogController.Create(StringDatabase.GetString("UI_AdRewardSuccessTitle"), "You obtained 2 diamonds", PopupType.MB_OK, this.gameObject, "RewardAdsEndBGMCheck", string.Empty);
	}

	void OnDisable()
	{
		// Hides the video icon that Awake showed, so it does not stay on screen after the lobby is
		// disabled.
		Evledex4Unity.Instance.plusLog("MainLobbyController.disable");
		Evledex4Unity.Instance.HiddenVideoIcon();
	}
}
