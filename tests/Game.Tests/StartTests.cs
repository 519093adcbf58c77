/*
 * Checks the way from the 0_Intro scene to the 1_Lobby scene under different device language,
 * network country and server replies, and checks the UserInfo save rules on a fresh save.
 * Play.Start takes a device callback that sets the language or a country. The value it returns is
 * handed to Play.Restart so a second start reads the same save. Quitting is checked in a separate
 * host process with its own data folder, because the game ends its process to quit.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start, from the intro through privacy, GDPR and loading to the lobby; the user save.
public class StartTests
{
    static string Scene() { return SceneManager.GetActiveScene().name; }

    // Runs frames until the lobby is loaded, or the time is up.
    static bool RunToLobby(float seconds)
    {
        // Counts 35 frames per second asked for: 15 s allows up to 525 frames. It stops early once
        // the lobby is active.
        for (int i = 0; i < seconds * 35 && Scene() != "1_Lobby"; i++) Engine.Frame();
        return Scene() == "1_Lobby";
    }

    [Fact]
    public void IntroShowsVersionGroupThenLoadsEverythingIntoTheLobby()
    {
        Play.Start();
        IntroLoading intro = Play.Find<IntroLoading>();
        Assert.StartsWith("VER.1.0", intro.versionLabel.text);
        // The intro group is up at 1.5 s, and by 2.5 s it has given way to the loading group.
        Play.Run(1.5f);
        Assert.True(intro.introUIGroup.activeSelf);
        Play.Run(1f);
        Assert.False(intro.introUIGroup.activeSelf);
        Assert.True(intro.initLoadingUIGroup.activeSelf);

        bool sawProgress = false;
        // Samples the loading label every frame for up to 600 frames, looking for a "Loading …%"
        // text.
        for (int i = 0; i < 600 && Scene() != "1_Lobby"; i++)
        {
            sawProgress |= intro.loadingLabelDesc.text.StartsWith("Loading ") && intro.loadingLabelDesc.text.EndsWith("%");
            Engine.Frame();
        }
        Assert.Equal("1_Lobby", Scene());
        Assert.True(sawProgress);
        // Loading fills 40 stages, registers shop item 0 as an in-app product and fetches
        // more-game packages and a .png banner.
        Assert.Equal(40, GameDataBase.GetInstance().stageDatase.Count);
        Assert.Contains(UltimateMobileSettings.Instance.InAppProducts, p => p.id == (string)GameDataBase.GetInstance().shopDatase[0].itemId);
        Assert.True(MoreGameManager.Instance.moreGamePackages.Count > 0);
        Assert.EndsWith(".png", GameManager.Instance.crossPromotionBannerImage_url);
        Assert.NotNull(GameManager.Instance.crossPromotionBannerImage);
        Assert.NotNull(Common.mainUserInfo);
    }

    [Fact]
    public void WithNoServerTheFetchesFailAndTheGdprCheckTakesTheEuPath()
    {
        Play.Start();
        // Stopping the server right after start makes the country lookup and fetches fail. The
        // GDPR check then shows, and the EU flag is saved as true.
        GameServer.Stop();
        Play.Run(5);
        GDPRController gdpr = Play.Find<GDPRController>();
        Assert.True(gdpr.introGDPRCheckObject.activeSelf);
        Assert.True(Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, false));
        Play.Do("tap GDPRController.OnAgrre");
        Assert.True(RunToLobby(15));
        // Without a server the banner URL stays empty and no more-game packages load.
        Assert.Equal(string.Empty, GameManager.Instance.crossPromotionBannerImage_url);
        Assert.Empty(MoreGameManager.Instance.moreGamePackages);
    }

    [Fact]
    public void KoreanDeviceWaitsForBothPrivacyBoxes()
    {
        Play.Start(device: () => Application.systemLanguage = SystemLanguage.Korean);
        Play.Run(2.5f);
        IntroLoading intro = Play.Find<IntroLoading>();
        Assert.True(intro.applyTextDialog.activeSelf);
        // One privacy box alone keeps the dialog open and saves nothing; ApplyPrivate is saved
        // only once the second box is ticked.
        Play.Do("tap IntroLoading.OnApplyPrivateTop");
        Play.Run(3);
        Assert.True(intro.applyTextDialog.activeSelf);
        Assert.False(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false));
        Play.Do("tap IntroLoading.OnApplyPrivateBottom");
        Assert.True(Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false));
        Assert.True(RunToLobby(15));
    }

    [Fact]
    public void EuCountryAsksForConsentAndAgreeIsSaved()
    {
        Play.Start(device: () => NativeAdPay.NetworkCountry = "de");
        Play.Run(5);
        Assert.True(Play.Find<GDPRController>().introGDPRCheckObject.activeSelf);
        // Ten seconds in, the game is still in the intro, waiting for an answer.
        Play.Run(5);
        Assert.Equal("0_Intro", Scene());
        Play.Do("tap GDPRController.OnAgrre");
        Assert.True(Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false));
        Assert.True(RunToLobby(15));
    }

    [Fact]
    public void CountryOutsideEuPassesWithoutConsent()
    {
        Play.Start(device: () => NativeAdPay.NetworkCountry = "us");
        Assert.True(RunToLobby(20));
        // The default of true means a false result proves the flag was saved as false.
        Assert.False(Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, true));
    }

    [Fact]
    public void UnknownCountryAsksTheServer()
    {
        // With no network country set, the server's country decides: FR asks for consent, and a
        // restart with US goes to the lobby without it.
        Play.Start(device: () => GameServer.Country = "FR");
        Play.Run(5);
        Assert.True(Play.Find<GDPRController>().introGDPRCheckObject.activeSelf);

        Play.Start(device: () => GameServer.Country = "US");
        Assert.True(RunToLobby(20));
        Assert.False(Common.isGDPRCountry);
    }

    // The game quits by ending its process, so these run the host as a child process.
    static bool HostQuits(string commands)
    {
        string host = Path.Combine(System.AppContext.BaseDirectory, "Host.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
        // A fresh data folder per run under the temp path keeps runs from sharing a save. Country
        // de makes the consent screen appear.
        start.Environment["GAME_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        start.Environment["DEVICE_COUNTRY"] = "de";
        using (Process process = Process.Start(start))
        {
            // "wait 30" and "show" are added after the caller's commands. Closing stdin ends the
            // command stream.
            process.StandardInput.Write(commands + "wait 30\nshow\n");
            process.StandardInput.Close();
            // ReadToEnd returns only when the host closes its output, and the exit wait is capped
            // at 60 s.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit(60000);
            // The host counts as quit if MainLobby never appears in what it printed.
            return !output.Contains("MainLobby");
        }
    }

    [Fact]
    public void DisagreeOrBackOnTheConsentQuits()
    {
        Assert.True(HostQuits("wait 5\ntap GDPRController.OnDisagree\n"));
        Assert.True(HostQuits("wait 5\nkey Escape\n"));
    }

    static UserInfo NewSave()
    {
        // Starts with "none", then initializes prefs and game data before loading a new UserInfo.
        // The new user is also set as Common.mainUserInfo.
        Play.Start("none");
        Prefs.Initialize();
        GameDataBase.GetInstance().LoadData();
        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
        return Common.mainUserInfo;
    }

    [Fact]
    public void UserSaveIsCreatedThenLoadedOnTheNextStart()
    {
        string data = Play.Start();
        Assert.True(RunToLobby(20));
        int gold = Common.mainUserInfo.gold;
        Common.mainUserInfo.SetUserGold(500, "test");
        // Restarting with the same data value loads the save written by the first run, so the 500
        // gold added here is still there.
        Play.Restart(data);
        Assert.True(RunToLobby(20));
        Assert.Equal(gold + 500, (int)Common.mainUserInfo.gold);
    }

    [Fact]
    public void MoneyNeverGoesBelowZero()
    {
        UserInfo user = NewSave();
        // Spending 10 more than the player holds leaves 0 gold and 0 cash, and a later gain adds
        // normally.
        user.SetUserGold(-user.gold - 10, "spend");
        user.SetUserCash(-user.cash - 10, "spend");
        Assert.Equal(0, (int)user.gold);
        Assert.Equal(0, (int)user.cash);
        user.SetUserCash(40, "get");
        Assert.Equal(40, (int)user.cash);
    }

    [Fact]
    public void ItemsBoughtEquippedWornAndRepaired()
    {
        UserInfo user = NewSave();
        user.gold = 5000;
        user.cash = 500;
        // Rifle 1 costs 1000 gold and rifle 3 costs 300 cash (5000 → 4000, 500 → 200), and the new
        // rifle starts at 100 durability.
        user.BuyItem(MainMenuTab.Riffle, 1);
        user.BuyItem(MainMenuTab.Riffle, 3);
        Assert.Equal(4000, (int)user.gold);
        Assert.Equal(200, (int)user.cash);
        Assert.Equal(100, (int)user.riffleDurability[1]);

        user.SetEquipItem(MainMenuTab.Riffle, 1);
        // Equipped rifle 1 adds 0.1 to bullet speed and reload speed, and UpdateEquipItem wears it
        // by 1.
        Assert.Equal(0.1f, user.GetAddBulletSpeed(), 3);
        Assert.Equal(0.1f, user.GetAddReloadSpeed(), 3);
        user.UpdateEquipItem();
        Assert.Equal(99, (int)user.riffleDurability[1]);

        // The 200-gold repair restores durability to 100 and takes gold from 4000 to 3800.
        user.rifleRepair(GameDataBase.GetInstance().GetRifleData(1), BuyType.Gold, 200);
        Assert.Equal(100, (int)user.riffleDurability[1]);
        Assert.Equal(3800, (int)user.gold);

        user.riffleDurability[1] = 0;
        // At zero durability the rifle's reload bonus is 0.
        Assert.Equal(0f, user.GetAddReloadSpeed());
    }

    [Fact]
    public void ExpGivesALevelUpUntilTheMaxLevel()
    {
        UserInfo user = NewSave();
        // 50 exp is short of the level-up; another 60 makes 110 and reaches level 2.
        Assert.False(user.SetUserExpIsLevelUp(50));
        Assert.True(user.SetUserExpIsLevelUp(60));
        Assert.Equal(2, (int)user.level);
        user.level = 10;
        // At level 10 no amount of exp gives a level-up.
        Assert.False(user.SetUserExpIsLevelUp(100000));
    }

    [Fact]
    public void ATouchAtFractionalPixelsIsReadAlikeWhateverTheDecimalMark()
    {
        Play.Start();
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, yet "360.5" must still read as 360.5. The finally
        // block puts the culture back for other tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Play.Do("press 360.5 300"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(360.5f, Input.mousePosition.x);
        // The release ends the press so it does not carry over.
        Play.Do("release");
    }
}
