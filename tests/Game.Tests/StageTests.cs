/*
 * Plays stages end to end through the Play harness and checks the results on InGameManager, its
 * stage controller, the UI labels and the saved UserInfo. Enter goes to the lobby, lets an arrange
 * callback edit the main user's save, then taps into a stage. Fire aims by simulated press, drag
 * and release, then runs game time until a chosen flow state. Within a test the order of steps
 * matters: the save is edited before the stage starts, and every shot waits for the flow state it
 * names before the next line reads the outcome.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Playing a stage, from the lobby's stage popup to the result.
public class StageTests
{
    // The lobby's stage popup starts the stage; arrange sets up the player's save first.
    static InGameManager Enter(int stage, Action<UserInfo> arrange = null)
    {
        // The lobby is reached first, so arrange edits the Common.mainUserInfo that the stage is
        // entered with.
        Play.ToLobby();
        // A null arrange leaves the save as it is.
        arrange?.Invoke(Common.mainUserInfo);
        // The stage number is zero-based here: Enter(0) loads the prefab named Stage_1.
        Play.Do("tap LobbyStageViewContainer.OnSelectedStage " + stage);
        Play.Do("tap LobbyStageViewContainer.OnStartStage");
        // Gives the scene load 3.5 s of game time; the tests read the manager only after this
        // wait.
        Play.Run(3.5f);
        // Read from Common after the load, so it is the manager of the stage just entered.
        return Common.InGameManager;
    }

    // A player who cleared two stages already: no tutorial.
    static void Replay(UserInfo user) { user.currentStageIndex = 2; }

    // Press, hold until the scope is up, drag until the muzzle points at the point, release; wait for the next turn.
    static void Fire(InGameManager game, Vector3 at, InGameFlowState until = InGameFlowState.Wait)
    {
        // The player is fixed for the shot, but its muzzle transform is read again in each aiming
        // step.
        PlayerManager player = game.mainPlayer;
        // 360,300 is both the press point and the centre that every drag below is offset from.
        Play.Do("press 360 300");
        // Waits at most 200 steps of 0.03 s, about 6 s, for the scope; if FireReady never comes,
        // aiming goes on anyway.
        for (int i = 0; i < 200 && player.playerState != PlayerActionState.FireReady; i++) Play.Run(0.03f);
        for (int i = 0; i < 200; i++)
        {
            Transform muzzle = player.shootPosition;
            // Runs the muzzle's forward ray out to the target's depth: the distance is (at.z -
            // muzzle.z) / forward.z. For a muzzle at the origin facing +z and at = (3,0,15), the
            // ray crosses z = 15 at (0,0,15), so err = (3,0,0).
            Vector3 err = at - (muzzle.position + muzzle.forward * ((at.z - muzzle.position.z) / muzzle.forward.z));
            // Stops once the ray passes within 0.005 world units of the point.
            if (err.magnitude < 0.005f) break;
            // Drags to the press point shifted by 300 pixels per unit of error. With err.x = 3
            // this is a drag to 1260,300. The error is measured again after each drag, so the aim
            // closes in over up to 200 steps.
            Play.Do("drag " + (360 + (int)(err.x * 300)) + " " + (300 + (int)(err.y * 300)));
        }
        // Releasing fires the shot.
        Play.Do("release");
        // Waits up to 900 × 0.1 s for the requested state. End also stops the wait, so the last
        // shot of a stage does not run the full 90 s.
        for (int i = 0; i < 900 && game.gameFlowState != until && game.gameFlowState != InGameFlowState.End; i++) Play.Run(0.1f);
    }

    /// <summary>
    /// Finds a child by a slash-separated path and reads its UILabel. If the path or the label is
    /// missing, the lookup throws.
    /// </summary>
    static string Text(GameObject group, string path) { return group.transform.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void EnterStageOneFromTheLobby()
    {
        // Stage 0 is the indoor first stage: a 10-point mission, 5 bullets, no wind, the rifle
        // tutorial shown and the exit button hidden.
        InGameManager game = Enter(0);
        Assert.Equal("InDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.NotNull(Camera.main);
        Assert.Equal("Stage_1(Clone)", game.stageController.name);
        Assert.Equal("rifle_0(Clone)", game.mainPlayer.equipGunController.gunResourceObject.name);
        Assert.Equal("bullet_0(Clone)", game.mainPlayer.equipGunController.bulletResourceObject.name);
        Assert.Equal("Get 10 points!", game.stageInfoTop.missionLabel.text);
        Assert.Equal("5", game.stageInfoTop.remainBulletLabel.text);
        Assert.Equal(Vector3.zero, game.windVector);
        Assert.True(game.mainPlayer.isPlayerControl);
        Assert.True(game.tutorial_1_EquipRifle_Desc.activeSelf);
        Assert.False(game.exitButton.activeSelf);
    }

    [Fact]
    public void HoldAimAndReleaseScoresTheRingHit()
    {
        InGameManager game = Enter(0);
        // Stops at ReachedBullet instead of Wait, so the bullet camera and score popup are still
        // up when the asserts run.
        Fire(game, new Vector3(0f, 0f, 15f), InGameFlowState.ReachedBullet);
        FollowCamera bulletCamera = game.mainPlayer.bulletFollowCamera;
        Assert.True(bulletCamera.gameObject.activeSelf && bulletCamera.isZoomView);
        Play.Run(0.1f);
        Assert.False(game.mainPlayer.playerCamera.gameObject.activeSelf);
        Assert.False(game.tutorial_3_Shot_Desc.activeSelf);
        Assert.Equal(10, game.stageController.currentScore);
        // The current score is wrapped in NGUI colour markup and shown against the stage's
        // 30-point goal.
        Assert.Equal("[FFB800FF]10[-]/30", game.stageInfoTop.scoreGageContainer.scoreLabel.text);
        // One of the five bullets is used.
        Assert.Equal("4", game.stageInfoTop.remainBulletLabel.text);
        Assert.Equal("10", Text(GameObject.Find("ScorePointPopup(Clone)"), "ScoreLabel"));
        // A bullet that hit stays in the scene, parented under the TargetCore object.
        Assert.Contains(Engine.FindAll<BulletController>(), b => b.transform.parent != null && b.transform.parent.name == "TargetCore");
        // After 2.5 s the next turn has begun and the bullet camera is off. The popup outlives
        // that by less than one more second.
        Play.Run(2.5f);
        Assert.Equal(InGameFlowState.Wait, game.gameFlowState);
        Assert.False(bulletCamera.gameObject.activeSelf);
        Play.Run(1f);
        Assert.Null(GameObject.Find("ScorePointPopup(Clone)"));
    }

    [Fact]
    public void AMissScoresNothingAndABonusBoxPaysGold()
    {
        // Replay moves the save past the tutorial, so shots go straight to the next turn.
        InGameManager game = Enter(0, Replay);
        // Three units to the side at 15 m misses the board.
        Fire(game, new Vector3(3f, 0f, 15f));
        Assert.Equal(0, game.stageController.currentScore);
        Assert.NotNull(GameObject.Find("MissShotPopup(Clone)"));

        int gold = Common.mainUserInfo.gold;
        // Spawns a coin parachute box under the stage root at the point the next shot aims at.
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Target/ParachuteBoxCoinTarget"), new Vector3(-2f, 0f, 12f), Quaternion.identity, game.stageController.transform);
        Fire(game, new Vector3(-2f, 0f, 12f));
        // The box pays 100 gold and adds nothing to the stage score.
        Assert.Equal(gold + 100, (int)Common.mainUserInfo.gold);
        Assert.Equal("+ 100", Text(GameObject.Find("BonusPopup(Clone)"), "ValueLabel"));
        Assert.Equal(0, game.stageController.currentScore);
    }

    [Fact]
    public void StageClearPaysTheMedalAndGoesOnToTheNextMap()
    {
        // The save sits at the same index, so clearing it advances the save's stage to 20.
        InGameManager game = Enter(19, user => user.currentStageIndex = 19);
        // Three centre hits of 10 points each reach the 30-point score.
        for (int i = 0; i < 3; i++) Fire(game, new Vector3(0f, 0f, 15f));
        Assert.Equal(StageEndState.Success, game.stageController.stageEndState);
        Play.Run(5);
        Assert.Equal("30", Text(game.stageSuccessResultGroup, "ScoreLabel"));
        Assert.Equal("200", Text(game.stageSuccessResultGroup, "PrizeLabel"));
        // The asserts are absolute, so the save is expected to start at 0 gold and 0 exp. A
        // 30-point clear gives the gold medal, 200 gold and 50 exp, shown as 50 of 100 on the
        // progress bar.
        Assert.Equal(MedalType.GoldMedal, Common.mainUserInfo.currentMedalTypes[19]);
        Assert.Equal(200, (int)Common.mainUserInfo.gold);
        Assert.Equal(50, (int)Common.mainUserInfo.expValue);
        Assert.Equal(20, (int)Common.mainUserInfo.currentStageIndex);
        Assert.Equal("50/100", Text(game.stageSuccessResultGroup, "UserInfoGroup/Progress Bar/ProgressLabel"));
        Assert.True(game.stageSuccessResultGroup.transform.Find("Buttons").gameObject.activeSelf);

        // Next stage leads to the outdoor map, whose stage has a non-zero wind.
        Play.Do("tap InGameManager.OnNextStage");
        Play.Run(5);
        Assert.Equal("OutDoorStadiumMap", SceneManager.GetActiveScene().name);
        Assert.Equal("Stage_2(Clone)", Common.InGameManager.stageController.name);
        Assert.NotEqual(Vector3.zero, Common.InGameManager.windVector);
    }

    [Fact]
    public void ALevelUpOnClearShowsTheNewLevelAndTheUnlockedItems()
    {
        // With 50 exp already saved, this clear's exp passes the first level-up threshold.
        InGameManager game = Enter(1, user => { user.currentStageIndex = 1; user.expValue = 50; });
        // Fires up to five times but stops as soon as the stage ends.
        for (int i = 0; i < 5 && game.gameFlowState != InGameFlowState.End; i++) Fire(game, new Vector3(0f, 0f, 20f));
        Play.Run(3);
        Assert.True(game.levelupGroup.activeSelf);
        // The level-up group shows first, and the saved level and the unlock notice are checked 3
        // s later.
        Assert.Equal("2", Text(game.levelupGroup, "Level/LevelLabel"));
        Play.Run(3);
        Assert.Equal(2, (int)Common.mainUserInfo.level);
        Assert.True(game.UnlockNewItem.activeSelf);
        // The progress bar shows the exp left over after the level-up, against the 200 needed for
        // the next level.
        Assert.Equal("30/200", Text(game.stageSuccessResultGroup, "UserInfoGroup/Progress Bar/ProgressLabel"));
    }

    [Fact]
    public void StageFailedContinuesWithDiamondsOrAVideo()
    {
        // 15 diamonds are enough for the first continue but not the second.
        InGameManager game = Enter(0, user => { Replay(user); user.cash = 15; });
        // Five misses empty the five-bullet magazine, which ends the stage as a fail.
        for (int i = 0; i < 5; i++) Fire(game, new Vector3(3f, 0f, 15f));
        Assert.Equal(StageEndState.Fail, game.stageController.stageEndState);
        // The first continue costs 10 diamonds.
        Assert.Equal("10", Text(game.stageFailResultGroup, "ContinueButtonGroups/ContinueButtonUseCash/CashLabel"));

        Play.Do("tap InGameManager.OnStageContinueUseCash");
        Play.Do("tap PopupDialogController.OnConfirm");
        Play.Run(1);
        // 15 - 10 leaves 5 diamonds, and the magazine is refilled to 5.
        Assert.Equal(5, (int)Common.mainUserInfo.cash);
        Assert.False(game.stageFailResultGroup.activeSelf);
        Assert.Equal(5, game.mainPlayer.equipGunController.remainBulletCount);

        for (int i = 0; i < 5; i++) Fire(game, new Vector3(3f, 0f, 15f));
        // The second continue costs 20. With only 5 diamonds, the tap offers a video for diamonds
        // instead, and the test cancels it.
        Assert.Equal("20", Text(game.stageFailResultGroup, "ContinueButtonGroups/ContinueButtonUseCash/CashLabel"));
        Play.Do("tap InGameManager.OnStageContinueUseCash");
        Assert.Equal("Watch Video To Get 2 diamonds", Play.Find<PopupDialogController>().contextLabel.text);
        Play.Do("tap PopupDialogController.OnCancel");

        // TestFill is static, so the finally block resets it and later tests never see an ad fill
        // they did not ask for.
        NativeAdPay.TestFill = true;
        try
        {
            Play.Do("tap InGameManager.OnStageContinueUseAD");
            Play.Run(1);
        }
        finally { NativeAdPay.TestFill = false; }
        Assert.False(game.stageFailResultGroup.activeSelf);
        Assert.Equal(5, game.mainPlayer.equipGunController.remainBulletCount);
    }

    [Fact]
    public void AVideoContinuesTheFirstWindStageToo()
    {
        // Index 1 with the save also at 1 is a first play of the stage with wind.
        InGameManager game = Enter(1, user => user.currentStageIndex = 1);
        // Five misatt 5 units to the side empty the magazine.
        for (int i = 0; i < 5; i++) Fire(game, new Vector3(5f, 0f, 20f));
        Assert.True(game.stageFailResultGroup.activeSelf);
        NativeAdPay.TestFill = true;
        try
        {
            Play.Do("tap InGameManager.OnStageContinueUseAD");
            Play.Run(1);
        }
        finally { NativeAdPay.TestFill = false; }
        // The video continue on this stage sets the save's isUsedContinue_FistWindFin flag.
        Assert.True(Common.mainUserInfo.isUsedContinue_FistWindFin);
        Assert.False(game.stageFailResultGroup.activeSelf);
        Assert.Equal(5, game.mainPlayer.equipGunController.remainBulletCount);
    }

    [Fact]
    public void TheLastBulletOfAnUntimedStageLandsWithinSeconds()
    {
        InGameManager game = Enter(1, Replay);
        // Four misses leave one bullet.
        for (int i = 0; i < 4; i++) Fire(game, new Vector3(5f, 0f, 20f));
        // The last shot returns while its bullet is still flying, so the next wait covers only the
        // landing and the stage end.
        Fire(game, new Vector3(5f, 0f, 20f), InGameFlowState.FlyBullet);
        // Within 6 s of the last bullet leaving, the stage must have failed and shown the fail
        // result.
        Play.Run(6);
        Assert.Equal(StageEndState.Fail, game.stageController.stageEndState);
        Assert.True(game.stageFailResultGroup.activeSelf);
    }

    [Fact]
    public void OutOfBulletsWithTheFirstStarScoreIsABronzeClear()
    {
        InGameManager game = Enter(0, Replay);
        // One centre hit gives 10 points; the four misses that follow use up the rest of the
        // bullets.
        Fire(game, new Vector3(0f, 0f, 15f));
        for (int i = 0; i < 4; i++) Fire(game, new Vector3(3f, 0f, 15f));
        // Running out of bullets with 10 points still counts as a clear, worth a bronze medal and
        // 100 gold.
        Assert.Equal(StageEndState.Success, game.stageController.stageEndState);
        Assert.Equal(MedalType.BronzeMedal, Common.mainUserInfo.currentMedalTypes[0]);
        Assert.Equal(100, (int)Common.mainUserInfo.gold);
    }

    [Fact]
    public void TheTimeLimitTicksAndEndsTheStage()
    {
        // Stage index 2 has a time limit, so the timer object is shown.
        InGameManager game = Enter(2, Replay);
        Assert.True(game.inGameTimmerObject.activeSelf);
        // The press is held without a release while the clock runs.
        Play.Do("press 360 300");
        Play.Run(12);
        Assert.Contains("ingame_heartbeat", SoundManager.Instance.loopSFX);
        Play.Run(6);
        // After 18 s of holding, the magazine shows 19 bullets.
        Assert.Equal(19, game.mainPlayer.equipGunController.remainBulletCount);
        Play.Do("release");
        // After release, 38 more seconds bring the countdown sound and a red time label.
        Play.Run(38);
        Assert.Contains("std_ingame_timecount", SoundManager.Instance.loopSFX);
        Assert.Equal(Color.red, game.remainTimeLabel.color);
        Play.Run(8);
        // About 64 s after entry the time is up: the stage ends as a fail, shows 00.00 and stops
        // every looping sound.
        Assert.Equal(InGameFlowState.End, game.gameFlowState);
        Assert.Equal(StageEndState.Fail, game.stageController.stageEndState);
        Assert.Equal("00.00", game.remainTimeLabel.text);
        Assert.Empty(SoundManager.Instance.loopSFX);
    }

    [Fact]
    public void NoWindAndZoomItemsAndTheirVideos()
    {
        // No zoom items are saved, so the zoom tap below has to go through the video offer.
        InGameManager game = Enter(1, user => { Replay(user); user.zoomItemCount = 0; });
        Vector3 wind = game.windVector;
        Fire(game, new Vector3(0f, 0f, 20f));
        // Single needs exactly one bullet stuck in a TargetCore at this point.
        Vector3 hit = Engine.FindAll<BulletController>().Single(b => b.transform.parent != null && b.transform.parent.name == "TargetCore").hittedPosition;
        // The hit's offset in x and y points more than 0.005 along the wind direction, so the wind
        // pushed the shot downwind.
        Assert.True(Vector3.Dot(new Vector3(hit.x, hit.y, 0f), wind.normalized) > 0.005f);
        // The no-wind item clears the wind at once and leaves 2 on its button.
        Play.Do("tap InGameManager.OnUseNoWindItem");
        Assert.Equal(Vector3.zero, game.windVector);
        Assert.Equal("2", Text(game.disableWindUseItemButton, "Value"));

        Play.Do("tap InGameManager.OnUseZoomItem");
        // The zoom offer dialog takes control away until it is answered.
        Assert.False(game.mainPlayer.isPlayerControl);
        NativeAdPay.TestFill = true;
        try { Play.Do("tap PopupDialogController.OnConfirm"); Play.Run(1); }
        finally { NativeAdPay.TestFill = false; }
        Assert.True(game.mainPlayer.isPlayerControl);
        Transform board = game.stageController.transform.Find("NormalCircleTarget");
        Transform wall = game.stageController.transform.Find("MeterSign/End Wall");
        // The board's depth is read before and after the zoomed shot: 10 before, then 20, with the
        // end wall at 40. Positions are compared to one decimal place.
        Assert.Equal(10f, board.position.z, 1);
        int score = game.stageController.currentScore;
        // Aiming at the board's own position gives a centre hit worth 10.
        Fire(game, board.position);
        Assert.Equal(score + 10, game.stageController.currentScore);
        Assert.Equal(20f, board.position.z, 1);
        Assert.Equal(40f, wall.position.z, 1);
    }

    [Fact]
    public void TheHelpItemShopOpensInAStageAndClosesAgain()
    {
        InGameManager game = Enter(1, Replay);
        // The help item shop opens on top of the running stage.
        Play.Do("tap InGameManager.OnViewBuyHelpItem");
        Assert.NotNull(Play.Find<EquipmentViewContainer>());
        Play.Do("tap EquipmentViewContainer.OnClose");
        Play.Run(1);
        Assert.Null(Play.Find<EquipmentViewContainer>());
        // Closing the shop gives control back, and the stage clock is left running.
        Assert.True(game.mainPlayer.isPlayerControl);
        Assert.False(game.stageController.isRemainTimeStop);
    }

    [Fact]
    public void TheExitDialogPausesCancelsAndLeavesForTheLobby()
    {
        InGameManager game = Enter(0, Replay);
        // Escape opens the exit dialog, which sets time scale to 0 and takes control. A second
        // Escape closes it and restores both.
        Play.Do("key Escape");
        Assert.NotNull(Play.Find<PopupDialogController>());
        Assert.Equal(0f, Time.timeScale);
        Assert.False(game.mainPlayer.isPlayerControl);
        Play.Do("key Escape");
        Assert.Null(Play.Find<PopupDialogController>());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(game.mainPlayer.isPlayerControl);

        // Tapping exit and confirming the dialog returns to the lobby scene.
        Play.Do("tap InGameManager.OnExitButton");
        Play.Do("tap PopupDialogController.OnConfirm");
        Play.Run(3);
        Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimeRacePaysGoldForTheScoreAndKeepsTheBest()
    {
        Play.ToLobby();
        // Enters the first time race by calling the lobby container directly with the first
        // single-mode entry.
        Engine.FindAll<LobbyTimeRaceViewContainer>()[0].OnEnterSingleMode(GameDataBase.GetInstance().singleModeDatase[0]);
        Play.Run(4);
        InGameManager game = Common.InGameManager;
        Assert.StartsWith("SingleMode_1_", game.stageController.name);
        // About 4 s after entry the race clock has already gone below 60 s, and the ready and go
        // labels are gone.
        Assert.True(game.stageController.remainTime < 60f);
        Assert.True(game.singleModeInfoTop.gameObject.activeSelf);
        Assert.False(game.readyLabel.activeSelf || game.goLabel.activeSelf);
        // Clearing the wind lets the aim land where Fire points.
        Play.Do("tap InGameManager.OnUseNoWindItem");
        // Aims at the nearest board, the one with the smallest z.
        TargetBoardContatiner target = game.stageController.GetComponentsInChildren<TargetBoardContatiner>().OrderBy(t => t.transform.position.z).First();
        Fire(game, target.transform.position);
        int score = game.stageController.currentScore;
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), game.singleModeInfoTop.nowScoreLabel.text);
        // 60 s is enough for the race to end and show the rush result.
        Play.Run(60);
        Assert.True(game.rushResultGroup.activeSelf);
        // The race pays 10 gold per point, and the score is saved as the best for race 0 with the
        // new-record mark shown.
        Assert.Equal((score * 10).ToString(), Text(game.rushResultGroup, "PrizeLabel"));
        Assert.Equal(score * 10, (int)Common.mainUserInfo.gold);
        Assert.Equal(score, (int)Common.mainUserInfo.singleModeBestScore[0]);
        Assert.True(game.rushResultGroup.transform.Find("NewRecordMark").gameObject.activeSelf);
        Play.Do("tap InGameManager.OnResultConfirmSingleMode");
        Play.Run(2);
        Assert.Equal("1_Lobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ATargetPointTimeRaceStepsToTheNextTargetAtEachReload()
    {
        Play.ToLobby();
        // The save is set to stage index 2 before the second single-mode entry is started.
        Common.mainUserInfo.currentStageIndex = 2;
        Engine.FindAll<LobbyTimeRaceViewContainer>()[0].OnEnterSingleMode(GameDataBase.GetInstance().singleModeDatase[1]);
        Play.Run(4);
        InGameManager game = Common.InGameManager;
        Assert.IsType<TargetPointInTimeStageController>(game.stageController);
        // Each hit on the current target moves currentStep on by one.
        Assert.Equal(0, game.stageController.currentStep);
        Play.Do("tap InGameManager.OnUseNoWindItem");
        Fire(game, game.stageController.stageTarget_Group[0].transform.position);
        Assert.Equal(1, game.stageController.currentStep);
        Assert.True(game.stageController.currentScore > 0);
        // After the last target the first comes again.
        Fire(game, game.stageController.stageTarget_Group[1].transform.position);
        Fire(game, game.stageController.stageTarget_Group[2].transform.position);
        Assert.Equal(0, game.stageController.currentStep);
    }

    [Fact]
    public void TheMiniGameCountsItsBulletsAndPaysForTheScore()
    {
        Play.ToLobby();
        // The mini game starts straight from the lobby button.
        Play.Do("tap LobbyTimeRaceViewContainer.OnStartMiniGame");
        Play.Run(4);
        InGameManager game = Common.InGameManager;
        Assert.Equal("Stage_Mini(Clone)", game.stageController.name);
        // The mini game starts with 10 bullets.
        Assert.Equal("10", game.singleModeInfoTop.remainBulletLabel.text);
        Play.Do("tap InGameManager.OnUseNoWindItem");
        // Two hits on pop-up targets give 20 points and leave 8 bullets, and the game is back in
        // Wait.
        Fire(game, game.stageController.transform.Find("PopUpTarget1").position);
        Fire(game, game.stageController.transform.Find("PopUpTarget0").position);
        Assert.Equal("8", game.singleModeInfoTop.remainBulletLabel.text);
        Assert.Equal("20", game.singleModeInfoTop.miniGameMowScoreLabel.text);
        Assert.Equal(InGameFlowState.Wait, game.gameFlowState);
        // After 30 s the game has ended and the result shows a 200 prize for the 20 points, with
        // no best-score mark.
        Play.Run(30);
        Assert.Equal("200", Text(game.rushResultGroup, "PrizeLabel"));
        Assert.False(game.rushResultGroup.transform.Find("BestScore").gameObject.activeSelf);
        // Restart plays the mini game again with 0 points and a full magazine of 10.
        Play.Do("tap InGameManager.OnRestart");
        Play.Run(4);
        Assert.False(game.rushResultGroup.activeSelf);
        Assert.Equal("0", game.singleModeInfoTop.miniGameMowScoreLabel.text);
        Assert.Equal(10, game.mainPlayer.equipGunController.remainBulletCount);
    }

    [Fact]
    public void ABrokenRifleShowsTheRepairNoticeOrIsRepairedOnEntry()
    {
        // Equips rifle 1 at zero durability without auto repair, so entry shows the repair notice.
        InGameManager game = Enter(0, user => { Replay(user); user.currentRiffleIndex = 1; user.riffleDurability[1] = 0; });
        Assert.True(game.rifleRepairNoticeLabel.gameObject.activeSelf);
        Assert.Equal("Your rifle is broken. Repair it.", game.rifleRepairNoticeLabel.text);

        // Enters again with auto repair and 1000 gold. Entry repairs rifle 1 to 100 for 200 gold
        // and shows the repair-done notice.
        game = Enter(0, user => { Replay(user); user.currentRiffleIndex = 1; user.riffleDurability[1] = 0; user.isAutoRepair = true; user.gold = 1000; });
        Assert.True(game.rifleRepairCompleteNoticeLabel.gameObject.activeSelf);
        Assert.Equal(800, (int)Common.mainUserInfo.gold);
        Assert.Equal(100, (int)Common.mainUserInfo.riffleDurability[1]);
    }

    [Fact]
    public void TheLastSpecialBulletFallsBackToTheBasicOne()
    {
        // Rifle 1 at full durability with one special bullet left, shown as x1.
        InGameManager game = Enter(0, user => { Replay(user); user.currentRiffleIndex = 1; user.riffleDurability[1] = 100; user.currentBulletIndex = 1; user.bulletCount[1] = 1; });
        Assert.Equal("x1", Text(game.bulletRemainCountGroup, "BulletRemainCountLabel"));
        Fire(game, new Vector3(0f, 0f, 15f));
        // The shot wears rifle 1 from 100 to 99 and uses the last special bullet.
        Assert.Equal(99, (int)Common.mainUserInfo.riffleDurability[1]);
        // With none left, the save and the gun fall back to bullet 0, a notice shows and the count
        // group hides.
        Assert.Equal(0, (int)Common.mainUserInfo.currentBulletIndex);
        Assert.True(game.changeDefaltBulletNoticeLabel.gameObject.activeSelf);
        Assert.Equal("bullet_0(Clone)", game.mainPlayer.equipGunController.bulletResourceObject.name);
        Assert.False(game.bulletRemainCountGroup.activeSelf);
    }

    [Fact]
    public void TheStageClearBonusVideoMultipliesTheCoins()
    {
        // 99 no-wind items let every shot in the loop be made without wind.
        InGameManager game = Enter(2, user => { Replay(user); user.noWindItemCount = 99; });
        // Up to 20 shots at 25 m, stopping once the score reaches 100.
        for (int i = 0; i < 20 && game.stageController.currentScore < 100; i++)
        {
            Play.Do("tap InGameManager.OnUseNoWindItem");
            Fire(game, new Vector3(0f, 0f, 25f));
        }
        // Runs past the remaining time so the timed stage ends on its own.
        Play.Run(game.stageController.remainTime + 5f);
        Assert.Equal(StageEndState.Success, game.stageController.stageEndState);
        Assert.True(game.stageClearBonusCoinRewardButton.activeSelf);
        // Gold, cash and the shown prize are captured before the bonus, since the asserts compare
        // against them.
        int gold = Common.mainUserInfo.gold, cash = Common.mainUserInfo.cash, prize = int.Parse(Text(game.stageSuccessResultGroup, "PrizeLabel"));
        Play.Do("tap InGameManager.OnClickStageClearBonusCoinReward");
        NativeAdPay.TestFill = true;
        try { Play.Do("tap PopupDialogController.OnConfirm"); Play.Run(2); }
        finally { NativeAdPay.TestFill = false; }
        // The confirmed video pays the prize once more in gold and no cash. It also closes the
        // loading panel and doubles the prize on the result label.
        Assert.Equal("You got " + prize + " coins.", Play.Find<PopupDialogController>().contextLabel.text);
        Assert.False(game.stageClearBonusCoinRewardButton.activeSelf);
        Assert.Equal(gold + prize, (int)Common.mainUserInfo.gold);
        Assert.Equal(cash, (int)Common.mainUserInfo.cash);
        Assert.False(game.loadingTopPanel.activeSelf);
        Assert.Equal((prize * 2).ToString(), Text(game.stageSuccessResultGroup, "PrizeLabel"));
    }

    [Fact]
    public void TargetsMoveOnTheirPathAndAKnockedOutGroupComesBack()
    {
        InGameManager game = Enter(2, Replay);
        // The moving target's x changes within 1 s.
        Transform mover = game.stageController.transform.Find("MovingTarget");
        float x = mover.position.x;
        Play.Run(1);
        Assert.NotEqual(x, mover.position.x);

        GameObject[] group = game.stageController.GetComponentInChildren<TargetBoardGroupContatiner>().targetObjectList;
        foreach (GameObject target in group)
        {
            Play.Do("tap InGameManager.OnUseNoWindItem");
            // Stopping at ReachedBullet lets the test see each hit target turn inactive before the
            // next turn.
            Fire(game, target.transform.position, InGameFlowState.ReachedBullet);
            Assert.False(target.activeSelf);
            // 2.5 s brings the next turn before the next target is aimed at.
            Play.Run(2.5f);
        }
        // Once every target in the group is knocked out, the score is 20 and the whole group is
        // active again.
        Assert.Equal(20, game.stageController.currentScore);
        Assert.All(group, target => Assert.True(target.activeSelf));
    }
}
