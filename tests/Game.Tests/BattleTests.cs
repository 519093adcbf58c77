/*
 * Tests battles by driving the game host frame by frame: each test starts a new device on the
 * lobby's battle tab through BattleTab, taps mode buttons with Play.Do, and moves simulated time
 * forward with Play.Run or the polling WaitFor. Assertions read labels, the shared NetworkManager
 * and InGameManager state, and the user info saved to prefs. Online tests add a second participant
 * through GooglePlayRTM: packets it receives are decoded as UTF-8 text into rivalGot, and Send
 * pushes JSON packets from it to this device. Matched must run before any online turn is checked,
 * and Dispose removes that participant after each test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using Xunit;

// Battles: the battle tab, against the AI, two players on one device, online through the room service.
public class BattleTests : IDisposable
{
    /// <summary>
    /// Holds every packet the rival receives, as text, in arrival order. Tests search it by header
    /// name, so they prove a packet was sent, not how many times.
    /// </summary>
    readonly List<string> rivalGot = new List<string>();
    /// <summary>
    /// The joined second participant, or null when the test has none. A test that makes the rival
    /// leave sets this to null itself, so Dispose does not leave a second time.
    /// </summary>
    GP_Participant rival;

    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so this runs once after
    /// every test, whether it passed or failed.
    /// </summary>
    public void Dispose()
    {
        // The rival's phone leaves and its news is played out here, not in the next test's device.
        if (rival != null) GooglePlayRTM.LeavePeer(rival);
        Play.Run(0.1f);
        // Clears the battle state that the test and the leave left on the NetworkManager
        // singleton.
        NetworkManager.Instance.ResetBattleInfo();
    }

    // A new player (signed in to the game service or not) with this much gold on the lobby's battle tab.
    static LobbyMultiViewContainer BattleTab(int gold, bool signedIn = false)
    {
        // Play.Start runs the lambda after Device.Reset and before the host starts, so the sign-in
        // choice holds from the first frame.
        Play.Start(device: () => UM_GameServiceManager.TestSignIn = signedIn);
        // Twelve simulated seconds take a new player from the intro to the lobby, as Play.ToLobby
        // also does.
        Play.Run(12);
        // Gold is set after the lobby has loaded the save, so it overrides whatever the save held.
        Common.mainUserInfo.gold = gold;
        Play.Do("tap MainLobbyController.SelectedMainLobbyButton Multi");
        // Find returns only a component that is active in the hierarchy, so this is null if the
        // tab did not open.
        return Play.Find<LobbyMultiViewContainer>();
    }

    /// <summary>
    /// Read again on every use. It stays null until a stadium scene has an InGameManager, which is
    /// why waits test Game != null before reading its members.
    /// </summary>
    static InGameManager Game { get { return Common.InGameManager; } }

    static NetworkManager Net { get { return NetworkManager.Instance; } }

    /// <summary>
    /// Checks done before each step of 0.1 simulated seconds, so a condition that already holds
    /// costs no frames. The time counted is simulated, not wall-clock. With the default of 30 the
    /// wait fails after about 300 steps.
    /// </summary>
    static void WaitFor(Func<bool> done, float seconds = 30f)
    {
        for (float t = 0f; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            Play.Run(0.1f);
        }
    }

    // Hold to reload and zoom, then release to fire.
    static void Shoot()
    {
        // Presses and holds at screen point 540,300. Three seconds of frames run before the
        // release.
        Play.Do("press 540 300");
        Play.Run(3f);
        Play.Do("release");
    }

    static string Popup()
    {
        // Gives the text of the open dialog, or null when no dialog is active, so
        // Assert.Null(Popup()) checks that nothing was shown.
        PopupDialogController popup = Play.Find<PopupDialogController>();
        return popup == null ? null : popup.contextLabel.text;
    }

    static UserInfo Saved()
    {
        // Reads what was written to the prefs under the save key, rather than the in-memory
        // Common.mainUserInfo, so it checks that a change was saved.
        return Serializer.Deserialize<UserInfo>(SecurityPlayerPrefs.GetString("ArcheryChampionUserinfo", string.Empty));
    }

    /// <summary>
    /// On a new player's tab, mode 1 shows a 3,000 prize and a 1,500 entry fee, and mode 2's rental
    /// fee is a share of the prize. The first mode's level lock is hidden, while the second and
    /// fifth show LV.3 and LV.5.
    /// </summary>
    [Fact]
    public void BattleTab_ShowsEachModesPrizeEntryFeeAndLevelLock()
    {
        LobbyMultiViewContainer tab = BattleTab(0);

        // Play.Label takes the first label whose path ends with the given text, so the button
        // index in the path picks the mode.
        Assert.Equal("3,000", Play.Label("MultiModeButtons/1/PrizeLabel"));
        Assert.Equal("1,500", Play.Label("MultiModeButtons/1/OverseasGroup/EntryFeeLabel"));
        Assert.Equal("15% OF PRIZE", Play.Label("MultiModeButtons/2/OverseasGroup/RentalFeeLabel"));
        Assert.False(tab.multi_1_LimitedLabel.gameObject.activeSelf);
        Assert.Equal("LV.3", tab.multi_2_LimitedLabel.text);
        Assert.True(tab.multi_5_LimitedLabel.gameObject.activeSelf);
        Assert.Equal("LV.5", tab.multi_5_LimitedLabel.text);
    }

    /// <summary>
    /// The start checks are tried in turn, and each one either stops the start with a dialog or,
    /// for a locked mode, stops it silently.
    /// </summary>
    [Fact]
    public void StartingABattle_ChecksLevelCoinCapNetworkAndEntryFee()
    {
        LobbyMultiViewContainer tab = BattleTab(100);

        // Mode button 1 is level-locked for a level 1 player: the tap gives no dialog and no
        // waiting room.
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/1");
        Assert.Null(Popup());
        Assert.False(tab.waitRoomContainer.activeSelf);

        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Assert.Equal("You need 500 coins.", Popup());
        Play.Do("tap PopupDialogController.OnCancel");

        // Gold equal to the cap already counts as too much, as the dialog says: 10,000 or more.
        Common.mainUserInfo.gold = Common.multiEasyLimitCoin;
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Assert.Equal("Players with 10,000 coins or more cannot enter.", Popup());
        Play.Do("tap PopupDialogController.OnConfirm");

        Common.mainUserInfo.gold = 1000;
        Application.internetReachability = NetworkReachability.NotReachable;
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), Popup());
        Play.Do("tap PopupDialogController.OnConfirm");
        Assert.False(tab.waitRoomContainer.activeSelf);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        // With enough coins, a level that qualifies and a network, the waiting room opens. The
        // entry fee is not taken yet: gold is still 1000, and the fee goes only once the stadium
        // starts. The 900 win prize is what turns 500 after the fee into 1,400 on a win.
        Assert.True(tab.waitRoomContainer.activeSelf);
        Assert.Equal(GamePlayMode.Multi_1, GameManager.Instance.gamePlayMode);
        Assert.Equal(900, GameManager.Instance.multiWinPrice);
        Assert.Equal(1000, (int)Common.mainUserInfo.gold);
    }

    /// <summary>
    /// When no rival is found within multiAIWaitingTime, the AI becomes the rival. Turns then pass
    /// from this player to the AI and back.
    /// </summary>
    [Fact]
    public void AgainstTheAI_TheRivalIsMadeUpAndTurnsAlternate()
    {
        LobbyMultiViewContainer tab = BattleTab(1000);
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        // Half a second past the wait is enough for the AI to take over from the search.
        Play.Run(MultiAIManager.Instance.multiAIWaitingTime + 0.5f);

        // No rival found: the AI's name, flag and icon.
        Assert.True(MultiAIManager.Instance.isMultiAIStart);
        Assert.Equal(Net.rivalPlayer.DisplayName, tab.player2_NameLabel.text);
        // The AI's flag is one of two, so the test accepts either.
        Assert.Contains(tab.player2_flag.spriteName, new[] { CountryCodeDatabase.GetNationalFlagName("UN"), CountryCodeDatabase.GetNationalFlagName("US") });
        Assert.StartsWith("icon_", tab.player2_Icon.mainTexture.name);

        // In the stadium the entry fee is paid and saved; I shoot first.
        WaitFor(() => Game != null && Game.mainPlayer.isPlayerControl);
        // Gold of 1000 less the 500 entry fee, both in memory and in the save.
        Assert.Equal(500, (int)Common.mainUserInfo.gold);
        Assert.Equal(500, (int)Saved().gold);
        Assert.Equal(Net.rivalPlayer.DisplayName, Game.multiTunbaseInfoTop.playerInfos[1].nameLabel.text);

        // My turn times out: no points, and the AI's turn comes.
        WaitFor(() => Game.multiTurnTimeOut.activeSelf);
        // A turn that times out scores nothing.
        Assert.Equal(0, Net.myScore);
        WaitFor(() => Game.rivalPlayer.isPlayerControl);
        Assert.False(Net.isMyTurn);
        Assert.False(Game.mainPlayer.isPlayerControl);

        // The AI aims and shoots: the bullet goes to its point on its board and scores.
        WaitFor(() => Game.gameFlowState == InGameFlowState.ReachedBullet);
        // The AI's shot lands somewhere on its board, so only a range of 8 to 12 is checked.
        Assert.InRange(Net.rivalScore, 8, 12);
        Assert.Equal(Net.rivalScore.ToString(), Game.multiTunbaseInfoTop.playerInfos[1].scoreLabel.text);
        UISprite emoticon = Game.multiTunbaseInfoTop.playerInfos[1].emoticonSprite;
        // The AI does not always show an emoticon. When it does, it is one of these four.
        if (emoticon.gameObject.activeSelf) Assert.Contains(emoticon.spriteName, new[] { "Emoticon_32", "Emoticon_33", "Emoticon_12", "Emoticon_18" });
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        Assert.True(Net.isMyTurn);
        // One full round of both turns counts as a single turn.
        Assert.Equal(1f, Net.turnCount);
    }

    /// <summary>
    /// Buying equipment during a battle is refused with a dialog.
    /// </summary>
    [Fact]
    public void InABattleTheEquipmentShopSellsNothing()
    {
        BattleTab(1000);
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        WaitFor(() => Game != null && Game.mainPlayer.isPlayerControl, 60f);
        Play.Do("tap InGameManager.OnChangeItemButton");
        Play.Do("tap EquipmentViewContainer.OnBuyItem");
        Assert.Equal(StringDatabase.GetString("UI_MultiplayingItemCanNotBuyDesc"), Popup());
    }

    /// <summary>
    /// Only my shots are fired here. The AI plays its own turns until the result panel opens.
    /// </summary>
    [Fact]
    public void AgainstTheAI_TheResultPaysThePrizeToTheWinner()
    {
        BattleTab(1000);
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        WaitFor(() => Game != null);

        // Best of three sets of one shot each; the result panel shows once a side has two.
        WaitFor(() =>
        {
            // Shoots only when the player has control and it is this device's turn, so no press
            // lands during the AI's turn or an animation.
            if (Game.mainPlayer.isPlayerControl && Net.isMyTurn) Shoot();
            return Game.multiResultContainer.activeSelf;
        }, 400f);
        // The close button appears only after the result animation, when the prize has been paid.
        WaitFor(() => Game.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf);

        MultiResultController result = Game.multiResultContainer.GetComponent<MultiResultController>();
        bool won = Net.isMyWin;
        // turnWinInfo marks a set won by me with 0 and a set won by the rival with 1, so the
        // winner has two. A shoot-off match is skipped, because its sets are all draws.
        if (!Net.isDeathMatch) Assert.Equal(2, Array.FindAll(Net.turnWinInfo, w => w == (won ? 0 : 1)).Length);
        Assert.Equal(won, result.p1_winnerEffect.activeSelf);
        Assert.Equal(!won, result.p2_winnerEffect.activeSelf);
        // Example: 1000 less the 500 fee is 500, and a win adds the 900 prize for 1400. A loss
        // keeps 500. A win also adds 1000 battle points.
        Assert.Equal(won ? 1400 : 500, (int)Common.mainUserInfo.gold);
        Assert.Equal(won ? 1400 : 500, (int)Saved().gold);
        Assert.Equal(won ? 1000 : 0, Common.mainUserInfo.GetMultiScore());

        // Back to the lobby, on the battle tab.
        Play.Do("tap InGameManager.OnResultConfirm");
        WaitFor(() => Play.Find<LobbyMultiViewContainer>() != null);
        // Going back to the lobby ends the AI battle.
        Assert.False(MultiAIManager.Instance.isMultiAIStart);
    }

    /// <summary>
    /// Two people share one device with no timer, and no coins are paid or won: gold starts at 0
    /// and stays 0.
    /// </summary>
    [Fact]
    public void OfflineBattle_TwoPlayersTakeTurnsOnOneDevice()
    {
        BattleTab(0);
        Play.Do("tap LobbyMultiViewContainer.OnOfflineBattle");
        WaitFor(() => Game != null && Game.mainPlayer.isPlayerControl);

        // Player 2 is a local player object, not a network or AI rival.
        Assert.Same(Game.offlineBattlePlayer2, Game.rivalPlayer);
        Assert.Equal("PLAYER2", Game.multiTunbaseInfoTop.playerInfos[1].nameLabel.text);
        Assert.False(Game.multiTunbaseInfoTop.timmer.activeSelf);

        // Player 1 shoots at a moving board while player 2's stands still; then the other way round.
        Assert.True(Board("NormalCircleTarget_My").enabled);
        Assert.False(Board("NormalCircleTarget_Rival").enabled);
        Shoot();
        WaitFor(() => Game.rivalPlayer.isPlayerControl);
        Assert.False(Board("NormalCircleTarget_My").enabled);
        Assert.True(Board("NormalCircleTarget_Rival").enabled);
        Assert.False(Game.mainPlayer.isPlayerControl);
        // Only the player whose turn it is stays visible.
        Assert.True(Game.rivalPlayer.gameObject.activeSelf);
        Assert.False(Game.mainPlayer.gameObject.activeSelf);
        Shoot();
        WaitFor(() => Game.mainPlayer.isPlayerControl);

        WaitFor(() =>
        {
            // Both sides are local, so whichever player has control is made to shoot.
            if (Game.mainPlayer.isPlayerControl || Game.rivalPlayer.isPlayerControl) Shoot();
            return Game.multiResultContainer.activeSelf;
        }, 400f);
        WaitFor(() => Game.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf);
        MultiResultController result = Game.multiResultContainer.GetComponent<MultiResultController>();
        Assert.Equal("PLAYER1", result.p1_name.text);
        Assert.Equal(Net.isMyWin, result.p1_winnerEffect.activeSelf);
        // An offline battle has no prize to show.
        Assert.False(result.prizeGroup.activeSelf);
        Assert.Equal(0, (int)Common.mainUserInfo.gold);
    }

    /// <summary>
    /// Gets the board's movement tween from its named child under the stage.
    /// </summary>
    static TweenPosition Board(string name)
    {
        return Game.stageController.transform.Find(name).GetComponent<TweenPosition>();
    }

    // Signed in, matched in a room with a second phone's player, each sending the other its player info.
    void Matched()
    {
        LobbyMultiViewContainer tab = BattleTab(1000, true);
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        // Half a second lets the room be created before the peer joins it.
        Play.Run(0.5f);
        rival = GooglePlayRTM.JoinPeer("Rival", 3, p => rivalGot.Add(Encoding.UTF8.GetString(p.buffer)));
        // Waits up to 5 seconds for this device's SendPlayerInfo to reach the rival. By then the
        // rival's name from the room is on the waiting-room label.
        WaitFor(() => rivalGot.Exists(p => p.Contains("\"SendPlayerInfo\"")), 5f);
        Assert.Equal("Rival", tab.player2_NameLabel.text);
        Send("{\"header\":\"SendPlayerInfo\",\"rifleIndex\":1,\"bulletIndex\":0,\"armIndex\":0,\"countryCode\":\"KR\"}");
        WaitFor(() => Game != null && Game.gameFlowState == InGameFlowState.Start);
        Send("{\"header\":\"LoadingComplete\"}");
    }

    /// <summary>
    /// Sends the packet from the rival's side, then runs 0.1 seconds so it is handled before the
    /// caller's next assertion.
    /// </summary>
    void Send(string json)
    {
        GooglePlayRTM.SendFromPeer(rival, Encoding.UTF8.GetBytes(json));
        Play.Run(0.1f);
    }

    /// <summary>
    /// Checks that this device's actions go out as packets, and that the rival's packets are
    /// replayed here in the order a turn uses: wind, weapon change, equip, aim, shot.
    /// </summary>
    [Fact]
    public void Online_TheRivalsActionsAreSentAndReplayed()
    {
        Matched();
        // Taken from the rival's SendPlayerInfo packet that Matched sent.
        Assert.Equal("KR", Net.rivalCountryCode);
        Assert.Equal(1, (int)Common.rivalUserInfo.currentRiffleIndex);
        Assert.Contains(rivalGot, p => p.Contains("\"FirstStartCheckNo\""));

        // My turn: the wind, a look at my equipment, then my equip, aim and shot go to the rival.
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        Assert.Contains(rivalGot, p => p.Contains("\"StartWait\""));
        // Opening and closing the equipment panel sends ChangeWeapon even when nothing was
        // changed.
        Play.Do("tap InGameManager.OnChangeItemButton");
        Play.Do("tap EquipmentViewContainer.OnClose");
        Assert.Contains(rivalGot, p => p.Contains("\"ChangeWeapon\""));
        Shoot();
        WaitFor(() => Game.gameFlowState == InGameFlowState.ReachedBullet);
        Assert.Contains(rivalGot, p => p.Contains("\"EquipWeapon\""));
        Assert.Contains(rivalGot, p => p.Contains("\"MoveAim\""));
        Assert.Contains(rivalGot, p => p.Contains("\"ShootBullet\""));

        // The rival's turn: its wind, weapon change, equip, aim and shot are replayed here.
        Play.Run(2.5f);
        Assert.False(Net.isMyTurn);
        Send("{\"header\":\"StartWait\",\"windX\":\"0.5\",\"windY\":\"0\",\"windZ\":\"0\"}");
        Play.Run(3f);
        // The packet's wind string is shown as-is on the wind label.
        Assert.Equal("0.5", Game.windContainer.transform.Find("WindPowerLabel").GetComponent<UILabel>().text);
        Send("{\"header\":\"ChangeWeapon\",\"rifleIndex\":2,\"bulletIndex\":0,\"armIndex\":0}");
        Assert.Equal(2, (int)Common.rivalUserInfo.currentRiffleIndex);
        Send("{\"header\":\"EquipWeapon\"}");
        Assert.Equal(PlayerActionState.Equip, Game.rivalPlayer.playerState);
        Send("{\"header\":\"MoveAim\",\"rotX\":\"1\",\"rotY\":\"2\",\"rotZ\":\"0\"}");
        Play.Run(2f);
        // The aim turns toward the sent rotation over time, so two seconds later its y angle lies
        // between 1 and just over 2.
        Assert.InRange(Game.rivalPlayer.transform.rotation.eulerAngles.y, 1f, 2.01f);
        // This hit point scores 10, which is checked once the score turns positive.
        Send("{\"header\":\"ShootBullet\",\"rotX\":\"0\",\"rotY\":\"0\",\"rotZ\":\"0\",\"hitX\":\"0\",\"hitY\":\"1.45\",\"hitZ\":\"14.44\"}");
        WaitFor(() => Net.rivalScore > 0, 10f);
        Assert.Equal(10, Net.rivalScore);

        // My next turn times out: the rival is told; then the rival's turn times out.
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        WaitFor(() => Game.multiTurnTimeOut.activeSelf);
        Assert.Contains(rivalGot, p => p.Contains("\"TurnTimeOut\""));
        WaitFor(() => !Game.multiTurnTimeOut.activeSelf);
        Send("{\"header\":\"StartWait\",\"windX\":\"0\",\"windY\":\"1\",\"windZ\":\"0\"}");
        Play.Run(3f);
        // A TurnTimeOut from the rival shows the timeout banner here as well.
        Send("{\"header\":\"TurnTimeOut\"}");
        Assert.True(Game.multiTurnTimeOut.activeSelf);
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        // After two full rounds the turn count is 2 and the first set is done.
        Assert.Equal(2f, Net.turnCount);
        Assert.Equal(1, Net.setTurn);
    }

    /// <summary>
    /// Under German culture, where the decimal mark is a comma, the numbers in packets still use a
    /// point both ways. Only the label on screen follows the culture.
    /// </summary>
    [Fact]
    public void Online_APhoneWritingCommaDecimalsSendsAndReadsTheSameNumbers()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Matched();
            WaitFor(() => Game.mainPlayer.isPlayerControl);
            // The wind value sent must be digits with a point and may have an exponent, so a comma
            // would fail this match.
            Assert.Matches("\"windX\":\"-?[0-9.]+(E-?[0-9]+)?\"", rivalGot.Find(p => p.Contains("\"StartWait\"")));
            Shoot();
            WaitFor(() => Game.gameFlowState == InGameFlowState.ReachedBullet);
            Play.Run(2.5f);
            Send("{\"header\":\"StartWait\",\"windX\":\"0.5\",\"windY\":\"0\",\"windZ\":\"0\"}");
            Play.Run(3f);
            // The "0.5" received is read as one half and shown as "0,5" in German style.
            Assert.Equal("0,5", Game.windContainer.transform.Find("WindPowerLabel").GetComponent<UILabel>().text);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// Here the peer is in the room before the tap, so this device joins second. It waits for the
    /// rival's info before sending its own, and then the rival plays first.
    /// </summary>
    [Fact]
    public void Online_JoiningTheRivalsRoomRepliesWithMyInfoAndPlaysSecond()
    {
        LobbyMultiViewContainer tab = BattleTab(1000, true);
        rival = GooglePlayRTM.JoinPeer("Rival", 3, p => rivalGot.Add(Encoding.UTF8.GetString(p.buffer)));
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Play.Run(2f);
        Assert.False(Net.isFirstPlayer);
        // This device does not speak first when it is the second player.
        Assert.DoesNotContain(rivalGot, p => p.Contains("\"SendPlayerInfo\""));

        Send("{\"header\":\"SendPlayerInfo\",\"rifleIndex\":0,\"bulletIndex\":0,\"armIndex\":0,\"countryCode\":\"JP\"}");
        Assert.Contains(rivalGot, p => p.Contains("\"SendPlayerInfo\""));
        WaitFor(() => Game != null && Game.gameFlowState == InGameFlowState.Start);
        Send("{\"header\":\"LoadingComplete\"}");
        Send("{\"header\":\"StartWait\",\"windX\":\"0\",\"windY\":\"0\",\"windZ\":\"0\"}");
        Play.Run(3f);
        Assert.False(Net.isMyTurn);
        // The rival's StartWait starts the rival's turn: the alert shows and this player has no
        // control.
        Assert.True(Game.rivalTurnAlertUI.activeSelf);
        Assert.False(Game.mainPlayer.isPlayerControl);
    }

    // My turn and the rival's both run out of time.
    void BothTimeOut()
    {
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        WaitFor(() => Game.multiTurnTimeOut.activeSelf);
        WaitFor(() => !Game.multiTurnTimeOut.activeSelf);
        Send("{\"header\":\"StartWait\",\"windX\":\"0\",\"windY\":\"0\",\"windZ\":\"0\"}");
        Play.Run(3f);
    }

    /// <summary>
    /// Every set ends in a draw because both sides always time out. After three sets a shoot-off by
    /// distance decides the match.
    /// </summary>
    [Fact]
    public void Online_ThreeDrawnSetsGoToAShootOffWonByTheNearestShot()
    {
        Matched();
        // Two timed-out rounds per set, three times. As the turn test shows, two rounds finish one
        // set.
        for (int set = 0; set < 3; set++)
        {
            BothTimeOut();
            Send("{\"header\":\"TurnTimeOut\"}");
            BothTimeOut();
            Send("{\"header\":\"TurnTimeOut\"}");
        }
        WaitFor(() => Net.isDeathMatch);
        Assert.Equal(new[] { 2, 2, 2 }, Net.turnWinInfo);
        Assert.Equal(3, Game.multiTunbaseInfoTop.playerInfos[1].trophyCount);

        // The shoot-off: I miss by running out of time, the rival's shot lands by the head's centre.
        BothTimeOut();
        // My timed-out shot leaves the largest float as my distance, so any real shot is nearer.
        // The result shows it as MISS.
        Assert.Equal(float.MaxValue, Net.mainPlayerDMDist);
        Send("{\"header\":\"ShootBullet\",\"rotX\":\"0\",\"rotY\":\"0\",\"rotZ\":\"0\",\"hitX\":\"0\",\"hitY\":\"2.62\",\"hitZ\":\"14.65\"}");
        WaitFor(() => Game.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf, 60f);
        // The rival's shot lands within 1 of the centre, is shown in CM and wins. My gold is 1000
        // less the 500 fee.
        Assert.InRange(Net.rivalPlayerDMDist, 0f, 1f);
        Assert.False(Net.isMyWin);
        MultiResultController result = Game.multiResultContainer.GetComponent<MultiResultController>();
        Assert.Equal("MISS", result.p1_trophys[3].GetComponent<UILabel>().text);
        Assert.EndsWith("CM", result.p2_trophys[3].GetComponent<UILabel>().text);
        Assert.True(result.p2_winnerEffect.activeSelf);
        Assert.Equal(500, (int)Common.mainUserInfo.gold);
    }

    /// <summary>
    /// When the rival leaves mid-match, this player gets the win: the prize is paid and saved, the
    /// cloud save is confirmed, and the leaderboard is updated.
    /// </summary>
    [Fact]
    public void Online_TheRivalLeavingEndsTheMatchWithAWin()
    {
        Matched();
        WaitFor(() => Game.mainPlayer.isPlayerControl);

        // Cleared after leaving, so Dispose does not leave a second time.
        GooglePlayRTM.LeavePeer(rival);
        rival = null;
        Play.Run(0.5f);
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival"), Popup());
        Play.Do("tap PopupDialogController.OnConfirm");
        WaitFor(() => Game.multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeSelf);
        Assert.True(Game.multiResultContainer.GetComponent<MultiResultController>().p1_winnerEffect.activeSelf);
        // 1000 less the 500 fee plus the 900 prize.
        Assert.Equal(1400, (int)Common.mainUserInfo.gold);
        Assert.Equal(1400, (int)Saved().gold);
        Assert.Equal(StringDatabase.GetString("UI_CloudSaveSuccess"), Popup());
        Assert.Equal(1000, UM_GameServiceManager.Instance.scores["Battle"]);   // the battle leaderboard
    }

    /// <summary>
    /// Losing this device's own connection ends the match with no result. Gold stays 500 in the
    /// save, so the fee is not given back.
    /// </summary>
    [Fact]
    public void Online_TheConnectionLostEndsTheMatch()
    {
        Matched();
        WaitFor(() => Game.mainPlayer.isPlayerControl);

        GooglePlayRTM.DropLocal();
        Play.Run(0.5f);
        Assert.False(Net.isConnected);
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), Popup());
        Play.Do("tap PopupDialogController.OnConfirm");
        WaitFor(() => Play.Find<LobbyMultiViewContainer>() != null);
        Assert.Equal(500, (int)Saved().gold);
    }

    /// <summary>
    /// Leaving the room before a rival is found restores the lobby and cancels the AI that would
    /// have stepped in.
    /// </summary>
    [Fact]
    public void Online_LeavingTheWaitingRoomFromTheLobby()
    {
        LobbyMultiViewContainer tab = BattleTab(1000, true);
        Play.Do("tap LobbyMultiViewContainer.OnStartMultiPlay MultiModeButtons/0");
        Play.Run(1f);
        Assert.True(tab.leaveRoomButton.activeSelf);
        Assert.Equal(StringDatabase.GetString("SYSTEM_MSG_FindingRival"), tab.roomStatusLabel.text);

        Play.Do("key Escape");
        Assert.False(tab.waitRoomContainer.activeSelf);
        Assert.False(tab.player1_NameLabel.gameObject.activeInHierarchy || tab.prizeLabel.gameObject.activeInHierarchy);
        // The mode is reset to Size, the value the lobby tests also see when no mode is chosen.
        Assert.Equal(GamePlayMode.Size, GameManager.Instance.gamePlayMode);
        Assert.Empty(GooglePlayRTM.Instance.currentRoom.participants);
        // Waiting past the AI's delay shows that no AI battle starts after leaving.
        Play.Run(MultiAIManager.Instance.multiAIWaitingTime + 1f);
        Assert.False(MultiAIManager.Instance.isMultiAIStart);
    }

    /// <summary>
    /// Emoticons can be picked, show over the sender's player info and reach the other phone. Ones
    /// from the other phone are shown too.
    /// </summary>
    [Fact]
    public void Emoticons_OpenPickSendReceiveAndHide()
    {
        Matched();
        WaitFor(() => Game.mainPlayer.isPlayerControl);
        Assert.True(Game.emoticonButton.activeSelf);

        Play.Do("tap InGameManager.OnEmoticonOpen");
        Assert.True(Game.emoticonGroups.activeSelf);
        Play.Do("tap InGameManager.OnSelectedEmoticon emoticonGroups/7");
        Assert.False(Game.emoticonGroups.activeSelf);
        PlayerInfoContainer[] players = Game.multiTunbaseInfoTop.playerInfos;
        Assert.Equal("Emoticon_7", players[0].emoticonSprite.spriteName);
        Assert.True(players[0].emoticonSprite.gameObject.activeSelf);
        // The emoticon packet goes out only after a frame has run.
        Play.Run(0.1f);
        Assert.Contains(rivalGot, p => p.Contains("\"emoticonIndex\":7"));

        Send("{\"header\":\"EmoticonChat\",\"emoticonIndex\":12}");
        Assert.Equal("Emoticon_12", players[1].emoticonSprite.spriteName);

        // Opened and left alone, the panel goes away.
        Play.Do("tap InGameManager.OnEmoticonOpen");
        // After six idle seconds, an opened emoticon panel has closed on its own.
        Play.Run(6f);
        Assert.False(Game.emoticonGroups.activeSelf);
    }
}
