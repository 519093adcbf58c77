using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Issue 4: the lobby: header, tabs, stage map, time race, settings, popups, back key, menus, free coins, more games.
public class LobbyTests
{
    static void Reload()
    {
        SceneManager.LoadScene("1_Lobby");
        Play.Run(1);
    }

    static GameObject Active(string name)
    {
        return Engine.FindAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    [Fact]
    public void OpenLobby_ShowsHeaderAndFreeCoin()
    {
        MainLobbyController lobby = Play.ToLobby();
        Assert.Equal("1", Play.Label("MainLobby/userLevelLabel"));
        Assert.Equal("0/100", Play.Label("MainLobby/userExpLabel"));
        Assert.Equal("0", Play.Label("MainLobby/goldLabel"));
        Assert.Equal("Watch a video to get 5,000 coins.", Play.Label("FreeCoinDescLabel"));
        Assert.Equal(SelectedLobbyType.Stage, lobby.selectedLobbyType);

        Common.mainUserInfo.level = 10;
        Common.mainUserInfo.SetUserGold(12345, "test");
        lobby.UpdateUserInfo();
        Assert.Equal("MAX", Play.Label("MainLobby/userExpLabel"));
        Assert.Equal("12,345", Play.Label("MainLobby/goldLabel"));
        Assert.Equal(1f, lobby.userExpProgressLabel.value);
    }

    [Fact]
    public void OpenedDirectly_LoadsDataAndSave()
    {
        Play.Start("1_Lobby");
        Assert.Equal(3, GameDataBase.GetInstance().stageDatase.Count);
        Assert.Equal(1, (int)Common.mainUserInfo.level);
        Assert.NotNull(MoveOpenMenuManager.Instance.multi_1_LimitedData);
    }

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
        Reload();
        Assert.Equal(SelectedLobbyType.Stage, MainLobbyController._instance.selectedLobbyType);
    }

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

    [Fact]
    public void StageMap_NodesByMapWithLocksMedalsAndInfoPopup()
    {
        MainLobbyController lobby = Play.ToLobby();
        StagePointContainer[] points = Engine.FindAll<StagePointContainer>();
        Assert.Equal(new[] { "InDoorStadiumMap", "OutDoorStadiumMap", "SurvivalGameMap" }, points.Select(p => p.transform.parent.name).ToArray());
        Assert.Equal(new[] { false, true, true }, points.Select(p => p.lockSprite.gameObject.activeSelf).ToArray());
        Assert.NotNull(Active("NowStageRay(Clone)"));

        Common.mainUserInfo.currentStageIndex = 1;
        Common.mainUserInfo.currentMedalTypes[0] = MedalType.GoldMedal;
        lobby.stageListReset = true;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Stage");
        Assert.False(points[1].lockSprite.gameObject.activeSelf);
        Assert.Equal("GoldMedal", points[0].clearMedalSprite.spriteName);

        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 0");
        Assert.Equal("STAGE 1", Play.Label("StageTitle"));
        Assert.Equal("30", Play.Label("GoldScoreLabel"));
        Assert.Equal("100", Play.Label("BronzePrizeLabel"));
        Assert.True(Active("WinRay") != null);
        Assert.Null(Active("ExpLabel"));
        Play.Do("tap LobbyStageViewContainer.OnSelectedStage 1");
        Assert.Equal("+", Play.Label("ExpLabel").Substring(0, 1));
        Play.Do("tap LobbyStageViewContainer.OnCloseStagePopup");
        Assert.False(lobby.lobbyViewContainer.stageInfoPopup.activeSelf);
    }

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

        buttons[2].OnTouchedButton();
        Play.Run(0.5f);
        Assert.Equal("OutDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.True(Common.nowStageData.isRushMode);
        Assert.StartsWith("SingleMode_2_", (string)Common.nowStageData.stagePrefName);
        Assert.Equal(GamePlayMode.Single_Mode, GameManager.Instance.gamePlayMode);
    }

    [Fact]
    public void TimeRace_MiniGameStartsAndRemembersTheTab()
    {
        Play.ToLobby();
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton TimeRace");
        Engine.FindAll<SingleModeButtonController>()[0].OnTouchedButton();
        Assert.Equal(MainLobbyMenu.TimeRace, MoveOpenMenuManager.Instance.moveMainLobbyMenu);
        Play.Run(0.5f);
        Assert.Equal("InDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.Equal("Stage_Mini", (string)Common.nowStageData.stagePrefName);
        Assert.Equal(GamePlayMode.Single_Mini, GameManager.Instance.gamePlayMode);
    }
}
