using UnityEngine;
using UnityEngine.Advertisements;

public class ADTest : MonoBehaviour
{
    public GameObject loadingTopPanel;
    public UISprite flag;

    string unityAds_Android = "UNITY_ADS_ANDROID_GAME_ID";
    string unityAds_Ios = "UNITY_ADS_IOS_GAME_ID";

    string adcolony_Android = "ADCOLONY_ANDROID_APP_ID";
    string adcolony_zoneString_Android = "ADCOLONY_ANDROID_ZONE_ID";
    string adcolony_Ios = "ADCOLONY_IOS_APP_ID";
    string adcolony_zoneString_Ios = "ADCOLONY_IOS_ZONE_ID";
    string adcolony_appId = string.Empty;
    string adcolony_zoneString = string.Empty;


    string vungle_Android = "VUNGLE_ANDROID_APP_ID";
    string vungle_Ios = "VUNGLE_IOS_APP_ID";

    void Start()
    {
        AdsManager.Instance.Initialize();

        CountryCodeDatabase.Initialize();
        UM_Location.OnLocaleLoaded += OnLocaleLoaded;
        UM_Location.Instance.GetLocale();

#if UNITY_IOS
        Advertisement.Initialize(unityAds_Ios, true);
#else
        Advertisement.Initialize(unityAds_Android, true);
#endif


#if UNITY_ANDROID
        adcolony_appId = adcolony_Android;
        adcolony_zoneString = adcolony_zoneString_Android;
#endif
    }

    void OnDestroy()
    {
        UM_Location.OnLocaleLoaded -= OnLocaleLoaded;
    }

    public void ShowRewardedVideoAd()
    {
        SetLoading();
        AdsManager.Instance.ShowAD(OnAdCallback, SetLoading);
    }

    public void OnAdCallback(AdsManager.AdResult adResult, string msg)
    {
        if (adResult == AdsManager.AdResult.Rewarded)
        {
            PopupDialogController.Create("Ad Reward Success", "Success"
               , PopupType.MB_OK, gameObject, string.Empty, "OnCancel", string.Empty, false);
            return;
        }
        else if (adResult == AdsManager.AdResult.Closed)
        {
            if (loadingTopPanel.gameObject.activeInHierarchy)
            {
                loadingTopPanel.SetActive(false);
            }
            return;
        }

        if (loadingTopPanel.gameObject.activeInHierarchy)
        {
            loadingTopPanel.SetActive(false);
        }
        PopupDialogController.Create("Ad Reward Fail", "Fail : " + msg
           , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
    }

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



    void OnLocaleLoaded(UM_LocaleInfo locale)
    {
        UM_Location.OnLocaleLoaded -= OnLocaleLoaded;

        PopupDialogController.Create("Country", "CountryCode : " + locale.CountryCode + ", DisplayCountry : " + locale.DisplayCountry + ", DisplayLanguage : " + locale.DisplayLanguage
            , PopupType.MB_OK, gameObject, string.Empty, "OnCancel", string.Empty, false);
        flag.spriteName = CountryCodeDatabase.GetNationalFlagName(locale.CountryCode);
    }

    public void OnBanner()
    {
        AdsManager.Instance.LoadBanner();
    }

    public void CloseBanner()
    {
        AdsManager.Instance.DestroyBanner();
    }


    #region UnityAds
    public void OnUnityAds()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleUnityAdsShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            PopupDialogController.Create("UnityAds", "AD Not Ready"
                , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
        }
    }

    #region C8
    private void HandleUnityAdsShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                PopupDialogController.Create("UnityAds", "The ad was successfully shown."
                   , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
                break;
            case ShowResult.Skipped:
                PopupDialogController.Create("UnityAds", "The ad was skipped before reaching the end."
                  , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
                break;
            case ShowResult.Failed:
                PopupDialogController.Create("UnityAds", "The ad failed to be shown."
                  , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
                break;

        }
    }
    #endregion
    #endregion

    #region Adcolony
    public void OnAdcolony()
    {
    }

    void OnVideoStarted()
    {
    }

    void OnVideoFinished(bool ad_shown)
    {
        PopupDialogController.Create("Adcolony", "Ad Finished."
                    , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
    }
    #endregion

    #region Vungle
    public void OnVungle()
    {
    }

    void onAdStartedEvent()
    {
    }

    void adPlayableEvent(bool playable)
    {
        PopupDialogController.Create("Vungle", "adPlayableEvent: " + playable
                   , PopupType.MB_OK, null, "OnConfirm", "OnCancel", string.Empty, false);
    }
    #endregion

}
