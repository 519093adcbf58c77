// Stand-in for Stan's Assets iOS Native (Game Center GK_*, ISN_*, IOS*): iOS-only services; on this Android build nothing answers.
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum GK_PlayerConnectionState
{
    Unknown,
    Connected,
    Disconnected
}

public enum GK_MatchType
{
    RealTime
}

public class GK_Invite
{
}

public class GK_Player
{
    public string Id = string.Empty;
    public string Alias = string.Empty;
    public Texture2D BigPhoto;
}

public class GK_RTM_Match
{
    public int ExpectedPlayerCount;
    public List<GK_Player> Players = new List<GK_Player>();
}

public class GK_RTM_MatchStartedResult : Result
{
    public GK_RTM_Match Match;
}

public class GK_UserPhotoLoadResult : Result
{
}

public static class GameCenterManager
{
    public static GK_Player Player = new GK_Player();
}

public class GameCenter_RTM : Singleton<GameCenter_RTM>
{
    public void StartMatchWithInvite(GK_Invite invite)
    {
    }

    /// <summary>
    /// Empty here, so no matchmaking screen opens and no match result ever arrives; the iOS plugin
    /// would show Game Center's matchmaker.
    /// </summary>
    public void FindMatchWithNativeUI(int minPlayers, int maxPlayers, string message, string[] playersToInvite)
    {
    }
}

public static class ISN_Logger
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}

public enum ISN_InAppPriceTier
{
    None
}

public enum ISN_InAppType
{
    ManagedByStore
}

public class IOSProductTemplate
{
    public string Id = string.Empty;
    public bool IsOpen;
    public string DisplayName = string.Empty;
    public ISN_InAppPriceTier PriceTier;
    public ISN_InAppType ProductType;
}

public class IOSNativeSettings
{
    private static IOSNativeSettings instance;

    public static IOSNativeSettings Instance
    {
        get { return instance ?? (instance = new IOSNativeSettings()); }
    }

    public List<IOSProductTemplate> InAppProducts = new List<IOSProductTemplate>();
}
