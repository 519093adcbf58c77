/*
 * Test scene controller that wires UI buttons to AdMobMediationManager for banners, interstitials
 * and rewarded video. Awake loads game data, then Start initializes the ad, platform, prefs, sound
 * and user-info singletons, so the buttons are meant to be used only after Start. A rewarded-video
 * result comes back through OnAdCallback. It stores a success flag and an amount in fields that
 * AddRewardAds reads half a second later, when it closes the loading panel and shows a popup.
 * SetLoading is handed to the manager as a callback and toggles that same panel.
 */
using GoogleMobileAds.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdMobMediationTest : MonoBehaviour
{
    public UILabel m_Status;
    public GameObject loadingTopPanel;

    bool isRewardAdsSuccess = false;
    int rewardVideoPrice;

    void Awake()
    {
        GameDataBase.GetInstance().LoadData();
    }

    void Start()
    {
        AdMobMediationManager.Instance.Initialize();
        // Resets the shared interstitial counter on GameManager each time this scene starts.
        GameManager.Instance.showedInterstitialAdCount = 0;

        PlatformToolsManager.Instance.Initialize();
        Prefs.Initialize();

        SoundManager.Instance.InitializeBGM();

        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();
    }

    #region Banner

    public void OnRequestSmallBanner()
    {
        AdMobMediationManager.Instance.LoadBannerAdx();
    }

    public void OnRequestMiddleBanner()
    {
        AdMobMediationManager.Instance.RequestMiddleBanner();
    }
    #endregion
    #region Interstitial
    public void OnRequestInterstitial()
    {
        AdMobMediationManager.Instance.LoadInterstitialAdx();
    }

    public void OnShowInterstitial()
    {
        // Prefers the Adx interstitial when one has been loaded through OnRequestInterstitial, and
        // otherwise falls back to the manager's plain interstitial; both receive InterstitialClose
        // as their callback.
        if (AdMobMediationManager.Instance._Interstitial_Adx != null)
        {
            AdMobMediationManager.Instance.ShowInterstitialAdx(InterstitialClose);
        }
        else
        {
            AdMobMediationManager.Instance.ShowInterstitial(InterstitialClose);
        }
    }

    public void InterstitialClose()
    {
        PopupDialogController.Create("Interstitial Close", "Interstitial Close", PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
    }
    #endregion Interstitial

    public void OnHideBanner()
    {
        AdMobMediationManager.Instance.HideBanner();
    }

    public void OnDestroyBanner()
    {
        AdMobMediationManager.Instance.DestroyBanner();
    }

    #region RewardVideo
    public void OnReqeustRewarded()
    {
        AdMobMediationManager.Instance.LoadRewarded();
    }

    public void OnShowRewardBasedVideo()
    {
        AdMobMediationManager.Instance.ShowRewardBasedVideo(OnAdCallback, SetLoading);
    }

    /// <summary>
    /// Rewarded means success with 2000. Closed hides the panel at once and shows no popup. Any
    /// other result is treated as a failure showing 1000, so only the first and last cases start
    /// AddRewardAds.
    /// </summary>
    public void OnAdCallback(AdMobMediationManager.AdsResult adResult, string msg)
    {
        if (adResult == AdMobMediationManager.AdsResult.Rewarded)
        {
            isRewardAdsSuccess = true;
            rewardVideoPrice = 2000;
            StartCoroutine(AddRewardAds());
            return;
        }
        else if (adResult == AdMobMediationManager.AdsResult.Closed)
        {
            isRewardAdsSuccess = false;
            rewardVideoPrice = 0;
            loadingTopPanel.SetActive(false);
            return;
        }

        isRewardAdsSuccess = false;
        rewardVideoPrice = 1000;
        StartCoroutine(AddRewardAds());
    }

    public IEnumerator AddRewardAds()
    {
        // The half-second wait comes before the panel is hidden and the popup is built from the
        // fields set in OnAdCallback.
        yield return new WaitForSeconds(0.5f);
        {
            loadingTopPanel.SetActive(false);
            if (isRewardAdsSuccess)
            {
                PopupDialogController.Create("Show Vidio Success", "Vidio Reward : " + rewardVideoPrice.ToString()
                    , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
            }
            else
            {
                PopupDialogController.Create("Show Vidio Fail", "Vidio Reward : " + rewardVideoPrice.ToString()
                    , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
            }
        }
    }

    /// <summary>
    /// Toggles by activeInHierarchy, so a panel whose parent is inactive counts as hidden and is
    /// switched on.
    /// </summary>
    public void SetLoading()
    {
        if (loadingTopPanel.gameObject.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }
        else
        {
            loadingTopPanel.SetActive(true);
        }
    }
    #endregion RewardVideo

    public void FaceBook()
    {
        SceneManager.LoadScene("AdViewScene");
    }
}
