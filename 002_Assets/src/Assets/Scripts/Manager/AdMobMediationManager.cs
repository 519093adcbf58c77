/*
 * Wraps ad display behind a lazily created singleton MonoBehaviour. The interstitial Show methods
 * log and call their close callback at once. Rewarded video is handed to Evledex4Unity, and its
 * outcome comes back through callbacks registered with AdVedioCallBack. ShowRewardBasedVideo
 * stores the result and close callbacks in fields; OnVideoAdFailedToLoad clears them, and the
 * CloseInterstitial coroutines consume the close callback. Those coroutines wait half a second,
 * restore music and sound effects from saved settings when the matching IsPlaying flag is set,
 * fire the stored close callback once and then request the next interstitial. The Handle* methods
 * only write ad events to the Unity log.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobMediationManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance; it stays null until the first Instance read finds or creates a
	/// component.
	/// </summary>
	private static AdMobMediationManager _instance;

	private int stansAssetBannerId;
	private bool isShowStansAssetBanner;

	private float timer;
	private int waitingTime;

	private string bannerId = string.Empty;

	private bool isInitialized;

	private string videoAdLoadFailMsg = string.Empty;


	/// <summary>
	/// Outcome passed to resultCallback; ShowRewardBasedVideo reports only Rewarded and Closed,
	/// each with an empty message.
	/// </summary>
	public enum AdsResult
	{
		LoadFail,
		Rewarded,
		Closed
	}


	/// <summary>
	/// Callbacks for the current rewarded request, set together by ShowRewardBasedVideo and cleared
	/// together by OnVideoAdFailedToLoad; closeCallback is also what the CloseInterstitial
	/// coroutines invoke and then null out.
	/// </summary>
	private System.Action<AdsResult, string> resultCallback;
	private System.Action closeCallback;


	/// <summary>
	/// Returns the cached instance, else the first one found in loaded scenes, else a new
	/// GameObject carrying this component. Only a newly created object is marked DontDestroyOnLoad;
	/// one found in a scene keeps that scene's lifetime.
	/// </summary>
	public static AdMobMediationManager Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = FindObjectOfType<AdMobMediationManager>();
				if (!_instance)
				{
					GameObject container = new GameObject("AdMobMediationManager");
					_instance = container.AddComponent(typeof(AdMobMediationManager)) as AdMobMediationManager;
					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	#region ===KOREA===

    /// <summary>
    /// Interstitial state flags; OnCloseInterstitial resets the first two to false when an
    /// interstitial closes.
    /// </summary>
    public bool isPlayInterstitial;
    public bool isLoadedInterstitial;
    public bool isInterstitialLoading;

    /// <summary>
    /// When true, the close coroutines re-apply the saved BGM or SFX setting after an ad; each
    /// coroutine clears both flags afterwards, so a restore applies to one close only.
    /// </summary>
    public bool IsPlayingBGM;
    public bool IsPlayingSFX;

    string _strAdSmallBannerUnitID_Adx = string.Empty;
    string _strAdSmallBannerUnitID = string.Empty;
    string _strAdMiddleBannerUnitID = string.Empty;
    string _strAdInterstitialUnitID_Adx = string.Empty;
    string _strAdInterstitialUnitID = string.Empty;
    string _strAdRewardedUnitID = string.Empty;

    BannerView _SmallBannerView_Adx = null;
    BannerView _SmallBannerView = null;
    NativeExpressAdView _MiddleBannerView = null;
    public InterstitialAd _Interstitial_Adx = null;
    public InterstitialAd _Interstitial = null;
    RewardBasedVideoAd _RewardBasedVideo = null;
    #endregion

    /// <summary>
    /// Delegates setup to ExtraSDKManager.Instance.
    /// </summary>
    public void Initialize()
    {
        ExtraSDKManager.Instance.Initialize();
    }

    #region ===KOREA===

    /// <summary>
    /// Always returns null, so any caller must cope with a null request.
    /// </summary>
    GoogleMobileAds.Api.AdRequest CreateAdRequest()
    {
        return null;
    }

    public void LoadBannerAdx()
    {
    }

    public void LoadBanner()
    {
    }

    public void HideBanner()
    {
        Debug.Log("Hide Banner.");
    }

    public void DestroyBanner()
    {
        Debug.Log("Destroy Banner.");
    }

    /// <summary>
    /// 네이티브
    /// </summary>
    public void RequestMiddleBanner()
    {
        Debug.Log("Request Middle Banner.");
    }

    #region +++ ADX

    /// <summary>
    /// 전면 보드
    /// </summary>
    public void LoadInterstitialAdx()
    {
        Debug.Log("Request Interstitial Adx.");
    }

    /// <summary>
    /// Logs through Evledex4Unity and calls closeCallback straight away without showing anything;
    /// the argument is invoked, not stored, so it must not be null and CloseInterstitialAdx never
    /// sees it.
    /// </summary>
    public void ShowInterstitialAdx(System.Action closeCallback)
    {
        Evledex4Unity.Instance.plusLog("AdMobMediationManager.ShowInterstitialAdx");

        closeCallback();
    }

    public void OnCloseInterstitialAdx(object sender = null, System.EventArgs args = null)
    {
    }

    /// <summary>
    /// Coroutine that waits half a second, then restores audio and resumes the caller. Settings are
    /// read with a default of true, so with no saved value the audio is switched back on.
    /// </summary>
    public IEnumerator CloseInterstitialAdx()
    {
        Debug.Log("CloseInterstitialAdx");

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

        // The field is cleared after the call so a stored close callback fires at most once, even
        // if several close coroutines run.
        if (null != closeCallback)
        {
            closeCallback();
            closeCallback = null;
        }

        // Ends by requesting the next Adx interstitial.
        LoadInterstitialAdx();
    }

    #endregion +++ ADX

    /// <summary>
    /// 전면 보드
    /// </summary>
    public void LoadInterstitial()
    {
        Debug.Log("Request Interstitial.");
    }
    /// <summary>
    /// 전면 보드 호출
    /// </summary>
    /// <param name="closeCallback">전면 보드 끄기 콜백</param>
    public void ShowInterstitial(System.Action closeCallback)
    {
        // Like ShowInterstitialAdx, this only logs and then invokes the passed callback at once; a
        // null argument throws.
        Evledex4Unity.Instance.plusLog("AdMobMediationManager.ShowInterstitial");

        closeCallback();
    }

    /// <summary>
    /// 전면 보드 끄기
    /// </summary>
    public void OnCloseInterstitial(object sender = null, System.EventArgs args = null)
    {
        Debug.Log("OnCloseInterstitial");

        // Marks the interstitial as neither playing nor loaded before the delayed cleanup starts.
        isPlayInterstitial = false;
        isLoadedInterstitial = false;

        // Detaches this handler from the ad's close event so the same InterstitialAd instance
        // cannot trigger it again.
        if (_Interstitial != null)
        {
            _Interstitial.OnAdClosed -= OnCloseInterstitial;
        }

        // StartCoroutine needs this component's GameObject to be active; the audio and callback
        // work happens in CloseInterstitial half a second later.
        StartCoroutine(CloseInterstitial());
    }
    /// <summary>
    /// 전면 보드 끄기
    /// </summary>
    public IEnumerator CloseInterstitial()
    {
        // Same sequence as CloseInterstitialAdx, but it ends by requesting a regular interstitial.
        Debug.Log("CloseInterstitial");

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

        if (null != closeCallback)
        {
            closeCallback();
            closeCallback = null;
        }

        LoadInterstitial();
    }

    /// <summary>
    /// 비디오광고 로드 체크
    /// </summary>
    public void CheckLoadReward()
    {
    }
    /// <summary>
    /// 비디오광고 요청
    /// </summary>
    public void LoadRewarded()
    {
        Debug.Log("REQUEST REWARDED!");
    }
    /// <summary>
    /// 비디오광고 표시
    /// </summary>
    /// <param name="resultCallback">결과 콜백</param>
    public void ShowRewardBasedVideo(System.Action<AdsResult, string> resultCallback, System.Action closeCallback)
    {
        // With no network the ad is skipped: closeCallback runs immediately, resultCallback is
        // never called, and neither is stored, so any earlier stored callbacks stay in place.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            closeCallback();
            return;
        }

        // Stored in fields so the lambdas below and the close coroutines can reach them after this
        // method returns.
        this.resultCallback = resultCallback;
        this.closeCallback = closeCallback;

        // Requests the video from Evledex4Unity before the result callbacks are registered with
        // AdVedioCallBack.
        Evledex4Unity.Instance.ShowVideoAd("14");

        // The first action reports Rewarded and the second Closed. Both lambdas read
        // this.resultCallback when they run rather than capturing the argument, so a later
        // ShowRewardBasedVideo or OnVideoAdFailedToLoad changes or clears what they call.
        AdVedioCallBack.Instance.SetCallback(() => 
        {
            this.resultCallback(AdsResult.Rewarded,"");
        }, () => this.resultCallback(AdsResult.Closed, ""));
    }
    /// <summary>
    /// 비디오광고 표시
    /// </summary>
    public IEnumerator StartShowAd()
    {
        // Logs, yields once and finishes on the next frame.
        Evledex4Unity.Instance.plusLog("AdMobMediationManager.StartShowAd(IEnumerator)");

        yield return null;
    }

    public void SetSuccessAdsView()
    {
        // Resets the game's shown-interstitial counter to zero.
        GameManager.Instance.showedInterstitialAdCount = 0;
    }

    public void OnVideoAdFailedToLoad()
    {
        // Drops both stored callbacks, so a later close coroutine skips its callback step.
        resultCallback = null;
        closeCallback = null;
    }

    #region ===GOOGLE===

    public void HandleBannerFailedToLoadAdx()
    {
    }

    public void HandleAdLoadedAdx(object sender, System.EventArgs args)
    {
        // The Handle* event methods only log; the FailedToLoad variants include the error text
        // from AdFailedToLoadEventArgs.Message.
        Debug.Log("HandleAdLoaded event received Adx : " + args.ToString());
    }

    public void HandleAdFailedToLoadAdx(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message Adx : " + args.Message);
    }

    public void HandleAdOpenedAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdOpened event received Adx : " + args.ToString());
    }

    public void HandleAdClosedAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosed event received Adx");
    }

    public void HandleAdLeftApplicationAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received Adx");
    }

    public void HandleBannerFailedToLoad()
    {
    }

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received : " + args.ToString());

    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdOpened event received : " + args.ToString());
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received");
    }



    public void HandleNativeExpressAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLoaded event received");
    }

    public void HandleNativeExpresseAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleNativeExpressAdFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleNativeExpressAdOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdOpened event received");
    }

    public void HandleNativeExpressAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdClosed event received");
    }

    public void HandleNativeExpressAdLeftApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleNativeExpressAdAdLeftApplication event received");
    }
    #endregion ===GOOGLE===

    public void HandleInterstitialLoadedAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLoaded event received Adx : " + args.ToString());
    }

    public void HandleInterstitialFailedToLoadAdx(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleInterstitialFailedToLoad event received with message Adx : " + args.Message);
    }

    public void HandleInterstitialOpenedAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received Adx : " + args.ToString());
    }

    public void HandleInterstitialClosedAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received Adx");
    }

    public void HandleInterstitialLeftApplicationAdx(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received Adx");
    }


    #region ===GOOGLE===

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLoaded event received : " + args.ToString());
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received : " + args.ToString());
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received");
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoLoaded event received " + args.ToString());
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
    }
    /// <summary>
    /// Waits one second and then requests the next rewarded video.
    /// </summary>
    private IEnumerator RewardedDone()
    {
        yield return new WaitForSeconds(1.0f);

        LoadRewarded();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
    }
    #endregion ===GOOGLE===

    #endregion ===KOREA===

}
