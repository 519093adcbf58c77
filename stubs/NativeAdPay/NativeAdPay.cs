// Stand-in for the native Android ad & pay SDK behind Evledex4Unity, and the Android system calls the game makes through AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NativeAdPay
{
    // The SDK's Java classes, as StreamingAssets/0.dat names them.
    public const string AdClass = "com.evledex.sdk.AdSdk";
    public const string PayClass = "com.evledex.sdk.PaySdk";

    // Test switches: when on, a video is watched to its end / a charge is paid.
    public static bool TestFill;
    public static bool TestPay;
    // The device's phone network country (ISO code); null: no SIM.
    public static string NetworkCountry;

    private static string adHandle = string.Empty;
    private static string payHandle = string.Empty;
    private static Rect? icon;
    // Answers the Java side posts to the Unity thread; they arrive on the next frame.
    private static readonly Queue<string[]> posted = new Queue<string[]>();
    private static Pump pump;

    [ModuleInitializer]
    internal static void Register()
    {
        AndroidJava.Handler = Call;
    }

    private static object Call(string cls, string member, object[] args, Type returnType)
    {
        switch (cls + "." + member)
        {
            case "com.unity3d.player.UnityPlayer.currentActivity":
                return new AndroidJavaObject("android.app.Activity");
            case "android.app.Activity.getWindow":
                return new AndroidJavaObject("android.view.Window");
            case "android.app.Activity.getApplicationContext":
                return new AndroidJavaObject("android.app.Activity");
            case "android.app.Activity.getPackageName":
                return Application.identifier;
            case "android.app.Activity.getPackageManager":
                return new AndroidJavaObject("android.content.pm.PackageManager");
            case "android.content.pm.PackageManager.GET_ACTIVITIES":
                return 1;
            // This stub gives a PackageInfo for any package name, while Android throws
            // NameNotFoundException for one that is not installed.
            case "android.content.pm.PackageManager.getPackageInfo":
                return new AndroidJavaObject("android.content.pm.PackageInfo");
            // Only this app's own package gets a launch intent here; Android gives one for any
            // installed package with a launcher activity.
            case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                return Application.identifier.Equals(args[0]) ? new AndroidJavaObject("android.content.Intent") : null;
            case "android.app.Activity.getSystemService":
                return "phone".Equals(args[0]) ? new AndroidJavaObject("android.telephony.TelephonyManager") : null;
            case "android.telephony.TelephonyManager.<init>":
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no public constructor for android.telephony.TelephonyManager");
            case "android.telephony.TelephonyManager.getNetworkCountryIso":
                return NetworkCountry;
            case "java.util.Locale.getDefault":
                return new AndroidJavaObject("java.util.Locale");
            // This stub takes the country from the SIM's network country, while Java takes it from
            // the device's locale setting.
            case "java.util.Locale.toString":
                return Locale();
            case AdClass + ".setHandleName":
                adHandle = (string)args[1];
                break;
            case AdClass + ".showVideo":
                Post(adHandle, TestFill ? "1" : "0");
                break;
            case AdClass + ".showFullAd":
            case AdClass + ".toast":
            case AdClass + ".showAlertDialog":
            case AdClass + ".showExitDialog":
            case AdClass + ".shareFb":
                // What the SDK shows over the game: a full-screen ad with no fill, a toast, a dialog, the share sheet.
                Debug.Log("native " + member + ": " + (args[args.Length - 1] as string));
                break;
            case AdClass + ".showVideoIcon":
                // The floating icon: x, y from the screen's top-left (negative: at the edge), w, h in pixels.
                icon = new Rect(Math.Max((int)args[2], 0), Math.Max((int)args[3], 0), (int)args[4], (int)args[5]);
                break;
            case AdClass + ".hiddenVideoIcon":
                icon = null;
                break;
            case AdClass + ".checkVideoIconClick":
                return icon.HasValue && icon.Value.Contains(new Vector2((float)args[0], Screen.height - (float)args[1]));
            case PayClass + ".setHandleName":
                payHandle = (string)args[0];
                break;
            case PayClass + ".doCharge":
                Post(payHandle, (TestPay ? "1," : "0,") + args[0] + "," + (args.Length > 1 ? args[1] : ""));
                break;
        }
        return null;
    }

    // The device's language and country as java.util.Locale names them, e.g. ko_KR (unset: en_US).
    private static string Locale()
    {
        CultureInfo language = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => Application.systemLanguage.ToString().StartsWith(c.EnglishName));
        return (language == null ? "en" : language.TwoLetterISOLanguageName) + "_" + (NetworkCountry ?? "US").ToUpperInvariant();
    }

    private static void Post(string handle, string result)
    {
        posted.Enqueue(new[] { handle, result });
        if (pump == null)
        {
            pump = new GameObject("NativeAdPay").AddComponent<Pump>();
            UnityEngine.Object.DontDestroyOnLoad(pump.gameObject);
        }
    }

    private class Pump : MonoBehaviour
    {
        private void Update()
        {
            while (posted.Count > 0)
            {
                string[] message = posted.Dequeue();
                UnityPlayer.UnitySendMessage(message[0], "handleResult", message[1]);
            }
        }
    }
}
