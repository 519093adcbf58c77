using System.Collections;
using UnityEngine;

public class GDPRController : MonoBehaviour {

    public UILabel debugLabel;
    
    public GameObject introGDPRCheckObject;
    public GameObject settingGDPRCheckObject;
    public GameObject settingGDPRAppCloseObject;
    public GameObject loadingTopPanel;

    public GameObject introCloseButton;
    public GameObject settingCloseButton;

    System.Action onAgree;
    bool isIntro;

    string[] gdprCountryCodes =     { "gr", "nl", "dk", "de", "lv", "ro", "lu", "lt", "mt", "be", "bg", "se", "es", "sk", "si", "ie", "ee",
                                    "gb", "at", "it", "cz", "hr", "cy", "pt", "pl", "fr", "fi", "hu", "is", "li", "no" };

    void Awake()
    {
        debugLabel.gameObject.SetActive(false);
        introGDPRCheckObject.SetActive(false);
        settingGDPRCheckObject.SetActive(false);
        settingGDPRAppCloseObject.SetActive(false);
    }

    public IEnumerator Initialize(System.Action onAgree, bool isIntro)
    {
        this.onAgree = onAgree;
        this.isIntro = isIntro;

        if(isIntro)
            yield return new WaitForSeconds(1.0f);
        else
            yield return new WaitForSeconds(0.1f);

        if (MainLobbyController._instance != null)
            MainLobbyController._instance.loadingTopPanel.SetActive(true);
        else
            loadingTopPanel.SetActive(true);

        bool isGDPR = false;
        if (Common.gdprCountryCode == "none" || Common.gdprCountryCode == "UN" || Common.gdprCountryCode == string.Empty || Common.gdprCountryCode == null)
        {
            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nNone GDPR Country Code, Start Check EU Web Server : " + Common.gdprCountryCode;
            StartCoroutine(CheckEUWebServer());
            yield break;
        }
        else
        {
            for (int i = 0; i < gdprCountryCodes.Length; ++i)
            {
                if (gdprCountryCodes[i].Equals(Common.gdprCountryCode, System.StringComparison.OrdinalIgnoreCase))
                {
                    isGDPR = true;
                    break;
                }
            }
        }

        yield return new WaitForSeconds(0.1f);

        if (debugLabel.gameObject.activeInHierarchy)
            debugLabel.text += "\nCheck GDPR Country Code : " + Common.gdprCountryCode + " , " + isGDPR.ToString();

        if (isGDPR)
        {
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);
            Common.isGDPRCountry = true;
            if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
                OnStartGDPRCheck(isIntro);
            else
                PassGDPR();
        }
        else
        {
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, false);
            PassGDPR();
        }
    }

    public void OnStartGDPRCheck(bool needUpdate)
    {
        this.isIntro = needUpdate;

        if (MainLobbyController._instance != null)
            MainLobbyController._instance.loadingTopPanel.SetActive(false);
        else
            loadingTopPanel.SetActive(false);

        if (isIntro)
        {
            introGDPRCheckObject.SetActive(true);
            settingGDPRCheckObject.SetActive(false);
        }
        else
        {
            introGDPRCheckObject.SetActive(false);
            settingGDPRCheckObject.SetActive(true);
        }

        introCloseButton.SetActive(true);
        settingCloseButton.SetActive(true);
    }

    public void OnAgrre()
    {
        if (introGDPRCheckObject.activeInHierarchy)
            introGDPRCheckObject.SetActive(false);

        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);

        Prefs.SetBoolean(PrefsKeys.isAgreeGDPR, true);

        if (onAgree != null)
            onAgree();
    }

    public void OnDisagree()
    {
        if (isIntro)
        {
            AppQuit();
        }
        else
        {
            settingGDPRAppCloseObject.SetActive(true);
        }
    }

    public void OnCloseSettingGDPRCheckObject()
    {
        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);
    }

    public void OnClickAppQuit()
    {
        AppQuit();
    }

    public void OnClickCloseAppQuit()
    {
        settingGDPRAppCloseObject.SetActive(false);
    }

    public void PassGDPR()
    {
        if (MainLobbyController._instance != null)
            MainLobbyController._instance.loadingTopPanel.SetActive(false);
        else
            loadingTopPanel.SetActive(false);


        if (introGDPRCheckObject.activeInHierarchy)
            introGDPRCheckObject.SetActive(false);

        if (settingGDPRCheckObject.activeInHierarchy)
            settingGDPRCheckObject.SetActive(false);

        if (onAgree != null)
            onAgree();
    }

    public void OnClickLearnMoreButton()
    {
        Evledex4Unity.Instance.plusLog("GDPRController.OnClickLearnMoreButton");
    }

    IEnumerator CheckEUWebServer()
    {
        string url = "http://gdprinfo.example:33364/GdprServer/euip.aspx";
        float time = 0.0f;
        float waitTime = 3.0f;
        bool isTimeOut = false;

        WWW www = new WWW(url);

        while (!www.isDone)
        {
            if (time > waitTime)
            {
                isTimeOut = true;
                break;
            }

            time += Time.deltaTime;

            yield return null;
        }

        if (isTimeOut || !string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("www.error=" + www.error);
            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nChecked EU Web Server WWW error OR TimeOut";
            www.Dispose();
            Common.isGDPRCountry = true;
            Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);
            if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
                OnStartGDPRCheck(isIntro);
            else
                PassGDPR();
        }
        else
        {
            if (debugLabel.gameObject.activeInHierarchy)
                debugLabel.text += "\nChecked EU Web Server : " + www.text;
            if (www.text == "Y")
            {
                Common.isGDPRCountry = true;
                Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, true);
                if (!Prefs.GetBoolean(PrefsKeys.isAgreeGDPR, false))
                    OnStartGDPRCheck(isIntro);
                else
                    PassGDPR();
            }
            else
            {
                Common.isGDPRCountry = false;
                Prefs.SetBoolean(PrefsKeys.is_GDPR_EU_Country, false);
                PassGDPR();
            }

            www.Dispose();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && isIntro)
        {
            if(MainLobbyController._instance != null && MainLobbyController._instance.loadingTopPanel.gameObject.activeInHierarchy)
                return;
            if (loadingTopPanel.gameObject.activeInHierarchy)
                return;

            PopupDialogController popupDialogController = FindObjectOfType<PopupDialogController>();

            if (popupDialogController != null)
            {
                popupDialogController.AndroidBackKey();
            }
            else
            {
                if (introGDPRCheckObject.activeInHierarchy)
                {
                    SoundManager.Instance.PlaySFX("sys_back_button");
                    AppQuit();
                }
            }
        }
    }

    public void AppQuit() 
    {
        StartCoroutine(OnConfirmAppQuit());
    }

    IEnumerator OnConfirmAppQuit()
    {
#if UNITY_EDITOR  
        yield break;
#elif UNITY_ANDROID
        yield return new WaitForEndOfFrame();

        System.Diagnostics.ProcessThreadCollection pt = System.Diagnostics.Process.GetCurrentProcess().Threads;

        foreach (System.Diagnostics.ProcessThread item in pt)
        {
            try { item.Dispose(); }
            catch { }
        }

        try { System.Diagnostics.Process.GetCurrentProcess().Kill(); }
        catch { }
#else
        yield return new WaitForEndOfFrame();
        Application.Quit();
#endif
    }
}
