/*
 * Provides a lazily created singleton for ad handling. Its fields hold per-network ids, load state
 * and callbacks, and most of its entry points do nothing when called. ShowBanner and ShowVideoAD
 * write a line through Evledex4Unity and return, while StartShowAd and PlayShowAd are coroutines
 * that end on their first step. CloseInterstitial carries the full close sequence: after half a
 * second it restores audio from saved settings when flagged, fires the stored close callback once
 * and calls LoadInterstitial.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; it is filled on first access.
    /// </summary>
    private static AdsManager _instance;

    private float timer;
    private int waitingTime;

    private string bannerId = string.Empty;
    private string interstitialId = string.Empty;
    private string videoId = string.Empty;

    private string unityAds_Android = string.Empty;
    private string unityAds_Ios = string.Empty;

    private string adcolony_Android = string.Empty;
    private string adcolony_zoneString_Android = string.Empty;
    private string adcolony_Ios = string.Empty;
    private string adcolony_zoneString_Ios = string.Empty;
    private string adcolony_appId = string.Empty;
    private string adcolony_zoneString = string.Empty;

    private string vungle_Android = string.Empty;
    private string vungle_Ios = string.Empty;

    private bool vungle_Ready = true;

    private AdRequest request = null;
    private AdRequest request_test = null;
    private BannerView bannerView = null;

    private int stansAssetBannerId;
    private bool isShowStansAssetBanner;

    /// <summary>
    /// Starts at Size, so it matches none of the three networks.
    /// </summary>
    private SelectAds selectAds = SelectAds.Size;

    public enum AdResult
    {
        LoadFail,
        Rewarded,
        Closed
    }

    /// <summary>
    /// Networks to choose from; Size comes last and so has the value 3, the count of the entries
    /// before it.
    /// </summary>
    private enum SelectAds
    {
        UnityAds,
        Adcolony,
        Vungle,
        Size
    }

    private enum AdLoadState
    {
        Already,
        Loading,
        Loaded,
        Show,
        Failed
    }

    private InterstitialAd interstitial = null;

    private System.Action<AdResult, string> resultCallback;
    private System.Action closeCallback;

    private bool setRewardEvent = false;
    private AdLoadState adLoadState = AdLoadState.Already;
    private string adLoadFailMsg = string.Empty;
    public bool isAdStart = false;

    private bool unityAdsShowFail = false;
    private bool adcolonyShowFail = false;
    private bool vungleShowFail = false;

    private float vungleAdTimer = 0;
    private bool isVungleAdStarted = false;
    private bool isVungleAdStartedvideo = false;

    public bool isPlayInterstitial;
    public bool isLoadedInterstitial;
    public bool isInterstitialLoading;

    /// <summary>
    /// These are private here, so only this class can set them; CloseInterstitial checks them and
    /// then clears both.
    /// </summary>
    private bool IsPlayingBGM;
    private bool IsPlayingSFX;

    /// <summary>
    /// Returns the cached instance, else one found in loaded scenes, else a new GameObject named
    /// AdsManager that is kept across scene loads.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType<AdsManager>();
                if (!_instance)
                {
                    GameObject container = new GameObject();
                    container.name = "AdsManager";
                    _instance = container.AddComponent(typeof(AdsManager)) as AdsManager;
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }

    public void Initialize()
    {
    }

    private void SetEvents()
    {
       
    }

    public void AdLoad()
    {

    }
    #region Topon  Banner

    public void LoadBanner()
    {

    }
    #endregion  Topon  Banner

    //--------------GoogleAd------------------------------
    public void ShowBanner()
    {
        // Only logs the call through Evledex4Unity; no banner is created here.
        Evledex4Unity.Instance.plusLog("AdsManager.ShowBanner");
    }

    public void HideBanner()
    {
    }

    public void DestroyBanner()
    {
    }
    #region Topon  interstitial

    /// <summary>
    /// 전면 보드
    /// </summary>
    public void LoadInterstitial()
    {
    }

    /// <summary>
    /// 전면 보드 호출
    /// </summary>
    /// <param name="closeCallback">전면 보드 끄기 콜백</param>
    public void ShowInterstitial(System.Action closeCallback)
    {
    }
    #endregion Topon  interstitial

    /// <summary>
    /// 전면 보드 끄기
    /// </summary>
    public void OnCloseInterstitial(object sender = null, System.EventArgs args = null)
    {
    }

    /// <summary>
    /// 전면 보드 끄기
    /// </summary>
    public IEnumerator CloseInterstitial()
    {
        Debug.Log("CloseInterstitial");

        // After half a second, audio is re-enabled from saved settings (default true) only where
        // the matching flag is set, and both flags are then cleared.
        yield return new WaitForSeconds(0.5f);

        if (IsPlayingBGM)
        {
            SoundManager.Instance.SetEnableBGM(Prefs.GetBoolean(PrefsKeys.SettingBGM, true));
        }

        if (IsPlayingSFX)
        {
            SoundManager.Instance.SetEnableSFX(Prefs.GetBoolean(PrefsKeys.SettingSFX, true));
        }

        IsPlayingBGM = false;
        IsPlayingSFX = false;

        // Nulling the field after the call makes the stored callback fire at most once.
        if (null != closeCallback)
        {
            closeCallback();
            closeCallback = null;
        }

        // Finishes by calling LoadInterstitial, which does nothing in this class.
        LoadInterstitial();
    }
    /// <summary>
    /// 전면 보드 로드 완료
    /// </summary>
    public void OnAdLoadedInterstitial(object sender, System.EventArgs args)
    {
    }
    /// <summary>
    /// 전면 보드 로드 실패
    /// </summary>
    public void OnAdFailedToLoadInterstitial(object sender, System.EventArgs args)
    {
    }

    /// <summary>
    /// 광고 표시
    /// </summary>
    /// <param name="resultCallback">결과 콜백</param>
    /// <param name="closeCallback">광고 끄기 콜백</param>
    public void ShowAD(System.Action<AdResult, string> resultCallback, System.Action closeCallback)
    {
    }

    /// <summary>
    /// 광고 표시
    /// </summary>
    public IEnumerator StartShowAd()
    {
        // Ends the coroutine on its first step without yielding a value.
        yield break;
    }

    #region ===GOOGLEAD===

    public void OnAdLoaded(object sender, System.EventArgs args)
    {
    }

    public void OnAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
    }

    public void OnAdClosed(object sender, System.EventArgs args)
    {
    }

    public void OnAdRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
    }
    #endregion GOOGLEAD

    #region Universe
    public void ShowVideoAD(System.Action<AdResult, string> resultCallback, System.Action closeCallback)
    {
        // Only logs the call; neither callback is stored or invoked, so the caller gets no result
        // from this method.
        Evledex4Unity.Instance.plusLog("AdsManager.ShowVideoAD");
    }

    public IEnumerator PlayShowAd()
    {
        // Like StartShowAd, this ends without yielding.
        yield break;
    }

    public void OnVideoAdFailedToLoad()
    {
    }

    public void OnVideoAdClosed()
    {
    }

    public void OnVideoAdRewarded()
    {
    }
    #endregion Universe

    private void HandleUnityAdsShowResult(ShowResult result)
    {

    }

    public void OnUnityAds()
    {

    }

    public void OnAdcolony()
    {

    }

    void OnVideoStarted()
    {
    }
        

    void OnVideoFinished(bool ad_shown)
    {
    }

    public void OnVungle()
    {

    }
    
    /// <summary>
    /// Unity calls FixedUpdate on each physics step while the component is enabled; the body here
    /// is empty.
    /// </summary>
    void FixedUpdate()
    {
    }
    private void onAdStartedEvent()
    {
    }
    private void adPlayableEvent(bool playable) 
    {
    }
}
