using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A module initializer runs before any other code in this assembly, so KeepFirstValues runs before
/// any test changes a static.
/// </summary>
static class FirstValues
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Keep() { GameHost.KeepFirstValues(); }
}

// Drives the host in-process: a fresh save folder for each test, then scenes, frames and taps.
public static class Play
{
    /// <summary>
    /// Every test shares this writer and it is only ever appended to, so a Contains check on it
    /// also sees text written by earlier tests.
    /// </summary>
    public static readonly StringWriter Output = new StringWriter();

    // A new device (set up by `device`): empty prefs, the engine reset, the given scene loaded.
    public static string Start(string scene = "0_Intro", Action device = null)
    {
        // The defaults are reset first so that the device callback overrides them.
        Device.Reset();
        if (device != null) device();
        // Each start gets a new GUID folder, so no earlier test's save can be found. The "N"
        // format gives 32 hex digits with no hyphens.
        return Restart(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")), scene);
    }

    // The same device started again: the save folder is kept.
    public static string Restart(string data, string scene = "0_Intro")
    {
        // CreateDirectory does nothing when the folder already exists, so a restart keeps the
        // earlier save.
        Directory.CreateDirectory(data);
        GameHost.Start(data, scene);
        return data;
    }

    // From the intro to the lobby, as a new player (outside the EU) reaches it.
    public static MainLobbyController ToLobby()
    {
        Start();
        // Twelve seconds of engine time must carry the intro through to the lobby, or the assert
        // below fails.
        Run(12);
        Assert.Equal("1_Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return MainLobbyController._instance;
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    public static void Do(string command) { GameHost.Execute(command, Output); }

    /// <summary>
    /// Inactive components are skipped. Returns null when none is active.
    /// </summary>
    public static T Find<T>() where T : Component
    {
        return Engine.FindAll<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    public static string Label(string path)
    {
        // Matching is by path suffix, so the first label whose path ends this way wins. Returns
        // null when there is none.
        UILabel label = Engine.FindAll<UILabel>().FirstOrDefault(l => GameHost.PathOf(l.transform).EndsWith(path));
        return label == null ? null : label.text;
    }
}

// A new device for each start: English, no SIM country, every service stand-in at its default.
public static class Device
{
    /// <summary>
    /// Tests share these statics, which is why parallel runs are off for the assembly. Each start
    /// puts every one of them back here.
    /// </summary>
    public static void Reset()
    {
        Application.systemLanguage = SystemLanguage.English;
        NativeAdPay.NetworkCountry = null;
        NativeAdPay.TestFill = false;
        NativeAdPay.TestPay = false;
        GameServer.Country = "US";
        UnityEngine.Advertisements.Advertisement.TestFill = false;
        UM_GameServiceManager.TestSignIn = false;
        VelrovoGoogleIAB.TestPay = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
