/*
 * Tests the lobby scene through the game host: each test makes a new device, usually with
 * Play.ToLobby, and then taps handlers by name, sends keys and runs frames. Assertions read
 * labels, active objects, singletons and prefs. Reload loads the lobby scene again on the same
 * device, so saves and GameManager state carry over. That is how the tab chosen after returning
 * from a mode is checked. The quit test runs the host as a separate process, because confirming
 * quit ends that process.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The lobby: header, tabs, stage map, time race, settings, popups, back key, menus, free coins, more games.
public class LobbyTests
{
    /// <summary>
    /// Loads the lobby scene again without a new device, and gives its start-up one second of
    /// frames.
    /// </summary>
    static void Reload()
    {
        SceneManager.LoadScene("1_Lobby");
        Play.Run(1);
    }

    /// <summary>
    /// Returns the first object with this name that is active in the hierarchy, or null when it is
    /// hidden or missing. Assert.Null(Active(...)) therefore checks that something is not shown.
    /// </summary>
    static GameObject Active(string name)
    {
        return Engine.FindAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    /// <summary>
    /// A new player is level 1, with 0 of 100 exp and 0 gold, and starts on the Stage tab.
    /// </summary>
    [Fact]
    public void OpenLobby_ShowsHeaderAndFreeCoin()
    {
        MainLobbyController lobby = Play.ToLobby();
        Assert.Equal("1", Play.Label("MainLobby/userLevelLabel"));
        Assert.Equal("0/100", Play.Label("MainLobby/userExpLabel"));
        Assert.Equal("0", Play.Label("MainLobby/goldLabel"));
        Assert.Equal("Watch a video to get 5,000 coins.", Play.Label("FreeCoinDescLabel"));
        Assert.Equal(SelectedLobbyType.Stage, lobby.selectedLobbyType);

        // At level 10 the exp label reads MAX, the bar is full, and gold is written with thousands
        // separators.
        Common.mainUserInfo.level = 10;
        Common.mainUserInfo.SetUserGold(12345, "test");
        lobby.UpdateUserInfo();
        Assert.Equal("MAX", Play.Label("MainLobby/userExpLabel"));
        Assert.Equal("12,345", Play.Label("MainLobby/goldLabel"));
        Assert.Equal(1f, lobby.userExpProgressLabel.value);
    }

    /// <summary>
    /// Opening the lobby scene directly, without the intro, still loads the 40 stages, the save and
    /// the menu level limits.
    /// </summary>
    [Fact]
    public void OpenedDirectly_LoadsDataAndSave()
    {
        Play.Start("1_Lobby");
        Assert.Equal(40, GameDataBase.GetInstance().stageDatase.Count);
        Assert.Equal(1, (int)Common.mainUserInfo.level);
        Assert.NotNull(MoveOpenMenuManager.Instance.multi_1_LimitedData);
    }

    /// <summary>
    /// The tab shown matches the mode the player came back from, and the battle mode is then
    /// cleared to Size.
    /// </summary>
    [Fact]
    public void StartTab_FollowsTheModeReturnedFrom()
    {
        Play.ToLobby();
        GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mode;
        Reload();
        Assert.Equal(SelectedLobbyType.TimeRace, MainLobbyController._instance.selectedLobbyType);

        GameManager.Instance.gamePlayMode = GamePlayMode.Multi_2;
        Reload();
        Assert.Equal(SelectedLobbyType.Multi, MainLobbyController._instance.selectedLobbyType);
        Assert.Equal(GamePlayMode.Size, GameManager.Instance.gamePlayMode);

        // After stage 15 the first lobby of a session picks a menu at random (cumulative 30/60/90 of 1..99).
        Common.mainUserInfo.currentStageIndex = 15;
        Common.isRandomShowedMainMenu = false;
        Random.InitState(7);
        int roll = new System.Random(7).Next(1, 100);
        Reload();
        SelectedLobbyType expected = roll <= 30 ? SelectedLobbyType.TimeRace : roll <= 60 ? SelectedLobbyType.Multi : roll <= 90 ? SelectedLobbyType.Equipment : SelectedLobbyType.Stage;
        Assert.Equal(expected, MainLobbyController._instance.selectedLobbyType);
        // The random pick happens once per session, so the next visit opens on Stage.
        Reload();
        Assert.Equal(SelectedLobbyType.Stage, MainLobbyController._instance.selectedLobbyType);
    }

    /// <summary>
    /// Only the selected tab's view is shown, and only the selected button shows its ICONGroup.
    /// </summary>
    [Fact]
    public void Tabs_SwitchViews()
    {
        MainLobbyController lobby = Play.ToLobby();
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton TimeRace");
        Assert.True(lobby.timeRaceViewContainer.gameObject.activeSelf);
        Assert.False(lobby.lobbyViewContainer.gameObject.activeSelf);
        Assert.True(lobby.mainLobbyButtons[1].transform.FindChild("ICONGroup").gameObject.activeSelf);
        Assert.False(lobby.mainLobbyButtons[0].transform.FindChild("ICONGroup").gameObject.activeSelf);
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Multi");
        Assert.True(lobby.multiViewContainer.gameObject.activeSelf);
        Assert.False(lobby.timeRaceViewContainer.gameObject.activeSelf);
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Equipment");
        Assert.True(lobby.equipmentViewContainer.gameObject.activeSelf);
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Stage");
        Assert.Equal(SelectedLobbyType.Stage, lobby.selectedLobbyType);
        Assert.True(lobby.lobbyViewContainer.gameObject.activeSelf);
        Assert.False(lobby.equipmentViewContainer.gameObject.activeSelf);
    }

    /// <summary>
    /// Stage nodes sit under two maps. At the start only the first node is unlocked, and a marker
    /// shows the current stage.
    /// </summary>
    [Fact]
    public void StageMap_NodesByMapWithLocksMedalsAndInfoPopup()
    {
        MainLobbyController lobby = Play.ToLobby();
        StagePointContainer[] points = Engine.FindAll<StagePointContainer>();
        Assert.Equal(new[] { "InDoorStadiumMap", "OutDoorStadiumMap" }, points.Select(p => p.transform.parent.name).Distinct().ToArray());
        Assert.Equal(new[] { false, true, true }, points.Take(3).Select(p => p.lockSprite.gameObject.activeSelf).ToArray());
        Assert.NotNull(Active("NowStageRay(Clone)"));

        Common.mainUserInfo.currentStageIndex = 1;
        Common.mainUserInfo.currentMedalTypes[0] = MedalType.GoldMedal;
        // stageListReset makes the Stage tab redraw the nodes, so the new progress shows when the
        // tab is tapped.
        lobby.stageListReset = true;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Stage");
        Assert.False(points[1].lockSprite.gameObject.activeSelf);
        Assert.Equal("GoldMedal", points[0].clearMedalSprite.spriteName);

        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 0");
        Assert.Equal("STAGE 1", Play.Label("StageTitle"));
        Assert.Equal("30", Play.Label("GoldScoreLabel"));
        Assert.Equal("100", Play.Label("BronzePrizeLabel"));
        // A cleared stage's popup shows the win effect and no exp. The next, uncleared stage shows
        // "+" exp.
        Assert.NotNull(Active("WinRay"));
        Assert.Null(Active("ExpLabel"));
        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 1");
        Assert.StartsWith("+", Play.Label("ExpLabel"));
        Play.Do("tap LobbyStageViewContainer.OnCloseStagePopup");
        Assert.False(lobby.lobbyViewContainer.stageInfoPopup.activeSelf);
    }

    /// <summary>
    /// Starting a stage loads that stage's map scene and puts the same StageData object into
    /// Common.nowStageData.
    /// </summary>
    [Fact]
    public void StartStage_LoadsItsMapSceneWithNowStageData()
    {
        Play.ToLobby();
        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 0");
        StageData stage = GameDataBase.GetInstance().stageDatase[0];
        Play.Do("tap LobbyStageViewContainer.OnStartStage");
        Play.Run(0.5f);
        Assert.Equal(stage.mapSceneName, SceneManager.GetActiveScene().name);
        Assert.Same(stage, Common.nowStageData);
        Assert.Equal(GamePlayMode.Single_Stage, GameManager.Instance.gamePlayMode);
    }

    /// <summary>
    /// The rush button stays locked until stage 2. Tapping it while locked keeps the lobby open,
    /// and TIME RACE starts a rush-mode stage.
    /// </summary>
    [Fact]
    public void TimeRace_ButtonsLockedByStage_StartSingleMode()
    {
        Play.ToLobby();
        Common.mainUserInfo.singleModeBestScore[0] = 1200;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton TimeRace");
        Assert.Equal("1,200", Play.Label("totalBestScoreLabel"));
        SingleModeButtonController[] buttons = Engine.FindAll<SingleModeButtonController>();
        Assert.Equal(3, buttons.Length);
        Assert.Equal("MINIGAME", buttons[0].modeNameLabel.text);
        Assert.False(buttons[1].lockButton.activeSelf);
        Assert.True(buttons[2].lockButton.activeSelf);
        Assert.Equal("STAGE 2", buttons[2].limitStageLabel.text);

        // "@" picks the button by its shown name.
        Play.Do("tap SingleModeButtonController.OnTouchedButton @RUSH");
        Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
        Play.Do("tap SingleModeButtonController.OnTouchedButton @TIME RACE");
        Play.Run(0.5f);
        Assert.Equal("InDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.True(Common.nowStageData.isRushMode);
        Assert.StartsWith("SingleMode_1_", (string)Common.nowStageData.stagePrefName);
        Assert.Equal(GamePlayMode.Single_Mode, GameManager.Instance.gamePlayMode);
    }

    [Fact]
    public void TimeRace_MiniGameStartsAndRemembersTheTab()
    {
        Play.ToLobby();
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton TimeRace");
        Play.Do("tap SingleModeButtonController.OnTouchedButton @MINIGAME");
        // The tab is saved before the scene changes, so coming back opens Time Race.
        Assert.Equal(MainLobbyMenu.TimeRace, MoveOpenMenuManager.Instance.moveMainLobbyMenu);
        Play.Run(0.5f);
        Assert.Equal("InDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.Equal("Stage_Mini", (string)Common.nowStageData.stagePrefName);
        Assert.Equal(GamePlayMode.Single_Mini, GameManager.Instance.gamePlayMode);
    }

    /// <summary>
    /// The device id is filled in again when settings open. With no save time, the last-save line
    /// is hidden, as are the debug buttons.
    /// </summary>
    [Fact]
    public void Settings_OpenShowsVersionDeviceIdAndLastSave_ThenCloses()
    {
        MainLobbyController lobby = Play.ToLobby();
        string deviceId = Common.mainUserInfo.userUUID;
        Common.mainUserInfo.userUUID = string.Empty;
        Play.Do("tap MainLobbyController.OnClickSetting");
        Assert.True(lobby.settingContainer.gameObject.activeSelf);
        Assert.StartsWith("VER.1.0", lobby.settingContainer.clientVersionLabel.text);
        // The device id is the device's: asked again, it is the same.
        Assert.False(string.IsNullOrEmpty(deviceId));
        Assert.Equal(deviceId, Common.mainUserInfo.userUUID);
        Assert.Null(Active("lastSaveTimeLabel"));
        Assert.False(lobby.settingContainer.debugButtonGroup.activeSelf);
        Play.Do("tap SettingContainer.OnClickCloseSetting");
        Assert.False(lobby.settingContainer.gameObject.activeSelf);

        Common.mainUserInfo.SetSaveDateTime(new System.DateTime(2020, 5, 1, 0, 0, 0, System.DateTimeKind.Utc));
        Play.Do("tap MainLobbyController.OnClickSetting");
        // Only "2020-0" is checked because UTC midnight on 1 May can show as 30 April in a time
        // zone west of UTC. Both read "2020-0".
        Assert.StartsWith("Last save: 2020-0", Play.Label("lastSaveTimeLabel"));
    }

    /// <summary>
    /// Flipping each toggle once turns off BGM, SFX and vibration in the prefs and in the sound
    /// manager. Flipping the second one again turns SFX back on.
    /// </summary>
    [Fact]
    public void Settings_TogglesAreSavedAndApplied()
    {
        Play.ToLobby();
        Play.Do("tap MainLobbyController.OnClickSetting");
        SettingOnOffButton[] toggles = Engine.FindAll<SettingOnOffButton>();
        Assert.Equal("BGM ON", toggles[0].GetComponentInChildren<UILabel>().text);
        foreach (SettingOnOffButton toggle in toggles) toggle.OnSettingOnOffButton();
        Assert.Equal("BGM OFF", toggles[0].GetComponentInChildren<UILabel>().text);
        Assert.False(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        Assert.False(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
        Assert.False(Prefs.GetBoolean(PrefsKeys.Vibrate, true));
        Assert.False(SoundManager.Instance.isEnableBGM);
        Assert.False(SoundManager.Instance.isEnableSFX);
        toggles[1].OnSettingOnOffButton();
        Assert.True(SoundManager.Instance.isEnableSFX);
    }

    /// <summary>
    /// There is one row per language, and the current language's row is disabled. Picking the
    /// current language asks nothing. Picking another one asks first, saves it and restarts the
    /// game into the lobby in that language.
    /// </summary>
    [Fact]
    public void Settings_LanguageChange_SavesPrefAndRestartsInThatLanguage()
    {
        MainLobbyController lobby = Play.ToLobby();
        Play.Do("tap MainLobbyController.OnClickSetting");
        Play.Do("tap SettingContainer.OnLanguageTypeSelect");
        LanguageTypeSelectButton[] rows = Engine.FindAll<LanguageTypeSelectButton>();
        Assert.Equal((int)LanguageType.Size, rows.Length);
        Assert.False(rows[0].GetComponent<UIButton>().enabled);
        Assert.Equal("한국어", rows[1].language.text);

        Play.Do("tap LanguageTypeSelectButton.OnChangelanguage @English");
        Assert.Null(Play.Find<PopupDialogController>());
        Play.Do("tap LanguageTypeSelectButton.OnChangelanguage @한국어");
        Play.Do("tap PopupDialogController.OnConfirm");
        Assert.Equal("Korean", Prefs.GetString(PrefsKeys.Language, ""));
        Play.Run(12);
        Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
        Assert.Equal(LanguageType.Korean, Common.GetSystemLanguage());
        Assert.Equal("알림", StringDatabase.GetString("UI_DialogTitleMessage"));
    }

    /// <summary>
    /// Disagreeing with GDPR offers to close the app, and agreeing is saved. The debug buttons then
    /// change gold, level, items, stages, help items and the AI wait.
    /// </summary>
    [Fact]
    public void Settings_GDPRCheckAndDebugActions()
    {
        MainLobbyController lobby = Play.ToLobby();
        Play.Do("tap MainLobbyController.OnClickSetting");
        Play.Do("tap SettingContainer.OnClickGDPRButton");
        Assert.True(lobby.settingContainer.gdprController.settingGDPRCheckObject.activeSelf);
        Play.Do("tap GDPRController.OnDisagree");
        Assert.True(lobby.settingContainer.gdprController.settingGDPRAppCloseObject.activeSelf);
        Play.Do("tap GDPRController.OnClickCloseAppQuit");
        Play.Do("tap GDPRController.OnAgrre");
        Assert.True(Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false));

        Play.Do("tap SettingContainer.OnAddGold");
        Assert.Equal("100,000", Play.Label("MainLobby/goldLabel"));
        Play.Do("tap SettingContainer.OnMaxLevel");
        Assert.Equal("MAX", Play.Label("MainLobby/userExpLabel"));
        Play.Do("tap SettingContainer.OnInitLevel");
        Assert.Equal("1", Play.Label("MainLobby/userLevelLabel"));
        Play.Do("tap SettingContainer.OnAddAllItem");
        Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[4]);
        Play.Do("tap SettingContainer.OnInitItem");
        Assert.Equal(-1, (int)Common.mainUserInfo.riffleDurability[4]);
        Common.mainUserInfo.currentStageIndex = 2;
        Common.mainUserInfo.currentMedalTypes[0] = MedalType.GoldMedal;
        Play.Do("tap SettingContainer.OnInitStage");
        Assert.Equal(0, (int)Common.mainUserInfo.currentStageIndex);
        Assert.Equal(MedalType.Size, Common.mainUserInfo.currentMedalTypes[0]);
        Play.Do("tap SettingContainer.OnAddHelpItem");
        Assert.Equal(99, (int)Common.mainUserInfo.zoomItemCount);
        Play.Do("tap SettingContainer.MultiAIWait5Sec");
        Assert.Equal(5, (int)MultiAIManager.Instance.multiAIWaitingTime);
        Assert.NotNull(Play.Find<PopupDialogController>());
    }

    /// <summary>
    /// The dialog calls the named methods on the listener object. The OK-only dialog has no cancel
    /// button, and its confirm turns on the loading panel.
    /// </summary>
    [Fact]
    public void Popup_OkAndOkCancelAnswerTheirListener()
    {
        MainLobbyController lobby = Play.ToLobby();
        PopupDialogController.Create("Title", "Text", PopupType.MB_OK, lobby.gameObject, "SetLoading");
        Play.Run(0.1f);
        Assert.Equal("Title", Play.Label("titleLabel"));
        Assert.Null(Active("CancelButton"));
        Play.Do("tap PopupDialogController.OnConfirm");
        Assert.True(lobby.loadingTopPanel.activeSelf);
        Assert.Null(Play.Find<PopupDialogController>());

        PopupDialogController.Create("Title", "Text", PopupType.MB_OKCancle, lobby.gameObject, "StartGameCloudSave", "SetLoading");
        Play.Run(0.1f);
        Assert.NotNull(Active("CancelButton"));
        // The back key closes the two-button dialog, and the panel turned on by the first dialog
        // is off afterwards.
        Play.Do("tap PopupDialogController.AndroidBackKey");
        Assert.False(lobby.loadingTopPanel.activeSelf);
        Assert.Null(Play.Find<PopupDialogController>());
    }

    /// <summary>
    /// The panel stays open until LoadingWaitingTime has passed, then closes and calls its callback
    /// once. One second before the wait it is open, and one second after it is closed.
    /// </summary>
    [Fact]
    public void LoadingTopPanel_ClosesAfterItsWaitAndCallsBack()
    {
        MainLobbyController lobby = Play.ToLobby();
        int called = 0;
        lobby.loadingTopPanel.SetActive(true);
        lobby.loadingTopPanel.GetComponent<LoadingTopPanel>().closeCallback = () => called++;
        Play.Run(Common.LoadingWaitingTime - 1);
        Assert.True(lobby.loadingTopPanel.activeSelf);
        Play.Run(2);
        Assert.False(lobby.loadingTopPanel.activeSelf);
        Assert.Equal(1, called);
    }

    /// <summary>
    /// Escape closes the innermost open thing first: the language list, then settings, then the
    /// stage popup. It does nothing while the loading panel is up. With nothing left open, it asks
    /// to quit.
    /// </summary>
    [Fact]
    public void BackKey_ClosesWhatIsOpenInOrder_ThenAsksToQuit()
    {
        MainLobbyController lobby = Play.ToLobby();
        Play.Do("tap MainLobbyController.OnClickSetting");
        Play.Do("tap SettingContainer.OnLanguageTypeSelect");
        Play.Do("key Escape");
        Assert.False(lobby.settingContainer.languageTypeSelect.activeSelf);
        Assert.True(lobby.settingContainer.gameObject.activeSelf);
        Play.Do("key Escape");
        Assert.False(lobby.settingContainer.gameObject.activeSelf);
        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 0");
        lobby.loadingTopPanel.SetActive(true);
        Play.Do("key Escape");
        Assert.True(lobby.lobbyViewContainer.stageInfoPopup.activeSelf);
        lobby.loadingTopPanel.SetActive(false);
        Play.Do("key Escape");
        Assert.False(lobby.lobbyViewContainer.stageInfoPopup.activeSelf);

        Play.Do("key Escape");
        Assert.NotNull(Play.Find<PopupDialogController>());
        Assert.NotNull(Active("MoreGameButton"));
        Assert.NotNull(Active("CancelButton"));
        Play.Do("key Escape");
        Play.Run(0.1f);
        Assert.Null(Play.Find<PopupDialogController>());
    }

    /// <summary>
    /// Runs the host in its own process, fed commands on stdin, because confirming quit ends the
    /// process it runs in.
    /// </summary>
    [Fact]
    public void BackKey_ConfirmingQuitEndsTheProcess()
    {
        string dir = Path.GetDirectoryName(typeof(GameHost).Assembly.Location);
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Host.dll") + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        // Gives the child process a new, empty save folder.
        start.Environment["GAME_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        using (Process host = Process.Start(start))
        {
            host.StandardInput.WriteLine("wait 12");
            host.StandardInput.WriteLine("key Escape");
            host.StandardInput.WriteLine("tap PopupDialogController.OnConfirm");
            host.StandardInput.Close();   // at the end of input the host would quit normally (exit code 0)
            string output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(60000));
            Assert.Contains("MainLobbyController.awake", output);
            // The host quits with a non-zero code before reaching the end of its input, so the
            // confirmed quit ended it.
            Assert.NotEqual(0, host.ExitCode);
        }
    }

    /// <summary>
    /// When no video is filled, nothing is paid and nothing is shown.
    /// </summary>
    [Fact]
    public void FreeCoins_VideoUnfilledGivesNothing_FilledAddsAndSavesGold_OfflineSaysSo()
    {
        MainLobbyController lobby = Play.ToLobby();
        Play.Do("tap MainLobbyController.ShowRewardedVideoAd");
        Play.Run(1);
        Assert.Equal(0, (int)Common.mainUserInfo.gold);
        Assert.Null(Play.Find<PopupDialogController>());

        NativeAdPay.TestFill = true;
        try
        {
            Play.Do("tap MainLobbyController.ShowRewardedVideoAd");
            Play.Run(1);
        }
        finally { NativeAdPay.TestFill = false; }
        Assert.Equal("5,000", Play.Label("MainLobby/goldLabel"));
        Assert.Equal("Reward", Play.Label("titleLabel"));
        // Loads a new UserInfo from the save to show that the 5,000 reward was written, not just
        // shown.
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
        Assert.Equal(5000, (int)Common.mainUserInfo.gold);
        Play.Do("tap PopupDialogController.OnConfirm");

        // With no network, the ad button answers with the network message.
        Application.internetReachability = NetworkReachability.NotReachable;
        try { Play.Do("tap MainLobbyController.ShowRewardedVideoAd"); }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), Play.Label("contextLabel"));
    }

    /// <summary>
    /// The second start reuses the save folder, so this is the same player's second run. The
    /// more-games panel does not show, and the back key still asks to quit.
    /// </summary>
    [Fact]
    public void MoreGames_SwitchedOffAsShipped_BackKeyAsksToQuitOnTheSecondRunToo()
    {
        string data = Play.Start();
        Play.Run(12);
        Play.Restart(data);
        Play.Run(12);
        Assert.Null(Play.Find<MoreGameContainer>());
        if (Play.Find<PackageShopContainer>() != null) Play.Do("key Escape");   // a package offer, shown at random, closes first
        Play.Do("key Escape");
        Assert.NotNull(Active("MoreGameButton"));
    }

    /// <summary>
    /// The main banner opens a store page. A cross-promotion banner, set up as the intro leaves it,
    /// shows once, and Escape closes it without asking to quit.
    /// </summary>
    [Fact]
    public void CrossBanners_PromotionShowsAndCloses_MainBannerOpensStore()
    {
        MainLobbyController lobby = Play.ToLobby();
        CrossMainBannerController banner = Play.Find<CrossMainBannerController>();
        Assert.False(string.IsNullOrEmpty(banner.titleLabel_1.text));
        Play.Do("tap CrossMainBannerController.OnClickBanner");
        Assert.StartsWith("market://details?id=com.velrovo.", Application.lastOpenedURL);

        // As the intro leaves it when the more-games list came back empty.
        MoreGameManager.Instance.moreGamePackages.Clear();
        GameManager.Instance.crossPromotionBannerShowed = false;
        GameManager.Instance.crossPromotionBannerImage = new Texture2D(2, 2);
        GameManager.Instance.crossPromotionBannerImage_url = "http://moregame.example/CrossPromotion/img/slingshot";
        Reload();
        Play.Run(2);   // past the package shop's billing wait, which may come up on a later visit
        Assert.True(MainLobbyController._instance.crossPromotionBannerPanel.gameObject.activeSelf);
        Play.Do("key Escape");
        Assert.False(MainLobbyController._instance.crossPromotionBannerPanel.gameObject.activeSelf);
        Assert.True(GameManager.Instance.crossPromotionBannerShowed);
        Assert.Null(Play.Find<PopupDialogController>());
    }

    /// <summary>
    /// The battle modes unlock at levels 1, 3 and 5. The item check is true at level 3 and false at
    /// 4. From a stage, OnMoveItemOpenMenu returns to the lobby on the Equipment tab.
    /// </summary>
    [Fact]
    public void MoveOpenMenu_UnlockLevelsNewItemsAndReturnToTheShop()
    {
        Play.ToLobby();
        MoveOpenMenuManager menu = MoveOpenMenuManager.Instance;
        Assert.Equal(new[] { 1, 3, 5 }, new[] { menu.multi_1_LimitedData, menu.multi_2_LimitedData, menu.multi_3_LimitedData }.Select(d => (int)d.level).ToArray());
        Assert.False(menu.CheckOpenMenu());
        Common.mainUserInfo.level = 4;
        Assert.False(menu.CheckOpenItem());
        Common.mainUserInfo.level = 3;
        Assert.True(menu.CheckOpenItem());

        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 0");
        Play.Do("tap LobbyStageViewContainer.OnStartStage");
        Play.Run(3);
        Assert.NotNull(Common.InGameManager);
        menu.OnMoveItemOpenMenu();
        Play.Run(3);
        Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
        Assert.Equal(SelectedLobbyType.Equipment, MainLobbyController._instance.selectedLobbyType);
    }
}
