/*
 * Runs the app's startup: Awake sets up platform tools, UI fitting, screen resolution and frame
 * rate, and Start initializes preferences, login, localized strings and social services before
 * calling ShowSplash. ShowSplash plays the entries of playMovies one after another, if there are
 * any, and then starts StartLoading. StartLoading shows the intro group for two seconds, switches
 * to the loading group, may wait for a privacy agreement, and then runs the GDPR check. Agreeing,
 * or being outside the GDPR region, starts the animated loading label and GameLoadingStart.
 * GameLoadingStart loads data, registers store products, preloads assets and finally opens the
 * "1_Lobby" scene.
 */
using System.Diagnostics;
using Assets.Scripts.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using MMT;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using Debug = UnityEngine.Debug;

/// <summary>
/// RequireComponent makes Unity add a MobileMovieTexture to this object if it lacks one. The movie
/// playback in PlayNextMovie depends on that component.
/// </summary>
[RequireComponent(typeof(MMT.MobileMovieTexture))]
public class IntroLoading : MonoBehaviour
{
    public GameObject introUIGroup;
    public GameObject initLoadingUIGroup;
    public UILabel loadingLabel;
    public UILabel versionLabel;
    public UILabel loadingLabelDesc;
    public GameObject camera;
    public GameObject guiCamera;
    /// <summary>
    /// Awake replaces this list with a new empty one, so any entries set in the inspector are
    /// dropped before ShowSplash reads it.
    /// </summary>
    public List<string> playMovies;
    /// <summary>
    /// Index of the next movie to play. PlayNextMovie advances it, and once it reaches
    /// playMovies.Count the movie phase is over.
    /// </summary>
    public int nowPlayMoiveIndex;
    public MobileMovieTexture m_movieTexture;

    public GameObject applyTextDialog;

	public UIRoot uiRoot;
	public UIAnchor topRightAnchor;
	public GameObject BG;

	public GDPRController gdprController;
	/// <summary>
	/// Checkbox states for the two privacy items. ApplyPrivate is stored only when both are on at
	/// the same moment.
	/// </summary>
	private bool isTopEnable = false;
	private bool isBottomEnable = false;
	public GameObject topSelected;
	public GameObject bottomSelected;

    void Awake()
    {
        Input.multiTouchEnabled = false;

        PlatformToolsManager.Instance.Initialize();
        playMovies = new List<string>();

        ExtraSDKManager.Instance.Initialize();

		// Devices flagged as iPhone X fit the UI to width, move the top-right anchor down by 100
		// pixels and scale the background to 1.2. Other devices fit to height.
		if(PlatformToolsManager.Instance.isiPhoneXDevice)
		{
			uiRoot.fitWidth = true;
			uiRoot.fitHeight = false;

			topRightAnchor.pixelOffset = new Vector2(0, -100.0f);

			BG.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}
		else
		{
			uiRoot.fitWidth = false;
			uiRoot.fitHeight = true;
		}

        Common.GetGDPRCountryCode();

        introUIGroup.SetActive(false);
        initLoadingUIGroup.SetActive(false);
        
        // 1.7777778 is 16/9. When the screen is taller than that ratio, the height is kept and the
        // width becomes height/16*9 in integer math. For example, a height of 1600 gives a width
        // of 900.
        if (1.7777778f < (float)Screen.height / (float)Screen.width)
        {
            Screen.SetResolution(Screen.height / 16 * 9, Screen.height, true);
        }

        // vSyncCount must be 0 for targetFrameRate to govern the frame rate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 35;
        Debug.Log(PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode);
        versionLabel.text = "VER." + PlatformToolsManager.Instance.clientVersion + " " + PlatformToolsManager.Instance.clientVersionCode;
    }

    public void Start()
    {
        Prefs.Initialize();

        LoginManager.Instance.Initialize();

        LocalStringDatabase.Initialize(Common.GetSystemLanguage());

        SocialManager.Instance.Initialize();
        // ShowSplash runs last because the loading screens after it use the string database and
        // managers initialized above.
        ShowSplash();
    }

    public void OnApplyPrivateTop()
    {
        isTopEnable = !isTopEnable;
        topSelected.SetActive(isTopEnable);

        // Once both boxes have been on together, ApplyPrivate stays true even if a box is
        // unchecked later. That releases the wait loop in StartLoading.
        if (isBottomEnable && isTopEnable)
        {
            Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
        }
    }

    public void OnApplyPrivateBottom()
    {
        isBottomEnable = !isBottomEnable;
        bottomSelected.SetActive(isBottomEnable);

        if (isBottomEnable && isTopEnable)
        {
            Prefs.SetBoolean(PrefsKeys.ApplyPrivate, true);
        }
    }

    public void OnCheckGDPR()
    {
		// The default is true, so if the key was never stored the player is treated as being in a
		// GDPR country and sees the consent controller.
		if(Prefs.GetBoolean(PrefsKeys.is_GDPR_EU_Country, true) == true)
		{
			// The controller coroutine receives OnAgreeGDPR as its callback, so loading continues
			// only through that call.
			StartCoroutine(gdprController.Initialize(OnAgreeGDPR, true));
		}
		else
		{
			Common.isGDPRCountry = false;
			OnAgreeGDPR();
		}
    }

	public void OnAgreeGDPR()
	{
		// Both coroutines run side by side. LoadingText loops without end and stops only when this
		// object is destroyed by the scene change.
		StartCoroutine(LoadingText());
		StartCoroutine(GameLoadingStart());
	}

    public IEnumerator StartLoading()
    {
        introUIGroup.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        introUIGroup.SetActive(false);
        initLoadingUIGroup.SetActive(true);

        // The dialog appears only when the language is "kr" and agreement is not yet stored. The
        // loop then checks the preference each frame until both toggle handlers have set it.
        if ("kr" == Common.GetDeviceLangByAds() && !Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
        {
            applyTextDialog.SetActive(true);
            while (!Prefs.GetBoolean(PrefsKeys.ApplyPrivate, false))
            {
                yield return null;
            }
        }
        // This is hidden even when it was never shown, so the dialog is always off before the GDPR
        // step.
        applyTextDialog.SetActive(false);

        OnCheckGDPR();

        yield return null;
    }

    public void EndLoginCheck()
    {
    }

    /// <summary>
    /// Reads the cross-promotion list and then downloads the banner image it names. It runs
    /// unawaited from GameLoadingStart, so the results arrive in GameManager at whatever time the
    /// requests finish.
    /// </summary>
    private IEnumerator CheckCrossPromotion()
    {
        Debug.Log("Banner URL : " + GameDataBase.GetInstance().crossPromotionURL);
        WWW www = new WWW(GameDataBase.GetInstance().crossPromotionURL);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (FMUtil.JsonDataContainsKey(json, "notilistcnt"))
            {
                if ((int)json["notilistcnt"] > 0)
                {
                    // Every entry overwrites the same two fields, so the last entry in notilist is
                    // the one kept. The image URL gets ".png" appended, and the link is a market
                    // URL built from the id.
                    for (int i = 0; i < json["notilist"].Count; i++)
                    {
                        string pkg = (string)json["notilist"][i]["id"];
                        GameManager.Instance.crossPromotionBannerImage_url = (string)json["notilist"][i]["url"] + ".png";
                        GameManager.Instance.crossPromotionBannerLink_url = "market://details?id=" + pkg;
                    }
                }
            }
        }
        www.Dispose();
        www = null;
        Debug.Log("Banner URL : " + GameManager.Instance.crossPromotionBannerImage_url);
        // With an image URL, the banner is marked not yet shown and its texture is downloaded.
        // Without one, it is marked shown so nothing tries to display it.
        if (GameManager.Instance.crossPromotionBannerImage_url != string.Empty)
        {
            GameManager.Instance.crossPromotionBannerShowed = false;
            www = new WWW(GameManager.Instance.crossPromotionBannerImage_url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (null != www.texture)
                {
                    GameManager.Instance.crossPromotionBannerImage = www.texture;
                }
            }
            www.Dispose();
            www = null;
        }
        else
        {
            GameManager.Instance.crossPromotionBannerShowed = true;
        }

        yield return null;
    }

    /// <summary>
    /// Steps through initialization, updating loadingLabelDesc between stages, then loads the
    /// lobby. Each step before the three-second wait runs in a single frame.
    /// </summary>
    private IEnumerator GameLoadingStart()
    {
        if (!SoundManager.Instance.IsPlayBGM())
        {
            SoundManager.Instance.PlayBGM(BGMSound.bgm_lobby);
        }

        SoundManager.Instance.PlaySFX("std_shotready", 0f, false);
        
        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading2");
        
        SoundManager.Instance.InitializeBGM();
        SoundManager.Instance.PlayBGM(BGMSound.bgm_lobby);

        GameDataBase.GetInstance().LoadData();

        InAppItemIDInitialize();

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading3");

        AdMobMediationManager.Instance.Initialize();

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading5");

        Common.mainUserInfo = new UserInfo();
        Common.mainUserInfo.LoadData();

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading4");

        MoveOpenMenuManager.Instance.Initialize();

        // These two coroutines are not awaited. The fixed three-second wait gives them time to run
        // but does not wait for them to finish.
        StartCoroutine(MoreGameManager.Instance.Initialize());
        StartCoroutine(CheckCrossPromotion());

        yield return new WaitForSeconds(3.0f);

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading6");

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading7");

        Common.ResourceLoad("Prefabs/BulletHole/default_bullethole", FileType.prefab, true);
        Common.ResourceLoad("Prefabs/Effect/BulletHit_Brick", FileType.prefab, true);

        loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading8");

        SoundManager.Instance.PreloadSFX("voice_missshot");

        // Preloads voice_1 through voice_9, which is nine clips, and then voice_high_0 through
        // voice_high_5, which is six clips.
        for (int i = 1; i <= 9; i++)
        {
            SoundManager.Instance.PreloadSFX("voice_" + i);
        }

        for (int i = 0; i <= 5; i++)
        {
            SoundManager.Instance.PreloadSFX("voice_high_" + i);
        }

        SoundManager.Instance.PreloadSFX("voice_headshot");
        SoundManager.Instance.PreloadSFX("voice_man_breath");

        SoundManager.Instance.PreloadSFX("std_target_default");

        Common.ResourceLoad("Prefabs/Effect/ReadyEffect", FileType.prefab, true);

        MultiAIManager.Instance.Initialize();

        var async = SceneManager.LoadSceneAsync("1_Lobby");
        // With activation off, Unity holds progress at 0.9 and keeps isDone false until activation
        // is allowed.
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            // The "#.#%" format scales the value by 100, so a progress of 0.456 shows as "45.6%".
            loadingLabelDesc.text = string.Format(LocalStringDatabase.GetString("Intro_Loading9"), async.progress.ToString("#.#%"));

            // Exact equality works here because activation is blocked, so progress stops at 0.9.
            // Allowing activation lets the load finish, which sets isDone and ends the loop.
            if (async.progress == 0.9f)
            {
                loadingLabelDesc.text = LocalStringDatabase.GetString("Intro_Loading10");
                async.allowSceneActivation = true;
            }

            yield return null;
        }
    }

    private IEnumerator LoadingText()
    {
        float myTime = 0.0f;
        while (true)
        {
            loadingLabel.text = LocalStringDatabase.GetString("Intro_Loading1");
            // myTime grows by 2 per second. The dot count is myTime%3 rounded up, so it cycles
            // through 0 to 3 dots every 1.5 seconds. For example, myTime 1.4 gives i = 0 and 1,
            // which is two dots.
            for (int i = 0; i < myTime % 3.0f; ++i)
            {
                loadingLabel.text += ".";
            }

            yield return null;

            myTime += Time.deltaTime * 2.0f;
        }
    }

    public void ShowSplash()
    {
        if (!PlayNextMovie())
        {
            StartCoroutine(StartLoading());
        }
    }

    /// <summary>
    /// Returns false and switches to the GUI camera when the list is exhausted. Otherwise it shows
    /// the movie camera, starts the movie at the current index, and returns true.
    /// </summary>
    private bool PlayNextMovie()
    {
        if (playMovies.Count <= nowPlayMoiveIndex)
        {
            camera.SetActive(false);
            guiCamera.SetActive(true);
            return false;
        }
        else
        {
            camera.SetActive(true);
            guiCamera.SetActive(false);
            m_movieTexture.AbsolutePath = false;
            // The post-increment plays the current index and then advances it for the next call.
            m_movieTexture.Path = playMovies[nowPlayMoiveIndex++];
            m_movieTexture.onFinished += OnFinished;
            m_movieTexture.Play();
            return true;
        }
    }

    /// <summary>
    /// Called when a movie ends and chains to the next one. When none remain, ShowSplash again
    /// finds the list exhausted and starts StartLoading.
    /// </summary>
    private void OnFinished(MobileMovieTexture sender)
    {
        if (!PlayNextMovie())
        {
            camera.SetActive(false);
            guiCamera.SetActive(true);
            ShowSplash();
        }
    }

    /// <summary>
    /// Registers each shop and package entry whose itemId is not "none" twice: once in the iOS
    /// settings list, and once as a consumable in the cross-platform list with only IOSId filled.
    /// Both use localPrice as the display name.
    /// </summary>
    private void InAppItemIDInitialize()
    {
        // Both lists are cleared first so a repeated call does not add duplicate products.
        IOSNativeSettings.Instance.InAppProducts.Clear();
        UltimateMobileSettings.Instance.InAppProducts.Clear();

        for (int i = 0; i < GameDataBase.GetInstance().shopDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().shopDatase[i].itemId == (ObscuredString)"none")
            {
                continue;
            }

            IOSProductTemplate iosProduct = new IOSProductTemplate();
            iosProduct.IsOpen = true;
            iosProduct.Id = GameDataBase.GetInstance().shopDatase[i].itemId;
            iosProduct.PriceTier = ISN_InAppPriceTier.None;
            iosProduct.DisplayName = GameDataBase.GetInstance().shopDatase[i].localPrice;
            iosProduct.ProductType = ISN_InAppType.ManagedByStore;

            IOSNativeSettings.Instance.InAppProducts.Add(iosProduct);

            UM_InAppProduct AndroidProduct = new UM_InAppProduct();
            AndroidProduct.IsOpen = true;
            AndroidProduct.id = GameDataBase.GetInstance().shopDatase[i].itemId;
            AndroidProduct.Type = UM_InAppType.Consumable;
            AndroidProduct.PriceTier = ISN_InAppPriceTier.None;
            AndroidProduct.Texture = null;
            AndroidProduct.DisplayName = GameDataBase.GetInstance().shopDatase[i].localPrice;
            AndroidProduct.Description = string.Empty;

            AndroidProduct.IOSId = GameDataBase.GetInstance().shopDatase[i].itemId;
            AndroidProduct.AndroidId = string.Empty;
            AndroidProduct.WP8Id = string.Empty;
            AndroidProduct.AmazonId = string.Empty;

            UltimateMobileSettings.Instance.AddProduct(AndroidProduct);
        }

        // Packages are registered in the same way as the shop entries above.
        for (int i = 0; i < GameDataBase.GetInstance().packageDatase.Count; i++)
        {
            if (GameDataBase.GetInstance().packageDatase[i].itemId == (ObscuredString)"none")
            {
                continue;
            }

            IOSProductTemplate iosProduct = new IOSProductTemplate();
            iosProduct.IsOpen = true;
            iosProduct.Id = GameDataBase.GetInstance().packageDatase[i].itemId;
            iosProduct.PriceTier = ISN_InAppPriceTier.None;
            iosProduct.DisplayName = GameDataBase.GetInstance().packageDatase[i].localPrice;
            iosProduct.ProductType = ISN_InAppType.ManagedByStore;

            IOSNativeSettings.Instance.InAppProducts.Add(iosProduct);

            UM_InAppProduct AndroidProduct = new UM_InAppProduct();
            AndroidProduct.IsOpen = true;
            AndroidProduct.id = GameDataBase.GetInstance().packageDatase[i].itemId;
            AndroidProduct.Type = UM_InAppType.Consumable;
            AndroidProduct.PriceTier = ISN_InAppPriceTier.None;
            AndroidProduct.Texture = null;
            AndroidProduct.DisplayName = GameDataBase.GetInstance().packageDatase[i].localPrice;
            AndroidProduct.Description = string.Empty;

            AndroidProduct.IOSId = GameDataBase.GetInstance().packageDatase[i].itemId;
            AndroidProduct.AndroidId = string.Empty;
            AndroidProduct.WP8Id = string.Empty;
            AndroidProduct.AmazonId = string.Empty;

            UltimateMobileSettings.Instance.AddProduct(AndroidProduct);
        }
    }
}
