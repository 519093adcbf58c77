// Stand-in for Stan's Assets Ultimate Mobile (UM_*): sign-in to game services fails unless a test sets TestSignIn.
using System;
using System.Collections.Generic;
using System.Globalization;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTED
}

public class UM_Result : Result
{
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    // Test switch: when on, signing in to the game service succeeds.
    public static bool TestSignIn;

    public static event Action OnPlayerDisconnected = delegate { };
    public static event Action<UM_Result> ActionAchievementsInfoLoaded = delegate { };

    private readonly HashSet<string> unlocked = new HashSet<string>();

    private bool connected;

    public UM_ConnectionState ConnectionSate
    {
        get { return connected ? UM_ConnectionState.CONNECTED : UM_ConnectionState.DISCONNECTED; }
    }

    public void Connect()
    {
        if (!TestSignIn || connected)
            return;
        connected = true;
        // This is raised only on the first successful Connect, inside the call;
        // OnPlayerDisconnected is never raised, and nothing here sets connected back to false.
        ActionAchievementsInfoLoaded(new UM_Result());
    }

    public void UnlockAchievement(string id)
    {
        if (connected)
            unlocked.Add(id);
    }

    public int GetAchievementProgressInSteps(string id)
    {
        // Progress is 1 for an unlocked id and 0 otherwise, whatever number of steps the
        // achievement has.
        return unlocked.Contains(id) ? 1 : 0;
    }

    public void ResetAchievements()
    {
        if (connected)
            unlocked.Clear();
    }

    // The player's best score on each leaderboard, as the service keeps it.
    public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public void SubmitScore(string leaderboardId, long score)
    {
        if (connected && (!scores.ContainsKey(leaderboardId) || scores[leaderboardId] < score))
            scores[leaderboardId] = score;
    }

    public void ShowLeaderBoardsUI()
    {
    }

    public void ShowAchievementsUI()
    {
    }
}

public class UM_Achievement
{
    public string id = string.Empty;
    public string IOSId = string.Empty;
    public string AndroidId = string.Empty;
}

public class UM_Leaderboard
{
    public string id = string.Empty;
    public string IOSId = string.Empty;
    public string AndroidId = string.Empty;
}

public enum UM_InAppType
{
    Consumable
}

public class UM_InAppProduct
{
    public string id = string.Empty;
    public bool IsOpen;
    public UM_InAppType Type;
    public ISN_InAppPriceTier PriceTier;
    public Texture2D Texture;
    public string DisplayName = string.Empty;
    public string Description = string.Empty;
    public string IOSId = string.Empty;
    public string AndroidId = string.Empty;
    public string WP8Id = string.Empty;
    public string AmazonId = string.Empty;
}

public class UltimateMobileSettings
{
    private static UltimateMobileSettings instance;

    public static UltimateMobileSettings Instance
    {
        get { return instance ?? (instance = new UltimateMobileSettings()); }
    }

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
    public List<UM_Achievement> Achievements = new List<UM_Achievement>();
    public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();

    public void AddProduct(UM_InAppProduct product)
    {
        InAppProducts.Add(product);
    }

    public void AddAchievement(UM_Achievement achievement)
    {
        Achievements.Add(achievement);
    }

    public void AddLeaderboard(UM_Leaderboard leaderboard)
    {
        Leaderboards.Add(leaderboard);
    }
}

public class UM_LocaleInfo
{
    public string CountryCode;
    public string DisplayCountry;
    public string DisplayLanguage;
}

public class UM_Location : Singleton<UM_Location>
{
    public static event Action<UM_LocaleInfo> OnLocaleLoaded = delegate { };

    // The device locale, as the phone reports it: the device's country and language (unset: US, English).
    public void GetLocale()
    {
        // The country comes from NativeAdPay's NetworkCountry, and OnLocaleLoaded is raised at
        // once, inside this call.
        RegionInfo country = new RegionInfo(NativeAdPay.NetworkCountry ?? "US");
        OnLocaleLoaded(new UM_LocaleInfo { CountryCode = country.TwoLetterISORegionName, DisplayCountry = country.EnglishName, DisplayLanguage = Application.systemLanguage.ToString() });
    }
}
