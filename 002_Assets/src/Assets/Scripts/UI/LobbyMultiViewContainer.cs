/*
 * Runs the lobby's multiplayer mode picker and the waiting room that follows a pick. OnEnable
 * fills each mode button's prize and fee labels and shows level locks. OnStartMultiPlay checks
 * level, coin cap, network and balance, then wires NetworkManager and UM_GameServiceManager
 * callbacks, shows the wait room and calls ConnectRoom. FixedUpdate then polls on every physics
 * step: it falls back to an AI rival when none arrives in time, fills the rival panel once two
 * participants are ready, and leaves the room if the game is not entered within the limit after
 * matching. Loadouts are swapped through OnSendPlayerInfo/OnRecvPlayerInfo, and OnLeaveRoom resets
 * the shared flags and timers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LitJson;
using SA.Common.Pattern;
using CodeStage.AntiCheat.ObscuredTypes;

public class LobbyMultiViewContainer : MonoBehaviour
{
	/// <summary>
	/// Read in parallel with Common.multiPrize and Common.multiPrizeRentalFee by index in OnEnable,
	/// so both arrays need at least as many entries as there are buttons.
	/// </summary>
	public GameObject[] multiTypeButtons;
	/// <summary>
	/// Kept so EndCloudSaveStartMultiPlay can rerun OnStartMultiPlay, and so the prize count-up can
	/// parse its name as the prize index.
	/// </summary>
	private GameObject selectedMultiModeObject;
	
	public GameObject waitRoomContainer;
	public UILabel roomStatusLabel;
	public	GameObject leaveRoomButton;

	public UITexture player1_Icon;
	public UILabel player1_NameLabel;
	public UISprite player1_flag;

	public UITexture player2_Icon;
	public UILabel player2_NameLabel;
	public UISprite player2_flag;
	public GameObject player2_waitObjects;
	public GameObject player2_RollingSprite;
	public UILabel prizeLabel;
	public GameObject coinEffect;

	public UILabel multi_1_LimitedLabel;
	public UILabel multi_2_LimitedLabel;
	public UILabel multi_3_LimitedLabel;
	public UILabel multi_4_LimitedLabel;
	public UILabel multi_5_LimitedLabel;

	/// <summary>
	/// Set once the rival panel is filled and the coin effect has played, so FixedUpdate plays that
	/// effect only once per match. Cleared on leaving or when the room falls back to
	/// joined-but-not-ready.
	/// </summary>
	public bool isReadyStart = false;
	/// <summary>
	/// Counts seconds after a match while the wait room is hidden. Past multiInGameEnterWaitingTime
	/// (16), FixedUpdate calls OnLeaveRoom.
	/// </summary>
	private float multiInGameEnterWaitTimer = 0f;
	private int multiInGameEnterWaitingTime = 16;
	/// <summary>
	/// Counts seconds with no rival in the wait room; compared against
	/// MultiAIManager.multiAIWaitingTime.
	/// </summary>
	private float WaitingAITimer = 0f;
	/// <summary>
	/// True after a human match or AI fallback. It gates the entry timeout and the pause handling,
	/// and it stops the AI timer.
	/// </summary>
	private bool isMatched = false;
	/// <summary>
	/// Mirrors whether the looping rival-search sound is playing, so SetFindRivalSound never starts
	/// a second loop.
	/// </summary>
	private bool isFindRivalSound = false;
	/// <summary>
	/// Makes the first player schedule OnSendPlayerInfo only once per match. FixedUpdate clears it
	/// again in the joined-but-not-ready branch.
	/// </summary>
	private bool isSendReqStart = false;

	void Awake()
	{
		Evledex4Unity.Instance.LogGOsChildsName(gameObject);
		// Hides descendants named "0" through "5". GetComponentsInChildren with no argument visits
		// only active objects, including this one.
		foreach (Transform t in this.gameObject.GetComponentsInChildren<Transform>()) {
			if (t.name == "0" || t.name == "1" || t.name == "2" || t.name == "3" || t.name == "4" || t.name == "5") {
				t.gameObject.SetActive(false);
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}

	void OnEnable()
	{
		for(int i=0;i<multiTypeButtons.Length; i++)
		{
			// "#,###" groups thousands: a prize of 12000 prints "12,000" and the entry fee of half
			// that prints "6,000". A value of zero prints as an empty string.
			multiTypeButtons[i].transform.FindChild("PrizeLabel").GetComponent<UILabel>().text= Common.multiPrize[i].ToString("#,###");
			multiTypeButtons[i].transform.FindChild("OverseasGroup/EntryFeeLabel").GetComponent<UILabel>().text = (Common.multiPrize[i]/2).ToString("#,###");
			// "#0%" multiplies by 100, so a fee of 0.1 shows "10% OF PRIZE".
			multiTypeButtons[i].transform.FindChild("OverseasGroup/RentalFeeLabel").GetComponent<UILabel>().text = Common.multiPrizeRentalFee[i].ToString("#0%") + " OF PRIZE";
			multiTypeButtons[i].transform.FindChild("OverseasGroup").gameObject.SetActive(true);
		}
		
		waitRoomContainer.SetActive(false);
		roomStatusLabel.gameObject.SetActive(false);

		coinEffect.SetActive(false);



		// A lock label shows the required level only while it exceeds the user's level. Modes 3, 4
		// and 5 all use multi_3_LimitedData's level, matching the checks in OnStartMultiPlay.
		if (MoveOpenMenuManager.Instance.multi_1_LimitedData.level > Common.mainUserInfo.level)
		{
			multi_1_LimitedLabel.gameObject.SetActive(true);
			multi_1_LimitedLabel.text = "LV." + MoveOpenMenuManager.Instance.multi_1_LimitedData.level;
		}
		else
		{
			multi_1_LimitedLabel.gameObject.SetActive(false);
		}
		if (MoveOpenMenuManager.Instance.multi_2_LimitedData.level > Common.mainUserInfo.level)
		{
			multi_2_LimitedLabel.gameObject.SetActive(true);
			multi_2_LimitedLabel.text = "LV." + MoveOpenMenuManager.Instance.multi_2_LimitedData.level;
		}
		else
		{
			multi_2_LimitedLabel.gameObject.SetActive(false);
		}
		if (MoveOpenMenuManager.Instance.multi_3_LimitedData.level > Common.mainUserInfo.level)
		{
			multi_3_LimitedLabel.gameObject.SetActive(true);
			multi_4_LimitedLabel.gameObject.SetActive(true);
			multi_5_LimitedLabel.gameObject.SetActive(true);
			multi_3_LimitedLabel.text = "LV." + MoveOpenMenuManager.Instance.multi_3_LimitedData.level;
			multi_4_LimitedLabel.text = "LV." + MoveOpenMenuManager.Instance.multi_3_LimitedData.level;
			multi_5_LimitedLabel.text = "LV." + MoveOpenMenuManager.Instance.multi_3_LimitedData.level;
		}
		else
		{
			multi_3_LimitedLabel.gameObject.SetActive(false);
			multi_4_LimitedLabel.gameObject.SetActive(false);
			multi_5_LimitedLabel.gameObject.SetActive(false);
		}

		// Resetting here keeps a match from an earlier visit from tripping the entry timeout in
		// FixedUpdate.
		isMatched = false;
		multiInGameEnterWaitTimer = 0f;
	}

	void OnDisable()
	{
		// Stops the looping search sound so it does not keep playing after the panel is hidden.
		SetFindRivalSound(false);
	}

	void OnDestroy()
	{
		// The static event is subscribed in OnStartMultiPlay; removing it here keeps a destroyed
		// object from receiving disconnect callbacks.
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
	}

	public void OnStartMultiPlay(GameObject selected)
	{
		// selected.name is parsed as an integer and offset from GamePlayMode.Multi_1, so a name
		// that is not numeric throws. Each locked mode returns silently, because OnEnable already
		// shows the lock label.
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_1 && MoveOpenMenuManager.Instance.multi_1_LimitedData.level > Common.mainUserInfo.level)
		{
			return;
		}
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_2 && MoveOpenMenuManager.Instance.multi_2_LimitedData.level > Common.mainUserInfo.level)
		{
			return;
		}
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_3 && MoveOpenMenuManager.Instance.multi_3_LimitedData.level > Common.mainUserInfo.level)
		{
			return;
		}
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_4 && MoveOpenMenuManager.Instance.multi_3_LimitedData.level > Common.mainUserInfo.level)
		{
			return;
		}
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_5 && MoveOpenMenuManager.Instance.multi_3_LimitedData.level > Common.mainUserInfo.level)
		{
			return;
		}

		// Players at or above a mode's coin cap get a popup and cannot enter. For example, with a
		// cap of 100000 and gold of 100000 the player is blocked. Only the first two modes have a
		// cap.
		if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_1 && Common.multiEasyLimitCoin <= Common.mainUserInfo.gold) 
		{
			// 코인보유한도 도달시
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),  
			                             string.Format(StringDatabase.GetString("UI_MultiPlayLimitCoin"), Assets.Scripts.Util.FMUtil.FormatComma(Common.multiEasyLimitCoin)), 
			                             PopupType.MB_OK, null, string.Empty, string.Empty, string.Empty, false);
			return;
		}
		else if (int.Parse(selected.name) + GamePlayMode.Multi_1 == GamePlayMode.Multi_2 && Common.multiNormalLimitCoin <= Common.mainUserInfo.gold) 
		{
			// 코인보유한도 도달시
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"),  
			                             string.Format(StringDatabase.GetString("UI_MultiPlayLimitCoin"), Assets.Scripts.Util.FMUtil.FormatComma(Common.multiNormalLimitCoin)), 
			                             PopupType.MB_OK, null, string.Empty, string.Empty, string.Empty, false);
			return;
		}

		// With no network the popup's OK handler, OnUnConnectInternetConfirm, hides the wait room.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_UnableConnectNetwork"), PopupType.MB_OK, this.gameObject, "OnUnConnectInternetConfirm", "OnCancel", string.Empty, false);
			return;
		}
		
		// Stored before the balance check, so a later call to EndCloudSaveStartMultiPlay retries
		// the same mode.
		this.selectedMultiModeObject = selected;
		int startNeedPrice = GameManager.Instance.GetMultiPlayBettingPrice(int.Parse(selected.name));
		// If the balance is short, the OK button routes to OnChargeButton, which opens the gold
		// shop.
		if (Common.mainUserInfo.gold < startNeedPrice)
		{
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), string.Format(StringDatabase.GetString("UI_MultiStartNeedPrice"), Assets.Scripts.Util.FMUtil.FormatComma(startNeedPrice)), PopupType.MB_OKCancle, this.gameObject, "OnChargeButton", string.Empty, string.Empty, false);
			return;
		}

		GameManager.Instance.MultiWinPrice(int.Parse(selected.name));
		isReadyStart = false;
		coinEffect.SetActive(false);

		// Clears per-device player numbers and all matching state, so FixedUpdate starts this
		// attempt from unmatched.
		NetworkManager.Instance.myPlayerNo_GK = 0;
		NetworkManager.Instance.rivalPlayerNo_GK= 0;
		

		WaitingAITimer = 0f;
		MultiAIManager.Instance.isMultiAIStart = false;
		NetworkManager.Instance.ResetBattleInfo();
		isMatched = false;
		multiInGameEnterWaitTimer = 0f;
		roomStatusLabel.text = "경기를 준비중 입니다.";
		
		// Removing before adding keeps repeated starts from registering the handler more than
		// once.
		UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;
		// These are plain assignments, so they replace any handlers set earlier on NetworkManager.
		NetworkManager.Instance.OnDisconnected = OnDisconnected;
		NetworkManager.Instance.OnConnectedRival = OnConnectedRival;
		NetworkManager.Instance.OnDisconnectedRival = OnDisconnectedRival;
		NetworkManager.Instance.SetEventRecvFunction(PacketHeader.SendPlayerInfo, OnRecvPlayerInfo);
		
		leaveRoomButton.SetActive(false);
		// Default icons. player1's icon is replaced when BigPhotoLoaded fires, and player2's when
		// FixedUpdate sees the rival's photo.
		player1_Icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_blue", FileType.prefab, true) as Texture;
		player2_Icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab, true) as Texture;
		player2_NameLabel.text = string.Empty;
		
		player1_flag.spriteName = CountryCodeDatabase.GetNationalFlagName(Common.mainUserInfo.countryCode);
		player2_flag.gameObject.SetActive(false);
		
		prizeLabel.text = Common.multiPrize[int.Parse(selected.name)].ToString("#,###");
		
		player2_RollingSprite.SetActive(true);
		player2_waitObjects.SetActive(true);
		
		NetworkManager.Instance.OnEnteredRoom = OnEnteredRoom;
		NetworkManager.Instance.OnLeavedRoom = OnLeavedRoom;
		
		//***********일단 구글 로그인은 잘 되어있다는 가정으로 *************
		GooglePlayManager.Instance.player.BigPhotoLoaded += OnActionPlayer1Icon_Loaded;
		// Subscribing before LoadImage ensures the load's completion reaches
		// OnActionPlayer1Icon_Loaded.
		GooglePlayManager.Instance.player.LoadImage();

		waitRoomContainer.SetActive(true);		
		UIHelper.ResetForwardTweener(waitRoomContainer, true);
		player1_NameLabel.text = GooglePlayManager.Instance.player.name;
		
		// Joins the room for the chosen mode; OnEnteredRoom updates the status text on success.
		NetworkManager.Instance.ConnectRoom(int.Parse(selected.name) + GamePlayMode.Multi_1);
		
		SetFindRivalSound(true);
	}

	private void SetFindRivalSound(bool isOn)
	{
		// Only a start request is skipped when already playing; a stop request always goes through
		// to StopSFX.
		if(isOn && isFindRivalSound)
		{
			return;
		}
		
		if(isOn)
		{
			SoundManager.Instance.PlaySFX("sys_find_rival", 0f, true);
		}
		else
		{
			SoundManager.Instance.StopSFX("sys_find_rival");
		}
		
		isFindRivalSound = isOn;
	}
	
	public void OnActionPlayer1Icon_Loaded(Texture2D iconTexture)
	{
		// Unsubscribes first, so each LoadImage call updates the icon once.
		GooglePlayManager.Instance.player.BigPhotoLoaded -= OnActionPlayer1Icon_Loaded;
		player1_Icon.mainTexture = iconTexture;
	}
	
	void HandleOnPlayerPhotoLoaded (GK_UserPhotoLoadResult result)
	{
		// Sets player1's icon from GameCenterManager's photo only when the load succeeded;
		// failures keep the current texture.
		if (result.IsSucceeded == true)
		{
			player1_Icon.mainTexture = GameCenterManager.Player.BigPhoto;
		}
	}

	public void OnLeaveRoom()
	{
		// Returns every matching flag and timer to its unmatched value. Clearing isMultiAIStart
		// also re-enables the AI fallback timer in FixedUpdate.
		NetworkManager.Instance.LeaveRoom();
		waitRoomContainer.SetActive(false);

		SetFindRivalSound(false);
		isReadyStart=false;
		GameManager.Instance.gamePlayMode = GamePlayMode.Size;
		isMatched = false;
		WaitingAITimer = 0f;
		multiInGameEnterWaitTimer = 0f;
		MultiAIManager.Instance.isMultiAIStart = false;
	}

	void OnPlayerDisconnected ()
	{
		isReadyStart=false;
		waitRoomContainer.SetActive(false);
		SetFindRivalSound(false);
		GameManager.Instance.gamePlayMode = GamePlayMode.Size;
		PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), PopupType.MB_OK, this.gameObject, "OnUnConnectInternetConfirm", "OnCancel", string.Empty, false);
	}

	/// <summary>
	/// Part of the chain EndLoginCheck → StartCloudSave → EndCloudSave →
	/// EndCloudSaveStartMultiPlay. SaveToCloud is given this gameObject and the method name
	/// "EndCloudSave" as its callback.
	/// </summary>
	public void StartCloudSave()
	{
		MainLobbyController._instance.loadingTopPanel.SetActive(true);
		GameCloudSaveManager.Instance.SaveToCloud(gameObject, "EndCloudSave", true);
	}
	
	public void EndCloudSave(string endCloudSaveResultDesc)
	{
		// The save result description is ignored; play starts either way once the loading panel is
		// hidden.
		MainLobbyController._instance.loadingTopPanel.SetActive(false);
		EndCloudSaveStartMultiPlay();
	}

	public void EndCloudSaveStartMultiPlay()
	{
		// Relies on an earlier OnStartMultiPlay having set selectedMultiModeObject.
		OnStartMultiPlay(selectedMultiModeObject);
	}
	
	public void EndLoginCheck()
	{
		// Without a game-service connection, the chain stops here with a popup instead of
		// continuing to the cloud save.
		if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
		{
			string str = string.Empty;
			str = StringDatabase.GetString("SYSTEM_MSG_GooglePlayUnableConnect");
			
			MainLobbyController._instance.loadingTopPanel.SetActive(false);
			PopupDialogController.Create(StringDatabase.GetString("UI_DialogTitleMessage"), str, PopupType.MB_OK, this.gameObject, "OnUnConnectInternetConfirm", "OnCancel", string.Empty, false);
			return;
		}
		
		StartCloudSave();
	}
	
	public void OnUnConnectInternetConfirm()
	{
		waitRoomContainer.SetActive(false);
	}

	void FixedUpdate()
	{
		// Entry timeout: it runs only after a match, with both players known and the wait room
		// hidden. FixedUpdate's Time.deltaTime is the fixed step, so at 0.02 s the limit of 16
		// takes about 800 steps.
		if(gameObject.activeInHierarchy && NetworkManager.Instance.myPlayer != null && NetworkManager.Instance.rivalPlayer != null && !waitRoomContainer.activeInHierarchy && isMatched)
		{
			multiInGameEnterWaitTimer += Time.deltaTime;

			if(multiInGameEnterWaitTimer > multiInGameEnterWaitingTime)
			{
				OnLeaveRoom();
				multiInGameEnterWaitTimer = 0f;

				if(MainLobbyController._instance.loadingTopPanel.activeInHierarchy)
				{
					MainLobbyController._instance.loadingTopPanel.SetActive(false);
				}
			}
		}

		// AI fallback: it runs only while waiting with no rival. isMultiAIStart is set before
		// AIPlay, so the ready check below skips this AI match.
		if(waitRoomContainer.activeInHierarchy && !MultiAIManager.Instance.isMultiAIStart && NetworkManager.Instance.rivalPlayer == null && !isMatched)
		{
			WaitingAITimer += Time.deltaTime;

			if(WaitingAITimer > MultiAIManager.Instance.multiAIWaitingTime)
			{
				WaitingAITimer = 0f;
				MultiAIManager.Instance.isMultiAIStart = true;
				AIPlay();
			}
		}
		
		// The comment's condition: exactly two participants, a ready network state, and no AI
		// match running.
		if( UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED 
		    && NetworkManager.Instance.IsReadyStartGame() 
		    && GooglePlayRTM.Instance.currentRoom.participants.Count == 2 
		    && !MultiAIManager.Instance.isMultiAIStart 
		    && waitRoomContainer.activeInHierarchy) //2명 임이 확인 되면 시작하도록 방어
		{
			isMatched = true;
			WaitingAITimer = 0f;
			MultiAIManager.Instance.isMultiAIStart = false;
			
			// Runs on every step this branch holds, not only once per match.
			NetworkManager.Instance.SendFirstCountryCode();
			
			GP_Participant rivalPlayer = NetworkManager.Instance.rivalPlayer;
			GP_Participant myPlayer = NetworkManager.Instance.myPlayer;
			bool firstPlayerTurn = false;
			
			// When either player is unknown, this resolves them from the room. A participant whose
			// playerId does not contain "-1" is taken as this device's player, and the last such
			// one wins. Any other participant is the rival. Sitting at index 0 makes this device
			// the first player and gives it the first turn. Missing photos are requested, and the
			// panel is filled on the next step.
			if(rivalPlayer == null || myPlayer == null)
			{
				for(int i=0; i < GooglePlayRTM.Instance.currentRoom.participants.Count; i++)
				{
					GP_Participant p = GooglePlayRTM.Instance.currentRoom.participants[i];
					
					if(!p.playerId.Contains("-1"))
					{
						myPlayer = NetworkManager.Instance.myPlayer = p;
						if(i == 0)
						{
							firstPlayerTurn = true;
						}
					}
					else
					{
						rivalPlayer = NetworkManager.Instance.rivalPlayer = p;
					}
					
					if(myPlayer != null && null == myPlayer.BigPhoto)
					{
						myPlayer.LoadBigPhoto();
					}
					
					if(rivalPlayer != null && null == rivalPlayer.BigPhoto)
					{
						rivalPlayer.LoadBigPhoto();
					}
				}
				
				if(firstPlayerTurn)
				{
					NetworkManager.Instance.isMyTurn = NetworkManager.Instance.isFirstPlayer = true;
				}
				else
				{
					NetworkManager.Instance.isMyTurn = NetworkManager.Instance.isFirstPlayer = false;
				}
				return;
			}
			
			leaveRoomButton.SetActive(false);
			player2_waitObjects.SetActive(false);
			player2_RollingSprite.SetActive(false);
			
			SetFindRivalSound(false);
			roomStatusLabel.text = "잠시후 경기가 시작됩니다.";
			
			player2_NameLabel.text = rivalPlayer.DisplayName;
			// Reassigned every step, so the rival's photo appears as soon as it has loaded.
			player2_Icon.mainTexture = rivalPlayer.BigPhoto;
			
			// Falls back to the default red icon while the rival's photo is still null.
			if(null == rivalPlayer.BigPhoto)
			{
				player2_Icon.mainTexture = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab, true) as Texture;
			}
			
			// The rival flag stays hidden until rivalCountryCode holds a value, for example after
			// OnRecvPlayerInfo stores it.
			if(!string.IsNullOrEmpty(NetworkManager.Instance.rivalCountryCode) && NetworkManager.Instance.rivalCountryCode != string.Empty)
			{
				player2_flag.gameObject.SetActive(true);
				player2_flag.spriteName = CountryCodeDatabase.GetNationalFlagName(NetworkManager.Instance.rivalCountryCode);
			}
			
			if(!this.isReadyStart)
			{
				SoundManager.Instance.PlaySFX("sys_coin", 0, false);
				coinEffect.SetActive(true);
				// The count-up animates toward the prize of the selected mode, indexed by the
				// selected button's numeric name.
				StartCoroutine(prizeLabel.gameObject.GetComponent<IncreaseCountLabel>().StartCounter(Common.multiPrize[int.Parse(selectedMultiModeObject.name)]));
				this.isReadyStart = true;
			}
			
			// Only the first player starts the exchange, 1.5 s later. Invoke finds the method by
			// its name, so renaming OnSendPlayerInfo breaks this call.
			if(!isSendReqStart && this.isReadyStart && NetworkManager.Instance.isFirstPlayer)
			{
				isSendReqStart = true;
				Invoke("OnSendPlayerInfo", 1.5f);
			}
			
			NetworkManager.Instance.isDisconnectedRival = false;
		}
		else if(NetworkManager.Instance.IsJoinedRoom() && !MultiAIManager.Instance.isMultiAIStart )
		{
			leaveRoomButton.SetActive(true);
			this.isReadyStart = false;
			isSendReqStart = false;
		}
	}

	public void OnSendPlayerInfo()
	{
		Packet_PlayerInfo data = new Packet_PlayerInfo();
        // The header is the enum member's name as a string, which the receiver matches through
        // SetEventRecvFunction.
        data.header = PacketHeader.SendPlayerInfo.ToString();
        data.bulletIndex = (int)Common.mainUserInfo.currentBulletIndex;
        data.rifleIndex = (int)Common.mainUserInfo.currentRiffleIndex;
        data.armIndex = (int)Common.mainUserInfo.currentArmIndex;
        data.countryCode = Common.mainUserInfo.countryCode;
		NetworkManager.Instance.SendPacket<Packet_PlayerInfo>(data);
	}
	
	public void OnRecvPlayerInfo(string recvPacketStr)
	{
		// The second player replies with its own loadout on receipt. The first player does not
		// reply, so the exchange stops after one packet each way.
		if(!NetworkManager.Instance.isFirstPlayer)
		{
			OnSendPlayerInfo();			
		}
		
		// LitJson maps the JSON onto the packet. The rival's loadout is copied into
		// Common.rivalUserInfo, which is created if missing. The country code is mirrored into
		// NetworkManager so FixedUpdate can show the flag, and then the game starts in the current
		// mode.
		Packet_PlayerInfo recvData = JsonMapper.ToObject<Packet_PlayerInfo>(recvPacketStr);
		
		if(Common.rivalUserInfo == null)
		{
			Common.rivalUserInfo = new UserInfo();
		}
		Common.rivalUserInfo.currentRiffleIndex = recvData.rifleIndex;
		Common.rivalUserInfo.currentBulletIndex = recvData.bulletIndex;
		Common.rivalUserInfo.currentArmIndex = recvData.armIndex;
		
		Common.rivalUserInfo.countryCode = recvData.countryCode;
		NetworkManager.Instance.rivalCountryCode = Common.rivalUserInfo.countryCode;
		
		MainLobbyController._instance.OnStartMultiGame(GameManager.Instance.gamePlayMode);
	}

	public void OnEnteredRoom(GP_GamesStatusCodes retCode)
	{
		// A failed entry is ignored, so the status label keeps its preparing text.
		if (retCode != GP_GamesStatusCodes.GP_STATUS_OK)
		{
			return;
		}
		roomStatusLabel.text = StringDatabase.GetString("SYSTEM_MSG_FindingRival");
	}

	public void OnLeavedRoom(GP_RTM_Result retCode)
	{
		if (retCode.status != GP_GamesStatusCodes.GP_STATUS_OK)
		{
			return;
		}
		// AIPlay leaves the room but keeps the wait room up to show the AI rival, so a successful
		// leave during AI play leaves the panel alone.
		if (!MultiAIManager.Instance.isMultiAIStart) {
			waitRoomContainer.SetActive (false);
			SetFindRivalSound (false);
		}
	}
	
	//****************** GK *********************
	public void OnEnteredRoom_GK(GK_RTM_MatchStartedResult result)
	{
		if (result.IsSucceeded == false)
		{
			// On failure the popup's OK routes to OnLeaveRoom to reset the matching state.
			PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_CanNotStartTheBattle"), PopupType.MB_OK, this.gameObject, "OnLeaveRoom", "OnCancel", string.Empty, false);
			return;
		}
		
		roomStatusLabel.text = StringDatabase.GetString("SYSTEM_MSG_FindingRival");
	}
	
	public void OnLeavedRoom_GK()
	{
		isReadyStart=false;
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_BattleRoomOut"), PopupType.MB_OK, null, "OnLeaveRoom", "OnCancel", string.Empty, false);
		waitRoomContainer.SetActive(false);
		SetFindRivalSound(false);
	}
	
	public void OnDisconnected()
	{
		// Resets state before the popup, so the wait room is already closed when the message
		// shows.
		OnLeaveRoom();
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_DisconnectedServer"), PopupType.MB_OK, this.gameObject, "OnConfirm", "OnCancel", string.Empty, false);
	}

	public void OnDisconnectedRival()
	{
		// The flag is raised before OnLeaveRoom; FixedUpdate clears it again once a new match is
		// ready.
		NetworkManager.Instance.isDisconnectedRival = true;
		OnLeaveRoom();
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_DisconnectedRivalBattleAgain"), PopupType.MB_OK, this.gameObject, "OnConfirm", "OnCancel", string.Empty, false);
	}

	/// <summary>
	/// Assigned as NetworkManager.OnConnectedRival in OnStartMultiPlay; it takes no action.
	/// </summary>
	public void OnConnectedRival()
	{
	}	
	
	public void OnChargeButton()
	{
		// After a purchase the shop calls UpdateUserInfo on the main lobby object.
		MainLobbyController._instance.chargeShopContainer.SetShopData(ShopData.ChargeType._Gold, MainLobbyController._instance.gameObject, "UpdateUserInfo");
	}
	
	//로딩시간 지남
	public void OnLongWatingLoadingDisconnectBattle()
	{
		// Same reset-then-popup order as OnDisconnected.
		OnLeaveRoom();
		PopupDialogController.Create(StringDatabase.GetString("SYSTEM_MSG_Error"), StringDatabase.GetString("SYSTEM_MSG_ConnectionClosed"), PopupType.MB_OK, this.gameObject, "OnConfirm", "OnCancel", string.Empty, false);
	}

	//---AI Mode---
	void AIPlay()
	{
		// Leaves the real room and marks the match as made, so the AI timer and the two-player
		// ready check stop for this attempt.
		NetworkManager.Instance.LeaveRoom();
		
		this.isReadyStart = false;
		isMatched = true;
		WaitingAITimer = 0f;
		leaveRoomButton.SetActive(false);
		player2_waitObjects.SetActive(false);
		player2_RollingSprite.SetActive(false);
		
		SetFindRivalSound(false);

		Common.rivalUserInfo = new UserInfo();
		// UnityEngine.Random.Range with integers excludes the maximum. For Multi_1 the bullet is
		// 0–2 with rifle and arm fixed at 0. Other modes give a rifle of 0–4 and Range(0, 1),
		// which always yields arm 0.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
		{
			Common.rivalUserInfo.currentBulletIndex = UnityEngine.Random.Range(0, 3);
			Common.rivalUserInfo.currentRiffleIndex = 0;
			Common.rivalUserInfo.currentArmIndex = 0;
		}
		else
		{
			Common.rivalUserInfo.currentBulletIndex = UnityEngine.Random.Range(0, 3);
			Common.rivalUserInfo.currentRiffleIndex = UnityEngine.Random.Range(0, 5);
			Common.rivalUserInfo.currentArmIndex = UnityEngine.Random.Range(0, 1);
		}
		
		Common.rivalUserInfo.countryCode = MultiAIManager.Instance.GetAIPlayerCountryCode();
		NetworkManager.Instance.rivalCountryCode = Common.rivalUserInfo.countryCode;
		
		
		// Sets up turn state for a local match: the rival counts as already loaded, and this
		// device moves first.
		NetworkManager.Instance.turnCount = 0;
		NetworkManager.Instance.setTurn = 0;
		MultiAIManager.Instance.mybeforScore = 0;
		NetworkManager.Instance.isConnected = false;
		NetworkManager.Instance.isRivalLoadingComplete = true;
		NetworkManager.Instance.isMyTurn = true;
		NetworkManager.Instance.isFirstPlayer = true;
		
		NetworkManager.Instance.myPlayer = new GP_Participant(string.Empty, string.Empty, "6", string.Empty, string.Empty, GooglePlayManager.Instance.player.name);
		NetworkManager.Instance.myPlayer.BigPhoto = player1_Icon.mainTexture as Texture2D;
		NetworkManager.Instance.rivalPlayer = new GP_Participant(string.Empty, string.Empty, "6", string.Empty, string.Empty, MultiAIManager.Instance.GetAIPlayerName());
		NetworkManager.Instance.rivalPlayer.BigPhoto = MultiAIManager.Instance.GetAIPlayerIcon();
		
		// Fills the first three turnWinInfo entries with -1 before the match.
		for (int i = 0; i < 3; i++)
		{
			NetworkManager.Instance.turnWinInfo[i] = -1;
		}
		
		player2_NameLabel.text = NetworkManager.Instance.rivalPlayer.DisplayName;
		player2_Icon.mainTexture = NetworkManager.Instance.rivalPlayer.BigPhoto;
		player2_flag.gameObject.SetActive(true);
		player2_flag.spriteName = CountryCodeDatabase.GetNationalFlagName(Common.rivalUserInfo.countryCode);
		SoundManager.Instance.PlaySFX("sys_coin", 0, false);
		coinEffect.SetActive(true);
		// Passes this gameObject and "StartAIPlay" to the counter as its callback; StartAIPlay
		// waits 2 s and then starts the game.
		StartCoroutine(prizeLabel.gameObject.GetComponent<IncreaseCountLabel>().StartCounter(Common.multiPrize[int.Parse(selectedMultiModeObject.name)], 1, this.gameObject, "StartAIPlay"));
	}
	
	public IEnumerator StartAIPlay()
	{
		yield return new WaitForSeconds(2f);
		MainLobbyController._instance.OnStartMultiGame(GameManager.Instance.gamePlayMode);
	}

	public void OnOfflineBattle()
	{
		// Offline play has no stake or prize. rivalUserInfo ends up assigned from mainUserInfo, so
		// both sides use the player's own loadout.
		GameManager.Instance.multiWinPrice = 0;
		GameManager.Instance.multiStartNeedPrice = 0;
		Common.rivalUserInfo = new UserInfo();
		GameManager.Instance.gamePlayMode = GamePlayMode.OfflineBattle;
		Common.rivalUserInfo = new UserInfo();
		
		Common.rivalUserInfo = Common.mainUserInfo;
		
		NetworkManager.Instance.turnCount = 0;
		NetworkManager.Instance.setTurn = 0;
		NetworkManager.Instance.isConnected = false;
		NetworkManager.Instance.isRivalLoadingComplete = true;
		NetworkManager.Instance.isMyTurn = true;
		NetworkManager.Instance.isFirstPlayer = true;
		
		// Both seats get fixed names and no photos, with the first turn to player one.
		NetworkManager.Instance.myPlayer = new GP_Participant(string.Empty, string.Empty, "6", string.Empty, string.Empty, "PLAYER1");
		NetworkManager.Instance.myPlayer.BigPhoto = null;
		NetworkManager.Instance.rivalPlayer = new GP_Participant(string.Empty, string.Empty, "6", string.Empty, string.Empty, "PLAYER2");
		NetworkManager.Instance.rivalPlayer.BigPhoto = null;
		
		for (int i = 0; i < 3; i++)
		{
			NetworkManager.Instance.turnWinInfo[i] = -1;
		}

		MainLobbyController._instance.StartOfflineBattle();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing after a match leaves the room; resuming does not rejoin.
		if (isMatched)
		{
			if (pauseStatus)
			{
				OnLeaveRoom();
			}
		}
	}
}
