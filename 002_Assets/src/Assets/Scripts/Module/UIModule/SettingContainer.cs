/*
 * Drives the settings panel. Awake hides a fixed set of child objects by name, and each OnEnable
 * refreshes the version, language, user ID and last-save labels. The language list is built when
 * it opens and destroyed when it closes, and picking a language stores it and restarts the game.
 * SetLoading toggles a caller-supplied loading object. Each branch of the reward request coroutine
 * calls it once, either directly or, after a cloud save, through the EndCloudSave callback. Many
 * of the remaining handlers are debug actions that rewrite Common.mainUserInfo, save it and
 * refresh the main lobby.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SettingContainer : MonoBehaviour
{
	public UILabel languageTypeDescLabel;

	public UILabel lastSaveTimeLabel;

	public UILabel clientVersionLabel;

	public UIButton languageTypeButton;

	public UIButton googleLoginButton;

	public UIButton aosSupportButton;

	public UIButton iosSupportButton;

	public UIButton aosUserUUIDButton;

	public UIButton iosUserUUIDButton;

    public bool isViewFacebookButton = true;

	public GameObject loadingObject;

	public GameObject languageTypeSelect;

	public GameObject languageTypeSelectButtonPrefab;

	public GameObject debugButtonGroup;

	public GameObject gdprCheckButton;

	public UIScrollView languageTypeScrollView;

	public UIGrid languageTypeGrid;

	private string userUUID = string.Empty;

	/// <summary>
	/// Short form of userUUID: its last 12 characters when it has at least 12.
	/// </summary>
	private string csUserUUID = string.Empty;

	/// <summary>
	/// Holds the buttons made by OnLanguageTypeSelect so that OnCloseLanguageTypeSelect can destroy
	/// them.
	/// </summary>
	private List<GameObject> languageTypeContainers;

	public UIGrid bottomButtuns;

	public GDPRController gdprController;

	/// <summary>
	/// Holds the reward amount parsed in WaitForRequest in a field, because EndCloudSave shows it
	/// later, after the cloud save finishes.
	/// </summary>
	private int supportRewardRequest;

	private void Awake()
	{
		// Awake runs before the first OnEnable, and OnEnable may call OnCloseLanguageTypeSelect,
		// which iterates this list, so the list must exist first.
		languageTypeContainers = new List<GameObject>();
		debugButtonGroup.SetActive(value: false);
        gdprCheckButton.SetActive(false);
        aosUserUUIDButton.gameObject.SetActive(value: false);
        aosSupportButton.gameObject.SetActive(false);
        Evledex4Unity.Instance.LogGOsChildsName(gameObject);
		// This overload returns only active objects and includes the root, so a child that is
		// already inactive is skipped and simply stays hidden.
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			if (child.name == "Medal" || child.name == "Rank" || child.name == "GameLoadButton" || child.name == "GameSaveButton" || child.name == "IOSSupportButton" || child.name == "IOSUserUUIDButton" || child.name == "FaceBookButton" || child.name == "YoutubeButton" || child.name == "ClientVersionLabel" || child.name == "VibrateButton")
            {
				child.gameObject.SetActive(value: false);
			}
		}
    }

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
        GetComponent<UIPanel>().alpha = 0f;
		UIHelper.ResetForwardTweener(base.gameObject);
		clientVersionLabel.text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;
		languageTypeDescLabel.text = StringDatabase.GetString("UI_LanguageType_" + Common.GetSystemLanguage());
		// If the list was left open the last time the panel was shown, closing it here destroys
		// its buttons, so the next open does not add a second set.
		if (languageTypeSelect.activeInHierarchy)
		{
			OnCloseLanguageTypeSelect();
		}
        
        userUUID = Common.mainUserInfo.userUUID;
        // A 36-character ID keeps characters 24 to 35. A null ID, or one shorter than 12, is kept
        // as is, which avoids a failing Substring.
        csUserUUID = (userUUID != null && userUUID.Length >= 12) ? userUUID.Substring(userUUID.Length - 12) : userUUID;
		// When no ID is stored, the device UUID is saved into the user info, and the short form
		// becomes the whole ID rather than its last 12 characters.
		if (string.IsNullOrEmpty(userUUID))
		{
            Common.mainUserInfo.userUUID = PlatformToolsManager.Instance.GetDeviceUUID();
            Common.mainUserInfo.SaveData();
            userUUID = Common.mainUserInfo.userUUID;
            csUserUUID = Common.mainUserInfo.userUUID;
        }
		iosSupportButton.gameObject.SetActive(value: false);
		iosUserUUIDButton.gameObject.SetActive(value: false);
		GoogleLoginButtonUpdate();
		SaveDateReset();
        isViewFacebookButton = !isViewFacebookButton;
        // Asks the NGUI grid to re-lay out the bottom buttons after Awake and OnEnable changed
        // which ones are visible.
        bottomButtuns.repositionNow = true;
    }

	/// <summary>
	/// A null argument keeps the loading object already assigned. Activating the panel triggers
	/// OnEnable, which refreshes its labels.
	/// </summary>
	public void Initialize(GameObject loadingObject = null)
	{
		if (loadingObject != null)
		{
			this.loadingObject = loadingObject;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			base.gameObject.SetActive(value: true);
		}
	}

	public void OnClickCloseSetting()
	{
		// After this, an Initialize call without an argument leaves the loading object null, so
		// SetLoading only refreshes the save date.
		loadingObject = null;
		base.gameObject.SetActive(value: false);
	}

	public void OnGameCloudSave()
	{
    }

	public void StartGameCloudSave()
	{
    }

	public void OnGameCloudLoad()
	{
    }

	public void StartGameCloudLoad()
	{
    }

	/// <summary>
	/// It toggles rather than sets: the first call shows the loading object and the next one hides
	/// it, so callers must pair their calls.
	/// </summary>
	public void SetLoading()
	{
		if (loadingObject != null)
		{
			if (loadingObject.gameObject.activeInHierarchy)
			{
				loadingObject.SetActive(value: false);
			}
			else
			{
				loadingObject.SetActive(value: true);
			}
		}
		SaveDateReset();
	}

	/// <summary>
	/// Adds one button per LanguageType name except Size, each told to send "OnChangelanguage" to
	/// this object. Every call adds a fresh set, so OnCloseLanguageTypeSelect must run between two
	/// opens.
	/// </summary>
	public void OnLanguageTypeSelect()
	{
		languageTypeSelect.SetActive(value: true);
		string[] names = Enum.GetNames(typeof(LanguageType));
		for (int i = 0; i < names.Length; i++)
		{
			if (Assets.Scripts.Util.EnumUtil<LanguageType>.Parse(names[i]) != LanguageType.Size)
			{
				GameObject languageButton = NGUITools.AddChild(languageTypeGrid.gameObject, languageTypeSelectButtonPrefab);
				languageButton.GetComponent<LanguageTypeSelectButton>().SetData(names[i], base.gameObject, "OnChangelanguage");
				languageTypeContainers.Add(languageButton);
			}
		}
		languageTypeGrid.Reposition();
		languageTypeScrollView.ResetPosition();
	}

	public void OnCloseLanguageTypeSelect()
	{
		languageTypeSelect.SetActive(value: false);
		foreach (GameObject languageTypeContainer in languageTypeContainers)
		{
			NGUITools.Destroy(languageTypeContainer);
		}
		// The buttons are destroyed before the list is cleared, so no created button outlives the
		// list.
		languageTypeContainers.Clear();
	}

	public void OnChangelanguage(string languageType)
	{
		// The choice is stored under PrefsKeys.Language before the restart, so it is saved before
		// GameManager restarts the game.
		Prefs.SetString(PrefsKeys.Language, languageType);
		GameManager.Instance.GameRestart();
	}

	private void SaveDateReset()
	{
		// DateTime.MinValue marks a user with no recorded save, so the label is hidden. Otherwise
		// the time is converted to local time and printed as year-month-day with a 24-hour clock.
		if (Common.mainUserInfo.GetSaveDateTime() == DateTime.MinValue)
		{
			lastSaveTimeLabel.gameObject.SetActive(value: false);
		}
		else
		{
			lastSaveTimeLabel.gameObject.SetActive(value: true);
            lastSaveTimeLabel.text = string.Format(StringDatabase.GetString("UI_LastSaveDate"), Common.mainUserInfo.GetSaveDateTime().ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}

	public void OnMoveVelrovo()
	{
	}

	public void OnMoveVelrovoFanButton()
	{
	}

	public void OnMoveVelrovoYoutube()
	{
	}

	public void OnMoreGame()
	{
		MainLobbyController._instance.OnClickMoreGame();
	}

	public void OnSupportPopUp()
	{
	}

	public void OnSendVelrovoRewardCheck()
	{
	}

	/// <summary>
	/// Waits for the request to finish, then parses the response text as an integer. A value of
	/// zero or less, or a request error, shows the failure popup. A positive value is credited as
	/// cash, refreshes the lobby if one exists, then either saves to the cloud or shows success at
	/// once. The request is disposed in both outer branches.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		if (www.error == null)
		{
			supportRewardRequest = int.Parse(www.text);
			if (supportRewardRequest <= 0)
			{
				SetLoading();
				PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardFailTitle"), StringDatabase.GetString("UI_VelrovoRewardFailDesc"), PopupType.MB_OK, null, "OnConfirm");
			}
			else
			{
				Common.mainUserInfo.SetUserCash(supportRewardRequest, "VelrovoReward");
				if (MainLobbyController._instance != null)
				{
					MainLobbyController._instance.UpdateUserInfo();
				}
                if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
				{
					// This object and "EndCloudSave" are passed as the completion target, so
					// SetLoading and the success popup are deferred to that callback.
					GameCloudSaveManager.Instance.SaveToCloud(base.gameObject, "EndCloudSave");
				}
				else
				{
					SetLoading();
					PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_VelrovoRewardSuccessDesc"), supportRewardRequest), PopupType.MB_OK, null, "OnConfirm");
				}
			}
			www.Dispose();
		}
		else
		{
			SetLoading();
			PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardFailTitle"), StringDatabase.GetString("UI_VelrovoRewardFailDesc"), PopupType.MB_OK, null, "OnConfirm");
			www.Dispose();
		}
	}

	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		SetLoading();
		// The cloud save's result text is appended on a new line after the usual success message.
		PopupDialogController.Create(StringDatabase.GetString("UI_VelrovoRewardSuccessTitle"), string.Format(StringDatabase.GetString("UI_VelrovoRewardSuccessDesc"), supportRewardRequest) + " \n" + endCloudSaveResultDesc, PopupType.MB_OK, null, "OnConfirm");
	}

	public void GoogleLoginButtonUpdate()
	{
		// This hides the button every time, whatever the connection state.
		googleLoginButton.gameObject.SetActive(value: false);
	}

	public void OnGoogleLoginOut()
    {
	}

    public void StartGoogleLoginCloudSave()
	{
        // Does nothing unless the game service reports CONNECTED.
        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			return;
		}
		GoogleLoginButtonUpdate();
	}

	public void GoogleLogout()
	{
	}

	public void GoogleLogoutComplete()
	{
	}

	public void OnZenDeskURLOpen()
	{
    }

    public void OnClickGDPRButton()
	{
		gdprController.OnStartGDPRCheck(needUpdate: false);
	}

	public void OnInitLevel()
	{
		Common.mainUserInfo.level = 1;
		Common.mainUserInfo.expValue = (ObscuredInt)0;
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	public void OnMaxLevel()
	{
		// Both the level and the exp come from the levelDatase entry looked up with the list's
		// Count as the index.
		Common.mainUserInfo.level = GameDataBase.GetInstance().levelDatase[GameDataBase.GetInstance().levelDatase.Count].level;
		Common.mainUserInfo.expValue = GameDataBase.GetInstance().levelDatase[GameDataBase.GetInstance().levelDatase.Count].exp;
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	public void OnInitStage()
	{
		Common.mainUserInfo.currentStageIndex = (ObscuredInt)0;
		for (int i = 0; i < Common.mainUserInfo.currentMedalTypes.Length; i++)
		{
			// Every slot is set to MedalType.Size, which StagePointContainer treats as no medal
			// earned.
			Common.mainUserInfo.currentMedalTypes[i] = MedalType.Size;
		}
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	public void OnAllStageClear()
	{
		// The stage index is set equal to the number of stages, and every medal slot is set to
		// bronze.
		Common.mainUserInfo.currentStageIndex = (ObscuredInt)GameDataBase.GetInstance().stageDatase.Count;
		for (int i = 0; i < Common.mainUserInfo.currentMedalTypes.Length; i++)
		{
			Common.mainUserInfo.currentMedalTypes[i] = MedalType.BronzeMedal;
		}
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	public void OnAddCash()
	{
		Common.mainUserInfo.SetUserCash(100000, "DebugAddDia");
		ResetMainLobbyDebug();
	}

	public void OnAddGold()
	{
		Common.mainUserInfo.SetUserGold(100000, "DebugAddGold");
		ResetMainLobbyDebug();
	}

	public void OnInitItem()
	{
		Common.mainUserInfo.currentRiffleIndex = (ObscuredInt)0;
		Common.mainUserInfo.currentBulletIndex = (ObscuredInt)0;
		Common.mainUserInfo.currentArmIndex = (ObscuredInt)0;
		// Slot 0 gets 100 durability, 100 bullets and its arm owned. Every other slot below
		// Common.maxItemCount gets -1 durability, 0 bullets and no arm: with maxItemCount 5, that
		// is slots 1 to 4.
		for (int i = 0; i < Common.maxItemCount; i++)
		{
			if (i == 0)
			{
				Common.mainUserInfo.riffleDurability[i] = 100;
				Common.mainUserInfo.bulletCount[i] = 100;
				Common.mainUserInfo.arm[i] = true;
			}
			else
			{
				Common.mainUserInfo.riffleDurability[i] = -1;
				Common.mainUserInfo.bulletCount[i] = 0;
				Common.mainUserInfo.arm[i] = false;
			}
		}
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	public void OnAddAllItem()
	{
		// Only slots that have data are filled, and each list is checked on its own. With 3 rifles
		// and maxItemCount 5, slots 0 to 2 get 100 durability and slots 3 and 4 are left
		// unchanged.
		for (int i = 0; i < Common.maxItemCount; i++)
		{
			if (GameDataBase.GetInstance().rifleDatase.Count > i)
			{
				Common.mainUserInfo.riffleDurability[i] = 100;
			}
			if (GameDataBase.GetInstance().bulletDatase.Count > i)
			{
				Common.mainUserInfo.bulletCount[i] = 100;
			}
			if (GameDataBase.GetInstance().armDatase.Count > i)
			{
				Common.mainUserInfo.arm[i] = true;
			}
		}
		Common.mainUserInfo.SaveData();
		ResetMainLobbyDebug();
	}

	/// <summary>
	/// Sets the counts in memory only; nothing here calls SaveData or refreshes the lobby.
	/// </summary>
	public void OnAddHelpItem()
	{
		Common.mainUserInfo.zoomItemCount = (ObscuredInt)99;
		Common.mainUserInfo.noWindItemCount = (ObscuredInt)99;
	}

	/// <summary>
	/// Refreshes the user info, flags the stage list for rebuilding and selects the Stage button.
	/// If no object named "Stage" exists, a new empty one with that name is created and passed, and
	/// later calls find it.
	/// </summary>
	private void ResetMainLobbyDebug()
	{
		MainLobbyController._instance.UpdateUserInfo();
		MainLobbyController._instance.stageListReset = true;
		if (GameObject.Find("Stage") == null)
		{
			MainLobbyController._instance.SelectedMainLobbyButton(new GameObject("Stage").gameObject);
		}
		else
		{
			MainLobbyController._instance.SelectedMainLobbyButton(GameObject.Find("Stage").gameObject);
		}
	}

    public void ResetAchievement()
    {
        // Achievements are reset only while the game service is connected.
        if (SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            return;
        }
        SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ResetAchievements();
    }

    /// <summary>
    /// Sets the AI wait in seconds and confirms it in a popup; the next three handlers differ only
    /// in the value, 5, 10 or 15.
    /// </summary>
    public void MultiAIWait1Sec()
    {
        MultiAIManager.Instance.multiAIWaitingTime = 1;
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), "Multi AI play wait time \n 1 second changed", PopupType.MB_OK, null, "OnConfirm");
    }

    public void MultiAIWait5Sec()
    {
        MultiAIManager.Instance.multiAIWaitingTime = 5;
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), "Multi AI play wait time \n 5 second changed", PopupType.MB_OK, null, "OnConfirm");
    }

    public void MultiAIWait10Sec()
    {
        MultiAIManager.Instance.multiAIWaitingTime = 10;
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), "Multi AI play wait time \n 10 second changed", PopupType.MB_OK, null, "OnConfirm");
    }

    public void MultiAIWait15Sec()
    {
        MultiAIManager.Instance.multiAIWaitingTime = 15;
        PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), "Multi AI play wait time \n 15 second changed", PopupType.MB_OK, null, "OnConfirm");
    }
}
