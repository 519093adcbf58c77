/*
 * Resolves each landed shot, drives the per-frame in-game HUD and input, and applies the help
 * items and wind. ReachedBullet runs when a bullet lands. In death match it records a shoot-off
 * distance. Otherwise it shows score and bonus popups, plays voice lines, tracks a combo counter
 * and sets achievement flags. Update polls the back key, the rival-loading flag, the zoom-scope
 * bar, the countdown label and the end-of-stage checks. The zoom item squeezes stage depth
 * positions and StageObjectResetPosition undoes that, with isUsedZoomItemInTurn pairing the two.
 * OnChangeWind uses CreateWindVector and GetAngleFromVector to set the wind arrow, label and
 * particles.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class InGameManager : MonoBehaviour {

	/// <summary>
	/// Returns at once when the flow is already ended or the rival has dropped; otherwise the state
	/// switch is started before any popups, and the bullet is stored in the bulletController field
	/// at the very end.
	/// </summary>
	public void ReachedBullet(int addScore, GameObject bulletController, int addScoreBonus = 0) {
		if (gameFlowState == InGameFlowState.End || gameFlowState == InGameFlowState.Network_End || isRivalDisConnected)
			return;
		// Only the player whose turn it is reports the shot rotation and hit point; on the rival's
		// turn nothing is sent.
		if (NetworkManager.Instance.isMyTurn) {
			SendShootBullet(mainPlayer.shootLastHitRotation, bulletController.GetComponent<BulletController>().lastHitPosition);
		}

		StartCoroutine(SetGameState(InGameFlowState.ReachedBullet));

		// A bullet kept from an earlier hidden bonus hit is destroyed here, on the next landing,
		// and the slot is cleared.
		if (beforeBonusHitBulletObj != null) {
			Destroy(beforeBonusHitBulletObj.GetComponent<BulletController>().gameObject);
			beforeBonusHitBulletObj = null;
		}

		if (NetworkManager.Instance.isDeathMatch) {
			GameObject hitObject = bulletController.GetComponent<BulletController>().beforeHitObject;

			// A hit object whose parent has no child named "12" counts as a miss, because the
			// distance below is measured to that child.
			if (hitObject != null && hitObject.transform.parent.gameObject.transform.FindChild("12") == null)
				hitObject = null;

			if (addScore > 0 && hitObject != null) {
				// Distance in world units times 30, then cut to two decimals: 0.1234 gives 3.702,
				// (int)370.2 is 370, so 3.70, which "0.##" shows as "3.7".
				float offsetValue = Vector3.Distance(hitObject.transform.parent.FindChild("12").transform.position, bulletController.GetComponent<BulletController>().hittedPosition) * 30.0f;
				offsetValue = (int)(offsetValue * 100.0f) / 100.0f;
				GameObject offPointPopup = (GameObject)Instantiate(Common.ResourceLoad("Prefabs/UI/ShootOffPointPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
				 
				string offsetString = offsetValue.ToString("0.##");
				offPointPopup.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>().text = offsetString;
				offPointPopup.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>().text = offsetString;

				multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, offsetValue);

				if (NetworkManager.Instance.isMyTurn) {
					NetworkManager.Instance.mainPlayerDMDist = offsetValue;

				}
				else {
					NetworkManager.Instance.rivalPlayerDMDist = offsetValue;
				}
			}
			else {
				// A miss stores float.MaxValue as this player's distance, the largest value a
				// float can hold.
				Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
				SoundManager.Instance.PlaySFX("voice_missshot");
				if (NetworkManager.Instance.isMyTurn) {
					NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
				}
				else {
					NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
				}

				multiTunbaseInfoTop.SetShootOffValue(NetworkManager.Instance.isMyTurn, float.MaxValue);
			}
		}
		else {
			bool isBonus = false;
			// A bullet flagged isHitBulletHide is kept rather than destroyed, and the next
			// ReachedBullet call destroys it.
			if (bulletController.GetComponent<BulletController>().isHitBulletHide) {
				beforeBonusHitBulletObj = bulletController;
			}
			
			string voiceId = "";
			if (addScoreBonus > 0 || addScore > 0) {
				GameObject bonusHitObject = bulletController.GetComponent<BulletController>().beforeHitObject;
				// The bonus popup needs a positive bonus and a hit object on the BonusGold or
				// BonusCash layer. Gold gets the coin icon and adds to gold; the cash layer adds
				// to cash.
				if (addScoreBonus > 0 && null != bonusHitObject && (LayerMask.NameToLayer("BonusGold") == bonusHitObject.layer || LayerMask.NameToLayer("BonusCash") == bonusHitObject.layer)) {
					GameObject bonusPopup = (GameObject)Instantiate(Common.ResourceLoad("Prefabs/UI/BonusPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
					
					// "#,###" adds group separators, so a bonus of 1500 shows as "+ 1,500".
					string value = "+ " + addScoreBonus.ToString("#,###");
					bonusPopup.transform.FindChild("ValueLabel").gameObject.GetComponent<UILabel>().text = value;
					bonusPopup.transform.FindChild("ValueLabelBG").gameObject.GetComponent<UILabel>().text = value;

					bonusPopup.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = (LayerMask.NameToLayer("BonusGold") == bonusHitObject.layer) ? "coin" : "cash";

					if (LayerMask.NameToLayer("BonusGold") == bonusHitObject.layer) {
						Common.mainUserInfo.gold += addScoreBonus;
					}
					else {
						Common.mainUserInfo.cash += addScoreBonus;
					}

					isBonus = true;
				}

				if (addScore > 0) {
					GameObject scorePopup = (GameObject)Instantiate(Common.ResourceLoad("Prefabs/UI/ScorePointPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
					
					if (isBonus) {
						// When a bonus popup is also on screen, the score popup's tween is moved
						// to a horizontal path at y -180, from 1000 to -1000.
						scorePopup.GetComponent<TweenPosition>().from = new Vector3(1000.0f, -180.0f, 0.0f);
						scorePopup.GetComponent<TweenPosition>().to = new Vector3(-1000.0f, -180.0f, 0.0f);
					}
					string score = addScore.ToString();
					scorePopup.transform.FindChild("ScoreLabel").gameObject.GetComponent<UILabel>().text = score;
					scorePopup.transform.FindChild("ScoreLabel/ScoreLabelBG").gameObject.GetComponent<UILabel>().text = score;
					// AI emotion plays only in the network mode range while not connected, with
					// the multi AI running and on the AI's turn. Random.Range(0, 2) returns 0 or
					// 1, so this is a 50% chance.
					if (GamePlayMode.Networking_versus <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Networking_DeathMatch && NetworkManager.Instance.isConnected == false
						 && MultiAIManager.Instance.isMultiAIStart && !NetworkManager.Instance.isMyTurn && UnityEngine.Random.Range(0, 2) != 0) {

						StartCoroutine(SetAIEmotion(addScore));
					}
				}
			}
			else {
				Instantiate(Common.ResourceLoad("Prefabs/UI/MissShotPopup", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);

				// The first-miss flag is set once. In network modes it is set only on the local
				// player's turn; in the single and offline modes listed, on any miss.
				if (Common.mainUserInfo.firstMissShot == false) {
					if (GamePlayMode.Networking_versus <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Networking_DeathMatch) {
						if (NetworkManager.Instance.isMyTurn) {
							Common.mainUserInfo.firstMissShot = true;
							SocialManager.Instance.UpdateAchievementDatas();
						}
					}
					else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.None
					|| GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
						Common.mainUserInfo.firstMissShot = true;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
			}
			// voice 표시.
			if (isBonus) voiceId = "voice_bonus";
			else if (addScore > 0 && addScore <= 9) voiceId = "voice_" + addScore.ToString();
			else if (addScore > 9) voiceId = "voice_high_" + soundComboCount.ToString();
			else voiceId = "voice_missshot";

			//headshot 이펙트
			if (addScore == 12) {
				// A score of exactly 12 adds a headshot popup just above and in front of the
				// bullet, under the shared attach target, plus its sound.
				Instantiate(Common.ResourceLoad("Prefabs/UI/HeadShotPopup", FileType.prefab, true), bulletController.transform.position + new Vector3(0.0f, 0.15f, -0.1f), Quaternion.identity, Common.AttachTargetObject.transform);
				SoundManager.Instance.PlaySFX("std_headshot");
			}

			// voiceId is always set by the chain above. Bonus wins first, 1–9 uses the score
			// itself, above 9 uses the combo count before this shot's increment, and anything else
			// is the miss voice. Three 10+ shots in a row from zero play voice_high_0, _1 and _2.
			if (!string.IsNullOrEmpty(voiceId)) {
				SoundManager.Instance.PlaySFX(voiceId, 0.5f);
			}
			// The combo count rises on each 10+ score, capped at 5, and resets to 0 on any lower
			// score, including misses.
			if (addScore >= 10) {
				soundComboCount++;
				if (soundComboCount > 5) {
					soundComboCount = 5;
				}
			}
			else {
				soundComboCount = 0;
			}
			// AddScore only sees positive scores; a miss adds nothing.
			if (addScore > 0)
				AddScore(addScore);

			// The first-stage-point achievement records the first non-bonus score of 10 or more,
			// only while the stored value is still zero or below. In network modes this happens
			// only on the local player's turn.
			if (addScore >= 10 && (int)Common.mainUserInfo.firstStagePoint <= 0 && !isBonus) {
				if (GamePlayMode.Networking_versus <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Networking_DeathMatch) {
					if (NetworkManager.Instance.isMyTurn) {
						Common.mainUserInfo.firstStagePoint = addScore;
						SocialManager.Instance.UpdateAchievementDatas();
					}
				}
				else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.None
						 || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
					Common.mainUserInfo.firstStagePoint = addScore;
					SocialManager.Instance.UpdateAchievementDatas();
				}
			}
		}

		//ai before score 셋팅
		if (MultiAIManager.Instance.isMultiAIStart) {
			// Runs for both death match and normal play. The AI sees the local score on the local
			// turn and -1 on the rival's turn.
			if (NetworkManager.Instance.isMyTurn) {
				MultiAIManager.Instance.mybeforScore = addScore;
			}
			else {
				MultiAIManager.Instance.mybeforScore = -1;
			}
		}
		// Keeps the landed bullet for later use by other parts of the class.
		this.bulletController = bulletController;
	}

	/// <summary>
	/// A repeated "on" call is ignored, so the looping heartbeat is not started twice. An "off"
	/// call always stops it.
	/// </summary>
	void SetHeartBeatSound(bool isOn) {
		if (isOn && isHeartBeatSound)
			return;

		if (isOn) {
			SoundManager.Instance.PlaySFX("ingame_heartbeat", 0, true);
		}
		else {
			SoundManager.Instance.StopSFX("ingame_heartbeat");
		}

		isHeartBeatSound = isOn;
	}

	/// <summary>
	/// Same guard as the heartbeat: the looping tick sound starts once and is stopped on any "off"
	/// call.
	/// </summary>
	void SetTimeTickSound(bool isOn) {
		if (isOn && isTimeTickSound)
			return;

		if (isOn) {
			SoundManager.Instance.PlaySFX("std_ingame_timecount", 0, true);
		}
		else {
			SoundManager.Instance.StopSFX("std_ingame_timecount");
		}

		isTimeTickSound = isOn;
	}

	/// <summary>
	/// The back key is ignored while either loading panel is up or an interstitial ad is playing.
	/// Otherwise the first match in this order handles it: dialog, charge shop, ability help popup,
	/// equipment view, network result, single-mode exit.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(loadingTopPanel.activeInHierarchy || loadingPanel.activeInHierarchy || AdMobMediationManager.Instance.isPlayInterstitial) return;

			PopupDialogController popupDlgCtrl = GameObject.FindObjectOfType<PopupDialogController> ();
			EquipmentViewContainer equipmentViewCont = GameObject.FindObjectOfType<EquipmentViewContainer> ();
			ChargeShopContainer chargeShopContainer = GameObject.FindObjectOfType<ChargeShopContainer> ();

			if (popupDlgCtrl != null) {
				popupDlgCtrl.AndroidBackKey ();
			}
			else if (chargeShopContainer != null) {
				SoundManager.Instance.PlaySFX ("sys_back_button");
				chargeShopContainer.OnClose ();
			}
			else if (equipmentViewCont != null && equipmentViewCont.abilityHelpInfoPopup.activeInHierarchy) {
				SoundManager.Instance.PlaySFX ("sys_back_button");
				equipmentViewCont.OnCloseAbilityInfoPopup ();
			}
			else if (equipmentViewCont != null) {
				SoundManager.Instance.PlaySFX ("sys_back_button");
				equipmentViewCont.OnClose ();
			}
			else if (GamePlayMode.Networking_versus <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Networking_DeathMatch
					   && multiResultContainer.GetComponent<MultiResultController>().CloseButton.activeInHierarchy) {
				SoundManager.Instance.PlaySFX ("sys_back_button");
				OnResultConfirm ();
			}
			else if (GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.None
					   || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {

				if (isGoMainLobby)
					return;

				// If any result screen's Buttons group is visible, back acts as exit confirm.
				// Otherwise the exit dialog opens only during play and when none is open.
				if (rushResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy || stageSuccessResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy
					 || stageFailResultGroup.transform.FindChild("Buttons").gameObject.activeInHierarchy) {

					OnExitButtonConfirm();
					SoundManager.Instance.PlaySFX("sys_back_button");
				}
				else if (null == exitDialogObject && isGamePlaying) {
					SoundManager.Instance.PlaySFX("sys_back_button");
					OnExitButton();
				}
			}
		}

		// The rival-loaded flag is consumed once after initialization. Only the player on turn
		// moves to Network_Wait.
		if (NetworkManager.Instance.isRivalLoadingComplete && isInitialize) {
			if (NetworkManager.Instance.isMyTurn) {
				StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
			}

			NetworkManager.Instance.isRivalLoadingComplete = false;
		}

		// In network modes the rest of Update is skipped on the rival's turn, so the timer, scope
		// bar and end checks are not run locally then.
		if (!NetworkManager.Instance.isMyTurn && GamePlayMode.Networking_versus <= GameManager.Instance.gamePlayMode && GameManager.Instance.gamePlayMode <= GamePlayMode.Networking_DeathMatch)
			return;
		
		// The scope bar runs on any stage other than index 0, or in mini and offline battle. In
		// offline battle on the rival's turn it shows the rival's zoom time.
		if ((int)Common.mainUserInfo.currentStageIndex != 0 || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
			if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle && !NetworkManager.Instance.isMyTurn) {
				remainScopeTimeGameZoomUI.fillAmount = rivalPlayer.remainZoomTime / rivalPlayer.zoomTime;
			}
			else
				remainScopeTimeGameZoomUI.fillAmount = mainPlayer.remainZoomTime / mainPlayer.zoomTime;

			// Above half it is cyan with blinking off. The first frame at half or below starts
			// both blink tweens and the heartbeat, since the branch needs the tween off. Under 0.3
			// with the tween running it turns red. So 0.4 on a later frame changes nothing, and
			// 0.25 goes red.
			if (remainScopeTimeGameZoomUI.fillAmount > 0.5f) {
				remainScopeTimeGameZoomUI.GetComponent<UISprite>().color = Color.cyan;
				remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled = warringAlertUI.GetComponent<TweenAlpha>().enabled = false;
			}
			else if (remainScopeTimeGameZoomUI.fillAmount <= 0.5f && !remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled) {
				remainScopeTimeGameZoomUI.color = warringAlertUI.color = UIHelper.ColorPercentFromBinary(255.0f, 175.0f, 0.0f, 255.0f);
				UIHelper.ResetForwardTweener(warringAlertUI.gameObject, true);
				UIHelper.ResetForwardTweener(remainScopeTimeGameZoomUI.gameObject, true);
				warringAlertUI.gameObject.SetActive(true);
				if (stageController.stageEndState == StageEndState.None)
					SetHeartBeatSound(true);
			}
			else if (remainScopeTimeGameZoomUI.fillAmount < 0.3f && remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled) {
				remainScopeTimeGameZoomUI.color = warringAlertUI.color = Color.red;
			}
		}
		else {
			remainScopeTimeGameZoomUI.GetComponent<TweenAlpha>().enabled = false;
		}

		// Below the warning time the label turns red, and the tick starts only while time is left
		// and the stage has not ended.
		if (stageController.remainTime < stageController.waringRemainTime) {
			if (stageController.remainTime > 0.0f && stageController.stageEndState == StageEndState.None)
				SetTimeTickSound(true);

			remainTimeLabel.color = Color.red;
			remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(255.0f, 0.0f, 0.0f, 20.0f);
		}
		else {
			remainTimeLabel.color = Color.white;
			remainTimeLabel.effectColor = UIHelper.ColorPercentFromBinary(0.0f, 0.0f, 0.0f, 20.0f);
		}

		if (stageController.remainTime > 0) {
			// "00.00" formats 7.5 seconds as "07.50".
			remainTimeLabel.text = stageController.remainTime.ToString("00.00");
		}
		else {
			remainTimeLabel.text = "00.00";
			// On time-out, rush mode skips CheckEndGame(true), but both modes switch the flow to
			// End; the End check keeps later frames from repeating this.
			if (gameFlowState != InGameFlowState.End && stageController.stageEndState == StageEndState.None && stageController.isTimeOut) {
				if (false == stageController.stageData.isRushMode)
					stageController.CheckEndGame(true);

				StartCoroutine(SetGameState(InGameFlowState.End));
			}
		}

		// When connected and on the rival's turn, both item buttons are hidden.
		if (NetworkManager.Instance.isConnected && !NetworkManager.Instance.isMyTurn) {
			disableWindUseItemButton.gameObject.SetActive(false);
			zoomUseItemButton.gameObject.SetActive(false);
		}

		leftButtonsGrid.repositionNow = true;

		// The no-target check runs only in None, Single and Mini modes, while the stage is running
		// and bullets remain; CheckEndGame(false) returning true ends the game.
		if (stageController.isCheckNoTarget) {
			if (GameManager.Instance.gamePlayMode == GamePlayMode.None || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mode || GameManager.Instance.gamePlayMode == GamePlayMode.Single_Mini) {
				if (stageController.stageEndState == StageEndState.None) {
					if (mainPlayer.equipGunController.remainBulletCount > 0) {
						if (stageController.CheckEndGame(false)) {
							StartCoroutine(SetGameState(InGameFlowState.End));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the emoticon group once it has been visible longer than emoticonWaitingTime, then
	/// resets the timer. Inside FixedUpdate, Time.deltaTime is the fixed step.
	/// </summary>
	void FixedUpdate() {
		if (emoticonGroups.activeInHierarchy) {
			emoticonTimer += Time.deltaTime;
			if (emoticonTimer > emoticonWaitingTime) {
				emoticonGroups.SetActive (false);
				emoticonTimer = 0.0f;
			} 
		}
	}

	/// <summary>
	/// With items left, one is spent and saved, wind is zeroed and hidden, and the button is
	/// disabled for the turn. With none left, control and the timer are paused, and the dialog
	/// calls ShowRemoveWindVideo or OnViewBuyHelpItemCancel, which resumes both.
	/// </summary>
	public void OnUseNoWindItem() {
		if (isGameStart == false) return;

		if (Common.mainUserInfo.noWindItemCount > 0) {
			UIHelper.ResetForwardTweener(noWindItemEffect, true);
			
			noWindItemEffect.SetActive(true);
			windVector = Vector3.zero;
			windContainer.SetActive(false);
			Common.mainUserInfo.noWindItemCount--;
			Common.mainUserInfo.SaveData();
			
			ResetItemButtonsInfo();
			disableWindUseItemButton.GetComponent<UIButton>().isEnabled = false;
			SoundManager.Instance.PlaySFX("std_ingame_windbreak");
		}
		else {
			mainPlayer.isPlayerControl = false;
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create(StringDatabase.GetString("UI_WindCancelItemBuy"),
					  "Not enough wind removal item.\nWould you like to Wacth a video to remove wind?",
					  PopupType.MB_OKCancle, this.gameObject, "ShowRemoveWindVideo", "OnViewBuyHelpItemCancel");
		}
	}

	public void OnUseZoomItem() {
		if (isGameStart == false) return;

		// Spends and saves one zoom item, pulls the stage toward the camera, flags the turn so
		// StageObjectResetPosition can undo it, and disables the button. The no-items path matches
		// the wind item, with ShowZoomInVideo.
		if (Common.mainUserInfo.zoomItemCount > 0) {
			UIHelper.ResetForwardTweener(zoomItemEffect, true);

			zoomItemEffect.SetActive(true);
			Common.mainUserInfo.zoomItemCount--;
			Common.mainUserInfo.SaveData();
			
			ResetItemButtonsInfo();
			
			// The meter sign root may be named "MeterSign" or "MeterSign (1)"; the second is tried
			// when the first is absent.
			Transform pTransform = stageController.gameObject.transform.FindChild("MeterSign");
			if (pTransform == null) {
				pTransform = stageController.gameObject.transform.FindChild("MeterSign (1)");
			}

			foreach (Transform t in pTransform) {
				if (false == t.name.Contains("End Wall")) {
					Vector3 p = t.transform.position;
					// Depth is mapped z to z/3 + 3.33, so 30 becomes 13.33. The end wall is left
					// in place.
					p.z = p.z / 3.0f + 3.33f;

					t.transform.position = p;
				}
			}

			// Every other direct child of the stage gets the same depth mapping; the meter sign
			// root itself is skipped.
			foreach (Transform t in stageController.gameObject.transform) {
				if (!t.name.Contains("MeterSign") && !t.name.Contains("MeterSign (1)")) {
					Vector3 p = t.transform.position;
					p.z = p.z / 3.0f + 3.33f;


					t.transform.position = p;
				}
			}
			
			// Target board movement is recomputed after the positions change.
			stageController.ResetTargetBoardMovePosition();
			isUsedZoomItemInTurn = true;
			zoomUseItemButton.GetComponent<UIButton>().isEnabled = false;
			SoundManager.Instance.PlaySFX("std_ingame_windbreak");
		}
		else {
			mainPlayer.isPlayerControl = false;
			stageController.isRemainTimeStop = true;
			PopupDialogController.Create(StringDatabase.GetString("UI_ZoomItemBuy"),
					  "Not enough zoom item.\nWould you like to Wacth a video to zoom in?",
					  PopupType.MB_OKCancle, this.gameObject, "ShowZoomInVideo", "OnViewBuyHelpItemCancel");
		}
	}

	/// <summary>
	/// Inverts the zoom mapping with (z - 3.33) * 3, so 13.33 returns to 30, but only when the zoom
	/// was used this turn. Both per-turn flags are always cleared and both item buttons re-enabled.
	/// </summary>
	public void StageObjectResetPosition() {
		if (isUsedZoomItemInTurn) {
			Transform pTransform = stageController.gameObject.transform.FindChild("MeterSign");
			if (pTransform == null) {
				pTransform = stageController.gameObject.transform.FindChild("MeterSign (1)");
			}

			foreach (Transform t in pTransform) {
				if (!t.name.Contains("End Wall")) {
					Vector3 p = t.transform.position;
					p.z = (p.z - 3.33f) * 3.0f;

					t.transform.position = p;
				}
			}

			foreach (Transform t in stageController.gameObject.transform) {
				// Skips the meter sign root, as the zoom step did, so only its non-end-wall
				// children and the other stage children are restored.
				if (!t.name.Contains("MeterSign")) {
					Vector3 p = t.transform.position;

					p.z = (p.z - 3.33f) * 3.0f;

					t.transform.position = p;
				}
			}

			stageController.ResetTargetBoardMovePosition();
			isUsedZoomItemInTurn = false;
		}
	
		isUsedZoomItemInTurn = false;
		isUsedNoWindItemInTurn = false;
		disableWindUseItemButton.GetComponent<UIButton>().isEnabled = true;
		zoomUseItemButton.GetComponent<UIButton>().isEnabled = true;
	}

	public void OnShoot() {
		mainPlayer.OnShoot();
	}

	public void OnZoomScope() {
	}

	void OnContiShoot(GameObject sender, bool state) {
		mainPlayer.OnContiShoot(state);
	}

	public void OnChangeWind(Vector3 makeWind) {
		// A zero maximum means no wind for the stage: particle drift is zeroed, the wind vector is
		// cleared, and the UI is hidden.
		if (windMaxValue == 0f) {
			GameObject envParticle = GameObject.Find("EnvParticle");
			if (null != envParticle) {
				var velOverLT = envParticle.GetComponent<ParticleSystem>().velocityOverLifetime;
				velOverLT.x = velOverLT.y = 0.0f;
			}

			windVector = Vector3.zero;
			windContainer.SetActive(false);
			return;
		}

		windContainer.SetActive(true);
		
		// A zero argument asks for a random wind; any other vector is used as given.
		if (Vector3.zero == makeWind) {
			windVector = CreateWindVector(windMinValue, windMaxValue); // random 생성
		}
		else {
			windVector = makeWind;
		}

		float windAngle = GetAngleFromVector(windVector);

		windContainer.transform.FindChild("WindDirArrow").transform.rotation = Quaternion.Euler(new Vector3(0, 0, windAngle));
		// Shows the wind strength to one decimal, so a length of 2.46 shows "2.5".
		windContainer.transform.FindChild("WindPowerLabel").GetComponent<UILabel>().text = windVector.magnitude.ToString("0.#");

		GameObject environmentParticle = GameObject.Find("EnvParticle");
		if (null != environmentParticle) {
			var velOverLt = environmentParticle.GetComponent<ParticleSystem>().velocityOverLifetime;
				
			velOverLt.x = windVector.x;
			velOverLt.y = windVector.y;
		}

		UIHelper.ResetForwardTweener(windContainer, true);
	}
	
	/// <summary>
	/// y is drawn up to x, so |y| is at most |x| and the direction stays within 45 degrees of the
	/// horizontal axis. Each sign is flipped at random, then the vector is normalized and scaled by
	/// a random length between min and max. For example, (0.8, 0.6) scaled by 3 gives (2.4, 1.8).
	/// </summary>
	Vector2 CreateWindVector(float min, float max) {
		float x = Random.Range(0f, 1f);
		float y = Random.Range(0f, x);

		x *= Random.Range(0f, 1f) <= 0.5f ? 1 : -1;
		y *= Random.Range(0f, 1f) <= 0.5f ? 1 : -1;

		Vector2 windVector = new Vector2(x, y);
		windVector.Normalize();

		windVector *= Random.Range(min, max);
		print("WindDirection : " + windVector);

		return windVector;
	}

	private float GetAngleFromVector(Vector2 windVector) {
		/* - 벡터의 각도 구하기(방향 무관, 정규화된)
		간단하게는 벡터의 x, y 좌표가 필요하다. (길이가 필요없기 때문에 2차원 벡터)
		1. x, y 좌표가 이루는 각도(theta)를 구한다.  theta = acos ( x / sqrt(x^2 + y^2) )
		단, 두 벡터의 크기가 1이라면 나누는 값이 1이 되므로 생략 가능하다. theta = acos ( x / 1 )
		2. 단위를 바꾼다. theta * 360 / (2 * pi) */

		windVector.Normalize();

		// Acos of the unit x gives 0–180 degrees. A negative y mirrors it to 180–360, so (0, -1)
		// gives 90 and then 270, which is the z rotation used for the arrow.
		float theta = Mathf.Acos(windVector.x);
		theta *= 360 / (2 * Mathf.PI);

		if (windVector.y < 0) theta = 360 - theta;

		print("Wind Angle : " + theta);

		return theta;
	}

	/// <summary>
	/// Does nothing on stage index 0 in None mode. Otherwise it opens the equipment view already on
	/// the help item tab, which is chosen through a throwaway GameObject named "HelpItem" that is
	/// destroyed right after. Closing the view calls OnCloseChangeItem on this object.
	/// </summary>
	public void OnViewBuyHelpItem() {
		if ((int)Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.None)
			return;

		GameObject newEquipmentViewContainer = (GameObject)Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
		newEquipmentViewContainer.transform.localScale = new Vector3(0.935f, 0.935f, 1.0f);
		newEquipmentViewContainer.transform.localPosition = Vector3.zero;
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
		GameObject helpItemTab = new GameObject("HelpItem");
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().OnSelectedMainTab(helpItemTab);
		Destroy(helpItemTab);
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
		
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";
	}

	/// <summary>
	/// Undoes the pause set when an item dialog opens: player control and the stage timer resume.
	/// </summary>
	public void OnViewBuyHelpItemCancel() {
		mainPlayer.isPlayerControl = true;
		stageController.isRemainTimeStop = false;
	}

	/// <summary>
	/// Same guard and view as OnViewBuyHelpItem, but the menu is reset instead of opening a tab.
	/// Player control and the stage timer are paused until the close callback. In offline battle
	/// both players lose control.
	/// </summary>
	public void OnChangeItemButton() {
		if ((int)Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.None)
			return;

		GameObject newEquipmentViewContainer = (GameObject)Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab, true), Vector3.zero, Quaternion.identity, uiPopupCenterPanel.transform);
		newEquipmentViewContainer.transform.localScale = new Vector3(0.935f, 0.935f, 1.0f);
		newEquipmentViewContainer.transform.localPosition = Vector3.zero;
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().ResetMenu();
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().UpdateUserCoin();

		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
		newEquipmentViewContainer.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseChangeItem";

		if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
			mainPlayer.isPlayerControl = false;
			rivalPlayer.isPlayerControl = false;
		}
		else
		mainPlayer.isPlayerControl = false;
		stageController.isRemainTimeStop = true;
	}
}
