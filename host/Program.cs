using System;
using System.IO;
using UnityEngine;

// Starts the game at 0_Intro and plays the commands read from standard input.
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EasyShot");
        Directory.CreateDirectory(data);
        // The device: its phone network country and its language.
        NativeAdPay.NetworkCountry = Environment.GetEnvironmentVariable("DEVICE_COUNTRY");
        string language = Environment.GetEnvironmentVariable("DEVICE_LANGUAGE");
        if (language != null) Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language);
        GameHost.Start(data);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!GameHost.Execute(line, Console.Out)) break;
        }
        GameServer.Stop();
        return 0;
    }
}
