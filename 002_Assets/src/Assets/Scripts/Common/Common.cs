/*
 * Holds the game's shared static state: the two users, the stage being played and the
 * InGameManager that registers itself, plus tuning values read across the game. Country and
 * language come from the phone network code, a saved setting or the device language.
 * GetGDPRCountryCode should run before GetCountryCode; otherwise gdprCountryCode is still "none"
 * and the country falls back to the device language. GetCountryCode also needs mainUserInfo to be
 * set. ResourceLoad uses the ObjectPoolManager cache when asked, and Resources.Load otherwise.
 */
using System;
using UnityEngine;
using Assets.Scripts.Util;

/// <summary>
/// The game's shared state and settings.
/// </summary>
public static class Common
{
    #region Users and the game being played
    public static UserInfo mainUserInfo;
    public static UserInfo rivalUserInfo;
    public static StageData nowStageData;
    public static SingleModeData singleModeData;

    /// <summary>
    /// Null outside a round, so readers such as AttachTargetObject and FMPlayer check it first.
    /// </summary>
    public static InGameManager InGameManager;     // set by InGameManager.Awake

    // The stage the targets are attached to.
    public static GameObject AttachTargetObject
    {
        get
        {
            // Null before InGameManager registers or while it has no stage controller, so callers
            // must handle null.
            if (null == InGameManager || null == InGameManager.stageController)
                return null;
            return InGameManager.stageController.gameObject;
        }
    }

    public static string nowArcadeModeType = string.Empty;
    public static string nextArcadeModeType = string.Empty;
    public static float deathPoint;
    public static BattleFailState deathType = BattleFailState.None;
    public const string RESOURCES_CAMERA = "ResourcesCamera";
    #endregion

    #region Game settings
    public const int maxItemCount = 20;
    public const int maxSingleModeCount = 10;

    public static int[] stageContinueCashValue = { 10, 20, 30 };
    public static int stageContinueAddBullet = 5;
    public static int stageClearBonusCoinReward = 2;            // reward multiplier of the clear bonus video
    public static int showStageClearBonusCoinRewardButton = 2;  // from this stage index
    public static float appearBonusTargetPer = 30f;
    public static float appearCashTargetPer = 10f;

    /// <summary>
    /// Pairs by index with multiPrizeRentalFee. For index 2, GameManager charges an entry fee of
    /// 6000 / 2 = 3000 and pays a win of 6000 - 900 = 5100.
    /// </summary>
    public static int[] multiPrize = { 1000, 3000, 6000, 10000, 20000 };
    public static float[] multiPrizeRentalFee = { 0.1f, 0.1f, 0.15f, 0.15f, 0.2f };
    public static int multiEasyLimitCoin = 10000;
    public static int multiNormalLimitCoin = 50000;
    public static float multiMaxTime = 20f;

    public static float flyAdjustValue = 1f;
    public static float windPowerAdjustValue = 0.01f;
    public static float reloadDefaultSpeed = 1f;
    public static float contiComboLimitTime = 10f;
    public static float LoadingWaitingTime = 20f;

    public static int randomShowPackageProbability = 30;
    public static bool isRandomShowedMainMenu;
    public static MainLobbyMenu[] randomShowMainMenu = { MainLobbyMenu.TimeRace, MainLobbyMenu.Multi, MainLobbyMenu.ItemShop };
    /// <summary>
    /// Pairs by index with randomShowMainMenu, so both arrays must keep the same length.
    /// </summary>
    public static int[] randomShowMainMenuProbability = { 30, 60, 90 };   // cumulative, of 1..99
    #endregion

    #region Country and language
    /// <summary>
    /// "none" is four letters long, so GetCountryCode treats it as unknown, the same as null.
    /// </summary>
    public static string gdprCountryCode = "none";
    public static bool isGDPRCountry;

    /// <summary>
    /// Reads the country of the phone network; "none" when unknown.
    /// </summary>
    public static string GetGDPRCountryCode()
    {
        try
        {
            // Any exception from the platform call sets the code to null, which the check below
            // turns into "none".
            gdprCountryCode = PlatformToolsManager.Instance.GetGDPRCountryCode();
        }
        catch (Exception e)
        {
            Debug.Log("GetGDPRCountryCode : " + e.Message);
            gdprCountryCode = null;
        }

        // Null or empty becomes "none", so this method returns neither null nor empty.
        if (string.IsNullOrEmpty(gdprCountryCode))
            gdprCountryCode = "none";

        return gdprCountryCode;
    }

    /// <summary>
    /// Sets the user's country once it is known, from the network or else the device language.
    /// </summary>
    public static string GetCountryCode()
    {
        // Only a stored "UN" or empty code is resolved. Any other stored code is returned as it
        // is, without reading the network code.
        if (mainUserInfo.countryCode == "UN" || mainUserInfo.countryCode == string.Empty)
        {
            string code = gdprCountryCode;
            // Falls back to the device language when the network code isn't two letters. For
            // example, "none" on a Japanese device gives "JP", and unlisted languages give "US".
            if (null == code || code.Length != 2)
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Korean: code = "KR"; break;
                    case SystemLanguage.Japanese: code = "JP"; break;
                    case SystemLanguage.ChineseTraditional: code = "TW"; break;
                    case SystemLanguage.Spanish: code = "ES"; break;
                    case SystemLanguage.Portuguese: code = "PT"; break;
                    case SystemLanguage.Indonesian: code = "ID"; break;
                    default: code = "US"; break;
                }
            }
            // Upper-casing stores a network "kr" as "KR", which matches the upper-case lookup in
            // CountryCodeDatabase. Saving it means later calls skip this block.
            mainUserInfo.countryCode = code.ToUpper();
            mainUserInfo.SaveData();
        }

        return mainUserInfo.countryCode;
    }

    /// <summary>
    /// The language chosen in the settings, else the device language.
    /// </summary>
    public static LanguageType GetSystemLanguage()
    {
        // The saved name must match a LanguageType member exactly, since Enum.IsDefined compares
        // strings case-sensitively. An empty or unknown name falls back to the device language.
        string language = Prefs.GetString(PrefsKeys.Language);
        if (language != string.Empty && Enum.IsDefined(typeof(LanguageType), language))
            return EnumUtil<LanguageType>.Parse(language);

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean: return LanguageType.Korean;
            case SystemLanguage.Japanese: return LanguageType.Japanese;
            case SystemLanguage.ChineseTraditional: return LanguageType.Chinese_Traditional;
            case SystemLanguage.Spanish: return LanguageType.Spanish;
            case SystemLanguage.Portuguese: return LanguageType.Portuguese;
            case SystemLanguage.Indonesian: return LanguageType.Indonesian;
            default: return LanguageType.English;
        }
    }

    /// <summary>
    /// The device language code the ad and promotion servers take ("kr" in Korea).
    /// </summary>
    public static string GetDeviceLangByAds()
    {
        // ChineseSimplified gives "cn" here, while GetSystemLanguage maps that same language to
        // English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean: return "kr";
            case SystemLanguage.Japanese: return "jp";
            case SystemLanguage.ChineseTraditional: return "tw";
            case SystemLanguage.ChineseSimplified: return "cn";
            default: return "en";
        }
    }
    #endregion

    #region Resources
    public static string PatchFileFullPathFromDisk
    {
        get { return ResourcePath.PatchFileFullPathFromDisk; }
    }

    // Downloaded patch files may be encrypted; ObjectPoolManager decrypts them (plain ones pass).
    public static bool IsEncryptDir(string filePath)
    {
        // A plain prefix test: any path that starts with the patch folder on disk counts.
        return filePath.StartsWith(PatchFileFullPathFromDisk);
    }

    /// <summary>
    /// Loads a resource; with loadCache it is kept by ObjectPoolManager.
    /// </summary>
    public static UnityEngine.Object ResourceLoad(string path, FileType fileType = FileType.prefab, bool loadCache = false)
    {
        // Splits at the last slash, so "Prefabs/UI/ArcadeRewardResultPanel" becomes folder
        // "Prefabs/UI" and name "ArcadeRewardResultPanel". Without loadCache, or with no slash, it
        // calls Resources.Load directly and ignores fileType.
        int split = path.LastIndexOf('/');
        if (!loadCache || split < 0)
            return Resources.Load(path);

        return ObjectPoolManager.GetResource(path.Substring(0, split), path.Substring(split + 1), fileType);
    }

    public static void ResourceUnload(string path)
    {
        ObjectPoolManager.Release();
    }
    #endregion
}
