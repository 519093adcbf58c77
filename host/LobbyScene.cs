/*
 * Builds the lobby scene in code. A MainLobby root holds the MainLobbyController, and the tab
 * buttons, loading panel, free coin button, banner, stage map view, time race view and settings
 * popup are each assigned to that controller's fields. Wiring.Fill runs after those pieces are
 * set, and then the shop and battle parts are wired onto the same controller. The root is
 * activated last.
 */
using UnityEngine;

// The 1_Lobby scene: the lobby controller and the views it opens.
public static class LobbyScene
{
    public static void Build()
    {
        GameObject root = Wiring.Root("MainLobby");
        MainLobbyController lobby = root.AddComponent<MainLobbyController>();
        lobby.uiRoot = root.AddComponent<UIRoot>();
        Wiring.Child(root, "CenterAnchor");

        // The tab buttons, named as SelectedMainLobbyButton parses them.
        lobby.mainLobbyButtons = new GameObject[(int)SelectedLobbyType.Size];
        for (int i = 0; i < lobby.mainLobbyButtons.Length; i++)
        {
            // Names come from SelectedLobbyType in value order: Stage, TimeRace, Multi, Equipment.
            // Size only sets the array length, so it gets no button.
            lobby.mainLobbyButtons[i] = Wiring.Child(root, ((SelectedLobbyType)i).ToString());
            Wiring.Child(lobby.mainLobbyButtons[i], "ICONGroup");
        }

        lobby.loadingTopPanel = Wiring.AddChild<LoadingTopPanel>(root, "LoadingTopPanel").gameObject;
        // Hidden at start; the same panel is handed to the time race view and the settings popup.
        lobby.loadingTopPanel.SetActive(false);
        lobby.freeCoinButton = Wiring.Child(root, "freeCoinButton");
        Wiring.AddChild<UILabel>(lobby.freeCoinButton, "FreeCoinDescLabel");
        lobby.crossMainBanner = Wiring.AddChild<CrossMainBannerController>(root, "CrossMainBanner").gameObject;

        // The stage map: a scroll view centring its backgrounds, and the stage info popup.
        GameObject stageView = Wiring.Child(root, "StageView");
        stageView.AddComponent<UIPanel>();
        stageView.AddComponent<UIScrollView>();
        stageView.AddComponent<UICenterOnChild>();
        lobby.lobbyViewContainer = Wiring.Add<LobbyStageViewContainer>(stageView);
        lobby.currentViewTab = stageView;
        GameObject info = lobby.lobbyViewContainer.stageInfoPopup;
        // The info popup gets a medal sprite with a WinRay child and one label for each score,
        // prize and completion line, then it is hidden.
        Wiring.Child(Wiring.AddChild<UISprite>(info, "LastMedalSprite").gameObject, "WinRay");
        foreach (string label in new[] { "StageTitle", "GoldScoreLabel", "SilverScoreLabel", "BronzeScoreLabel", "GoldPrizeLabel", "SilverPrizeLabel",
            "BronzePrizeLabel", "GoldCompleteLabel", "SilverCompleteLabel", "BronzeCompleteLabel", "ExpLabel" })
            Wiring.AddChild<UILabel>(info, label);
        info.SetActive(false);

        LobbyTimeRaceViewContainer timeRace = Wiring.Child(root, "TimeRaceView").AddComponent<LobbyTimeRaceViewContainer>();
        timeRace.loadingTopPanel = lobby.loadingTopPanel;
        Wiring.Fill(timeRace, 0);
        Wiring.AddChild<UIGrid>(timeRace.singleModeScollView.gameObject, "Grid");
        lobby.timeRaceViewContainer = timeRace;

        lobby.settingContainer = Setting(root, lobby.loadingTopPanel);
        // Runs after every field above is assigned, and before ShopScene and BattleScene add to
        // the same controller.
        Wiring.Fill(lobby, 3);
        ShopScene.Wire(lobby);
        BattleScene.WireLobby(lobby);
        // Activated last, once the whole tree is wired.
        root.SetActive(true);
    }

    // The settings popup: its toggles, the language list with its row prefab, the GDPR check.
    static SettingContainer Setting(GameObject root, GameObject loading)
    {
        GameObject go = Wiring.Child(root, "SettingContainer");
        go.AddComponent<UIPanel>();
        SettingContainer setting = go.AddComponent<SettingContainer>();
        setting.loadingObject = loading;
        setting.languageTypeSelectButtonPrefab = Resources.Load<GameObject>("Prefabs/UI/LanguageTypeSelectButton");
        Wiring.Fill(setting, 3);
        foreach (PrefsKeys key in new[] { PrefsKeys.SettingBGM, PrefsKeys.SettingSFX, PrefsKeys.Vibrate })
        {
            // Gives SettingBGMButton, SettingSFXButton and VibrateButton under the bottom buttons.
            GameObject button = Wiring.Child(setting.bottomButtuns.gameObject, key == PrefsKeys.Vibrate ? "VibrateButton" : key + "Button");
            button.AddComponent<UISprite>();
            Wiring.AddChild<UILabel>(button, "Label");
            // Each toggle keeps the PrefsKeys key it switches; SettingBGM and SettingSFX are the
            // keys SoundManager.InitializeBGM reads.
            button.AddComponent<SettingOnOffButton>().settingOnOffType = key;
        }
        return setting;
    }
}
