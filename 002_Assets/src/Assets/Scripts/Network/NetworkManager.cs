/*
 * Runs a two-player real-time match as one persistent component, keeping both players' battle
 * state in public fields that other code reads and writes. Incoming bytes are decoded as UTF-8
 * JSON, and the "header" string is parsed to a PacketHeader. The raw text then goes to that
 * header's entry in a static handler table. SendPacket takes the reverse path. ConnectRoom wires
 * the Google Play room callbacks and starts matchmaking; the callbacks set isConnected and raise
 * the public actions, and LeaveRoom or ResetBattleInfo clear the match state. A second set of GK_
 * handlers covers the Game Center flow, including a random start-number exchange.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Util;
using LitJson;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;
#endregion

/// <summary>
///     네트워크 매니저 클래스.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    #region Fields

    // singleton 객체.
    // ReSharper disable once InconsistentNaming
    private static NetworkManager _instance = null;


    /// <summary>
    /// Set true when a room is created or joined, or when a Game Center match starts, and cleared
    /// on disconnects and resets. While false, SendPacket, SendLoadingComplete,
    /// OnRecvLoadingComplete and both receive paths return at once.
    /// </summary>
    public bool isConnected = false; // 서버 연결 유무.


    public bool isFirstPlayer = false;
    /// <summary>
    /// OnActionPeersDisconnected compares each id against myPlayer.id to tell a local disconnect
    /// from the rival's, so this must be assigned before that callback runs.
    /// </summary>
    public GP_Participant myPlayer; // GPGS UID 소유자
    public GP_Participant rivalPlayer; // GPGS UID 대결 상대

    /// <summary>
    /// Lets HandleActionPlayerStateChanged act only on real transitions. ResetBattleInfo puts it
    /// back to Unknown.
    /// </summary>
    public GK_PlayerConnectionState state;

    public bool isMatchStarted = false; // 매치 메이킹 완료했는지 유무.

    /// <summary>
    /// Holds the random start number sent by SendFirstStartCheckNumber; the rival's number arrives
    /// in a FirstStartCheckNo packet on the Game Center path. Zero is the reset value.
    /// </summary>
    public int myPlayerNo_GK;
    public int rivalPlayerNo_GK;
    public bool isFirstStartNumberSend_GK = false;


    public string playerID; // 플레이어 ID
    public string rivalPlayerID; // 라이벌 플레이어 ID
    public int setTurn;
    public float turnCount; // 턴 진행.

    public bool isMyTurn = false; // 내 차례 유무.

    public int myScore;
    public int rivalScore;

    public bool isRivalLoadingComplete;


    public bool isSendCountryCode = false;
    /// <summary>
    /// Filled from the countryCode field of a FirstStartCheckNo packet by either receive path.
    /// </summary>
    public string rivalCountryCode = string.Empty;


    public bool isDeathMatch;
    /// <summary>
    /// -1 is the value ResetBattleInfo restores for both distances.
    /// </summary>
    public float mainPlayerDMDist = -1f;
    public float rivalPlayerDMDist = -1f;


    public bool isFindingMatch;
    public GP_RTM_Room roomInfo = null;

    /// <summary>
    /// Starting each action as an empty delegate lets the callbacks invoke it without a null check,
    /// even when nothing has subscribed.
    /// </summary>
    public Action<GP_GamesStatusCodes> OnEnteredRoom = delegate { };
    public Action<GP_RTM_Result> OnLeavedRoom = delegate { };
    public Action OnPlayDisconnected = delegate { };
    public Action OnDisconnected = delegate { };
    public Action OnConnectedRival = delegate { };
    public Action OnDisconnectedRival = delegate { };
    /// <summary>
    /// Three slots, each set back to -1 by the loop in ResetBattleInfo.
    /// </summary>
    public int[] turnWinInfo = { -1, -1, -1 };
    public bool isMyWin;
    public bool isDisconnectedRival = true;
    #endregion

    

    #region Public properties

    /// <summary>
    /// Static, so the table is shared by every instance and survives scene loads; InitializeNetwork
    /// fills it only once.
    /// </summary>
    public static Dictionary<PacketHeader, Action<string>> packetEventHandlers =
        new Dictionary<PacketHeader, Action<string>>();

    public static NetworkManager Instance
    {
        get
        {
            if (null == _instance)
            {
                // A NetworkManager already in the scene is reused as is; only when none exists is
                // a new GameObject built and kept across scene loads.
                _instance = FindObjectOfType<NetworkManager>();

                // 없으면 생성.
                if (!_instance)
                {
                    var container = new GameObject { name = "NetworkManager" };
                    _instance = container.AddComponent(typeof (NetworkManager)) as NetworkManager;

                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

    #endregion

    #region Unity event functions

    /// <summary>
    ///     Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        // Because the handler table is static, an instance awakened after the first one only
        // clears rivalPlayerID and skips the rest.
        InitializeNetwork();
    }

    #endregion

   
    #region Methods

    /// <summary>
    ///     네트워크를 초기화 하는 함수.
    /// </summary>
    private void InitializeNetwork()
    {
        rivalPlayerID = string.Empty;
        //Packet을 초기화한적이 있으면 하지 않는다.
        if (packetEventHandlers.Count != 0)
            return;

        // Adds a no-op handler for each header from StartPacket while its integer value stays
        // below 12. Later registrations overwrite these placeholders through the indexer.
        // Dictionary.Add would throw on a repeated key, which the Count check above prevents.
        for (PacketHeader i = PacketHeader.StartPacket; (int)i < 12; i++)
            packetEventHandlers.Add(i, delegate { });

        // Runs only on the first initialization, so the receive handler is subscribed once while
        // the table stays filled.
        GooglePlayRTM.ActionDataRecieved += OnGCDataReceived;
        // Registered after the placeholders exist, so this replaces the LoadingComplete entry
        // rather than adding a second one.
        Instance.SetEventRecvFunction(PacketHeader.LoadingComplete, OnRecvLoadingComplete);

        ResetBattleInfo();
    }

    /// <summary>
    /// Restores per-match fields to their start values. It leaves isFindingMatch,
    /// isRivalLoadingComplete, myPlayer, playerID and DisconnectReserve unchanged.
    /// </summary>
    public void ResetBattleInfo()
    {
        isMyWin = isMyTurn = isFirstPlayer = isSendCountryCode = false;

        rivalCountryCode = string.Empty;
        
        rivalPlayerID = string.Empty;
        rivalPlayer = null;
        roomInfo = null;
        turnCount = 0;
        setTurn = 0;

        ResetScore();

        Common.rivalUserInfo = null;

        isConnected = false;

        for (int i = 0; i < 3; i++) turnWinInfo[i] = -1;

        // 대결 모드 관련.
        isMatchStarted = false;
        state = GK_PlayerConnectionState.Unknown;

        myPlayerNo_GK = 0;
        rivalPlayerNo_GK = 0;
        isFirstStartNumberSend_GK = false;

        isDeathMatch = false;
        mainPlayerDMDist = rivalPlayerDMDist = -1f;
        
        isDisconnectedRival = true;
    }

    public void ResetScore()
    {
        myScore = rivalScore = 0;
    }

    public void LeaveRoom()
    {
        // The room is left, the plugin's room data is reinitialized, and then local state is
        // cleared. Clearing isFindingMatch makes later sends and receives return early.
        GooglePlayRTM.Instance.LeaveRoom();
        GooglePlayRTM.Instance.RoomInit();

        ResetBattleInfo();
        isFindingMatch = false;
    }

    public bool DisconnectReserve = false; // 게임 종료 후 연결 해제 예약.

    // 연결만 끊는다: 끝난 판의 점수와 턴은 남긴다.
    public void DisConnect()
    {
        // Unlike LeaveRoom, this neither reinitializes the room nor clears isFindingMatch.
        DisconnectReserve = false;
        GooglePlayRTM.Instance.LeaveRoom();
        isConnected = false;
    }

    public void ConnectRoom(GamePlayMode gamePlayMode)
    {
        GameManager.Instance.gamePlayMode = gamePlayMode;

        // Removing before adding keeps exactly one subscription when ConnectRoom is called
        // repeatedly.
        UM_GameServiceManager.OnPlayerDisconnected -= OnPlayerDisconnected;
        UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

        int serverVariantVal;

        // All modes above 4 share variant 5, so they match with each other. For example, mode
        // value 3 gives variant 3, and mode value 7 gives variant 5.
        if ((int)GameManager.Instance.gamePlayMode > 4)
            serverVariantVal = 5;
        else
            serverVariantVal = (int)GameManager.Instance.gamePlayMode;

        // Plain assignment replaces whatever callbacks an earlier caller put on these static
        // actions.
        GooglePlayRTM.ActionRoomCreated = OnActionRoomCreated;
        GooglePlayRTM.ActionRoomConnected = OnActionRoomConnected;
        GooglePlayRTM.ActionJoinedRoom = OnActionJoinedRoom;
        GooglePlayRTM.ActionLeftRoom = OnActionLeftRoom;
        GooglePlayRTM.ActionPeersConnected = OnActionPeersConnected;
        GooglePlayRTM.ActionPeersDisconnected = OnActionPeersDisconnected;
        GooglePlayRTM.ActionRoomUpdated = OnActionRoomUpdate;
        GooglePlayRTM.ActionRoomAutomatching = OnActionRoomAutomatching;

        GooglePlayRTM.Instance.SetVariant(serverVariantVal);
        GooglePlayRTM.Instance.FindMatch(1, 1);

        // Set after the request so incoming room updates and packets are accepted instead of
        // causing a LeaveRoom.
        isFindingMatch = true;
    }

    /// <summary>
    ///     자동 매지 메이킹 중 방을 생성했을 때 수신하는 이벤트.
    /// </summary>
    /// <param name="code">상태 코드</param>
    private void OnActionRoomCreated(GP_GamesStatusCodes code)
    {
        Debug.Log("OnActionRoomCreated");

        // In multi-AI mode the room is not treated as a connection, and OnEnteredRoom is not
        // raised.
        if (MultiAIManager.Instance.isMultiAIStart)
        {
            isConnected = false;
            return;
        }

        isConnected = true;

        OnEnteredRoom(code);
    }

    private void OnActionRoomConnected(GP_GamesStatusCodes code)
    {
        Debug.Log("OnActionRoomConnected " + code);
    }

    /// <summary>
    ///     자동 매지 메이킹 중 다른 사람이 만들어 놓은 룸을 찾아 들어 갔을 때 수신되은 이벤트.
    /// </summary>
    /// <param name="code">상태 코드</param>
    private void OnActionJoinedRoom(GP_GamesStatusCodes code)
    {
        Debug.Log("OnActionJoinedRoom");

        if (MultiAIManager.Instance.isMultiAIStart)
        {
            isConnected = false;
            return;
        }

        isConnected = true;

        OnEnteredRoom(code);
    }

    private void OnActionLeftRoom(GP_RTM_Result result)
    {
        Debug.Log("OnActionLeftRoom");

        OnLeavedRoom(result);
    }

    /// <summary>
    ///     매지 메이킹 중 방정보를 내가 원하는 타이밍에 직접 업데이트 했을 때 반응하는 이벤트.
    /// </summary>
    /// <param name="roomInfo"></param>
    public void OnActionRoomUpdate(GP_RTM_Room roomInfo)
    {
        Debug.Log("OnActionRoomUpdate");
        // An update that arrives when no match is being sought and multi-AI mode is off makes the
        // client leave the room. Otherwise the room snapshot is stored.
        if (!isFindingMatch && !MultiAIManager.Instance.isMultiAIStart)
            LeaveRoom();
        else
            this.roomInfo = roomInfo;
    }

    private void OnActionPeersConnected(string[] participantsIds)
    {
    }

    private void OnActionPeersDisconnected(string[] disParticipantsIds)
    {
        if (MultiAIManager.Instance.isMultiAIStart)
            return;

        // Each listed id is handled separately. The local id clears isConnected and raises
        // OnDisconnected; any other id raises OnDisconnectedRival once per id.
        foreach (string id in disParticipantsIds)
        {
            if (id == myPlayer.id)
            {
                isConnected = false;
                OnDisconnected();
            }
            else
            {
                OnDisconnectedRival();
            }
        }
    }

    private void OnPlayerDisconnected()
    {
        isConnected = false;
        OnPlayDisconnected();
    }

    private void OnActionRoomAutomatching()
    {
        Debug.Log("OnActionRoomAutomatching");
    }

    public void OnActionRoomConnecting()
    {
        Debug.Log("OnActionRoomConnecting");
    }

    public bool IsReadyStartGame()
    {
        // Reads currentRoom directly, so a room object must already exist.
        return GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE;
    }

    public bool IsJoinedRoom()
    {
        // True for either of two status values of the current room.
        return (GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING ||
                GooglePlayRTM.Instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT);
    }

    /// <summary>
    ///     해당 패킷에 이벤트 핸들러 함수를 등록한다.
    /// </summary>
    /// <param name="packetHeader">패킷 헤더명</param>
    /// <param name="handlerFunction">이벤트 핸들러 함수</param>
    public void SetEventRecvFunction(PacketHeader packetHeader, Action<string> handlerFunction)
    {
        // The indexer adds the key or replaces its handler, so each header has exactly one handler
        // and the last registration wins.
        packetEventHandlers[packetHeader] = handlerFunction;
    }

    private void OnGCDataReceived(GP_RTM_Network_Package package)
    {
        // Traffic is ignored while disconnected or in multi-AI mode.
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        if (!isFindingMatch)
        {
            LeaveRoom();
            return;
        }

        //데이타 받는 코드
        var encoding = new UTF8Encoding();
        string tempStr = encoding.GetString(package.buffer);
        string participantID = package.participantId;

        JsonData packet = JsonMapper.ToObject(tempStr);
        // The header string is parsed again at each use. An unregistered header is only logged and
        // dropped.
        if (!packetEventHandlers.ContainsKey(EnumUtil<PacketHeader>.Parse((string)packet["header"])))
        {
            Debug.LogError("not found packetHeader : " + (string)packet["header"]);
            return;
        }

        // 첫 접속 번호랑 국가 코드 받는곳.
        if (EnumUtil<PacketHeader>.Parse((string)packet["header"]) == PacketHeader.FirstStartCheckNo)
        {
            // On this path a start-check packet only records the rival's country code; its checkNo
            // is not read and no handler runs.
            rivalCountryCode = (string)packet["countryCode"];
        }
        else
        {
            // Handlers receive the whole JSON text rather than the parsed object, so each one
            // reads its own fields.
            packetEventHandlers[EnumUtil<PacketHeader>.Parse((string)packet["header"])](tempStr);
        }
    }

    /// <summary>
    ///     상대방에게 패킷을 송신한다.
    /// </summary>
    /// <typeparam name="T">PacketBase를 상속받은 클래스.</typeparam>
    /// <param name="packetBase">PacketBase를 상속받은 패킷 인스턴스</param>
    public void SendPacket<T>(T packetBase)
    {
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        if (!isFindingMatch)
        {
            LeaveRoom();
            return;
        }

        // The packet object is serialized to JSON, UTF-8 encoded and sent to every participant.
        // Its header field must be a PacketHeader name for the receiver to route it.
        string messageStr = JsonMapper.ToJson(packetBase);
        var encoding = new System.Text.UTF8Encoding();
        GooglePlayRTM.Instance.SendDataToAll(encoding.GetBytes(messageStr));
    }

    public void SendLoadingComplete()
    {
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        // The enum name becomes the header string, which the receiver parses back to
        // LoadingComplete.
        var packet = new Packet_LoadingCompelte { header = PacketHeader.LoadingComplete.ToString() };

        Instance.SendPacket(packet);
    }

    public void OnRecvLoadingComplete(string recvPacketStr)
    {
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        // Only ever set true here; ResetBattleInfo does not clear it.
        isRivalLoadingComplete = true;
    }

    public void SendFirstCountryCode()
    {
        // Sends once per match until ResetBattleInfo clears the flag. The flag is set before
        // SendPacket, so a call made while disconnected still counts as sent.
        if (isSendCountryCode)
            return;

        isSendCountryCode = true;

        // Reuses the start-check packet type with checkNo 0, since the Google Play receive path
        // reads only the country code.
        var packet = new FirstStartCheck_Packet
        {
            header = PacketHeader.FirstStartCheckNo.ToString(),
    
            checkNo = 0,
            countryCode = (string)Common.mainUserInfo.countryCode
        };

        SendPacket(packet);
    }

    /// <summary>
    ///     FixedUpdate is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void FixedUpdate()
    {
        
    }


    /// <summary>
    ///     Invitation 요청 콜백.
    /// </summary>
    /// <param name="matchType">매치 방식</param>
    /// <param name="invite">초대</param>
    private void HandleActionPlayerAcceptedInvitation(GK_MatchType matchType, GK_Invite invite)
    {
        ISN_Logger.Log("HandleActionPlayerAcceptedInvitation");

        // Accepting an invitation starts the match with that invite.
        GameCenter_RTM.Instance.StartMatchWithInvite(invite);
    }

    /// <summary>
    ///     Invitation 받았을 때 콜백.
    /// </summary>
    /// <param name="matchType">매치 방식</param>
    /// <param name="recipientIds">플레이어 ID 리스트</param>
    /// <param name="recipients">플레이어 객체 리스트</param>
    private void HandleActionPlayerRequestedMatchWithRecipients(GK_MatchType matchType, string[] recipientIds,
        GK_Player[] recipients)
    {
        ISN_Logger.Log("inictation received");

        if (matchType == GK_MatchType.RealTime)
        {
            const string message = "Come play with me, bro.";

            // The minimum and maximum both equal the number of recipients. For example, two ids
            // request exactly two players.
            GameCenter_RTM.Instance.FindMatchWithNativeUI(recipientIds.Length, recipientIds.Length, message,
                recipientIds);
        }
    }

    /// <summary>
    ///     플레이어 상태 변화 콜백.
    /// </summary>
    /// <param name="player">상태 변경 플레이어</param>
    /// <param name="state">상태 코드</param>
    /// <param name="match">매치</param>
    private void HandleActionPlayerStateChanged(GK_Player player, GK_PlayerConnectionState state,
        GK_RTM_Match match)
    {
        ISN_Logger.Log("=============== Player State Changed =============== : " + state);

        if (MultiAIManager.Instance.isMultiAIStart)
            return;

        switch (state)
        {
            case GK_PlayerConnectionState.Connected:
                // Repeated Connected reports are ignored. Only the first one marks the connection,
                // notifies listeners and sends the start number.
                if (this.state != GK_PlayerConnectionState.Connected)
                {
                    this.state = state;
                    isConnected = true;

                    OnConnectedRival();

                    //First Status Packet Send.
                    SendFirstStartCheckNumber();
                }
                break;
            case GK_PlayerConnectionState.Disconnected:
                // A disconnect is handled only from Connected or Unknown, so repeated reports
                // raise OnDisconnectedRival once.
                if (this.state == GK_PlayerConnectionState.Connected ||
                    this.state == GK_PlayerConnectionState.Unknown)
                {
                    this.state = state;
                    OnDisconnectedRival();
                    isConnected = false;
                }
                break;
            default:
                break;
        }

        ISN_Logger.Log("Player State Changed " + player.Alias + " state: " + state +
                       "\n  ExpectedPlayerCount: " + match.ExpectedPlayerCount);
    }

    /// <summary>
    ///     매치 시작 결과 콜백.
    /// </summary>
    /// <param name="result">매치 성공 여부.</param>
    private void HandleActionMatchStarted(GK_RTM_MatchStartedResult result)
    {
        ISN_Logger.Log("=============== Match Started =============== : " + result);

        if (MultiAIManager.Instance.isMultiAIStart)
            return;

        if (result.IsSucceeded)
        {
            isConnected = true;
            isMatchStarted = true;

            ISN_Logger.Log("Match Started let's play now\n  Others players count: " + result.Match.Players.Count);
        }
        else
        {
            // Flags are cleared on failure only when both were set by an earlier success.
            if (isConnected && isMatchStarted)
            {
                isConnected = false;
                isMatchStarted = false;
            }

            ISN_Logger.Log("Match Started Error : " + result.Error.Message);
        }
    }

    /// <summary>
    ///     상대방으로부터 데이터 수신.
    /// </summary>
    /// <param name="player">플레이어</param>
    /// <param name="data">수신될 데이터</param>
    private void HandleActionDataReceived(GK_Player player, byte[] data)
    {
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        if (!isFindingMatch)
        {
            LeaveRoom();
            return;
        }

        var encoding = new System.Text.UTF8Encoding();
        string tempStr = encoding.GetString(data);

        JsonData packet = JsonMapper.ToObject(tempStr);
        // Unlike the Google Play path, this checks that a header key exists before parsing it.
        if (FMUtil.JsonDataContainsKey(packet, "header"))
        {
            // 첫 접속 번호랑 국가 코드 받는곳.
            if (EnumUtil<PacketHeader>.Parse((string)packet["header"]) == PacketHeader.FirstStartCheckNo)
            {
                // Stores the rival's start number along with the country code, for comparison with
                // myPlayerNo_GK.
                rivalPlayerNo_GK = (int)packet["checkNo"];
                rivalCountryCode = (string)packet["countryCode"];
            }
            else if (packetEventHandlers.ContainsKey(EnumUtil<PacketHeader>.Parse((string)packet["header"])))
            {
                packetEventHandlers[EnumUtil<PacketHeader>.Parse((string)packet["header"])](tempStr);
            }
            else
            {
                ISN_Logger.Log("not found packetHeader : " + (string)packet["header"]);
            }
        }
        else
        {
            ISN_Logger.Log("not found packetHeader : " + tempStr);
        }

        ISN_Logger.Log("Data received player ID: " + player.Id + " \n data: " + tempStr);
    }

    /// <summary>
    ///     매치 메이킹 실패 콜백.
    /// </summary>
    /// <param name="error">에러 객체</param>
    private void HandleActionMatchFailed(Error error)
    {
        // Failures are ignored unless a connection exists and multi-AI mode is off.
        if (!isConnected || MultiAIManager.Instance.isMultiAIStart)
            return;

        LeaveRoom();

        ISN_Logger.Log("Match Failed: " + error.Message);
    }

    public void SendFirstStartCheckNumber()
    {
        // Random.Range with int bounds excludes the maximum, so the number is 1 to 999 and never
        // equals the reset value 0.
        myPlayerNo_GK = UnityEngine.Random.Range(1, 1000);

        var checkNumPacket = new FirstStartCheck_Packet
        {
            header = PacketHeader.FirstStartCheckNo.ToString(),
            checkNo = myPlayerNo_GK,
            countryCode = (string)Common.mainUserInfo.countryCode
        };

        SendPacket(checkNumPacket);

        // Marked as sent even if SendPacket returned early because the client was not connected.
        isFirstStartNumberSend_GK = true;

        ISN_Logger.Log("=============== Send First Start Check Number ===============");
    }

    #endregion
}
