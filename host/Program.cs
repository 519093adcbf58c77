using System;
using System.IO;
using UnityEngine;

// Starts the game at 0_Intro (or the scene named by the first argument) and plays the commands read from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EasyShot");
        Directory.CreateDirectory(data);
        // The device: its phone network country, its language, and whether it is signed in to the game service.
        NativeAdPay.NetworkCountry = Environment.GetEnvironmentVariable("DEVICE_COUNTRY");
        string language = Environment.GetEnvironmentVariable("DEVICE_LANGUAGE");
        if (language != null) Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language);
        if (Environment.GetEnvironmentVariable("DEVICE_SIGNED_IN") == "1") UM_GameServiceManager.TestSignIn = true;
        GameHost.Start(data, args.Length > 0 ? args[0] : "0_Intro");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!GameHost.Execute(line, Console.Out)) break;
        }
        if (!Engine.QuitRequested) Application.Quit();
        GameServer.Stop();
        return 0;
    }
}
