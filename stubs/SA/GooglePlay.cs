// Stand-in for Stan's Assets Android Native (Google Play Games, GP_*): the player and real-time multiplayer rooms served in-process.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum GP_GamesStatusCodes
{
    GP_STATUS_OK = 0,
    GP_STATUS_CLIENT_RECONNECT_REQUIRED = 2
}

public enum GP_RTM_RoomStatus
{
    ROOM_VARIANT_DEFAULT = -1,
    ROOM_STATUS_AUTO_MATCHING = 1,
    ROOM_STATUS_ACTIVE = 3,
    ROOM_STATUS_DELETED = 4
}

public class GP_RTM_Result
{
    public GP_RTM_Result(GP_GamesStatusCodes status)
    {
        this.status = status;
    }

    public GP_GamesStatusCodes status;
}

public class GP_RTM_Network_Package
{
    public GP_RTM_Network_Package(string participantId, byte[] buffer)
    {
        this.participantId = participantId;
        this.buffer = buffer;
    }

    public string participantId;
    public byte[] buffer;
}

public class GP_Participant
{
    /// <summary>
    /// The stat and image arguments are ignored here, so BigPhoto stays null.
    /// </summary>
    public GP_Participant(string uid, string playerUid, string stat, string hiResImg, string iconImg, string name)
    {
        id = uid;
        playerId = playerUid;
        DisplayName = name;
    }

    public string id;
    public string playerId;
    public string DisplayName;
    public Texture2D BigPhoto;

    // No photo is served, so nothing loads.
    public void LoadBigPhoto()
    {
    }
}

public class GP_RTM_Room
{
    public string id = string.Empty;
    public GP_RTM_RoomStatus status = GP_RTM_RoomStatus.ROOM_VARIANT_DEFAULT;
    public List<GP_Participant> participants = new List<GP_Participant>();

    internal int variant;
    internal int capacity;
}

public class GooglePlayerTemplate
{
    public string playerId = "g0001";
    public string name = "Player";

    public event Action<Texture2D> BigPhotoLoaded = delegate { };

    // No photo is served, so BigPhotoLoaded is not raised.
    public void LoadImage()
    {
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public GooglePlayerTemplate player = new GooglePlayerTemplate();
}

public class GooglePlayRTM : Singleton<GooglePlayRTM>
{
    public static event Action<GP_RTM_Network_Package> ActionDataRecieved = delegate { };
    public static Action<GP_GamesStatusCodes> ActionRoomCreated = delegate { };
    public static Action<GP_GamesStatusCodes> ActionRoomConnected = delegate { };
    public static Action<GP_GamesStatusCodes> ActionJoinedRoom = delegate { };
    public static Action<GP_RTM_Result> ActionLeftRoom = delegate { };
    public static Action<string[]> ActionPeersConnected = delegate { };
    public static Action<string[]> ActionPeersDisconnected = delegate { };
    public static Action<GP_RTM_Room> ActionRoomUpdated = delegate { };
    public static Action ActionRoomAutomatching = delegate { };

    // The room service: open and playing rooms, each participant's inbox, and the answers due next frame.
    private static readonly List<GP_RTM_Room> rooms = new List<GP_RTM_Room>();
    private static readonly Dictionary<GP_Participant, Action<GP_RTM_Network_Package>> inboxes = new Dictionary<GP_Participant, Action<GP_RTM_Network_Package>>();
    private static readonly Queue<Action> pending = new Queue<Action>();
    private static GP_Participant local;
    private static int lastId;

    public GP_RTM_Room currentRoom = new GP_RTM_Room();
    private int variant;

    public void SetVariant(int variant)
    {
        this.variant = variant;
    }

    public void FindMatch(int minPlayers, int maxPlayers)
    {
        if (UM_GameServiceManager.Instance.ConnectionSate != UM_ConnectionState.CONNECTED)
        {
            pending.Enqueue(() => ActionRoomCreated(GP_GamesStatusCodes.GP_STATUS_CLIENT_RECONNECT_REQUIRED));
            return;
        }

        Leave(local);
        local = new GP_Participant("p" + ++lastId, GooglePlayManager.Instance.player.playerId, "", "", "", GooglePlayManager.Instance.player.name);
        bool created;
        // Capacity counts the local player plus maxPlayers opponents, and minPlayers is never
        // read, so a room turns active only when full: with maxPlayers 1, one peer must join.
        GP_RTM_Room room = currentRoom = Join(local, variant, 1 + maxPlayers, p => ActionDataRecieved(p), out created);
        pending.Enqueue(() =>
        {
            if (created)
                ActionRoomCreated(GP_GamesStatusCodes.GP_STATUS_OK);
            else
                ActionJoinedRoom(GP_GamesStatusCodes.GP_STATUS_OK);
            if (room.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE)
                ActionRoomConnected(GP_GamesStatusCodes.GP_STATUS_OK);
            ActionRoomUpdated(room);
        });
    }

    public void LeaveRoom()
    {
        if (local == null)
            return;
        Leave(local);
        local = null;
        pending.Enqueue(() => ActionLeftRoom(new GP_RTM_Result(GP_GamesStatusCodes.GP_STATUS_OK)));
    }

    public void RoomInit()
    {
        currentRoom = new GP_RTM_Room();
    }

    public void SendDataToAll(byte[] data)
    {
        Relay(local, data);
    }

    /// <summary>
    /// Every queued callback runs here, so room and data events arrive one frame after the call,
    /// and only while this singleton object exists.
    /// </summary>
    private void Update()
    {
        while (pending.Count > 0)
            pending.Dequeue()();
    }

    // Test hooks: another phone's player joins a room of the variant, sends packets, leaves.
    public static GP_Participant JoinPeer(string name, int variant, Action<GP_RTM_Network_Package> onData)
    {
        GP_Participant peer = new GP_Participant("p" + ++lastId, "-1", "", "", "", name);
        bool created;
        Join(peer, variant, 2, onData, out created);
        return peer;
    }

    public static void SendFromPeer(GP_Participant peer, byte[] data)
    {
        Relay(peer, data);
    }

    public static void LeavePeer(GP_Participant peer)
    {
        Leave(peer);
    }

    // Test hook: this phone loses its connection; the service reports it gone from its room.
    public static void DropLocal()
    {
        GP_Participant who = local;
        Leave(who);
        local = null;
        pending.Enqueue(() => ActionPeersDisconnected(new[] { who.id }));
    }

    private static GP_RTM_Room Join(GP_Participant who, int variant, int capacity, Action<GP_RTM_Network_Package> inbox, out bool created)
    {
        GP_RTM_Room room = rooms.Find(r => r.variant == variant && r.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING);
        created = room == null;
        if (created)
        {
            room = new GP_RTM_Room { id = "room" + ++lastId, variant = variant, capacity = capacity, status = GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING };
            rooms.Add(room);
        }
        room.participants.Add(who);
        inboxes[who] = inbox;
        if (room.participants.Count >= room.capacity)
            room.status = GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE;

        if (who != local && room.participants.Contains(local))
        {
            pending.Enqueue(() =>
            {
                ActionPeersConnected(new[] { who.id });
                if (room.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE)
                    ActionRoomConnected(GP_GamesStatusCodes.GP_STATUS_OK);
                ActionRoomUpdated(room);
            });
        }
        return room;
    }

    private static void Leave(GP_Participant who)
    {
        GP_RTM_Room room = rooms.Find(r => r.participants.Contains(who));
        if (room == null)
            return;
        room.participants.Remove(who);
        inboxes.Remove(who);
        if (room.participants.Count == 0)
        {
            room.status = GP_RTM_RoomStatus.ROOM_STATUS_DELETED;
            rooms.Remove(room);
        }
        else if (room.participants.Contains(local))
        {
            pending.Enqueue(() =>
            {
                ActionPeersDisconnected(new[] { who.id });
                ActionRoomUpdated(room);
            });
        }
    }

    private static void Relay(GP_Participant from, byte[] data)
    {
        GP_RTM_Room room = rooms.Find(r => r.participants.Contains(from));
        if (room == null)
            return;
        foreach (GP_Participant to in room.participants)
        {
            Action<GP_RTM_Network_Package> inbox = inboxes[to];
            // Each other participant gets the packet through its inbox on the next frame, and the
            // sender gets no copy.
            if (to != from)
                pending.Enqueue(() => inbox(new GP_RTM_Network_Package(from.id, data)));
        }
    }
}
