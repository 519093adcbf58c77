// Stand-in for UnityEngine (Unity engine API): Time, Debug, Application, Screen, device and quality settings, layers.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double t, real;
        internal static double timeAsDouble => t;
        internal static double realtime => real;
        /// <summary>
        /// Each frame adds this fixed step, 1/targetFrameRate seconds or 1/30 when that is zero or
        /// less, to time and unscaled time, whatever real time has passed; Unity measures the real
        /// time between frames.
        /// </summary>
        internal static float FrameStep => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        public static float time => (float)t;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime => (float)real;
        public static float realtimeSinceStartup => (float)real;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void ResetClock()
        {
            t = real = 0;
            frameCount = 0;
            timeScale = 1;
            deltaTime = unscaledDeltaTime = 0;
        }
        internal static void BeginFrame()
        {
            unscaledDeltaTime = FrameStep;
            deltaTime = unscaledDeltaTime * timeScale;
        }
        internal static void EndFrame()
        {
            t += deltaTime;
            real += unscaledDeltaTime;
            frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log?.Invoke(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log?.Invoke("Warning: " + (message?.ToString() ?? "Null"));
        public static void LogError(object message) => Engine.Log?.Invoke("Error: " + (message?.ToString() ?? "Null"));
        public static void LogException(Exception exception) =>
            Engine.Log?.Invoke("Exception: " + exception.GetType().FullName + ": " + exception.Message + "\n" + string.Join("\n",
                (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" System.RuntimeMethodHandle."))));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public enum RuntimePlatform { Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { ChineseSimplified = 40, ChineseTraditional = 41, English = 10, Indonesian = 20, Japanese = 22, Korean = 23, Portuguese = 28, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.game.sniper";
        [Obsolete] public static string bundleIdentifier => identifier;
        public static int targetFrameRate { get; set; } = 30;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitRequested { get; internal set; }
        public static string lastOpenedURL { get; private set; }
        public static void Quit() { isQuitRequested = true; Engine.Quit(); }
        /// <summary>
        /// Only records the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 320;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "5f0c1e9a2b7d4c38a6e1f02d9b3c7a45";
    }

    public static class Handheld
    {
        public static int vibrateCount { get; private set; }
        /// <summary>
        /// Only counts calls; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => vibrateCount++;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BonusGold", "BonusCash" };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
    }
}
