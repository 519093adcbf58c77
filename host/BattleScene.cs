using UnityEngine;

// The battle parts: the lobby's battle tab and a stage's battle objects.
public static class BattleScene
{
    // The battle tab. Its Awake hides every child named "0".."5", so the mode buttons (named by
    // their mode index, which OnStartMultiPlay parses) sit beside it: "MultiModeButtons/0".."4".
    public static void WireLobby(MainLobbyController lobby)
    {
        LobbyMultiViewContainer multi = lobby.multiViewContainer;
        multi.prizeLabel.gameObject.AddComponent<IncreaseCountLabel>();
        // The waiting room holds its status, its players, the prize and the leave button.
        Wiring.Under(multi.waitRoomContainer, multi.roomStatusLabel, multi.leaveRoomButton.transform, multi.player1_Icon, multi.player1_NameLabel, multi.player1_flag,
            multi.player2_Icon, multi.player2_NameLabel, multi.player2_flag, multi.player2_waitObjects.transform, multi.player2_RollingSprite.transform, multi.prizeLabel, multi.coinEffect.transform);
        GameObject group = Wiring.Child(lobby.gameObject, "MultiModeButtons");
        // The array is replaced, so there are always exactly five slots, and slot i holds the
        // child named i.
        multi.multiTypeButtons = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject button = multi.multiTypeButtons[i] = Wiring.Child(group, i.ToString());
            // Each mode button gets a prize label, plus an overseas group holding its entry and
            // rental fees.
            Wiring.AddChild<UILabel>(button, "PrizeLabel");
            GameObject overseas = Wiring.Child(button, "OverseasGroup");
            Wiring.AddChild<UILabel>(overseas, "EntryFeeLabel");
            Wiring.AddChild<UILabel>(overseas, "RentalFeeLabel");
        }
    }

    // The battle HUD: each player's card (trophies), the set-winner panel, the result panel and the emoticon buttons
    // (named by their index, which OnSelectedEmoticon parses: "emoticonGroups/0".."39").
    public static void WireStage(GameObject stageRoot)
    {
        InGameManager game = stageRoot.GetComponent<InGameManager>();
        // Each HUD card gets three trophies with no shoot-off label.
        foreach (PlayerInfoContainer info in game.multiTunbaseInfoTop.playerInfos)
            info.trophys = Trophies(info.gameObject, 3);
        foreach (string name in new[] { "TurnLabel", "Player1Name", "Player2Name", "Player1ScoreLabel", "Player2ScoreLabel" })
            Wiring.AddChild<UILabel>(game.setWinnerGroup, name);
        // One win effect per index, "WinEffect0".."WinEffect2".
        game.player_WinEffectObject = new GameObject[3];
        for (int i = 0; i < 3; i++)
            game.player_WinEffectObject[i] = Wiring.Child(game.setWinnerGroup, "WinEffect" + i);
        MultiResultController result = Wiring.Add<MultiResultController>(game.multiResultContainer);
        result.prizeLabel.gameObject.AddComponent<DecreaseCountLabel>();
        // Result cards take four: three trophies and the shoot-off label.
        result.p1_trophys = Trophies(result.gameObject, 4);
        result.p2_trophys = Trophies(result.gameObject, 4);
        // One child per emoticon index, 0 to emoticonCount - 1.
        for (int i = 0; i < GameDataBaseHelper.emoticonCount; i++)
            Wiring.Child(game.emoticonGroups, i.ToString());
        // These are hidden last, after everything under them is wired, so the stage opens with
        // them off.
        foreach (GameObject hidden in new[] { game.multiResultContainer, result.CloseButton, game.setWinnerGroup, game.multiTurnTimeOut, game.confettiEffect, game.rivalTurnAlertUI })
            hidden.SetActive(false);
        // In a battle the shooters stand at the boards' height, player 2 before the rival's board (BattlePrefabs).
        if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.OfflineBattle)
        {
            // The range test follows GamePlayMode's order: every value declared between Multi_1
            // and OfflineBattle counts as a battle.
            game.mainPlayer.transform.localPosition = new Vector3(0f, 1.45f, 0f);
            // The rival and the offline player 2 share one spot, 6 units to the right at the same
            // height.
            game.rivalPlayer.transform.localPosition = game.offlineBattlePlayer2.transform.localPosition = new Vector3(6f, 1.45f, 0f);
        }
    }

    // Trophy sprites with their "BG"; a fourth one is the shoot-off distance label.
    static GameObject[] Trophies(GameObject parent, int count)
    {
        GameObject[] trophies = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // Indexes 0 to 2 are sprites "Trophy0".."Trophy2", and index 3 is the "ShootOff"
            // label, so only a count of 4 includes the label.
            trophies[i] = i < 3 ? Wiring.AddChild<UISprite>(parent, "Trophy" + i).gameObject : Wiring.AddChild<UILabel>(parent, "ShootOff").gameObject;
            Wiring.Child(trophies[i], "BG");
            // Every trophy starts hidden.
            trophies[i].SetActive(false);
        }
        return trophies;
    }
}
