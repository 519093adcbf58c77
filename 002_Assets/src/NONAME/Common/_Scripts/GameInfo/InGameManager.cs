using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SmartLocalization;

using Assets.Scripts.Graphics;
using Assets.Scripts.Network;
using Assets.Scripts.Util;

public partial class InGameManager : MonoBehaviour
{
    public IEnumerator SetGameState(InGameFlowState state)
    {
		gameFlowState = state;

		rewardVideoPrice = stageClearCoin = 0;

        //	게임 변수 초기화
        switch (gameFlowState)
        {
            case InGameFlowState.Initilaize:
				isGoMainLobby = false;
				isGameStart = false;
				soundComboCount = 0;
				stageContinueCount = 0;
				isGamePlaying = true;

				bool isRepair = false;
				RifleData rifleData = GameDataBase.GetInstance().GetRifleData( Common.mainUserInfo.currentRiffleIndex );
				if( Common.mainUserInfo.isAutoRepair ){
					rifleRepairDiaPrice = rifleData.GetRepairPriceDia( Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] );
					rifleRepairGoldPrice = rifleData.GetRepairPriceGold( Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] );
					isRepair = Common.mainUserInfo.autoRifleRepair();
				}
				CheckWeaponRepairAlert();

				++GameManager.Instance.showedInterstitialAdCount;

				comboGroups.SetActive (false);
				exitButton.SetActive (false);
				inGameTimmerObject.SetActive (false);
				contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;
				stageController.Initialize();

				//	스테이지 시작시 공통, 멀티전용 세팅
				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
				{
					stageInfoTop.Initialize (string.Format (StringDatabase.GetString ("UI_GetPoint"), Common.nowStageData.score0), Common.nowStageData.limitBullet);
					stageInfoTop.gameObject.SetActive (true);
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode)
				{
					singleModeInfoTop.Initialize (Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index]);
					singleModeInfoTop.gameObject.SetActive (true);
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					singleModeInfoTop.InitializeMini (Common.nowStageData.limitBullet);
					singleModeInfoTop.gameObject.SetActive (true);
				}
				else if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5)
				{
					if (!MultiAIManager.Instance.isMultiAIStart &&
						(NetworkManager.Instance.isDisconnectedRival || !NetworkManager.Instance.isConnected)) {
						OnMoveLobby ();
						break;
					}

					multiTunbaseInfoTop.Initialize ();
					multiTunbaseInfoTop.gameObject.SetActive (true);

					if (GameManager.Instance.multiStartNeedPrice > 0) {
						Common.mainUserInfo.SetUserGold (GameManager.Instance.multiStartNeedPrice * (-1), GameManager.Instance.gamePlayMode.ToString ());
						StartMultiResultCloudSave (false);
						GameManager.Instance.multiStartNeedPrice = 0;
					}
				}
				else if ( GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
				{
					multiTunbaseInfoTop.Initialize ();
					multiTunbaseInfoTop.gameObject.SetActive (true);
				}

				UIHelper.ResetForwardTweener (Common.InGmaeManager.magzineInfoUI);

				mainPlayer.isPlayerControl = false;
				remainTimeLabel.text = stageController.remainTime.ToString("00.00");

				windMaxValue = Common.nowStageData.windMax;
				windMinValue = Common.nowStageData.windMin;

				StartCoroutine (SetGameState (InGameFlowState.Start));
				IntializeDebugInfo ();

				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5
					&& !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart) {
					StartCoroutine (SetGameState (InGameFlowState.Start));
				}

				//	기계수리
				if( ! isRepair && Common.mainUserInfo.riffleDurability[Common.mainUserInfo.currentRiffleIndex] == 0 && GameDataBase.GetInstance().GetRifleData( Common.mainUserInfo.currentRiffleIndex ).durability != -1 ){
					StartCoroutine (RifleRepairNotice ());
				}else if (isRepair) {
					StartCoroutine (RifleRepairCompleteNotice ());
				}

				ResetItemButtonsInfo();

				Transform defaultMeterTransform = stageController.gameObject.transform.FindChild ("MeterSign");
				if (defaultMeterTransform == null)
					defaultMeterTransform = stageController.gameObject.transform.FindChild ("MeterSign (1)");

				foreach (Transform signTransform in defaultMeterTransform) {
					if (signTransform.name.Contains ("End Wall"))
						continue;

					if (Common.nowStageData.distStart <= int.Parse(signTransform.name)
						&& int.Parse(signTransform.name) <= Common.nowStageData.distEnd) {
						signTransform.GetComponent<MeshRenderer> ().material.SetColor ("_Color", Color.red);
						signTransform.GetComponent<MeshRenderer> ().material.SetColor ("_EmissionColor", UIHelper.ColorPercentFromBinary (36, 0, 0));
					}
				}

				//	리텐션 로그
				ExtraSDKManager.Instance.Retention ( GameManager.Instance.gamePlayMode.ToString(), "Start" );
				break;

            case InGameFlowState.Start:
				rivalPlayer.SetWaitPosition();
				mainPlayer.SetWaitPosition();

				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage) {
					SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
					mainPlayer.ResetPlayer (Common.nowStageData.limitBullet);
					UIHelper.ResetForwardTweener (startGroup);
					startGroup.SetActive (true);
					startGroup.GetComponentInChildren<UILabel> ().text = ((int)Common.nowStageData.index + 1).ToString ();
					yield return StartCoroutine (mainPlayer.StartDirection ());

					OnChangeWind (Vector3.zero);
					yield return new WaitForSeconds (1.4f);

					if ((int)Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage)
						tutorial_1_EquipRifle_Desc.SetActive (true);

					StartCoroutine (stageController.ReadyGame ());
					contButton.isEnabled = mainPlayer.isPlayerControl = true;
					if (stageControlLogicUpdate != null)
						StopCoroutine (stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine (stageController.LogicUpdate ());

					startGroup.SetActive (false);
					exitButton.SetActive (true);
					if ((int)Common.nowStageData.limitTime > 0)
						inGameTimmerObject.SetActive (true);

					if ((int)Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage) {
						exitButton.SetActive (false);
						changeWeaponButton.SetActive (false);
						disableWindUseItemButton.gameObject.SetActive (false);
						zoomUseItemButton.gameObject.SetActive (false);
					}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
					GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini) {
					SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
					mainPlayer.ResetPlayer (Common.nowStageData.limitBullet);
					StartCoroutine (mainPlayer.StartDirection ());
					readyLabel.SetActive (true);
					FMUtil.ResetTweener (readyLabel);
					yield return new WaitForSeconds (1.7f);

					goLabel.SetActive (true);
					FMUtil.ResetTweener (goLabel);
					goLabel.GetComponent<AudoDelayDeactive> ().Reset ();
					contButton.isEnabled = mainPlayer.isPlayerControl = true;
					OnChangeWind (Vector3.zero);
					StartCoroutine (stageController.ReadyGame ());
					if (stageControlLogicUpdate != null)
						StopCoroutine (stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine (stageController.LogicUpdate ());
					exitButton.SetActive (true);
					if ((int)Common.nowStageData.limitTime > 0)
						inGameTimmerObject.SetActive (true);
				}
				else {
					SoundManager.Instance.PlaySFX ("std_ingame_stagestart");
					mainPlayer.ResetPlayer (Common.nowStageData.limitBullet);
					rivalPlayer.ResetPlayer (Common.nowStageData.limitBullet);
					StartCoroutine (stageController.ReadyGame ());
					if (stageControlLogicUpdate != null)
						StopCoroutine (stageControlLogicUpdate);
					stageControlLogicUpdate = StartCoroutine (stageController.LogicUpdate ());

					if (NetworkManager.Instance.isFirstPlayer)
						NetworkManager.Instance.isMyTurn = true;
					else
						NetworkManager.Instance.isMyTurn = false;

					isInitialize = true;
					NetworkManager.Instance.SendLoadingCompelte ();

					if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
						exitButton.SetActive (true);

					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5
						&& !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart) {
						StartCoroutine (SetGameState (InGameFlowState.Network_Wait));
					}

					if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
						StartCoroutine (SetGameState (InGameFlowState.Network_Wait));
				}

				apearBonusCount = 0;
				isGameStart = true;
				break;

            case InGameFlowState.Wait:
                mainPlayer.equipGunController.ChangeBullet (mainPlayer.userInfo.currentBulletIndex, isUsedContinue);
                isUsedContinue = false;

                //	자은 몸 이동
                mainPlayer.ResetGunGuntrollerPosition ();
                StageObjectResetPosition (); // 나의 움직임과 일치서을 위함

                //	스테이지 종료 여부 체크
				if (stageController != null && stageController.gameObject.activeInHierarchy
					&& stageController.CheckEndGame (false))
					StartCoroutine (SetGameState (InGameFlowState.End));
				else {
					//  플레이어 몸체 무작위 이동
					mainPlayer.transform.localRotation = Quaternion.identity;
					mainPlayer.transform.Rotate(
						UnityEngine.Random.Range(-2f, 2f),
						UnityEngine.Random.Range(-2f, 2f),
						0f
					);
                    OnChangeWind(Vector3.zero);
                    mainPlayer.isPlayerControl = true;
                }
                mainPlayer.SetWaitPosition();

                stageController.AllStopMoveTarget(false);

				if (bonusTargetObject != null || this.apearBonusCount >= 3)
					break;

                if (UnityEngine.Random.Range(0.0f, 100.0f) < Common.apearBonusTargetPer) {
					string targetPath = UnityEngine.Random.Range(0.0f, 100.0f) < Common.apearCashTargetPer ? "/ParachuteBoxCashTarget" : "/ParachuteBoxCoinTarget";
					Vector3 cachBoxTargetPos = new Vector3 (UnityEngine.Random.Range (-3f, 3f), 0, UnityEngine.Random.Range(20f, 30f));

					Transform endWallTransform = stageController.gameObject.transform.FindChild ("MeterSign/End Wall");
					if (endWallTransform == null)
						endWallTransform = stageController.gameObject.transform.FindChild ("MeterSign (1)/End Wall");

					if (endWallTransform != null) {
						float wallPosZ = endWallTransform.position.z - endWallTransform.GetComponent<BoxCollider> ().transform.localScale.z / 2;
						if (wallPosZ < cachBoxTargetPos.z) {
							cachBoxTargetPos.z = wallPosZ - 1;
						}
					}

					bonusTargetObject = GameObject.Instantiate (
						Common.ResourceLoad ("Prefabs/Target" + targetPath),
						cachBoxTargetPos,
                        Quaternion.identity,
                        stageController.gameObject.transform
                    ) as GameObject;
					apearBonusCount++;
				}
                break;

            //	턴 시작 대기, 플레이어 전환
            case InGameFlowState.Network_Wait:
				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					OfflineBattleStopMoveTarget ();
				}

				rivalTurnAlertUI.SetActive(false);

                StageObjectResetPosition();                 // 나의 움직임과 일치서을 위함
                /* 나와 상대방의 조준경 상태 표시 */
                stageController.gameObject.transform.FindChild( "NormalCircleTarget_My/BlockGuard"      ).gameObject.SetActive( !NetworkManager.Instance.isMyTurn );
                stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival/BlockGuard").gameObject.SetActive( NetworkManager.Instance.isMyTurn );

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					this.netRivalWind = (Vector3)CreateWindVector (windMinValue, windMaxValue);

					mainPlayer.ResetGunGuntrollerPosition();
					mainPlayer.equipGunController.ChangeBullet(mainPlayer.userInfo.currentBulletIndex, true);

					rivalPlayer.ResetGunGuntrollerPosition();
					rivalPlayer.equipGunController.ChangeBullet(rivalPlayer.userInfo.currentBulletIndex, true);
				}
				else if (NetworkManager.Instance.isMyTurn) {
                    mainPlayer.ResetGunGuntrollerPosition();
                    this.netRivalWind = (Vector3)CreateWindVector(windMinValue, windMaxValue);
                    SendStartWait(this.netRivalWind);
                    mainPlayer.equipGunController.ChangeBullet(mainPlayer.userInfo.currentBulletIndex, NetworkManager.Instance.turnCount == 0.0f);
                }
                else
                {
                    rivalPlayer.ResetGunGuntrollerPosition();
                    rivalPlayer.equipGunController.ChangeBullet(rivalPlayer.userInfo.currentBulletIndex, (NetworkManager.Instance.turnCount <= 1.0f));
                }

                //	바람
                if (!NetworkManager.Instance.isMyTurn && MultiAIManager.Instance.isMultiAIStart) {
                    this.netRivalWind = (Vector3)CreateWindVector(windMinValue, windMaxValue);
                }
                windContainer.SetActive(false);

                rivalPlayer.SetWaitPosition();
				mainPlayer.SetWaitPosition();

				mainPlayer.gameObject.SetActive(NetworkManager.Instance.isMyTurn);
				rivalPlayer.gameObject.SetActive(!NetworkManager.Instance.isMyTurn);

                //	시작시에는 순서대로 플레이해서 플레이어 전환이 없음
                if (NetworkManager.Instance.turnCount != 0.0f) {
                    mainPlayer.transform.localRotation = Quaternion.identity;
                    mainPlayer.transform.Rotate (
						UnityEngine.Random.Range(-2f, 2f),
						UnityEngine.Random.Range(-2f, 2f),
                        0f
                    );
                    mainPlayer.SetWaitPosition(); // 3D 점프
					
					if (((GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) || 
						GameManager.Instance.gamePlayMode == GamePlayMode.Multi_8) &&
						NetworkManager.Instance.turnCount % 2 == 0.0f) {
						if (!NetworkManager.Instance.isDeathMatch) {
							int winerPlayerNumber;
							if (NetworkManager.Instance.myScore < NetworkManager.Instance.rivalScore)
								winerPlayerNumber = 1;
							else if (NetworkManager.Instance.myScore == NetworkManager.Instance.rivalScore)
								winerPlayerNumber = 2;
							else
								winerPlayerNumber = 0;

							foreach (GameObject gameobject in player_WinEffectObject) {
								gameobject.SetActive (false);
							}
							
							player_WinEffectObject [winerPlayerNumber].SetActive (true);
							
							setWinnerGroup.transform.FindChild ("TurnLabel").GetComponent<UILabel> ().text = 
								string.Format (StringDatabase.GetString ("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString ());
							setWinnerGroup.transform.FindChild ("Player1Name").GetComponent<UILabel> ().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
							setWinnerGroup.transform.FindChild ("Player2Name").GetComponent<UILabel> ().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";
							setWinnerGroup.transform.FindChild ("Player1ScoreLabel").GetComponent<UILabel> ().text = NetworkManager.Instance.myScore.ToString ();
							setWinnerGroup.transform.FindChild ("Player2ScoreLabel").GetComponent<UILabel> ().text = NetworkManager.Instance.rivalScore.ToString ();


							UIHelper.ResetForwardTweener (setWinnerGroup);
							setWinnerGroup.SetActive (true);
							SoundManager.Instance.PlaySFX ("std_clearstage");
							confettiEffect.SetActive(winerPlayerNumber == 0);
							yield return new WaitForSeconds (1.0f);

							if (winerPlayerNumber == 2) {
								multiTunbaseInfoTop.playerInfos [0].SetWinTrophy (true);
								multiTunbaseInfoTop.playerInfos [1].SetWinTrophy (true);
							} else {
								multiTunbaseInfoTop.playerInfos [winerPlayerNumber].SetWinTrophy (true);
								multiTunbaseInfoTop.playerInfos [(winerPlayerNumber + 1) % 2].SetWinTrophy (false);
							}
							SoundManager.Instance.PlaySFX ("std_ingame_ui_impact", 0.5f);
							yield return new WaitForSeconds (1.5f);

							setWinnerGroup.SetActive (false);

							NetworkManager.Instance.ResetScore ();
							multiTunbaseInfoTop.ResetScore (false, 0);
							multiTunbaseInfoTop.ResetScore (true, 0);

							NetworkManager.Instance.turnWinInfo[NetworkManager.Instance.setTurn] = winerPlayerNumber;
							NetworkManager.Instance.setTurn += 1;

							int myWinCount = 0, rivalWinCount = 0;
							for (int index = 0; index < 3; ++index) {
								if (NetworkManager.Instance.turnWinInfo[index] == 0) {
									myWinCount += 1;
								}
								else if (NetworkManager.Instance.turnWinInfo[index] == 1) {
									rivalWinCount += 1;
								}
							}

							if ( myWinCount >= 2 || rivalWinCount >= 2 || (NetworkManager.Instance.setTurn >= 3 && myWinCount != rivalWinCount)) {
								if (myWinCount > rivalWinCount)
									NetworkManager.Instance.isMyWin = true;
								else 
									NetworkManager.Instance.isMyWin = false;
								StartCoroutine (SetGameState (InGameFlowState.Network_End));
								break;
							}
						}
					}
				}

				//	슛오프
				if (NetworkManager.Instance.setTurn >= 3 && NetworkManager.Instance.turnCount % 1.0f == 0.0f) {
					if (!NetworkManager.Instance.isDeathMatch) {
						NetworkManager.Instance.isDeathMatch = true;
						multiTunbaseInfoTop.ResetShootOfValue (true);
						multiTunbaseInfoTop.ResetShootOfValue (false);

						GameObject popupObject = GameObject.Instantiate(
                            Common.ResourceLoad("Prefabs/UI/ShootOffNoticePopup"),
							Vector3.zero,
                            Quaternion.identity, uiPopupCenterPanel.transform
						) as GameObject;
						yield return new WaitForSeconds (4.0f);
					} else {
						if ( NetworkManager.Instance.mainPlayerDMDist != NetworkManager.Instance.rivalPlayerDMDist ){
							if( NetworkManager.Instance.mainPlayerDMDist < NetworkManager.Instance.rivalPlayerDMDist )
								NetworkManager.Instance.isMyWin = true;
							else NetworkManager.Instance.isMyWin = false;
							StartCoroutine (SetGameState (InGameFlowState.Network_End));
							break;
						}
					}
				}

                multiTunbaseInfoTop.ResetTimmer(NetworkManager.Instance.isMyTurn);
                if (NetworkManager.Instance.isMyTurn) {
                    playerTurnGroup.GetComponent<UILabel> ().text = NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1";
					playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(0, 223, 255, 210);
                } else {
                    playerTurnGroup.GetComponent<UILabel> ().text = NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2";
					playerTurnGroup.GetComponentInChildren<UISprite>().color = UIHelper.ColorPercentFromBinary(255, 0, 80, 210);
                }

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					multiTunbaseInfoTop.offlineBattleSetLabel.text =
						string.Format (StringDatabase.GetString ("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString ());
				} else {
					multiTunbaseInfoTop.setLabel.text =
						string.Format (StringDatabase.GetString ("UI_MultiBattleSet"), (NetworkManager.Instance.setTurn + 1).ToString ());
				}

				if (!NetworkManager.Instance.isDeathMatch) {
					playerTurnGroup.transform.FindChild ("TurnLabel").GetComponent<UILabel> ().text = 
						string.Format (StringDatabase.GetString ("UI_MultiBattleNowSet"), (NetworkManager.Instance.setTurn + 1).ToString (), ((int)NetworkManager.Instance.turnCount - NetworkManager.Instance.setTurn * 2 + 1).ToString ());
				} else {
					playerTurnGroup.transform.FindChild ("TurnLabel").GetComponent<UILabel> ().text = 
							"SHOOTOFF";
				}
				playerTurnGroup.SetActive (true);
				UIHelper.ResetForwardTweener (playerTurnGroup);
				yield return new WaitForSeconds (2.5f);

				playerTurnGroup.SetActive (false);
				OnChangeWind (this.netRivalWind);
				windContainer.SetActive (true);
				stageController.AllStopMoveTarget (false);

				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5
					&& !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart) {
					if (NetworkManager.Instance.turnCount % 1.0f == 0.0f) {
						mainPlayer.isPlayerControl = true;
						rivalPlayer.isPlayerControl = false;
					} else {
						mainPlayer.isPlayerControl = false;
						rivalPlayer.isPlayerControl = true;
					}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					if (NetworkManager.Instance.turnCount % 1.0f == 0.0f) {
						mainPlayer.isPlayerControl = true;
						rivalPlayer.isPlayerControl = false;
					} else {
						mainPlayer.isPlayerControl = false;
						rivalPlayer.isPlayerControl = true;
					}
				}
				else if (NetworkManager.Instance.isMyTurn) {
					mainPlayer.isPlayerControl = true;
					rivalPlayer.isPlayerControl = false;
					contButton.isEnabled = false;
				}
				else {
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
					contButton.isEnabled = false;
				}

				if (GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle) {
					multiTunbaseInfoTop.StartTimmer ();
					rivalTurnAlertUI.SetActive (!NetworkManager.Instance.isMyTurn);
				}

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
					OfflineBattleStopMoveTarget ();
                break;

            //	미사일날아감
            case InGameFlowState.FlyBullet:
                SetTimeTickSound (false);
                SetHeartHeatSound (false);
                exitButton.SetActive (false);

				if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5) {
					multiTunbaseInfoTop.PauseTimmer ();
				
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
				}

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					mainPlayer.isPlayerControl = false;
					rivalPlayer.isPlayerControl = false;
				}
				remainScopeTimeGameZoomUI.gameObject.SetActive(false);
				warringAlertUI.gameObject.SetActive(false);

				UIHelper.ResetForwardTweener (Common.InGmaeManager.magzineInfoUI);
				stageInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString ();
				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
					singleModeInfoTop.remainBulletLabel.text = mainPlayer.equipGunController.remainBulletCount.ToString ();
				
				mainPlayer.isPlayerControl = false;
                stageController.AllStopMoveTarget(true);
                break;

            case InGameFlowState.ReachedBullet:
                yield return new WaitForSeconds(2.0f);

				if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Stage ||
					GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
					GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini) {
					StartCoroutine (SetGameState (InGameFlowState.Wait));
					if (gameFlowState != InGameFlowState.End)
						exitButton.SetActive (true);
				} else {
					NetworkManager.Instance.isMyTurn = !NetworkManager.Instance.isMyTurn;
					NetworkManager.Instance.turnCount += 0.5f;

					if (GamePlayMode.Multi_1 <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Multi_5
						&& !NetworkManager.Instance.isConnected && MultiAIManager.Instance.isMultiAIStart) {
						StartCoroutine (SetGameState (InGameFlowState.Network_Wait));
					} else if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
						StartCoroutine (SetGameState (InGameFlowState.Network_Wait));
						if (gameFlowState != InGameFlowState.End)
							exitButton.SetActive (true);
					} else if (NetworkManager.Instance.isMyTurn) {
						StartCoroutine (SetGameState (InGameFlowState.Network_Wait));
					}
				}

				if (isChangeDefaltBullet) {
					StartCoroutine (ChangeDefaltBulletNotice ());
					isChangeDefaltBullet = false;
				}
                break;

			case InGameFlowState.Network_TurnTimeOut:
				warringAlertUI.gameObject.SetActive(false);
				remainScopeTimeGameZoomUI.gameObject.SetActive(false);

				if (NetworkManager.Instance.isDeathMatch) {
					multiTunbaseInfoTop.SetShootOffValue (NetworkManager.Instance.isMyTurn, float.MaxValue);
				}
				AddScore (0);
				UIHelper.ResetForwardTweener (multiTurnTimeOut);
				multiTurnTimeOut.SetActive (true);
				yield return StartCoroutine (SetGameState (InGameFlowState.ReachedBullet));

				multiTurnTimeOut.SetActive (false);
				break;

            case InGameFlowState.End:
                if (!isGamePlaying) yield break;
                //	게임 종료 
				Adunion4Unity.Instance.plusLog("InGameManager.SetGameState " + stageController.stageEndState);

                isGamePlaying = false;

                SetTimeTickSound(false);
                SetHeartHeatSound(false);

                remainScopeTimeGameZoomUI.gameObject.SetActive(false);

                exitButton.SetActive(false);
                contButton.isEnabled = zoomButton.isEnabled = fireButton.isEnabled = false;

                mainPlayer.isPlayerControl = false;
                // 가방 
                EquipmentViewContainer checkEquipmentView = GameObject.FindObjectOfType<EquipmentViewContainer>();
                if (checkEquipmentView != null)
                    checkEquipmentView.OnClose ();

                //	각 모드에 따라 결과창 다르게 표시
				if( GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode ||
					GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
				{
					Adunion4Unity.Instance.plusLog("InGameManager.SetGameState.InGameFlowState.End---Single_Mode||Single_Mini");
	                SoundManager.Instance.PlaySFX("std_clearstage");

					int rewardScore = 0;
					if (stageController.currentScore > 0) {
						rewardScore = stageController.currentScore * 10;
					}

					rushResultGroup.SetActive(true);
					rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(false);
					rushResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(stageController.currentScore);

					if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini)
					{
						rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(false);
						rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
					}
					else
					{
						rushResultGroup.transform.FindChild("BestScore").gameObject.SetActive(true);
						rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index].ToString("#,###");
						if (Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] < stageController.currentScore ||
							(int)Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] == 0) {
							rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(true);
							Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index] = stageController.currentScore;
							rushResultGroup.transform.FindChild("BestScore").GetComponent<UILabel>().text = Common.mainUserInfo.singleModeBestScore[Common.singleModeData.index].ToString("#,###");
						}
						else {
							rushResultGroup.transform.FindChild("NewRecordMark").gameObject.SetActive(false);
						}
						
						SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Mode);
                    }
                    rushResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = FMUtil.FormatComma(rewardScore);
                    Common.mainUserInfo.SetUserGold(rewardScore, GameManager.Instance.gamePlayMode.ToString());

					Common.mainUserInfo.SaveData();
					rushResultGroup.transform.FindChild("Buttons").gameObject.SetActive(true);
				}
	            else if (stageController.stageEndState == StageEndState.Success) {
					Adunion4Unity.Instance.plusLog("InGameManager.SetGameState.InGameFlowState.End---Success");

					bool isChanged = false;
					int level = Common.mainUserInfo.level;
					float tempExpValue = GameDataBase.GetInstance().DisplayExp ((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);

					UnlockNewItem.SetActive (false);

					stageSuccessResultGroup.transform.FindChild ("Buttons").gameObject.SetActive (false);

					if (Common.mainUserInfo.currentStageIndex == Common.nowStageData.index)
					{
						Common.mainUserInfo.currentStageIndex = Common.nowStageData.index + 1;
						isChanged = true;
					}

					//-------------------------------------------------------------------------//
					// 메달 획득
					//-------------------------------------------------------------------------//

					MedalType curMedal;

					if (stageController.currentScore >= Common.nowStageData.score2)
						curMedal = MedalType.GoldMedal;
					else if (stageController.currentScore >= Common.nowStageData.score1)
						curMedal = MedalType.SilverMedal;
					else if (stageController.currentScore >= Common.nowStageData.score0)
						curMedal = MedalType.BronzeMedal;
					else
						curMedal = MedalType.Size;

					int rewardMoney = GetRewardGold(Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index], curMedal);
	                int rewardVideoPriceInt = 0;

					if ((int)Common.nowStageData.index >= 0 && UnityEngine.Random.RandomRange(0, 3) == 0)
					{
						rewardVideoPrice = rewardVideoPriceInt = rewardMoney;
						rewardVideoPrice *= Common.stageClearBonusCoinReward;
						stageClearBonusCoinRewardButton.SetActive (true);
						stageClearBonusCoinReward.text = Common.stageClearBonusCoinReward.ToString ();
					}
					else
					{
						stageClearBonusCoinRewardButton.SetActive (false);
					}

	                stageClearCoin = rewardVideoPriceInt;

					if (Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] < curMedal
						|| Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] == MedalType.Size)
					{
						Common.mainUserInfo.currentMedalTypes[Common.nowStageData.index] = curMedal;
					}

					Common.mainUserInfo.SetUserGold(rewardMoney, GameManager.Instance.gamePlayMode.ToString());

					SoundManager.Instance.PlaySFX("std_clearstage");
					stageSuccessResultGroup.transform.FindChild("ScoreLabel").GetComponent<UILabel>().text = stageController.currentScore.ToString();
					stageSuccessResultGroup.transform.FindChild("MedalSprite").GetComponent<UISprite>().spriteName = curMedal.ToString();
					stageSuccessResultGroup.transform.FindChild("PrizeLabel").GetComponent<UILabel>().text = rewardMoney.ToString();

					stageSuccessResultGroup.transform.FindChild("MedalSprite/WinRay").gameObject.SetActive(curMedal == MedalType.GoldMedal);
					stageSuccessResultGroup.SetActive(true);

					if (isChanged)
					{
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Value").GetComponent<UILabel> ().text = Common.mainUserInfo.level.ToString ();

						if (GameDataBase.GetInstance ().IsMaxLevel ((int)Common.mainUserInfo.level)) {
							stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = "MAX";
							stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = 1f;
							isChanged = false;
						} else {
							float nowValue = GameDataBase.GetInstance ().DisplayExp ((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);
							float maxValue = GameDataBase.GetInstance ().DisplayNextExp ((int)Common.mainUserInfo.level);

							stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text =nowValue+ "/"+ maxValue;
							stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = nowValue / maxValue;
						}

						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup").gameObject.SetActive (true);
					}
					else {
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup").gameObject.SetActive (false);
					}

	                if (curMedal == MedalType.GoldMedal)
	                {
	                    SoundManager.Instance.PlaySFX("std_ingame_goldmedal");
	                    UIHelper.ResetForwardTweener(stageSuccessResultGroup.transform.FindChild ("MedalSprite").gameObject);
	                    yield return new WaitForSeconds(1.8f);
	                }

					Adunion4Unity.Instance.ShowFullScreenAd("12");

					float plusUserInfo = 0f;

					while (isChanged) {
						float exp = 20f * ((int)Common.nowStageData.rewardExp / 10);
						tempExpValue += Time.deltaTime * exp;
						plusUserInfo += Time.deltaTime * exp;

						SoundManager.Instance.PlaySFX ("sys_gageprogress");

						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Value").GetComponent<UILabel> ().text = level.ToString ();
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = tempExpValue / GameDataBase.GetInstance ().DisplayNextExp (level);
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = 
							tempExpValue.ToString ("#,##0") + " / " + GameDataBase.GetInstance ().DisplayNextExp (level).ToString ("#,##0");
			
						if (tempExpValue >= GameDataBase.GetInstance ().DisplayNextExp (level)) {
							SoundManager.Instance.PlaySFX ("std_levelup");
							levelupGroup.transform.FindChild ("Level/LevelLabel").GetComponent<UILabel> ().text = ((int)Common.mainUserInfo.level + 1).ToString ();
							stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text =
								GameDataBase.GetInstance ().DisplayNextExp (level).ToString ("#,##0") + " / " + GameDataBase.GetInstance ().DisplayNextExp (level).ToString ("#,##0");

							UIHelper.ResetForwardTweener (levelupGroup);
							levelupGroup.SetActive (true);
							yield return new WaitForSeconds(2.0f);
							levelupGroup.SetActive (false);
							tempExpValue= 0.0f;
							level ++;
						}
						
						if (plusUserInfo >= Common.nowStageData.rewardExp)
						{
							if (GameDataBase.GetInstance ().IsMaxLevel (level)) {
								stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = "MAX";
								stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = 1f;
								break;
							} else {
								float nowValue = GameDataBase.GetInstance ().DisplayExp (level, (int)Common.mainUserInfo.expValue + (int)Common.nowStageData.rewardExp);
								float maxValue = GameDataBase.GetInstance ().DisplayNextExp (level);

								stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = nowValue+ "/"+ maxValue;
								stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = nowValue / maxValue;
								break;
							}
						}
						else {
							yield return null;	
						}
					}

					bool isLevelUp = false;

					if (isChanged) {
						isLevelUp = Common.mainUserInfo.SetUserExpIsLevelUp ((int)Common.nowStageData.rewardExp);
					}
					Common.mainUserInfo.SaveData ();

					if (GameDataBase.GetInstance ().IsMaxLevel ((int)Common.mainUserInfo.level)) {
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = "MAX";
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = 1f;
					}
					else {
						float nowValue = GameDataBase.GetInstance ().DisplayExp ((int)Common.mainUserInfo.level, (int)Common.mainUserInfo.expValue);
						float maxValue = GameDataBase.GetInstance ().DisplayNextExp ((int)Common.mainUserInfo.level);

						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar/ProgressLabel").GetComponent<UILabel> ().text = nowValue+ "/"+ maxValue;
						stageSuccessResultGroup.transform.FindChild ("UserInfoGroup/Progress Bar").GetComponent<UISlider> ().value = nowValue / maxValue;
					}

					if (isLevelUp) {
						MoveOpenMenuManager.Instance.CheckOpenMenu ();
	                    if(MoveOpenMenuManager.Instance.CheckOpenItem ()) {
						    UnlockNewItem.SetActive (true);
	                        FMUtil.ResetTweener(UnlockNewItem);
	                    } 
					}

					SocialManager.Instance.UpdateLeaderBoard (GamePlayMode.Single_Stage);

					if ((int)(Common.nowStageData.index + 1) >= GameDataBase.GetInstance().stageDatase.Count) {
						stageSuccessResultGroup.transform.Find ("Buttons/NextStageButton").gameObject.SetActive (false);
						stageSuccessResultGroup.transform.Find ("Buttons").GetComponent<UIGrid> ().repositionNow = true;
					}

	                SocialManager.Instance.UpdateAchievementDatas();

	                stageSuccessResultGroup.transform.FindChild ("Buttons").gameObject.SetActive (true);
				} else {
	                Adunion4Unity.Instance.plusLog("SetState.Fail");
	                Adunion4Unity.Instance.showContinueVideoIcon();
	                SoundManager.Instance.PlaySFX("std_failstage");
	                stageFailResultGroup.SetActive(true);
                 
				    stageFailResultGroup.transform.FindChild ("ContinueButtonGroups/ContinueButtonUseCash/CashLabel").GetComponent<UILabel> ().text = 
					    FMUtil.FormatComma (Common.stageContinueCashValue [stageContinueCount]);

					stageFailResultGroup.transform.FindChild ("BulletGroups/ContinueAddBulletLabel").GetComponent<UILabel> ().text = Common.stageContinueAddBullet.ToString ();
					stageFailResultGroup.transform.FindChild ("ContinueDescLabel").GetComponent<UILabel> ().text =
						string.Format (StringDatabase.GetString ("UI_GameContinueDesc"), Common.stageContinueAddBullet);

					stageFailResultGroup.transform.FindChild ("Buttons").gameObject.SetActive (true);
				}
                break;

            case InGameFlowState.Network_End:
                isGamePlaying = false;

                SetTimeTickSound (false);
                SetHeartHeatSound (false);

                EquipmentViewContainer checkEquipmentViewNetwork = GameObject.FindObjectOfType<EquipmentViewContainer> ();
                if (checkEquipmentViewNetwork != null)
                    checkEquipmentViewNetwork.OnClose ();

                mainPlayer.isPlayerControl = false;

                multiResultContainer.SetActive (true);

				if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					yield return StartCoroutine (multiResultContainer.GetComponent<MultiResultController> ().ShowResultOfflineBattle (NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo));
				} else {
					if (NetworkManager.Instance.isMyWin) {
						Common.mainUserInfo.SetMultiScore(Common.multiPrize[(int)GameManager.Instance.gamePlayMode - 3]);
						if (GameManager.Instance.multiWinPrice > 0) {
							Common.mainUserInfo.SetUserGold (GameManager.Instance.multiWinPrice, GameManager.Instance.gamePlayMode.ToString ());
							GameManager.Instance.multiWinPrice = 0;
						}

						SocialManager.Instance.UpdateLeaderBoard (GamePlayMode.Multi_1);
					}

					yield return StartCoroutine (multiResultContainer.GetComponent<MultiResultController> ().ShowResult (NetworkManager.Instance.isMyWin, NetworkManager.Instance.turnWinInfo, isRivalDisConnected));
					yield return new WaitForSeconds (0.5f);
					StartMultiResultCloudSave (true);
				}
                yield return new WaitForSeconds (1f);

                multiResultContainer.GetComponent<MultiResultController>().CloseButton.SetActive(true);
                break;
        }
    }
}
