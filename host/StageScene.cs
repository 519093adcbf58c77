/*
 * Builds the in-game map scenes in code for three map names. An inactive root first gets a filled
 * InGameManager and the extra named children its scripts look up. Then come the regrouped panels,
 * the timed and hidden HUD parts, the three players' poses and the battle wiring, and only after
 * that is the root switched on. The named table drives the lookups, and Path makes each missing
 * segment of a child path.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

// The map scenes a stage loads: the in-game manager, the players and the stage HUD.
public static class StageScene
{
    // Children the in-game scripts look up by name, with the component each needs.
    static readonly string[] named =
    {
        "stageSuccessResultGroup/Buttons:UIGrid", "stageSuccessResultGroup/Buttons/NextStageButton",
        "stageSuccessResultGroup/ScoreLabel:UILabel", "stageSuccessResultGroup/MedalSprite:UISprite",
        "stageSuccessResultGroup/MedalSprite/WinRay", "stageSuccessResultGroup/PrizeLabel:UILabel",
        "stageSuccessResultGroup/UserInfoGroup/Value:UILabel", "stageSuccessResultGroup/UserInfoGroup/Progress Bar:UISlider",
        "stageSuccessResultGroup/UserInfoGroup/Progress Bar/ProgressLabel:UILabel",
        "stageFailResultGroup/Buttons", "stageFailResultGroup/ContinueButtonGroups/ContinueButtonUseCash/CashLabel:UILabel",
        "stageFailResultGroup/BulletGroups/ContinueAddBulletLabel:UILabel", "stageFailResultGroup/ContinueDescLabel:UILabel",
        "rushResultGroup/Buttons", "rushResultGroup/ScoreLabel:UILabel", "rushResultGroup/BestScore:UILabel",
        "rushResultGroup/NewRecordMark", "rushResultGroup/PrizeLabel:UILabel", "levelupGroup/Level/LevelLabel:UILabel",
        "windContainer/WindDirArrow", "windContainer/WindPowerLabel:UILabel", "startGroup/StageLabel:UILabel",
        "comboGroups/ComboLabel:UILabel", "disableWindUseItemButton:UIButton", "disableWindUseItemButton/Value:UILabel",
        "disableWindUseItemButton/Value/BG:UILabel", "zoomUseItemButton:UIButton", "zoomUseItemButton/Value:UILabel",
        "zoomUseItemButton/Value/BG:UILabel", "bulletRemainCountGroup/BulletRemainCountLabel:UILabel",
        "bulletRemainCountGroup/BulletSprite:UISprite", "bulletRemainCountGroup/BulletNameLabel:UILabel",
        "remainScopeTimeGameZoomUI:TweenAlpha", "warringAlertUI:TweenAlpha",
        "playerTurnGroup:UILabel", "playerTurnGroup/TurnLabel:UILabel", "playerTurnGroup/BG:UISprite",
        "singleModeInfoTop/nowScoreLabel/BG:UILabel", "singleModeInfoTop/miniGameMowScoreLabel/BG:UILabel",
        "stageInfoTop/scoreGageContainer/oneStar/Star:UISprite", "stageInfoTop/scoreGageContainer/twoStar/Star:UISprite",
        "stageInfoTop/scoreGageContainer/threeStar/Star:UISprite",
    };

    public static bool Build(string name)
    {
        // Any other scene name returns false and builds nothing.
        if (name != "InDoorStadiumMap" && name != "OutDoorStadiumMap" && name != "SurvivalGameMap") return false;
        GameObject root = Wiring.Root("InGameControllerContainer");
        InGameManager game = Wiring.Add<InGameManager>(root);
        game.beforeStagePrefName = "";
        foreach (string entry in named)
        {
            string[] parts = entry.Split(':');
            // Each entry is a child path with an optional component after a colon.
            // "windContainer/WindPowerLabel:UILabel" finds or makes windContainer, then
            // WindPowerLabel under it, and gives that a UILabel. "rushResultGroup/Buttons" only
            // makes the objects.
            GameObject go = Path(root, parts[0]);
            // The type is looked up by name through GameHost.FindType and added only when the
            // object lacks one, so a child that already carries it does not get a second.
            if (parts.Length > 1 && go.GetComponent(GameHost.FindType(parts[1])) == null) go.AddComponent(GameHost.FindType(parts[1]));
        }
        // Each panel's labels under it: the time race's and the mini game's scores, the battle timers, the stage timer, the bonus video's reward.
        SingleModeTopInfoContainer single = game.singleModeInfoTop;
        Wiring.Under(single.singleMode, single.bestScoreLabel, single.nowScoreLabel);
        Wiring.Under(single.miniGame, single.miniGameMowScoreLabel, single.remainBulletLabel);
        MultiTurnBaseTopInfoContaier multiTop = game.multiTunbaseInfoTop;
        Wiring.Under(multiTop.timmer, multiTop.timmerSprite, multiTop.timmerLabel, multiTop.setLabel);
        Wiring.Under(multiTop.offLineBattleTimmer, multiTop.offlineBattleSetLabel);
        Wiring.Under(game.inGameTimmerObject, game.remainTimeLabel);
        Wiring.Under(game.stageClearBonusCoinRewardButton, game.stageClearBonusCoinReward);
        UIProgressBar gage = game.stageInfoTop.scoreGageContainer.scoreProgress;
        gage.backgroundWidget = Wiring.AddChild<UIWidget>(gage.gameObject, "BG");
        // The gauge's background is a new child widget, 500 wide.
        gage.backgroundWidget.width = 500;
        multiTop.playerInfos = new[] { Wiring.AddChild<PlayerInfoContainer>(multiTop.gameObject, "Player1"), Wiring.AddChild<PlayerInfoContainer>(multiTop.gameObject, "Player2") };
        // Ready / Go and the item effects show for a moment; the notices start hidden.
        game.readyLabel.AddComponent<AutoDeactive>().delayTime = 1.7f;
        game.goLabel.AddComponent<AudoDelayDeactive>().lifeTime = 1f;
        game.noWindItemEffect.AddComponent<AutoDeactive>().delayTime = 1.5f;
        game.zoomItemEffect.AddComponent<AutoDeactive>().delayTime = 1.5f;
        // The timed components are added before these objects are hidden, so they are already in
        // place whenever the objects are shown.
        foreach (GameObject hidden in new[] { game.readyLabel, game.goLabel, game.noWindItemEffect, game.zoomItemEffect, game.changeDefaltBulletNoticeLabel.gameObject,
            game.loadingPanel, game.debugButtonGroups, game.playerTurnGroup, game.UnlockNewItem, game.stageClearBonusCoinRewardButton })
            hidden.SetActive(false);
        // Only the main player's camera is tagged MainCamera, so Camera.main finds that one.
        Player(game.mainPlayer, true);
        Player(game.rivalPlayer, false);
        Player(game.offlineBattlePlayer2, false);
        BattleScene.WireStage(root);
        // Activating the root last lets its scripts wake up with everything already wired.
        root.SetActive(true);
        return true;
    }

    // The shooter: camera poses, gun poses and the muzzle, under the aiming transform at the origin.
    static void Player(PlayerManager player, bool main)
    {
        GameObject go = player.gameObject;
        player.startPlayerCameraPosition = Wiring.Child(go, "StartCameraPosition").transform;
        // The start camera sits 1 up and 3 back. The wait pose is 0.2 right, 0.3 down and 0.2
        // forward, and the muzzle is 0.5 forward. The ready, equip and zoom points stay at the
        // player's origin.
        player.startPlayerCameraPosition.localPosition = new Vector3(0f, 1f, -3f);
        player.startPlayerReadyPosition = Wiring.Child(go, "ReadyPosition").transform;
        player.waitPosition = Wiring.Child(go, "WaitPosition").transform;
        player.waitPosition.localPosition = new Vector3(0.2f, -0.3f, 0.2f);
        player.equipPosition = Wiring.Child(go, "EquipPosition").transform;
        player.zoomPoint = Wiring.Child(go, "ZoomPoint").transform;
        player.shootPosition = Wiring.Child(go, "ShootPosition").transform;
        player.shootPosition.localPosition = new Vector3(0f, 0f, 0.5f);
        // playerCamera is read here, so it must be set before Player runs.
        player.playerCamera.gameObject.AddComponent<MotionBlur>();
        if (main) player.playerCamera.tag = "MainCamera";
    }

    // The child at a/b/c under parent, made where missing.
    static GameObject Path(GameObject parent, string path)
    {
        Transform t = parent.transform;
        foreach (string part in path.Split('/'))
            t = t.Find(part) ?? Wiring.Child(t.gameObject, part).transform;
        return t.gameObject;
    }
}
