/*
 * Handles in-battle UI callbacks, debug tuning buttons, multiplayer packet exchange, cloud save
 * and rewarded-ad callbacks for the battle scene. Local actions are serialized into Packet_*
 * objects, with vectors written as invariant-culture strings, and sent through NetworkManager.
 * Matching OnRecv handlers parse the JSON with JsonMapper and drive rivalPlayer or
 * Common.rivalUserInfo. Flow changes go through the SetGameState coroutine. Shared state includes
 * Common.mainUserInfo, mainPlayer and rivalPlayer, the item buttons' count labels and the stage
 * controller's children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using SA.Common.Pattern;

public partial class InGameManager : MonoBehaviour
{
	/// <summary>
	/// In OfflineBattle both players get their items reset and control restored; in other modes
	/// only the main player does. The stage timer resumes, and the no-wind and zoom counts are
	/// refreshed before the repair alert is checked.
	/// </summary>
	public void OnCloseChangeItem() {
		if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle)
		{
			rivalPlayer.isPlayerControl = true;
			mainPlayer.isPlayerControl = true;
			rivalPlayer.ResetPlayerItem();
			mainPlayer.ResetPlayerItem();
		}
		else {
			mainPlayer.ResetPlayerItem();
			mainPlayer.isPlayerControl = true;
		}
		this.stageController.isRemainTimeStop = false;
		// Each item button has a "Value" label and a "Value/BG" label, and both are set to the
		// same count so they stay matched.
		this.disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		this.disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		this.zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		this.zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();

		// The new loadout is sent to the rival only while a network session is connected.
		if(NetworkManager.Instance.isConnected) {
			SendChangeWeapon();
		}
		CheckWeaponRepairAlert();
	}
	
	public void OnNewItemOpenButton() {
		// Returns without opening anything on stage index 0 in StageBattle mode. Any other mode or
		// stage opens the equipment popup.
		if((int)Common.mainUserInfo.currentStageIndex == 0 && GameManager.Instance.gamePlayMode == GamePlayMode.StageBattle) return;
		GameObject obj = Instantiate(Common.ResourceLoad("Prefabs/UI/EquipmentViewContainer", FileType.prefab), Vector3.zero, Quaternion.identity, this.uiPopupCenterPanel.transform) as GameObject;
		obj.transform.localScale = new Vector3(0.935f, 0.935f, 1);
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<EquipmentViewContainer>().closeButton.SetActive(true);
		obj.GetComponent<EquipmentViewContainer>().guardBG.SetActive(true);
		obj.GetComponent<EquipmentViewContainer>().ResetMenu();
		obj.GetComponent<EquipmentViewContainer>().UpdateUserCoin();
		// The container is given this object and the method name as a string. Renaming
		// OnCloseNewItemOpenButton means updating this string too.
		obj.GetComponent<EquipmentViewContainer>().closeEventListener = this.gameObject;
		obj.GetComponent<EquipmentViewContainer>().closeEventListenerFuntion = "OnCloseNewItemOpenButton";
	}
	
	/// <summary>
	/// Unlike OnCloseChangeItem, this does not restore player control, resume the timer or send a
	/// weapon packet. It only refreshes the main player's items, the count labels and the repair
	/// alert.
	/// </summary>
	public void OnCloseNewItemOpenButton() {
		mainPlayer.ResetPlayerItem();

		this.disableWindUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		this.disableWindUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.noWindItemCount.ToString();
		this.zoomUseItemButton.transform.FindChild("Value").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		this.zoomUseItemButton.transform.FindChild("Value/BG").GetComponent<UILabel>().text = Common.mainUserInfo.zoomItemCount.ToString();
		CheckWeaponRepairAlert();
	}

	public void OnEmoticonOpen() {
		emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
	}

	/// <summary>
	/// The button's name must be an integer string, or int.Parse throws. The emoticon is shown in
	/// slot 0 for the local player, while OnRecvEmoticonChat uses slot 1 for the rival. The final
	/// toggle closes the group that was open when the button was clicked.
	/// </summary>
	public void OnSelectedEmoticon(GameObject selectedButton) {
		int idx = int.Parse(selectedButton.name.ToString());
		SendEmotionChat(idx);
		multiTunbaseInfoTop.playerInfos[0].SetEmoticon(idx);

		emoticonGroups.SetActive(!emoticonGroups.activeInHierarchy);
	}

	public void OnDebugButton() {
		debugButtonGroups.SetActive(!debugButtonGroups.activeInHierarchy);
	}

	/// <summary>
	/// The "0%" format multiplies by 100, so a getter result of 0.15 is shown as "15%".
	/// </summary>
	public void IntializeDebugInfo() {
		reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed().ToString("0%");
		bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
		decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
		windMinValueLabel.text = windMinValue.ToString("0.0");
		windMaxValueLabel.text = windMaxValue.ToString("0.0");
		attachWindLabel.text = Common.windPowerAdjustValue.ToString("0.000");
	}

	/// <summary>
	/// Debug tuner: a button whose name contains "+" adds 0.05 to the equipped rifle's reloadSpeed,
	/// and any other name subtracts it. The label is re-read from GetAddReloadSpeed rather than
	/// from the raw field.
	/// </summary>
	public void OnReloadSpeedZoom(GameObject selectedButton) {
		RifleData rifleData = mainPlayer.userInfo.GetEquipRifleData();
		rifleData.reloadSpeed += (selectedButton.name.Contains("+")) ? 0.05f : -0.05f;
		reloadSpeedValueLabel.text = mainPlayer.userInfo.GetAddReloadSpeed().ToString("0%");
	}

	/// <summary>
	/// Uses the same "+" name rule and steps rifle power by 0.5. The label shows GetAddBulletSpeed,
	/// not power itself.
	/// </summary>
	public void OnBulletFlySpeedZoom(GameObject selectedButton) {
		RifleData rifleData = mainPlayer.userInfo.GetEquipRifleData();
		rifleData.power += (selectedButton.name.Contains("+")) ? 0.5f : -0.5f;
		bulletSpeedValueLabel.text = mainPlayer.userInfo.GetAddBulletSpeed().ToString("0%");
	}

	/// <summary>
	/// Steps the equipped bullet's decreaseWind by 0.01 and shows GetDecreaseWindPower as a
	/// percentage.
	/// </summary>
	public void OnDecWindPower(GameObject selectedButton) {
		BulletData bulletData = mainPlayer.userInfo.GetEquipBulletData();
		bulletData.decreaseWind += (selectedButton.name.Contains("+")) ? 0.01f : -0.01f;
		decWindPowerLabel.text = mainPlayer.userInfo.GetDecreaseWindPower().ToString("0%");
	}

	/// <summary>
	/// Steps windMinValue by 0.1 and shows one decimal place. OnWindMax does the same for
	/// windMaxValue.
	/// </summary>
	public void OnWindMin(GameObject selectedButton) {
		windMinValue += (selectedButton.name.Contains("+")) ? 0.1f : -0.1f;
		windMinValueLabel.text = windMinValue.ToString("0.0");
	}

	public void OnWindMax(GameObject selectedButton) {
		windMaxValue += (selectedButton.name.Contains("+")) ? 0.1f : -0.1f;
		windMaxValueLabel.text = windMaxValue.ToString("0.0");
	}
	
	/// <summary>
	/// Steps the global Common.windPowerAdjustValue by 0.001, so 0.010 becomes 0.011 after one "+"
	/// press. It is shown with three decimal places.
	/// </summary>
	public void OnAttachWind(GameObject selectedButton) {
		Common.windPowerAdjustValue += (selectedButton.name.Contains("+")) ? 0.001f : -0.001f;
		attachWindLabel.text = Common.windPowerAdjustValue.ToString("0.000");
	}

	/// <summary>
	/// Target of the OK button in the rival-disconnected popup. The flag is set before the flow
	/// moves to Network_End.
	/// </summary>
	public void OnDisconnectRival() {
		isRivalDisConnected = true;
		StartCoroutine(SetGameState(InGameFlowState.Network_End));
	}
	
	/// <summary>
	/// Acts only on the local player's turn and outside OfflineBattle. Input and any drag in
	/// progress are stopped first. In death match the player's distance is set to float.MaxValue
	/// for the timed-out turn. The rival is then told by packet, and the local flow enters
	/// Network_TurnTimeOut.
	/// </summary>
	public void OnMultiTurnTimeOut() {
		if(NetworkManager.Instance.isMyTurn && GameManager.Instance.gamePlayMode != GamePlayMode.OfflineBattle) {
			this.mainPlayer.isPlayerControl = this.mainPlayer.isTouchDragStart = false;
			if(NetworkManager.Instance.isDeathMatch ) {
				NetworkManager.Instance.mainPlayerDMDist = float.MaxValue;
			}
			
			Packet_TurnTimeOut sendPacket = new Packet_TurnTimeOut();
			sendPacket.header = PacketHeader.TurnTimeOut.ToString();
			NetworkManager.Instance.SendPacket<Packet_TurnTimeOut>(sendPacket);
			StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
		}
	}
	
	/// <summary>
	/// Passes true to CheckEndGame before switching the flow to End.
	/// </summary>
	public void OnForceEndProcess() {
		this.stageController.CheckEndGame(true);
		StartCoroutine(SetGameState(InGameFlowState.End));
	}
	
	/// <summary>
	/// Ignored while the multiplayer AI is running. It is also skipped once the flow is already
	/// Network_End or the result panel is showing, so a disconnect after the match ends raises no
	/// popup. Otherwise the local player is marked the winner, and OK leads to OnDisconnectRival.
	/// </summary>
	public void OnDisconnectedRival() {
		if(MultiAIManager.Instance.isMultiAIStart) {
			return;
		}
		if (gameFlowState != InGameFlowState.Network_End && !multiResultContainer.activeInHierarchy) {
			NetworkManager.Instance.isMyWin = true;
			
			PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), 
			                             StringDatabase.GetString("SYSTEM_MSG_DisconnectedRival"), 
			                             PopupType.MB_OK, 
			                             this.gameObject, "OnDisconnectRival", 
			                             "OnCancel");
		}
	}
	
	/// <summary>
	/// Confirming this popup calls OnExitButtonConfirm on this object.
	/// </summary>
	public void OnDisconnected() {
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), 
		                             StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), 
		                             PopupType.MB_OK, 
		                             this.gameObject, "OnExitButtonConfirm", 
		                             "OnCancel");
	}

	/// <summary>
	/// InvariantCulture keeps '.' as the decimal separator on any device locale, so 0.5 is sent as
	/// "0.5" and not "0,5". OnRecvStartWait parses with the same culture.
	/// </summary>
	public void SendStartWait(Vector3 windDirection) {
		Packet_StartWait sendPacket = new Packet_StartWait();
		sendPacket.header = PacketHeader.StartWait.ToString();
		sendPacket.windX = windDirection.x.ToString(CultureInfo.InvariantCulture);
		sendPacket.windY = windDirection.y.ToString(CultureInfo.InvariantCulture);
		sendPacket.windZ = windDirection.z.ToString(CultureInfo.InvariantCulture);
		NetworkManager.Instance.SendPacket<Packet_StartWait>(sendPacket);
	}
	
	/// <summary>
	/// Stores the rival's wind in netRivalWind before moving the flow to Network_Wait.
	/// </summary>
	public void OnRecvStartWait(string recvPacketStr) {
		Packet_StartWait recvPacket = JsonMapper.ToObject<Packet_StartWait>(recvPacketStr);
		netRivalWind.x = float.Parse(recvPacket.windX, CultureInfo.InvariantCulture);
		netRivalWind.y = float.Parse(recvPacket.windY, CultureInfo.InvariantCulture);
		netRivalWind.z = float.Parse(recvPacket.windZ, CultureInfo.InvariantCulture);
		StartCoroutine(SetGameState(InGameFlowState.Network_Wait));
	}
	
	public void SendEquipWeapon() {
		Packet_EquipWeapon sendPacket = new Packet_EquipWeapon();
		sendPacket.header = PacketHeader.EquipWeapon.ToString();
		NetworkManager.Instance.SendPacket<Packet_EquipWeapon>(sendPacket);
	}
	
	/// <summary>
	/// The packet carries only its header. Receiving it starts the rival's equip-weapon coroutine.
	/// </summary>
	public void OnRecvEquipWeapon(string recvPacketStr) {
		Packet_EquipWeapon recvPacket = JsonMapper.ToObject<Packet_EquipWeapon>(recvPacketStr);
		StartCoroutine(rivalPlayer.ForceEquipWeaponDirection());
	}

	public void SendEquipWeaponCancel() {
		Packet_EquipWeaponCancel sendPacket = new Packet_EquipWeaponCancel();
		sendPacket.header = PacketHeader.EquipWeaponCancel.ToString();
		NetworkManager.Instance.SendPacket<Packet_EquipWeaponCancel>(sendPacket);
	}
	
	public void OnRecvEquipWeaponCancel(string recvPacketStr) {
		Packet_EquipWeaponCancel recvPacket = JsonMapper.ToObject<Packet_EquipWeaponCancel>(recvPacketStr);
		rivalPlayer.ForceEquipWeaponCancelDirection();
	}
	
	/// <summary>
	/// Throttled to at most one packet per 0.25 s. If the last send was at 10.0, a call at 10.2 is
	/// dropped rather than queued, and a call at 10.3 is sent.
	/// </summary>
	public void SendMoveAim(Vector3 rotValue) {
		if(lastSendMoveAimTime + 0.25f < Time.time) {
			Packet_MoveAim sendPacket = new Packet_MoveAim();
			sendPacket.header = PacketHeader.MoveAim.ToString();
			sendPacket.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
			sendPacket.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
			sendPacket.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);
			NetworkManager.Instance.SendPacket<Packet_MoveAim>(sendPacket);
			lastSendMoveAimTime = Time.time;
		}
	}
	
	public void OnRecvMoveAim(string recvPacketStr) {
		Packet_MoveAim recvPacket = JsonMapper.ToObject<Packet_MoveAim>(recvPacketStr);
		
		Vector3 rotValue = new Vector3();
		rotValue.x = float.Parse(recvPacket.rotX, CultureInfo.InvariantCulture);
		rotValue.y = float.Parse(recvPacket.rotY, CultureInfo.InvariantCulture);
		rotValue.z = float.Parse(recvPacket.rotZ, CultureInfo.InvariantCulture);
		rivalPlayer.ForcePlayerRotation(rotValue);
	}
	
	/// <summary>
	/// Sends both the aim rotation and the hit position. OnRecvShootBullet passes both to
	/// rivalPlayer.ForceShoot.
	/// </summary>
	public void SendShootBullet(Vector3 rotValue, Vector3 hitPosition) {
		Packet_ShootBullet sendPacket = new Packet_ShootBullet();
		sendPacket.header = PacketHeader.ShootBullet.ToString();
		
		sendPacket.rotX = rotValue.x.ToString(CultureInfo.InvariantCulture);
		sendPacket.rotY = rotValue.y.ToString(CultureInfo.InvariantCulture);
		sendPacket.rotZ = rotValue.z.ToString(CultureInfo.InvariantCulture);
		
		sendPacket.hitX = hitPosition.x.ToString(CultureInfo.InvariantCulture);
		sendPacket.hitY = hitPosition.y.ToString(CultureInfo.InvariantCulture);
		sendPacket.hitZ = hitPosition.z.ToString(CultureInfo.InvariantCulture);
		
		NetworkManager.Instance.SendPacket<Packet_ShootBullet>(sendPacket);
	}
	
	public void OnRecvShootBullet(string recvPacketStr) {
		Packet_ShootBullet recvPacket = JsonMapper.ToObject<Packet_ShootBullet>(recvPacketStr);

		Vector3 rotValue = new Vector3();
		rotValue.x = float.Parse(recvPacket.rotX, CultureInfo.InvariantCulture);
		rotValue.y = float.Parse(recvPacket.rotY, CultureInfo.InvariantCulture);
		rotValue.z = float.Parse(recvPacket.rotZ, CultureInfo.InvariantCulture);

		Vector3 hitPosition = new Vector3();
		hitPosition.x = float.Parse(recvPacket.hitX, CultureInfo.InvariantCulture);
		hitPosition.y = float.Parse(recvPacket.hitY, CultureInfo.InvariantCulture);
		hitPosition.z = float.Parse(recvPacket.hitZ, CultureInfo.InvariantCulture);
		rivalPlayer.ForceShoot(rotValue, hitPosition);
	}

	/// <summary>
	/// Sends the current bullet, rifle and arm indices as ints. The receiver copies them into
	/// Common.rivalUserInfo.
	/// </summary>
	public void SendChangeWeapon() {
		Packet_ChangeWeapon sendPacket = new Packet_ChangeWeapon();
		sendPacket.header = PacketHeader.ChangeWeapon.ToString();
		sendPacket.bulletIndex = (int)Common.mainUserInfo.currentBulletIndex;
		sendPacket.rifleIndex = (int)Common.mainUserInfo.currentRiffleIndex;
		sendPacket.armIndex = (int)Common.mainUserInfo.currentArmIndex;
		NetworkManager.Instance.SendPacket<Packet_ChangeWeapon>(sendPacket);
	}
	
	/// <summary>
	/// The rival's indices are written first, because ResetPlayerItem rebuilds the rival's items
	/// after them.
	/// </summary>
	public void OnRecvChangeWeapon(string recvPacketStr) {
		Packet_ChangeWeapon recvPacket = JsonMapper.ToObject<Packet_ChangeWeapon>(recvPacketStr);
		Common.rivalUserInfo.currentRiffleIndex = recvPacket.rifleIndex;
		Common.rivalUserInfo.currentBulletIndex = recvPacket.bulletIndex;
		Common.rivalUserInfo.currentArmIndex = recvPacket.armIndex;
		rivalPlayer.ResetPlayerItem();
	}
	
	/// <summary>
	/// Counterpart of OnMultiTurnTimeOut for the rival's timeout. In death match the rival's
	/// distance is set to float.MaxValue.
	/// </summary>
	public void OnTurnTimeOut(string recvPacketStr) {
		if(NetworkManager.Instance.isDeathMatch ) {
			NetworkManager.Instance.rivalPlayerDMDist = float.MaxValue;
		}
		StartCoroutine(SetGameState(InGameFlowState.Network_TurnTimeOut));
	}

	public void SendEmotionChat(int emotionChat) {
		Packet_EmoticonChat sendPacket = new Packet_EmoticonChat();
		sendPacket.header = PacketHeader.EmoticonChat.ToString();
		sendPacket.emoticonIndex = emotionChat;
		NetworkManager.Instance.SendPacket<Packet_EmoticonChat>(sendPacket);
	}
	
	public void OnRecvEmoticonChat(string recvPacketStr) {
		Packet_EmoticonChat recvPacket = JsonMapper.ToObject<Packet_EmoticonChat>(recvPacketStr);
		multiTunbaseInfoTop.playerInfos[1].SetEmoticon(recvPacket.emoticonIndex);
	}

	/// <summary>
	/// The panel shows only when the bullet index is above 0 and that bullet's count is above 0;
	/// otherwise it is hidden. The "x#" format keeps 'x' as a literal, so a count of 5 shows as
	/// "x5". The sprite and the "BULLET_" string key both come from bulletDatase at the same index.
	/// </summary>
	public void RefreshBulletRemainCount() {
		if((int)Common.mainUserInfo.currentBulletIndex > 0 && (int)Common.mainUserInfo.bulletCount[(int)Common.mainUserInfo.currentBulletIndex] > 0) {
			bulletRemainCountGroup.gameObject.SetActive(true);
			bulletRemainCountGroup.transform.FindChild("BulletRemainCountLabel").GetComponent<UILabel>().text = Common.mainUserInfo.bulletCount[(int)Common.mainUserInfo.currentBulletIndex].ToString("x#");
			bulletRemainCountGroup.transform.FindChild("BulletSprite").GetComponent<UISprite>().spriteName = GameDataBase.GetInstance().bulletDatase[(int)Common.mainUserInfo.currentBulletIndex].prefName;
			bulletRemainCountGroup.transform.FindChild("BulletNameLabel").GetComponent<UILabel>().text = StringDatabase.GetString("BULLET_"+GameDataBase.GetInstance().bulletDatase[(int)Common.mainUserInfo.currentBulletIndex].index);
		} else {
			bulletRemainCountGroup.gameObject.SetActive(false);
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		Evledex4Unity.Instance.plusLog("InGameManager.OnApplicationPause");
	}

	/// <summary>
	/// Opens the charge shop on the diamond tab and removes player control while it is open.
	/// </summary>
	public void OnMoveCharge() {
		GameObject obj = Instantiate(Common.ResourceLoad("Prefabs/UI/ChargeShopContainer", FileType.prefab), Vector3.zero, Quaternion.identity, this.uiPopupCenterPanel.transform) as GameObject;
		obj.transform.localScale = new Vector3(0.935f, 0.935f, 1);
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<ChargeShopContainer>().SetShopData(ShopData.ChargeType._Dia, null);
		this.mainPlayer.isPlayerControl = false;
	}

	public void OnReviewWrite() {
		Evledex4Unity.Instance.plusLog("InGameManager.OnReviewWrite");
	}
	
	/// <summary>
	/// Does nothing unless the game service reports CONNECTED. With isResult true, a loading panel
	/// is shown and EndMultiResultCloudSave is named as the callback. With false, the save runs
	/// with no listener.
	/// </summary>
	public void StartMultiResultCloudSave(bool isResult) {

		if(SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.ConnectionSate != UM_ConnectionState.CONNECTED) {
			return;
		}

		if(isResult) {
			loadingTopPanel.SetActive(isResult);

			GameCloudSaveManager.Instance.SaveToCloud(this.gameObject, "EndMultiResultCloudSave" , true);
		}
		else {
			GameCloudSaveManager.Instance.SaveToCloud(null, string.Empty, true);
		}
	}

	/// <summary>
	/// Hides the loading panel raised by StartMultiResultCloudSave and shows the returned
	/// description in an OK popup.
	/// </summary>
	public void EndMultiResultCloudSave(string endCloudSaveResultDesc) {
		loadingTopPanel.SetActive(false);
		
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), 
		                             endCloudSaveResultDesc, 
		                             PopupType.MB_OK, null, 
		                             "OnConfirm", "OnCancel");
	}
	
	/// <summary>
	/// There are three cases. If the rifle's data durability is 0 or less, the alert is hidden. If
	/// the data durability is positive and the user's remaining durability is above 0, it is
	/// hidden. If the data durability is positive and the remaining durability is 0 or less, it is
	/// shown. Each branch acts only when the alert's current state differs.
	/// </summary>
	public void CheckWeaponRepairAlert() {
		RifleData rifleData = GameDataBase.GetInstance().GetRifleData ((int)Common.mainUserInfo.currentRiffleIndex);
		if((int)rifleData.durability <= 0 && weaponRepairAlert.activeInHierarchy) {
			Common.InGameManager.weaponRepairAlert.SetActive(false);
		} else if((int)rifleData.durability > 0 && (int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] > 0 && weaponRepairAlert.activeInHierarchy) {
			Common.InGameManager.weaponRepairAlert.SetActive(false);
		} else if((int)rifleData.durability > 0 && (int)Common.mainUserInfo.riffleDurability[(int)Common.mainUserInfo.currentRiffleIndex] <= 0 && !weaponRepairAlert.activeInHierarchy) {
			Common.InGameManager.weaponRepairAlert.SetActive(true);
		}
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so it picks one of the four listed indices.
	/// The emoticon is sent and also shown in slot 1, the rival's slot.
	/// </summary>
	IEnumerator SetAIEmotion(int point) {

		int[] failIndex = new int[] {32, 33, 12, 18};
		
		int randomIndex = UnityEngine.Random.Range(0, failIndex.Length);
		SendEmotionChat(failIndex[randomIndex]);
		multiTunbaseInfoTop.playerInfos[1].SetEmoticon(failIndex[randomIndex]);
		Debug.Log("SetAIEmotion " + GameDataBaseHelper.emoticonDataBase[failIndex[randomIndex]]);
		yield return null;
	}

	/// <summary>
	/// On the local player's turn, the rival target's tween is reset, StopMoveTarget(false) is
	/// called on the player's own target and StopMoveTarget(true) on the rival's. On the rival's
	/// turn the roles are mirrored.
	/// </summary>
	private void OfflineBattleStopMoveTarget() {
		if(NetworkManager.Instance.isMyTurn) {
			UIHelper.ResetForwardTweener(this.stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival").gameObject, true);

			this.stageController.gameObject.transform.FindChild("NormalCircleTarget_My").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(false);
			this.stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(true);
		}
		else {
			UIHelper.ResetForwardTweener(this.stageController.gameObject.transform.FindChild("NormalCircleTarget_My").gameObject, true);
			this.stageController.gameObject.transform.FindChild("NormalCircleTarget_My").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(true);
			this.stageController.gameObject.transform.FindChild("NormalCircleTarget_Rival").gameObject.GetComponent<TargetBoardContatiner>().StopMoveTarget(false);
		}
	}

	/// <summary>
	/// Grants 2 through SetUserCash, then refreshes the coin display of any open shop or equipment
	/// container and logs when one is not found. OK on the popup calls RewardAdsEndBGMCheck.
	/// </summary>
	public void OnAdCallbackCash(){
		
		Common.mainUserInfo.SetUserCash(2, "ShowGoldRewardVideo");
		if(FindObjectOfType<ChargeShopContainer>()!=null) FindObjectOfType<ChargeShopContainer>().UpdateUserCoin();
		else Evledex4Unity.Instance.plusLog("ChargeShopContainer==NULL");
		if(FindObjectOfType<EquipmentViewContainer>()!=null) FindObjectOfType<EquipmentViewContainer>().UpdateUserCoin();
		else Evledex4Unity.Instance.plusLog("EquipmentViewContainer==NULL");
		
		PopupDialogController.Create( StringDatabase.GetString("UI_AdRewardSuccessTitle"), 
		                             "You obtained 2 diamonds", 
		                             PopupType.MB_OK, 
		                             this.gameObject, "RewardAdsEndBGMCheck", 
		                             string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Each ad entry point shows video "14" and then registers its own completion callback with
	/// AdVedioCallBack.
	/// </summary>
	public void showAdGetCash(){
		Evledex4Unity.Instance.ShowVideoAd("14");
		AdVedioCallBack.Instance.SetCallback(OnAdCallbackCash);
	}
	
	public void showReviveAd(){
		Evledex4Unity.Instance.ShowVideoAd("14");
		AdVedioCallBack.Instance.SetCallback(OnAdCallbackRevive);
	}
	
	/// <summary>
	/// A completed revive ad continues the stage.
	/// </summary>
	public void OnAdCallbackRevive(){
		ContinueStage();
	}
	
	public void ShowRemoveWindVideo() {
		Evledex4Unity.Instance.ShowVideoAd("14");
		AdVedioCallBack.Instance.SetCallback(OnAdCallbackRemoveWind);
	}
	
	/// <summary>
	/// Closes the buy-help popup and plays the no-wind effect. It then zeroes windVector, hides the
	/// wind display and disables the no-wind button.
	/// </summary>
	public void OnAdCallbackRemoveWind() {
		Evledex4Unity.Instance.plusLog("Remove Wind");
		this.OnViewBuyHelpItemCancel();
		UIHelper.ResetForwardTweener(this.noWindItemEffect, true);
		this.noWindItemEffect.SetActive(true);
		this.windVector = Vector3.zero;
		this.windContainer.SetActive(false);
		this.disableWindUseItemButton.GetComponent<UIButton>().isEnabled = false;
		SoundManager.Instance.PlaySFX("std_ingame_windbreak");
	}
	
	public void ShowZoomInVideo() {
		Evledex4Unity.Instance.ShowVideoAd("14");
		AdVedioCallBack.Instance.SetCallback(OnAdCallbackZoomIn);
	}

	/// <summary>
	/// The zoom compresses depth with z' = z/3 + 3.33. For example, z = 30 becomes 13.33 and z = 10
	/// becomes 6.66, so far objects move much closer and near ones barely move.
	/// </summary>
	public void OnAdCallbackZoomIn() {
		Evledex4Unity.Instance.plusLog("Zoom In");
		this.OnViewBuyHelpItemCancel();
		UIHelper.ResetForwardTweener(this.zoomItemEffect, true);
		this.zoomItemEffect.SetActive(true);
		
		// Looks up the meter container as "MeterSign" and falls back to "MeterSign (1)".
		Transform currentMeterSign = stageController.gameObject.transform.FindChild("MeterSign");
		if(currentMeterSign == null) {
			currentMeterSign = stageController.gameObject.transform.FindChild("MeterSign (1)");
		}
		// Moves each meter child except those whose names contain "End Wall". The positions are
		// world-space.
		foreach(Transform meter in currentMeterSign) {
            if(!meter.name.Contains("End Wall")) {
                Vector3 temp = meter.transform.position;
                temp.z = temp.z / 3f + 3.33f;
                meter.transform.position = temp;
			}
		}

		// Applies the same depth formula to every other direct child of the stage. The meter
		// containers are skipped here because their children were already moved above.
		foreach(Transform target in stageController.gameObject.transform) {
			if(!target.name.Contains("MeterSign") && !target.name.Contains("MeterSign (1)")) {
                Vector3 temp = target.transform.position;
                temp.z = temp.z / 3f + 3.33f;
                target.transform.position = temp;
			}
		}

		// Called after all the moves. The flag and the disabled button mark the zoom as used for
		// this turn.
		stageController.ResetTargetBoardMovePosition();

		this.isUsedZoomItemInTurn = true;
		this.zoomUseItemButton.GetComponent<UIButton>().isEnabled = false;
		SoundManager.Instance.PlaySFX("std_ingame_windbreak");
	}
}
