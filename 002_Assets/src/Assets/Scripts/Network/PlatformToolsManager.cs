#region

using System;
using UnityEngine;

#endregion

/// <summary>
///     클라이언트 도움함수들 클래스.
/// </summary>
public class PlatformToolsManager : MonoBehaviour
{
    #region Static Fields

    private static PlatformToolsManager _instance;

    #endregion

    #region Fields

    public bool isiPhoneXDevice = false;
    public string clientVersion = string.Empty;
    public string clientVersionCode = string.Empty;

    #endregion

    #region Public properties

    public static PlatformToolsManager Instance
    {
        get
        {
            // This never searches the scene, and nothing assigns _instance from Awake, so a
            // scene-placed component is not what this returns.
            if (_instance == null)
            {
                GameObject container = new GameObject("PlatformToolsManager");
                _instance = container.AddComponent<PlatformToolsManager>();

                DontDestroyOnLoad(container);
            }

            return _instance;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    ///     앱 버전 정보를 세팅합니다.
    /// </summary>
    public void Initialize()
    {
        clientVersion = GetAppBundleVersion();
        // GetAppBuildCode always returns empty, so clientVersionCode stays empty.
        clientVersionCode = GetAppBuildCode();

        isiPhoneXDevice = false;
    }

    /// <summary>
    ///     앱 버전을 가져옵니다.
    /// </summary>
    /// <returns>앱 버전</returns>
    public string GetAppBundleVersion()
    {
        //전역 버전 획득.
        return Application.version;
    }

    /// <summary>
    ///     앱 빌드 버전을 가져옵니다.
    /// </summary>
    /// <returns>빌드 버전</returns>
    public string GetAppBuildCode()
    {
        //빌드 버전 획득.
        return string.Empty;
    }

    /// <summary>
    ///     앱 패키지 명을 가져옵니다.
    /// </summary>
    /// <returns>앱 패키지 명</returns>
    public string GetAppBundleIdentifier()
    {
        string retStr = string.Empty;

        // This goes through the Android JNI bridge, so it works only in an Android player. The
        // getPackageInfo result is only disposed; the returned name comes from getPackageName.
        using (AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (
            AndroidJavaObject context =
                uc.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaObject pm = context.Call<AndroidJavaObject>("getPackageManager"))
        using (pm.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"),
            pm.GetStatic<int>("GET_ACTIVITIES")))
            retStr = context.Call<string>("getPackageName");

        return retStr;
    }

    /// <summary>
    ///     특정 패키지가 설치되어 있는지 확인..
    /// </summary>
    /// <param name="bundleID">확인할 번들 ID</param>
    /// <returns>설치 유무</returns>
    public bool IsAppInstalled(string bundleID)
    {
        AndroidJavaObject launchIntent = null;

        using (AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var ca = uc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject context = ca.Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaObject manager = context.Call<AndroidJavaObject>("getPackageManager"))
        {
            try
            {
                // This returns null when the package is absent or has no launcher activity. A
                // thrown exception also leaves it null, so both cases count as not installed.
                launchIntent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
            }
            catch (Exception e)
            {
                Debug.Log("exception" + e.Message);
            }

            if (launchIntent == null)
                return false;

            // The intent is not inside a using block, so it is disposed by hand before returning.
            launchIntent.Dispose();
            return true;
        }
    }

    /// <summary>
    ///     기기의 고유 값을 가져옵니다.
    /// </summary>
    /// <returns>기기 고유 UUID</returns>
    public string GetDeviceUUID()
    {
        // Uppercasing keeps string comparisons of the id independent of how the platform cases it.
        return SystemInfo.deviceUniqueIdentifier.ToUpper();
    }

    /// <summary>
    ///     현재 언어 코드를 반환 합니다.
    /// </summary>
    /// <returns>언어 코드</returns>
    public static string GetCurrentLanguage()
    {
        string countryCode = string.Empty;

        using (AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale"))
        using (AndroidJavaObject locale = cls.CallStatic<AndroidJavaObject>("getDefault"))
            countryCode = locale.Call<string>("toString");

        return countryCode;
    }

    public void OpenMoregame()
    {
    }

    /// <summary>
    ///     디바이스 모델명을 가져옵니다.
    /// </summary>
    /// <returns>모델명.</returns>
    public static string GetDeviceModelName()
    {
        return String.Empty;
    }

    //Android에 SIM Card가 있을 경우 가능한 기능.
    public string GetGDPRCountryCode()
    {
        string countryCode = "none";

        using (AndroidJavaClass uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = uc.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject localTeleManager = activity.Call<AndroidJavaObject>("getSystemService", "phone"))
            //String networkCountryIso가 nil일 경우, nil로 return.
            countryCode = localTeleManager.Call<string>("getNetworkCountryIso");

        return countryCode;
    }

    #endregion
}
