// Stand-in for the game's servers (GDPR EU check, more-games config, cross-promotion list): one HttpListener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public static class GameServer
{
    // Settings: the port (0 picks a free one) and the country the GDPR server locates the caller in.
    public static int Port;
    public static string Country = "US";

    // The data files beside this server: moregame.json, crosspromotion.json, gdpr_countries.txt.
    public static string DataDir = Path.Combine(AppContext.BaseDirectory, "GameServer");

    // The game's GDPR check names this host in its code; the other hosts come from the data URLs.
    private const string GdprHost = "gdprinfo.example";
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    private static HttpListener listener;

    public static int Start()
    {
        if (listener != null)
            return Port;
        if (Port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        HttpListener running = listener;
        new Thread(() => Serve(running)) { IsBackground = true }.Start();
        return Port;
    }

    public static void Stop()
    {
        if (listener == null)
            return;
        listener.Close();
        listener = null;
    }

    // Points every host named by the game's data (Resources/Data/data.json and the files served here) at this server.
    public static void MapHosts()
    {
        StringBuilder text = new StringBuilder("http://" + GdprHost + "/");
        string dataJson = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "data.json");
        if (File.Exists(dataJson))
            text.Append(File.ReadAllText(dataJson));
        if (Directory.Exists(DataDir))
        {
            foreach (string file in Directory.GetFiles(DataDir))
                text.Append(File.ReadAllText(file));
        }
        foreach (Match m in Regex.Matches(text.ToString(), @"https?://([^/:""\s?]+)"))
            UnityEngine.WWW.HostMap[m.Groups[1].Value] = "127.0.0.1:" + Port;
    }

    private static void Serve(HttpListener running)
    {
        while (running.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = running.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        string file = Path.Combine(DataDir, Path.GetFileName(path));
        byte[] body = null;
        if (path.EndsWith("/euip.aspx", StringComparison.OrdinalIgnoreCase))
            body = Encoding.UTF8.GetBytes(IsEUCountry(Country) ? "Y" : "N");
        else if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            body = Png;
        else if (path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && File.Exists(file))
            body = File.ReadAllBytes(file);

        context.Response.StatusCode = body == null ? 404 : 200;
        if (body != null)
            context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    private static bool IsEUCountry(string country)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(DataDir, "gdpr_countries.txt")))
        {
            if (string.Equals(line.Trim(), country, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }
}
