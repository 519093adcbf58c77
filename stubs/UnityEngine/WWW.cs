// Stand-in for UnityEngine (Unity engine API): WWW, a real HTTP GET whose hosts can be pointed at a local server.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // host -> "127.0.0.1:PORT": requests to that host go there instead.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] data = new byte[0];
        string err;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://") || System.IO.Path.IsPathRooted(url))
                    {
                        string f = url.StartsWith("file://") ? url.Substring(7) : url;
                        if (System.IO.File.Exists(f)) data = System.IO.File.ReadAllBytes(f); else err = "Couldn't open file " + f;
                        return;
                    }
                    Uri u = new Uri(url);
                    string to;
                    lock (HostMap) HostMap.TryGetValue(u.Host, out to);
                    // Only the local stand-in servers are reachable: any other host fails as with no network.
                    if (to != null) u = new Uri("http://" + to + u.PathAndQuery);
                    else if (!u.IsLoopback) throw new HttpRequestException("no network");
                    HttpResponseMessage r = await client.GetAsync(u);
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : "Cannot resolve destination host"; }
            });
        }

        public string url { get; }
        // The request is waited for wherever the game looks at it, so game time stays independent of the network.
        public bool isDone { get { Wait(); return task.IsCompleted; } }
        public string error { get { Wait(); return err; } }
        public string text { get { Wait(); return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { Wait(); return data; } }
        public Texture2D texture { get { Wait(); return new Texture2D(2, 2) { name = url }; } }

        public override bool keepWaiting => !isDone;
        void Wait() { try { task.Wait(TimeSpan.FromSeconds(15)); } catch (AggregateException) { } }
        public void Dispose() { }
    }

}
