/*
 * Drives the game end to end through the Play helper, using taps, touches, key presses and
 * simulated seconds, to check ads, the video-icon reward ladder, the native bridge, the ad and
 * billing test scenes, social reports, cloud save and quitting mid-stage. Each test flips static
 * test switches such as NativeAdPay.TestFill, Advertisement.TestFill,
 * UM_GameServiceManager.TestSignIn or VelrovoGoogleIAB.TestPay. It then asserts on popups, the
 * saved user info, PlayerPrefs and lines captured from Engine.Log. xUnit builds a new instance for
 * every test, so the constructor and Dispose wrap each test: one hooks the log list in, the other
 * resets the Advertisement, sign-in and network switches and sends logging back to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

// Ads, the ad and billing test scenes, social, cloud save and quitting in a stage.
public class AdsSocialTests : IDisposable
{
    /// <summary>
    /// Collects every line the game logs, so tests can assert on native-bridge messages such as
    /// "native showFullAd: 13".
    /// </summary>
    readonly List<string> log = new List<string>();

    public AdsSocialTests()
    {
        // Engine.Log is pointed at the list's Add, so messages are captured instead of printed;
        // each test gets a fresh, empty list.
        Engine.Log = log.Add;
    }

    public void Dispose()
    {
        // These switches are static and outlive the test instance, so they are set back here for
        // the next test.
        Advertisement.TestFill = false;
        Advertisement.TestResult = ShowResult.Finished;
        UM_GameServiceManager.TestSignIn = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Engine.Log = Console.WriteLine;
    }

    // The newest popup's title and text.
    static string Popup()
    {
        // With no popup this gives null, so the caller's assertion fails instead of this helper
        // throwing.
        PopupDialogController popup = Engine.FindAll<PopupDialogController>().LastOrDefault();
        return popup == null ? null : popup.titleLabel.text + ": " + popup.contextLabel.text;
    }

    static void SignIn()
    {
        // The switch is set before Connect; the social and cloud-save tests only see reports and a
        // successful save after this call.
        UM_GameServiceManager.TestSignIn = true;
        UM_GameServiceManager.Instance.Connect();
    }

    static UserInfo Saved()
    {
        // Reads what the game persisted under this key and deserializes it, so assertions check
        // saved data rather than the in-memory Common.mainUserInfo; an absent save reads as an
        // empty string.
        return Serializer.Deserialize<UserInfo>(SecurityPlayerPrefs.GetString("ArcheryChampionUserinfo", string.Empty));
    }

    // A touch at screen pixels (from the bottom-left).
    static void Touch(float x, float y)
    {
        // A press and a release at the same point, then 0.2 s of play so the game can react to the
        // tap.
        Play.Do("press " + x + " " + y);
        Play.Do("release");
        Play.Run(0.2f);
    }

    [Fact]
    public void RewardedVideo_GrantsGoldOnlyWhenWatched()
    {
        MainLobbyController lobby = Play.ToLobby();
        int price = GameDataBase.GetInstance().rewardVideoPrice;
        Assert.Single(Engine.FindAll<AdVedioCallBack>());   // the intro loads the native bridge once
        Play.Do("tap MainLobbyController.ShowRewardedVideoAd");
        // With the video unfilled, nothing is granted: gold stays 0 and the loading panel is
        // closed again after a second.
        Play.Run(1);
        Assert.Equal(0, (int)Common.mainUserInfo.gold);
        Assert.False(lobby.loadingTopPanel.activeSelf);

        NativeAdPay.TestFill = true;
        Play.Do("tap MainLobbyController.ShowRewardedVideoAd");
        Play.Run(1);
        // Once filled, one watch grants exactly rewardVideoPrice, and it is already in the saved
        // data.
        Assert.Equal(price, (int)Saved().gold);
        Assert.StartsWith(StringDatabase.GetString("UI_AdRewardSuccessTitle"), Popup());
    }

    [Fact]
    public void FullScreenAds_ShowAfterTheirDelay()
    {
        Play.ToLobby();
        // Cleared so the checks below see only what the Escape key causes.
        log.Clear();
        Play.Do("key Escape");
        Assert.DoesNotContain("native showFullAd: 13", log);
        // The full-screen ad 13 is not requested at once, but is requested within 0.25 s.
        Play.Run(0.25f);
        Assert.Contains("native showFullAd: 13", log);

        // the pause ad: after 5 s with no touch; a touch starts the wait again
        Play.Do("tap AdVedioCallBack.stratPauseTimer");
        // Trace: 4 s idle, then a touch restarts the wait, then 4 s more is still under 5 s, so ad
        // 11 is absent; 1.5 s later, 5.5 s after the touch, it has been shown.
        Play.Run(4);
        Touch(10, 10);
        Play.Run(4);
        Assert.DoesNotContain("native showFullAd: 11", log);
        Play.Run(1.5f);
        Assert.Contains("native showFullAd: 11", log);
    }

    [Fact]
    public void VideoIcon_LadderRewardsEachStepSaved()
    {
        Play.ToLobby();
        NativeAdPay.TestFill = true;
        Touch(100, 10);   // below the icon at the top
        // A touch low on the screen misses the icon, so the counter stays 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Top_Ads_Count"));

        Touch(100, 1200);
        Touch(100, 1200);
        Assert.Equal(2, PlayerPrefs.GetInt("Top_Ads_Count"));
        // After two steps, rifle 1's saved durability is still -1; the third touch sets it to that
        // rifle's full durability.
        Assert.Equal(-1, (int)Saved().riffleDurability[1]);
        Touch(100, 1200);
        Assert.Equal(GameDataBase.GetInstance().GetRifleData(1).durability, (int)Saved().riffleDurability[1]);

        Touch(100, 1200);
        Touch(100, 1200);
        // The fourth and fifth steps leave bullet count 1 at 0; the sixth gives that bullet's full
        // count.
        Assert.Equal(0, (int)Saved().bulletCount[1]);
        Touch(100, 1200);
        Assert.Equal(GameDataBase.GetInstance().GetBulletData(1).count, (int)Saved().bulletCount[1]);
        Touch(100, 1200);
        // The seventh touch pays 2 cash, both saved and shown on the lobby label, while the stored
        // count reads 6.
        Assert.Equal(2, (int)Saved().cash);
        Assert.Equal("2", Play.Label("MainLobby/cashLabel"));
        Assert.Equal(6, PlayerPrefs.GetInt("Top_Ads_Count"));

        // With the icon hidden, the same touch pays nothing, so cash stays 2.
        Evledex4Unity.Instance.HiddenVideoIcon();
        Touch(100, 1200);
        Assert.Equal(2, (int)Saved().cash);
    }

    [Fact]
    public void NativeBridge_LoadsItsClassesAndReachesThem()
    {
        Play.Start("AdViewScene");
        Evledex4Unity.Instance.Load();
        Play.Run(0.1f);
        // Load logs the bridge's class names joined by an underscore, and creates the two callback
        // objects checked below.
        Assert.Contains("+++--- name: com.evledex.sdk.AdSdk_com.evledex.sdk.PaySdk", log);
        Assert.NotNull(GameObject.Find("AdVedioCallBack").GetComponent<AdVedioCallBack>());
        Assert.NotNull(GameObject.Find("PayCallback").GetComponent<AdPayCallback>());

        Evledex4Unity.Instance.ShowToast("hello");
        Evledex4Unity.Instance.ShowVideoRewardDlg(300);
        Evledex4Unity.Instance.ExitGame();
        Evledex4Unity.Instance.FbShare();
        Assert.Contains("native toast: hello", log);
        Assert.Contains("native showAlertDialog: Congratulations! Get a double rewards, Gold: 300", log);
        Assert.Contains("native showExitDialog: Are you sure exit game?", log);
        Assert.Contains("native shareFb: ", log);
        // now counts seconds since 1970 from the local clock (DateTime.Now, not UTC); the check
        // allows 2 s either way.
        long now = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        Assert.InRange(Evledex4Unity.Instance.getFakeServerTime(), now - 2, now + 2);
    }

    [Fact]
    public void AdMobTestScene_ButtonsAndRewardPopup()
    {
        Play.Start("AdMobMediationTest");
        Play.Run(0.1f);
        // These taps only have to run without throwing; nothing is asserted about them.
        foreach (string button in new[] { "OnRequestSmallBanner", "OnRequestMiddleBanner", "OnHideBanner", "OnDestroyBanner", "OnRequestInterstitial", "OnReqeustRewarded" })
            Play.Do("tap AdMobMediationTest." + button);
        Play.Do("tap AdMobMediationTest.OnShowInterstitial");
        Assert.Equal("Interstitial Close: Interstitial Close", Popup());

        // the scene's start loads the native bridge: the video is not filled
        Play.Do("tap AdMobMediationTest.OnShowRewardBasedVideo");
        Play.Run(1);
        // The unfilled video reaches the callback as result 0 and grants nothing.
        Assert.Contains("+++AdVedioCallBack handleResult: 0", log);
        NativeAdPay.TestFill = true;
        Play.Do("tap AdMobMediationTest.OnShowRewardBasedVideo");
        Play.Run(1);
        Assert.Equal("Show Vidio Success: Vidio Reward : 2000", Popup());

        // offline: only the close callback, which switches the loading panel
        Application.internetReachability = NetworkReachability.NotReachable;
        Play.Do("tap AdMobMediationTest.OnShowRewardBasedVideo");
        // Offline, the loading panel is left showing.
        Assert.True(Play.Find<AdMobMediationTest>().loadingTopPanel.activeSelf);

        Play.Do("tap AdMobMediationTest.FaceBook");
        // The FaceBook button switches to the native-bridge scene.
        Assert.Equal("AdViewScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnityAdsTestScene_CountryAndVideoResults()
    {
        Play.Start("ADTest");
        Play.Run(0.1f);
        ADTest test = Play.Find<ADTest>();
        // With no setup, the scene reports US and English, and picks the matching flag sprite.
        Assert.Equal("Country: CountryCode : US, DisplayCountry : United States, DisplayLanguage : English", Popup());
        Assert.Equal(CountryCodeDatabase.GetNationalFlagName("US"), test.flag.spriteName);

        Play.Do("tap ADTest.OnUnityAds");
        Assert.Equal("UnityAds: AD Not Ready", Popup());
        Advertisement.TestFill = true;
        Play.Do("tap ADTest.OnUnityAds");
        Assert.Equal("UnityAds: The ad was successfully shown.", Popup());
        Advertisement.TestResult = ShowResult.Skipped;
        Play.Do("tap ADTest.OnUnityAds");
        Assert.Equal("UnityAds: The ad was skipped before reaching the end.", Popup());
        Advertisement.TestResult = ShowResult.Failed;
        Play.Do("tap ADTest.OnUnityAds");
        Assert.Equal("UnityAds: The ad failed to be shown.", Popup());

        Play.Do("tap ADTest.OnBanner");
        Play.Do("tap ADTest.CloseBanner");
    }

    [Fact]
    public void UnityAdsTestScene_ShowsTheDevicesLocale()
    {
        // A lowercase "kr" network country is shown upper-cased as KR, with the Korean display
        // names.
        Play.Start("ADTest", () => { NativeAdPay.NetworkCountry = "kr"; Application.systemLanguage = SystemLanguage.Korean; });
        Play.Run(0.1f);
        Assert.Equal("Country: CountryCode : KR, DisplayCountry : South Korea, DisplayLanguage : Korean", Popup());
        Assert.Equal(CountryCodeDatabase.GetNationalFlagName("KR"), Play.Find<ADTest>().flag.spriteName);
    }

    [Fact]
    public void BillingTestScene_ShowsThePluginsAnswers()
    {
        Play.Start("VelrovoGoogleIABTest");
        Play.Run(0.1f);
        Play.Do("tap VelrovoGoogleIABTestController.OnBuyItem archerybigm_cash_3000");
        // TestPay is off, so the billing stub answers the purchase with OnError(-1005), the
        // user-cancelled code, after setup 0 and the purchase start.
        Assert.Equal("OnSetupFinished >  > 0\nOnPurchaseStart > archerybigm_cash_3000 > archerybigm_cash_3000\nOnError > archerybigm_cash_3000 > Error : -1005",
            Play.Label("VelrovoGoogleIABTest/stateList"));

        VelrovoGoogleIAB.TestPay = true;
        // TestPay is reset in finally, because Dispose leaves it alone.
        try { Play.Do("tap VelrovoGoogleIABTestController.OnBuyItem archerybigm_cash_5000"); }
        finally { VelrovoGoogleIAB.TestPay = false; }
        Assert.EndsWith("\nOnPurchaseFinished > archerybigm_cash_5000 selectedItem archerybigm_cash_5000", Play.Label("VelrovoGoogleIABTest/stateList"));
    }

    [Fact]
    public void Social_SendsUnlocksAndScoresOnlyWhenConnected()
    {
        Play.ToLobby();
        // 43 achievements and three leaderboards are expected to be configured.
        Assert.Equal(43, UltimateMobileSettings.Instance.Achievements.Count);
        Assert.Equal(new[] { "SingleStage", "SingleMode", "Battle" }, UltimateMobileSettings.Instance.Leaderboards.Select(l => l.id));

        UM_GameServiceManager service = UM_GameServiceManager.Instance;
        Common.mainUserInfo.level = 10;
        Common.mainUserInfo.expValue = 50;
        SocialManager.Instance.UpdateAchievementDatas();
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);
        Assert.Equal(0, service.GetAchievementProgressInSteps("Level10"));
        // Before sign-in, neither achievement steps nor scores reach the service.
        Assert.Empty(service.scores);

        SignIn();
        SocialManager.Instance.UpdateAchievementDatas();
        SocialManager.Instance.UpdateLeaderBoard(GamePlayMode.Single_Stage);
        // Level 10 unlocks the Level10 step but not Level20; the SingleStage score of 50 matches
        // the expValue set above.
        Assert.Equal(1, service.GetAchievementProgressInSteps("Level10"));
        Assert.Equal(0, service.GetAchievementProgressInSteps("Level20"));
        Assert.Equal(50, service.scores["SingleStage"]);
    }

    [Fact]
    public void CloudSave_AnswersTheListenerWithItsResult()
    {
        MainLobbyController lobby = Play.ToLobby();
        // Not signed in, the save answers the lobby with the failure text at the end of a popup.
        GameCloudSaveManager.Instance.SaveToCloud(lobby.gameObject, "RewardAdsEndCloudSave", true);
        Assert.EndsWith(" \n" + StringDatabase.GetString("UI_CloudSaveFail"), Popup());

        NativeAdPay.TestFill = true;
        SignIn();
        Play.Do("tap MainLobbyController.ShowRewardedVideoAd");
        Play.Run(1);
        // After sign-in, the rewarded video's cloud save reports success.
        Assert.EndsWith(" \n" + StringDatabase.GetString("UI_CloudSaveSuccess"), Popup());
    }

    [Fact]
    public void QuitInAStage_RecordsTheRound()
    {
        MainLobbyController lobby = Play.ToLobby();
        lobby.OnEnterStage(GameDataBase.GetInstance().stageDatase[0]);
        // Five seconds let the stage load, so its managers exist before quitting.
        Play.Run(5);
        InGameManager game = Common.InGameManager;

        // a time race in its second round: the arcade rank is recorded
        GameManager.Instance.gamePlayMode = GamePlayMode.Single_Mode;
        // Moving to the next spot makes this the second round, and quitting stores rank 2.
        ArcadeModeManager.Instance.LoadNextSpotData();
        Application.Quit();
        Assert.Equal(2, PlayerPrefs.GetInt("ArcadeModeRank"));

        // an unfinished world-cup round is lost
        GameManager.Instance.gamePlayMode = GamePlayMode.Single_World_Cup;
        InWorldCup.Instance.tmpResult = 0;
        Application.Quit();
        // Quitting turns the result from 0 into 1, a lost round.
        Assert.Equal(1, InWorldCup.Instance.tmpResult);

        // an AI battle left after its 10th turn goes to the higher score, before it, to the rival
        GameManager.Instance.gamePlayMode = GamePlayMode.Multi_1;
        MultiAIManager.Instance.isMultiAIStart = true;
        NetworkManager.Instance.turnCount = 10;
        NetworkManager.Instance.myScore = 30;
        NetworkManager.Instance.rivalScore = 20;
        Application.Quit();
        // At turn 10, 30 against 20 gives result 0; at turn 9, the same scores give 1.
        Assert.Equal(0, InWorldCup.Instance.tmpResult);
        NetworkManager.Instance.turnCount = 9;
        Application.Quit();
        Assert.Equal(1, InWorldCup.Instance.tmpResult);
    }
}
