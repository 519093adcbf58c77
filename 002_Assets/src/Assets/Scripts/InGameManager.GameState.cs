/*
 * Runs the in-game round flow as a state machine built on Unity coroutines. Every change goes
 * through SetGameState, which records the new state, runs that state's setup, often waits on
 * timers, and then starts the next state as a fresh coroutine. Single-player modes loop Wait,
 * FlyBullet and ReachedBullet until the stage controller reports the end, and End then shows
 * score, medal, gold and experience. Two-player modes (online, computer rival and OfflineBattle)
 * loop Network_Wait, FlyBullet and ReachedBullet. They use NetworkManager's turn flag, half-step
 * turn counter, set results and shoot-off distances to decide sets and the match before
 * Network_End. Initilaize prepares the stage and, unless it sends the player to the lobby, leads
 * to Start.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Util;
using System.Linq;

public partial class InGameManager : MonoBehaviour
{
    /// <summary>
    /// gameFlowState is overwritten before any other step. A nested SetGameState started from
    /// inside a case therefore takes effect at once, and later checks of gameFlowState in the
    /// caller see the new state. Unity runs a started coroutine synchronously up to its first
    /// yield. Cases without waits therefore finish inside the StartCoroutine call that launched
    /// them.
    /// </summary>
    public IEnumerator SetGameState(InGameFlowState state)
    {
        InGameFlowState lastState = gameFlowState;
        gameFlowState = state;

        // Both bonus-video values are cleared on every state change. Only the End success branch
        // sets them again, so they are nonzero only while that result screen is the current state.
        rewardVideoPrice = 0;
        stageClearCoin = 0;

        switch (gameFlowState)
        {
            case InGameFlowState.Wait:
                {
                    // The continue flag is passed to ChangeBullet and then cleared. Only the first
                    // Wait after a continue sees true; later Waits pass false.
                    mainPlayer.equipGunController.ChangeBullet((int)mainPlayer.userInfo.currentBulletIndex, isUsedContinue);
                    
                    isUsedContinue = false;

                    mainPlayer.ResetGunControllerPosition();

                    // The gun and stage objects go back to their rest positions before the end
                    // check, so they are reset whether the stage goes on or ends.
                    StageObjectResetPosition();

                    // If the stage controller reports the game is over, End starts and runs to its
                    // first yield inside this call. Otherwise the player gets a fresh random aim
                    // tilt of up to 2 degrees on each of two axes, zero wind, and control back.
                    if (stageController != null && stageController.gameObject.activeInHierarchy && stageController.CheckEndGame())
                    {
                        StartCoroutine(SetGameState(InGameFlowState.End));
                    }
                    else
                    {
                        mainPlayer.transform.localRotation = Quaternion.identity;
                        mainPlayer.transform.Rotate(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), 0);
                        OnChangeWind(Vector3.zero);
                        mainPlayer.isPlayerControl = true;
                    }

                    // The wait position and target movement are restored in both branches,
                    // including the one that has just started End.
                    mainPlayer.SetWaitPosition();
                    stageController.AllStopMoveTarget(false);

                    // A bonus parachute box appears only when three conditions hold: none is
                    // present, fewer than three have appeared since Start reset the counter, and a
                    // roll in 0 to 100 falls below Common.appearBonusTargetPer. For example, with
                    // a value of 15 each qualifying Wait has a 15 percent chance.
                    if (bonusTargetObject == null && appearBonusCount < 3 && UnityEngine.Random.Range(0f, 100f) < Common.appearBonusTargetPer)
                    {
                        // A second roll picks the cash box with appearCashTargetPer percent
                        // probability and the coin box otherwise. The chosen name is appended to
                        // the target prefab folder path.
                        var targetAsset = UnityEngine.Random.Range(0f, 100f) < Common.appearCashTargetPer ? "/ParachuteBoxCashTarget" : "/ParachuteBoxCoinTarget";

                        // The spawn point is rolled with x in [-3, 3] and z in [20, 30].
                        // Instantiate with a parent treats it as a world position.
                        var createPos = new Vector3(UnityEngine.Random.Range(-3f, 3f), 0, UnityEngine.Random.Range(20f, 30f));

                        // The end wall sits under one of two sign object names, and both are
                        // tried. If neither exists, the spawn depth is left unclamped.
                        var endWall = stageController.gameObject.transform.FindChild("MeterSign/End Wall");

                        if (null == endWall)
                            endWall = stageController.gameObject.transform.FindChild("MeterSign (1)/End Wall");

                        if (null != endWall)
                        {
                            // endBoxZ is the wall's z minus half its depth scale, which is its
                            // near face. A spawn beyond it is pulled to one unit in front.
                            // Example: a wall at z 28 with scale z 2 gives 27, so a rolled z of 29
                            // becomes 26.
                            var endBoxZ = endWall.position.z - endWall.GetComponent<BoxCollider>().transform.localScale.z / 2;

                            if (endBoxZ < createPos.z)
                            {
                                createPos.z = endBoxZ - 1f;
                            }
                        }

                        bonusTargetObject = Instantiate(Common.ResourceLoad("Prefabs/Target" + targetAsset), createPos, Quaternion.identity, stageController.gameObject.transform) as GameObject;
                        // The counter counts spawns, not pickups. After three boxes no more appear
                        // until Start resets it to 0.
                        appearBonusCount++;
                    }
                }
                break;
            case InGameFlowState.Network_Wait:
                {
                    // In OfflineBattle the move-target halt runs both at the start and at the end
                    // of this case.
                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        OfflineBattleStopMoveTarget();

                    rivalTurnAlertUI.SetActive(false);
                    StageObjectResetPosition();

                    // The two BlockGuards are always opposite: on my turn the rival target's guard
                    // is on and mine is off, and on the rival's turn it is the reverse.
                    stageController.transform.FindChild("NormalCircleTarget_My/BlockGuard").gameObject.SetActive(!NetworkManager.Instance.isMyTurn);
                    stageController.transform.FindChild("NormalCircleTarget_Rival/BlockGuard").gameObject.SetActive(NetworkManager.Instance.isMyTurn);

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        // In OfflineBattle the wind is rolled here every turn. Both players' guns
                        // are reset and given ChangeBullet with true.
                        netRivalWind = CreateWindVector(windMinValue, windMaxValue);

                        mainPlayer.ResetGunControllerPosition();
                        mainPlayer.equipGunController.ChangeBullet((int)mainPlayer.userInfo.currentBulletIndex, true);

                        rivalPlayer.ResetGunControllerPosition();
                        rivalPlayer.equipGunController.ChangeBullet((int)rivalPlayer.userInfo.currentBulletIndex, true);
                    }
                    else if (NetworkManager.Instance.isMyTurn)
                    {
                        mainPlayer.ResetGunControllerPosition();

                        // On my online turn this side rolls the wind and passes it to
                        // SendStartWait. The same netRivalWind is applied only after the turn
                        // banner below. The ChangeBullet flag is true only on the very first turn,
                        // at turnCount 0.
                        netRivalWind = CreateWindVector(windMinValue, windMaxValue);

                        SendStartWait(netRivalWind);

                        mainPlayer.equipGunController.ChangeBullet((int)mainPlayer.userInfo.currentBulletIndex, NetworkManager.Instance.turnCount == 0f);
                    }
                    else
                    {
                        rivalPlayer.ResetGunControllerPosition();

                        // On the rival's turn only the rival's gun is reset. Its flag is true
                        // while turnCount is 0, 0.5 or 1, since the counter moves in half steps.
                        rivalPlayer.equipGunController.ChangeBullet((int)rivalPlayer.userInfo.currentBulletIndex, NetworkManager.Instance.turnCount <= 1f);
                    }

                    // Against the computer rival, the rival's turn also gets a locally rolled
                    // wind. Otherwise the rival's turn uses whatever netRivalWind holds when this
                    // runs.
                    if (!NetworkManager.Instance.isMyTurn && MultiAIManager.Instance.isMultiAIStart)
                    {
                        netRivalWind = CreateWindVector(windMinValue, windMaxValue);
                    }

                    windContainer.SetActive(false);
                    rivalPlayer.SetWaitPosition();
                    mainPlayer.SetWaitPosition();

                    // Only the shooter's player object stays active, so the two players are never
                    // shown together during a turn.
                    mainPlayer.gameObject.SetActive(NetworkManager.Instance.isMyTurn);
                    rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isMyTurn);

                    // This block is skipped on turn 0. From then on the main player gets a new
                    // random tilt and wait position each turn.
                    if (NetworkManager.Instance.turnCount != 0)
                    {
                        mainPlayer.transform.localRotation = Quaternion.identity;
                        mainPlayer.transform.Rotate(UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), 0);
                        mainPlayer.SetWaitPosition();

                        // The set-end check runs only on whole even turn counts outside a
                        // shoot-off. turnCount grows by 0.5 per shot, so turnCount 2, 4 and 6
                        // close sets 1, 2 and 3. The mode test admits Multi_1 through Multi_10 and
                        // every mode at or below OfflineBattle in enum order.
                        if (((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                            || GameManager.Instance.gamePlayMode <= GamePlayMode.OfflineBattle)
                            && NetworkManager.Instance.turnCount % 2f == 0
                            && !NetworkManager.Instance.isDeathMatch)
                        {
                            // winNumber encodes the set result as an index: 0 means the main
                            // player is ahead, 1 the rival, 2 a tie. It selects the win effect and
                            // the trophies, and it is stored in turnWinInfo.
                            int winNumber = 0;

                            if (NetworkManager.Instance.myScore < NetworkManager.Instance.rivalScore)
                                winNumber = 1;
                            else if (NetworkManager.Instance.myScore == NetworkManager.Instance.rivalScore)
                                winNumber = 2;

                            // All win effects are hidden first, then the one for winNumber is
                            // shown. This means player_WinEffectObject must hold at least three
                            // entries.
                            foreach (var effect in player_WinEffectObject)
                                effect.SetActive(false);

                            player_WinEffectObject[winNumber].SetActive(true);

                            // Set numbers are shown 1-based, so setTurn 0 appears as set 1. Names
                            // fall back to fixed labels when a player object is null.
                            setWinnerGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());

                            setWinnerGroup.transform.FindChild("Player1Name").GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
                            setWinnerGroup.transform.FindChild("Player2Name").GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";

                            setWinnerGroup.transform.FindChild("Player1ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.myScore.ToString();
                            setWinnerGroup.transform.FindChild("Player2ScoreLabel").GetComponent<UILabel>().text = NetworkManager.Instance.rivalScore.ToString();

                            UIHelper.ResetForwardTweener(setWinnerGroup);
                            setWinnerGroup.SetActive(true);
                            SoundManager.Instance.PlaySFX("std_clearstage");
                            // Confetti plays only when the main player took the set.
                            confettiEffect.SetActive(winNumber == 0);

                            // The set summary stays up for 1 second before the trophies change,
                            // then 1.5 more seconds before it hides.
                            yield return new WaitForSeconds(1.0f);

                            // On a tie both players get a trophy. Otherwise the winner's gets one
                            // and (winNumber + 1) % 2 picks the loser: winNumber 1 marks index 0
                            // false, and winNumber 0 marks index 1 false.
                            if (winNumber == 2)
                            {
                                multiTunbaseInfoTop.playerInfos[0].SetWinTrophy(true);
                                multiTunbaseInfoTop.playerInfos[1].SetWinTrophy(true);
                            }
                            else
                            {
                                multiTunbaseInfoTop.playerInfos[winNumber].SetWinTrophy(true);
                                multiTunbaseInfoTop.playerInfos[(winNumber + 1) % 2].SetWinTrophy(false);
                            }

                            SoundManager.Instance.PlaySFX("std_ingame_ui_impact", 0.5f);

                            yield return new WaitForSeconds(1.5f);

                            setWinnerGroup.SetActive(false);

                            // Set scores are cleared and the result is written at the current
                            // set's index before setTurn advances, so sets 0, 1 and 2 fill
                            // turnWinInfo[0..2]. Once setTurn reaches 3 without a decision, the
                            // shoot-off starts further down and blocks this whole block. No index
                            // above 2 is written here.
                            NetworkManager.Instance.ResetScore();
                            NetworkManager.Instance.turnWinInfo[NetworkManager.Instance.setTurn] = winNumber;

                            multiTunbaseInfoTop.ResetScore(false, 0);
                            multiTunbaseInfoTop.ResetScore(true, 0);

                            NetworkManager.Instance.setTurn++;

                            //set 승급전 제거버전 3판 2선승제
                            int mainWinCount = 0;
                            int rivalWinCount = 0;

                            for (int i = 0; i < 3; i++)
                            {
                                if (NetworkManager.Instance.turnWinInfo[i] == 0)
                                    mainWinCount++;
                                else if (NetworkManager.Instance.turnWinInfo[i] == 1)
                                    rivalWinCount++;
                            }

                            // Best of three, where ties count for neither side. The match ends
                            // when a side has two sets, or after three sets if the counts differ.
                            // && binds tighter than ||, so the setTurn test guards only the last
                            // clause. Example: tie, main, tie gives 1 to 0 after three sets, a
                            // main win. Three ties stay level and go on to the shoot-off.
                            if (mainWinCount >= 2 || rivalWinCount >= 2 || NetworkManager.Instance.setTurn >= 3 && mainWinCount != rivalWinCount)
                            {
                                // Equal counts cannot reach this point, since 2 to 2 is impossible
                                // in three sets, so the else branch always means a rival win.
                                if (mainWinCount > rivalWinCount)
                                    NetworkManager.Instance.isMyWin = true;
                                else
                                    NetworkManager.Instance.isMyWin = false;

                                // break leaves the switch and skips the turn banner and shoot-off
                                // logic. Network_End has already run to its first yield inside
                                // StartCoroutine.
                                StartCoroutine(SetGameState(InGameFlowState.Network_End));
                                break;
                            }
                        }
                    }

                    // turnCount % 1f == 0 holds on whole counts, after both players have shot in a
                    // round. The first whole count with setTurn at 3 switches to a shoot-off,
                    // resets both shoot-off values and shows the notice for 4 seconds. On later
                    // whole counts the match ends once the two distances differ, with the smaller
                    // one winning. Equal distances play another round.
                    if (NetworkManager.Instance.setTurn >= 3 && NetworkManager.Instance.turnCount % 1f == 0)
                    {
                        if (!NetworkManager.Instance.isDeathMatch)
                        {
                            NetworkManager.Instance.isDeathMatch = true;

                            multiTunbaseInfoTop.ResetShootOffValue(true);
                            multiTunbaseInfoTop.ResetShootOffValue(false);
                            Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffNoticePopup"), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

                            yield return new WaitForSeconds(4.0f);
                        }
                        else if (NetworkManager.Instance.isDeathMatch && NetworkManager.Instance.mainPlayerDMDist != NetworkManager.Instance.rivalPlayerDMDist)
                        {
                            NetworkManager.Instance.isMyWin = NetworkManager.Instance.mainPlayerDMDist < NetworkManager.Instance.rivalPlayerDMDist;
                            StartCoroutine(SetGameState(InGameFlowState.Network_End));
                            break;
                        }
                    }

                    // The turn timer is reset for whichever side now shoots.
                    multiTunbaseInfoTop.ResetTimer(NetworkManager.Instance.isMyTurn);

                    // The banner shows the shooter's display name, with a fixed fallback when the
                    // player object is null, tinted with a different colour for each side.
                    if (NetworkManager.Instance.isMyTurn)
                    {
                        playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
                        playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(0f, 223f, 255f, 210f);
                    }
                    else
                    {
                        playerTurnGroup.GetComponent<UILabel>().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";
                        playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(255f, 0f, 80f, 210f);
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        // OfflineBattle and online matches write the same 1-based set text to
                        // different labels.
                        multiTunbaseInfoTop.offlineBattleSetLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
                    }
                    else
                    {
                        multiTunbaseInfoTop.setLabel.text = string.Format(StringDatabase.GetString("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString());
                    }   

                    // This is the round within the current set: (int)turnCount - setTurn * 2 + 1.
                    // Example: turnCount 2.5 in set index 1 gives 2 - 2 + 1 = 1, the first round
                    // of set 2, and turnCount 3 gives 2. During a shoot-off the label reads
                    // SHOOTOFF instead.
                    if (!NetworkManager.Instance.isDeathMatch)
                        playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_MultiBattleNowSet"), (NetworkManager.Instance.setTurn + 1).ToString(), ((int)NetworkManager.Instance.turnCount - NetworkManager.Instance.setTurn * 2 + 1).ToString());
                    else
                        playerTurnGroup.transform.FindChild("TurnLabel").GetComponent<UILabel>().text = "SHOOTOFF";

                    playerTurnGroup.SetActive(true);

                    UIHelper.ResetForwardTweener(playerTurnGroup);
                    // The banner is shown for 2.5 seconds. Only after it hides is the rolled wind
                    // applied and shown and target movement resumed.
                    yield return new WaitForSeconds(2.5f);

                    playerTurnGroup.SetActive(false);
                    OnChangeWind(netRivalWind);
                    windContainer.SetActive(true);

                    stageController.AllStopMoveTarget(false);

                    // Against the computer rival and in OfflineBattle, whole turn counts give
                    // control to the main player object and half counts to the rival player
                    // object. Online, only the local player gets control, and only on its own
                    // turn. The continue button is switched off in both online branches.
                    if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                        && !NetworkManager.Instance.isConnected
                        && MultiAIManager.Instance.isMultiAIStart)
                    {
                        if (NetworkManager.Instance.turnCount % 1f == 0)
                        {
                            mainPlayer.isPlayerControl = true;
                            rivalPlayer.isPlayerControl = false;
                        }
                        else
                        {
                            mainPlayer.isPlayerControl = false;
                            rivalPlayer.isPlayerControl = true;
                        }
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        if (NetworkManager.Instance.turnCount % 1f == 0)
                        {
                            mainPlayer.isPlayerControl = true;
                            rivalPlayer.isPlayerControl = false;
                        }
                        else
                        {
                            mainPlayer.isPlayerControl = false;
                            rivalPlayer.isPlayerControl = true;
                        }
                    }
                    else if (NetworkManager.Instance.isMyTurn)
                    {
                        mainPlayer.isPlayerControl = true;
                        rivalPlayer.isPlayerControl = false;
                        contButton.isEnabled = false;
                    }
                    else
                    {
                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                        contButton.isEnabled = false;
                    }

                    // The turn timer and the rival-turn alert are used in every two-player mode
                    // except OfflineBattle.
                    if (GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle)
                    {
                        multiTunbaseInfoTop.StartTimer();
                        rivalTurnAlertUI.SetActive(!NetworkManager.Instance.isMyTurn);
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        OfflineBattleStopMoveTarget();
                }
                break;
            case InGameFlowState.Network_TurnTimeOut:
                {
                    // A timed-out turn hides the scope alerts and calls AddScore with 0. In a
                    // shoot-off, the shooter's shoot-off value is set to float.MaxValue.
                    warringAlertUI.gameObject.SetActive(false);
                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);

                    if (NetworkManager.Instance.isDeathMatch)
                        multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);

                    AddScore(0);

                    UIHelper.ResetForwardTweener(multiTurnTimeOut);
                    multiTurnTimeOut.SetActive(true);

                    // yield return StartCoroutine waits for the whole ReachedBullet step,
                    // including its 2-second wait and the turn handover, before the timeout notice
                    // is hidden.
                    yield return StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));
                    multiTurnTimeOut.SetActive(false);
                }
                break;
            case InGameFlowState.FlyBullet:
                {
                    // This runs while a shot is in flight. Tick and heartbeat sounds and the exit
                    // button go off, two-player control and the turn timer pause, and the bullet
                    // labels are refreshed from the gun. Targets stop with AllStopMoveTarget(true)
                    // until Wait or Network_Wait passes false.
                    SetTimeTickSound(false);
                    SetHeartBeatSound(false);
                    exitButton.SetActive(false);

                    if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                    {
                        multiTunbaseInfoTop.PauseTimer();

                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                    }

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        mainPlayer.isPlayerControl = false;
                        rivalPlayer.isPlayerControl = false;
                    }

                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);
                    warringAlertUI.gameObject.SetActive(false);

                    UIHelper.ResetForwardTweener(Common.InGameManager.magzineInfoUI);
                    stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                        singleModeInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString();

                    // Main player control is switched off in every mode, so the two mode checks
                    // above differ only in also covering the rival.
                    mainPlayer.isPlayerControl = false;
                    stageController.AllStopMoveTarget(true);
                }

                break;
            case InGameFlowState.ReachedBullet:
                {
                    // The game waits 2 seconds after the bullet lands before the next turn begins.
                    yield return new WaitForSeconds(2f);

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        // Wait has no yield before the final one, so it has fully run when
                        // StartCoroutine returns, including any nested switch to End. The
                        // gameFlowState test therefore keeps the exit button hidden on the results
                        // screen.
                        StartCoroutine(SetGameState(InGameFlowState.Wait));

                        if (gameFlowState != InGameFlowState.End)
                            exitButton.SetActive(true);
                    }
                    else
                    {
                        // At the turn handover, isMyTurn flips and turnCount moves half a step per
                        // shot, so it is whole after every second shot.
                        NetworkManager.Instance.isMyTurn = !NetworkManager.Instance.isMyTurn;
                        NetworkManager.Instance.turnCount += 0.5f;

                        if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                            && !NetworkManager.Instance.isConnected
                            && MultiAIManager.Instance.isMultiAIStart)
                        {
                            // The next Network_Wait starts here against the computer rival, in
                            // OfflineBattle, or online when the turn has just passed to this side.
                            // Online, the side whose turn just ended starts nothing here.
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }
                        else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));

                            if (gameFlowState != InGameFlowState.End)
                                exitButton.SetActive(true);
                        }
                        else if (NetworkManager.Instance.isMyTurn)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }
                    }

                    // The default-bullet notice runs once after the shot that set the flag, and
                    // the flag is cleared.
                    if (isChangeDefaltBullet)
                    {
                        StartCoroutine(ChangeDefaultBulletNotice());
                        isChangeDefaltBullet = false;
                    }
                }

                break;
            case InGameFlowState.End:
                {
                    // This guard makes End's results and rewards run once per game. isGamePlaying
                    // is set by Initilaize and cleared here and in Network_End, so a repeated End
                    // call returns before doing anything.
                    if (!isGamePlaying)
                        yield break;

                    Evledex4Unity.Instance.plusLog("InGameManager.SetGameState " + stageController.stageEndState);

                    isGamePlaying = false;

                    SetTimeTickSound(false);
                    SetHeartBeatSound(false);
                    remainScopeTimeGameZoomUI.gameObject.SetActive(false);

                    exitButton.SetActive(false);
                    // The chained assignment turns off the continue, zoom and fire buttons at
                    // once.
                    contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;
                    mainPlayer.isPlayerControl = false;

                    EquipmentViewContainer container = FindObjectOfType<EquipmentViewContainer>();
                    if (container != null)
                        container.OnClose(); //판이 끝났는데 열려있을 경우. 666을 대비해서

                    // Single_Mode and Single_Mini end with a score screen, so the stage end state
                    // is never read for them.
                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        Evledex4Unity.Instance.plusLog("InGameManager.SetGameState.InGameFlowState.End---Single_Mode||Single_Mini");

                        SoundManager.Instance.PlaySFX("std_clearstage");

                        // Gold is ten per point, and 0 for a score of zero or below. For example,
                        // 37 points give 370 gold.
                        int rewardGold = 0;

                        if (stageController.currentScore > 0)
                        {
                            rewardGold = stageController.currentScore * 10;
                        }

                        rushResultGroup.SetActive(true);
                        // The result buttons stay hidden until the gold has been added and saved,
                        // and are shown as the last step.
                        rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);

                        rushResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(stageController.currentScore);
                        if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                        {
                            // Single_Mini shows no best score or record mark. Only Single_Mode
                            // compares against and updates the stored best.
                            rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(false);
                            rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
                        }
                        else
                        {
                            rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(true);
                            rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");

                            // A new record is taken when the score beats the stored best or the
                            // stored best is 0. The best is indexed by the current single mode's
                            // index, and the label is rewritten with the new value.
                            if (Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] < stageController.currentScore || Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] == 0)
                            {
                                rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(true);
                                Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index] = stageController.currentScore;
                                rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index].ToString("#,###");
                            }
                            else
                            {
                                rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
                            }

                            SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mode);
                        }


                        rushResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(rewardGold);

                        // Gold is added under the mode's name and saved before the buttons appear.
                        Common.mainUserInfo.SetUserGold(rewardGold, GameManager.Instance.gamePlayMode.ToString());
                        Common.mainUserInfo.SaveData();

                        rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
                    }

                    else if (stageController.stageEndState == StageEndState.Success)
                    {
                        Evledex4Unity.Instance.plusLog("InGameManager.SetGameState.InGameFlowState.End---Success");

                        bool isLevelUp = false;
                        // currentLevel and currentExp capture the level and displayed experience
                        // before any reward, and the animation below counts up from them.
                        var currentLevel = (int)Common.mainUserInfo.level;
                        var currentExp = GameDataBase.GetInstance().DisplayExp((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);

                        UnlockNewItem.SetActive(false);
                        stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);

                        // isLevelUp is set only when the cleared stage is the furthest unlocked
                        // one, and that step also unlocks the next stage. Replaying an earlier
                        // stage grants no experience and hides the experience group.
                        if ((int)Common.mainUserInfo.currentStageIndex == (int)Common.nowStageData.index)
                        {
                            Common.mainUserInfo.currentStageIndex = Common.nowStageData.index + 1;
                            isLevelUp = true;
                        }


                        MedalType medalType;

                        // Medal tiers are checked from score2 downward, so score2 >= score1 >=
                        // score0 is expected. Below score0 the medal is Size, which this code
                        // treats as no medal. Example: thresholds 100, 200 and 300 with a score of
                        // 250 give SilverMedal.
                        if (stageController.currentScore >= (int)Common.nowStageData.score2)
                        {
                            medalType = MedalType.GoldMedal;
                        }
                        else if (stageController.currentScore >= (int)Common.nowStageData.score1)
                        {
                            medalType = MedalType.SilverMedal;
                        }
                        else if (stageController.currentScore >= (int)Common.nowStageData.score0)
                        {
                            medalType = MedalType.BronzeMedal;
                        }
                        else
                        {
                            medalType = MedalType.Size;
                        }

                        // Reward gold is computed from the previously stored medal and the new
                        // one, before the stored medal is upgraded below.
                        int rewardGold = GetRewardGold(Common.mainUserInfo.currentMedalTypes[(int)Common.nowStageData.index], medalType);

                        // From the stage index in showStageClearBonusCoinRewardButton onward, the
                        // bonus button appears. stageClearCoin keeps the base reward, and
                        // rewardVideoPrice is that times stageClearBonusCoinReward; for example,
                        // 50 gold times 3 gives 150.
                        if ((int)Common.nowStageData.index >= Common.showStageClearBonusCoinRewardButton)
                        {
                            rewardVideoPrice = stageClearCoin = rewardGold;
                            rewardVideoPrice = rewardVideoPrice * Common.stageClearBonusCoinReward;

                            stageClearBonusCoinRewardButton.SetActive(true);
                            stageClearBonusCoinReward.text = Common.stageClearBonusCoinReward.ToString();
                        }
                        else
                        {
                            stageClearBonusCoinRewardButton.SetActive(false);
                        }
                        //지금 이하거나 회수0이면 새로 부재주기
                        if (Common.mainUserInfo.currentMedalTypes[(int)Common.nowStageData.index] < medalType || Common.mainUserInfo.currentMedalTypes[(int)Common.nowStageData.index] == MedalType.Size)
                        {
                            Common.mainUserInfo.currentMedalTypes[(int)Common.nowStageData.index] = medalType;
                        }

                        Common.mainUserInfo.SetUserGold(rewardGold, GameManager.Instance.gamePlayMode.ToString());

                        SoundManager.Instance.PlaySFX("std_clearstage");

                        stageSuccessResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = stageController.currentScore.ToString();
                        // The medal sprite is looked up by the enum name, and the ray effect is
                        // shown only for gold.
                        stageSuccessResultGroup.transform.FindChild("MedalSprite").GetComponent<UISprite>().spriteName = medalType.ToString();
                        stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = rewardGold.ToString();
                        stageSuccessResultGroup.transform.FindChild("MedalSprite/WinRay").gameObject.SetActive(medalType == MedalType.GoldMedal);

                        stageSuccessResultGroup.SetActive(true);

                        // The experience group appears only on a first clear. At max level it
                        // shows MAX and clears isLevelUp, so neither the animation nor the
                        // experience award below runs.
                        if (isLevelUp == false)
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(false);
                        }
                        else
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = Common.mainUserInfo.level.ToString();

                            if (GameDataBase.GetInstance().IsMaxLevel((int)Common.mainUserInfo.level))
                            {
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
                                isLevelUp = false;
                            }
                            else
                            {
                                // Otherwise the bar starts from the stored experience against the
                                // amount needed for the next level.
                                var displayExp = GameDataBase.GetInstance().DisplayExp((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);
                                var displayNextExp = GameDataBase.GetInstance().DisplayNextExp((int)Common.mainUserInfo.level);

                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;
                            }
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup").gameObject.SetActive(true);

                        }

                        // A gold medal adds its own sound and tween and holds the screen for 1.8
                        // seconds before the ad and the experience count.
                        if (medalType == MedalType.GoldMedal)
                        {
                            SoundManager.Instance.PlaySFX("std_ingame_goldmedal");
                            UIHelper.ResetForwardTweener(stageSuccessResultGroup.transform.FindChild("MedalSprite").gameObject);
                            yield return new WaitForSeconds(1.8f);
                        }

                        Evledex4Unity.Instance.ShowFullScreenAd("12");

                        // The reward counts up frame by frame. addValue is experience per second,
                        // 20 times rewardExp / 10 in integer division: rewardExp 55 gives 20 * 5 =
                        // 100, so the count takes about 0.55 s plus any level-up pauses.
                        // currentExp drives the shown bar and restarts at each level, while
                        // nowUserExpProgress totals what has been counted.
                        var nowUserExpProgress = 0f;
                        while (isLevelUp)
                        {
                            var addValue = 20f * ((int)Common.nowStageData.rewardExp / 10);
                            currentExp += (Time.deltaTime * addValue);
                            nowUserExpProgress += (Time.deltaTime * addValue);

                            SoundManager.Instance.PlaySFX("sys_gageprogress");

                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Value").GetComponent<UILabel>().text = currentLevel.ToString();
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = (currentExp / GameDataBase.GetInstance().DisplayNextExp(currentLevel));
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = currentExp.ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(currentLevel).ToString("#,##0");

                            // When the shown experience reaches the next-level amount, the
                            // level-up popup shows the new level for 2 seconds and the bar
                            // restarts at 0 on the next level. Any amount past the threshold in
                            // that frame is dropped from the display.
                            if (currentExp >= GameDataBase.GetInstance().DisplayNextExp(currentLevel))
                            {
                                SoundManager.Instance.PlaySFX("std_levelup");

                                levelupGroup.transform.FindChild("Level/LevelLabel").GetComponent<UILabel>().text = currentLevel + 1 + "";

                                stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = GameDataBase.GetInstance().DisplayNextExp(currentLevel).ToString("#,##0") + " / " + GameDataBase.GetInstance().DisplayNextExp(currentLevel).ToString("#,##0");

                                UIHelper.ResetForwardTweener(levelupGroup);
                                levelupGroup.SetActive(true);
                                yield return new WaitForSeconds(2f);

                                levelupGroup.SetActive(false);
                                currentExp = 0;
                                currentLevel++;
                            }

                            // Once the full reward has been counted, the bar is set from the
                            // stored experience plus the reward, not from the animated values, and
                            // break leaves the loop.
                            if (nowUserExpProgress >= Common.nowStageData.rewardExp)
                            {
                                if (GameDataBase.GetInstance().IsMaxLevel(currentLevel))
                                {
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
                                }
                                else
                                {
                                    var displayExp = GameDataBase.GetInstance().DisplayExp(currentLevel, (int)Common.mainUserInfo.expValue + (int)Common.nowStageData.rewardExp);
                                    var displayNextExp = GameDataBase.GetInstance().DisplayNextExp(currentLevel);

                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                                    stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;
                                }
                                break;

                            }

                            // The loop advances one animation step per frame.
                            yield return null;
                        }

                        // Experience is granted only after the animation, and only if isLevelUp
                        // survived. The returned flag says whether the stored level rose, and it
                        // gates the menu and item unlock checks below.
                        bool isShowLevelUpGroup = false;
                        if (isLevelUp)
                        {
                            isShowLevelUpGroup = Common.mainUserInfo.SetUserExpIsLevelUp((int)Common.nowStageData.rewardExp);
                        }

                        // The data is saved, then the bar is redrawn from the stored level and
                        // experience so the screen matches what was saved.
                        Common.mainUserInfo.SaveData();

                        if (GameDataBase.GetInstance().IsMaxLevel((int)Common.mainUserInfo.level))
                        {
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = "MAX";
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = 1;
                        }
                        else
                        {
                            var displayExp = GameDataBase.GetInstance().DisplayExp((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);
                            var displayNextExp = GameDataBase.GetInstance().DisplayNextExp((int)Common.mainUserInfo.level);

                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel>().text = string.Format("{0}/{1}", displayExp, displayNextExp);
                            stageSuccessResultGroup.transform.FindChild("UserInfoGroup/Progress Bar").GetComponent<UISlider>().value = displayExp / displayNextExp;

                        }


                        if (isShowLevelUpGroup)
                        {
                            // After a real level-up, newly opened menus are checked, and the
                            // unlock notice shows when CheckOpenItem reports a new item.
                            MoveOpenMenuManager.Instance.CheckOpenMenu();
                            if (MoveOpenMenuManager.Instance.CheckOpenItem())
                            {
                                UnlockNewItem.SetActive(true);
                                FMUtil.ResetTweener(UnlockNewItem);
                            }
                        }

                        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);

                        // On the last stage in the database the next-stage button is hidden and
                        // the grid is told to reposition. For example, with 50 stages, index 49
                        // gives 50 >= 50.
                        if ((int)Common.nowStageData.index + 1 >= GameDataBase.GetInstance().stageDatase.Count)
                        {
                            stageSuccessResultGroup.transform.Find("Buttons/NextStageButton").gameObject.SetActive(false);
                            stageSuccessResultGroup.transform.Find("Buttons").GetComponent<UIGrid>().repositionNow = true;
                        }

                        SocialManager.Instance.UpdateAchievementDatas();

                        stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
                    }
                    else
                    {
                        // On failure the continue price is read from stageContinueCashValue at
                        // stageContinueCount, which Initilaize resets to 0, and the added bullet
                        // count comes from stageContinueAddBullet.
                        Evledex4Unity.Instance.showContinueVideoIcon();
                        SoundManager.Instance.PlaySFX("std_failstage");

                        stageFailResultGroup.SetActive(true);

                        stageFailResultGroup.transform.FindChild("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(Common.stageContinueCashValue[stageContinueCount]);

                        stageFailResultGroup.transform.FindChild("BulletGroups/ContinueAddBulletLabel").GetComponent<UILabel>().text = Common.stageContinueAddBullet.ToString();
                        stageFailResultGroup.transform.FindChild("ContinueDescLabel").GetComponent<UILabel>().text = string.Format(StringDatabase.GetString("UI_GameContinueDesc"), Common.stageContinueAddBullet);

                        stageFailResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
                    }

                }

                break;
            case InGameFlowState.Network_End:
                {
                    // Clearing isGamePlaying here also makes a later End call return at its guard.
                    isGamePlaying = false;

                    SetTimeTickSound(false);
                    SetHeartBeatSound(false);

                    EquipmentViewContainer container = FindObjectOfType<EquipmentViewContainer>();
                    if (container != null)
                        container.OnClose(); //판이 끝났는데 열려있을 경우. 666을 대비해서

                    mainPlayer.isPlayerControl = false;
                    multiResultContainer.SetActive(true);

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        // OfflineBattle shows its own result screen and awaits it, with no rewards
                        // or cloud save.
                        yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResultOfflineBattle(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo));
                    }
                    else
                    {
                        // Only a win pays out. The multi score comes from multiPrize at the mode's
                        // offset from Multi_1, so Multi_3 reads index 2. The win price is added
                        // and then zeroed, so it is paid once.
                        if (NetworkManager.Instance.isMyWin)
                        {
                            Common.mainUserInfo.SetMultiScore(Common.multiPrize[(int)GameManager.Instance.gamePlayMode - (int)GamePlayMode.Multi_1]);

                            if (GameManager.Instance.multiWinPrice > 0)
                            {
                                Common.mainUserInfo.SetUserGold(GameManager.Instance.multiWinPrice, GameManager.Instance.gamePlayMode.ToString());
                                GameManager.Instance.multiWinPrice = 0;
                            }

                            SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Multi_1);
                        }

                        // The result screen is awaited, then after 0.5 s the cloud save runs with
                        // true. The entry-fee path in Initilaize calls it with false.
                        yield return StartCoroutine(multiResultContainer.GetComponent<MultiResultController>().ShowResult(NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo, isRivalDisConnected));

                        yield return new WaitForSeconds(0.5f);

                        StartMultiResultCloudSave(true);
                    }

                    // The close button appears 1 second after the result, in both branches.
                    yield return new WaitForSeconds(1f);

                    multiResultContainer.GetComponent<MultiResultController>().CloseButton.SetActive(true);
                }
                break;
            case InGameFlowState.Initilaize:
                {
                    // Per-game flags and counters are reset, and isGamePlaying is set so that End
                    // and its guard work for this game.
                    isGoMainLobby = false;

                    isGameStart = false;

                    soundComboCount = 0;

                    stageContinueCount = 0;
                    isGamePlaying = true;

                    bool repairSuccess = false;
                    // With auto-repair on, repair prices are taken from the durability before
                    // repairing. repairSuccess records whether autoRifleRepair reported success,
                    // and it chooses between the two notices further down.
                    var rifleData = GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex);

                    if ((bool)Common.mainUserInfo.isAutoRepair)
                    {
                        rifleRepairDiaPrice = rifleData.GetRepairPriceDia(Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex]);
                        rifleRepairGoldPrice = rifleData.GetRepairPriceGold(Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex]);

                        repairSuccess = Common.mainUserInfo.autoRifleRepair();
                    }

                    CheckWeaponRepairAlert();

                    // The interstitial counter goes up once per game set up here.
                    GameManager.Instance.showedInterstitialAdCount++;

                    comboGroups.SetActive(false);
                    exitButton.SetActive(false);
                    inGameTimmerObject.SetActive(false);
                    contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;

                    stageController.Initialize();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                    {
                        // Single_Stage shows score0 as the target score and limitBullet as the
                        // bullet count.
                        stageInfoTop.Initialize(string.Format(StringDatabase.GetString("UI_GetPoint"), Common.nowStageData.score0), (int)Common.nowStageData.limitBullet);
                        stageInfoTop.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
                    {
                        singleModeInfoTop.Initialize(Common.mainUserInfo.singleModeBestScore[(int)Common.singleModeData.index]);
                        singleModeInfoTop.gameObject.SetActive(true);
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        singleModeInfoTop.InitializeMini((int)Common.nowStageData.limitBullet);
                        singleModeInfoTop.gameObject.SetActive(true);
                    }
                        //멀티AI도 추가
                    else if (GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
                    {
                        // Only Multi_1 through Multi_5 are handled here. Outside a computer-rival
                        // game, a missing connection or a disconnected rival sends the player to
                        // the lobby. break then skips the rest of setup, including Start.
                        if (!MultiAIManager.Instance.isMultiAIStart)
                        {
                            if (NetworkManager.Instance.isDisconnectedRival || !NetworkManager.Instance.isConnected)
                            {
                                OnMoveLobby();
                                break;
                            }
                        }

                        multiTunbaseInfoTop.Initialize();
                        multiTunbaseInfoTop.gameObject.SetActive(true);

                        // The entry fee is taken once: it is subtracted as negative gold, saved
                        // through the cloud save with false, and zeroed.
                        if (GameManager.Instance.multiStartNeedPrice > 0)
                        {
                            Common.mainUserInfo.SetUserGold(GameManager.Instance.multiStartNeedPrice * -1, GameManager.Instance.gamePlayMode.ToString());
                            StartMultiResultCloudSave(false);

                            GameManager.Instance.multiStartNeedPrice = 0;
                        }

                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                    {
                        multiTunbaseInfoTop.Initialize();
                        multiTunbaseInfoTop.gameObject.SetActive(true);
                    }

                    UIHelper.ResetForwardTweener(Common.InGameManager.magzineInfoUI);

                    mainPlayer.isPlayerControl = false;

                    // The remaining time shows with two digits on each side, so 9.5 appears as
                    // 09.50.
                    remainTimeLabel.text = stageController.remainTime.ToString("00.00");

                    // The stage's wind range is stored for CreateWindVector, which rolls each
                    // turn's wind in Network_Wait.
                    windMaxValue = Common.nowStageData.windMax;
                    windMinValue = Common.nowStageData.windMin;

                    // Against the computer, the check below starts it.
                    if (!((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                    && !NetworkManager.Instance.isConnected
                    && MultiAIManager.Instance.isMultiAIStart))
                        StartCoroutine(SetGameState(InGameFlowState.Start));

                    // In the computer-rival case Start runs after IntializeDebugInfo, and in every
                    // other case before it. The two conditions are exact opposites, so Start is
                    // begun once per setup.
                    IntializeDebugInfo();

                    if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                    && !NetworkManager.Instance.isConnected
                    && MultiAIManager.Instance.isMultiAIStart)
                    {
                        StartCoroutine(SetGameState(InGameFlowState.Start));
                    }

                    // The repair notice shows when no repair happened, the rifle's durability is
                    // 0, and its data durability is not -1. After a successful auto-repair the
                    // completion notice shows instead.
                    if (!repairSuccess && Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] == 0 && GameDataBase.GetInstance().GetRifleData((int)Common.mainUserInfo.currentRiffleIndex).durability != -1)
                    {
                        StartCoroutine(RifleRepairNotice());
                    }
                    else if (repairSuccess)
                    {
                        StartCoroutine(RifleRepairCompleteNotice());
                    }

                    ResetItemButtonsInfo();
                    var rangeObjects = stageController.gameObject.transform.FindChild("MeterSign");
                    if (rangeObjects == null)
                    {
                        rangeObjects = stageController.gameObject.transform.FindChild("MeterSign (1)");
                    }

                    // Children of the meter sign object, other than the end wall, are named by
                    // their distance and must parse as integers, or int.Parse throws. Signs inside
                    // [distStart, distEnd] turn red with a dark red emission; with 20 to 40, "30"
                    // turns red and "50" does not.
                    foreach (Transform child in rangeObjects)
                    {
                        int distNumber;
                        if (!child.name.Contains("End Wall"))
                        {
                            distNumber = int.Parse(child.name);
                            if (Common.nowStageData.distStart <= distNumber && distNumber <= Common.nowStageData.distEnd)
                            {
                                child.GetComponent<MeshRenderer>().material.SetColor("_Color", Color.red);
                                child.GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", UIHelper.ColorPercentFromBinary(36f, 0f, 0f, 255f));
                            }
                        }
                    }

                    // A retention event is sent under the mode name when setup ends.
                    ExtraSDKManager.Instance.Retention(GameManager.Instance.gamePlayMode.ToString(), "Start");
                }
                break;
            case InGameFlowState.Start:
                {
                    // Both players are put at their wait positions before any mode-specific intro.
                    rivalPlayer.SetWaitPosition();
                    mainPlayer.SetWaitPosition();

                    if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");

                        {
                            mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
                        }

                        UIHelper.ResetForwardTweener(startGroup);
                        startGroup.SetActive(true);
                        // The start banner shows the stage number 1-based, after which the intro
                        // direction is awaited, the wind is zeroed, and a 1.4-second pause
                        // follows.
                        startGroup.GetComponentInChildren<UILabel>().text = (Common.nowStageData.index + 1).ToString();

                        yield return StartCoroutine(mainPlayer.StartDirection());

                        OnChangeWind(Vector3.zero);
                        yield return new WaitForSeconds(1.4f);

                        if (Common.mainUserInfo.currentStageIndex == StageType.Stage1 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                        {
                            tutorial_1_EquipRifle_Desc.SetActive(true);
                        }

                        StartCoroutine(stageController.ReadyGame());
                        contButton.isEnabled = mainPlayer.isPlayerControl = true;
                        // Any earlier LogicUpdate coroutine is stopped before a new one starts, so
                        // only one runs after a restart.
                        if (stageControlLogicUpdate != null)
                            StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());
                        startGroup.SetActive(false);
                        exitButton.SetActive(true);

                        // The in-game timer is shown only for stages with a positive time limit.
                        if (Common.nowStageData.limitTime > 0)
                            inGameTimmerObject.SetActive(true);

                        // On the first stage in Single_Stage, the tutorial hint is shown and the
                        // exit, weapon-change and item buttons are hidden.
                        if (Common.mainUserInfo.currentStageIndex == StageType.Stage1 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
                        {
                            exitButton.SetActive(false);
                            changeWeaponButton.SetActive(false);
                            disableWindUseItemButton.gameObject.SetActive(false);
                            zoomUseItemButton.gameObject.SetActive(false);
                        }
                    }
                    else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");

                        mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);

                        // StartDirection is not awaited here. It runs alongside the ready and go
                        // labels, which are 1.7 seconds apart.
                        StartCoroutine(mainPlayer.StartDirection());

                        readyLabel.SetActive(true);
                        FMUtil.ResetTweener(readyLabel);

                        yield return new WaitForSeconds(1.7f);

                        goLabel.SetActive(true);
                        FMUtil.ResetTweener(goLabel);

                        goLabel.GetComponent<AudoDelayDeactive>().Reset();

                        contButton.isEnabled = mainPlayer.isPlayerControl = true;
                        OnChangeWind(Vector3.zero);

                        StartCoroutine(stageController.ReadyGame());
                        if (stageControlLogicUpdate != null)
                            StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());
                        exitButton.SetActive(true);

                        if (Common.nowStageData.limitTime > 0)
                            inGameTimmerObject.SetActive(true);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySFX("std_ingame_stagestart");
                        mainPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);
                        rivalPlayer.ResetPlayer((int)Common.nowStageData.limitBullet);

                        StartCoroutine(stageController.ReadyGame());
                        if (stageControlLogicUpdate != null)
                            StopCoroutine(stageControlLogicUpdate);

                        stageControlLogicUpdate = StartCoroutine(stageController.LogicUpdate());


                        // Turn order comes from isFirstPlayer. isInitialize is set and loading
                        // completion is sent for every two-player mode, including the computer
                        // rival and OfflineBattle.
                        if (NetworkManager.Instance.isFirstPlayer)
                        {
                            NetworkManager.Instance.isMyTurn = true;
                        }
                        else
                        {
                            NetworkManager.Instance.isMyTurn = false;
                        }

                        isInitialize = true;


                        NetworkManager.Instance.SendLoadingComplete();

                        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                            exitButton.SetActive(true);

                        // Computer-rival and OfflineBattle games begin their first turn here. No
                        // Network_Wait is started here for an online game.
                        if ((GameManager.Instance.gamePlayMode >= GamePlayMode.Multi_1 && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_10)
                        && !NetworkManager.Instance.isConnected
                        && MultiAIManager.Instance.isMultiAIStart)
                        {
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                        }

                        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
                            StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
                    }

                    // The bonus box counter resets here for each game. In Single_Stage this runs
                    // only after the intro waits.
                    appearBonusCount = 0;
                    isGameStart = true;
                }
                break;
        }

        // Every case falls through to this final yield, so each call lasts at least one frame
        // after its last step.
        yield return null;
    }
}
