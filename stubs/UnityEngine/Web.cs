// Stand-in for Unity's WWW (a download over HttpClient, or a file:// read, /sdcard being the phone's
// storage) and Ping (done only once the address has answered: an address that does not answer, or a name
// that does not resolve, never is).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data = new byte[0];
        string err;
        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile) { data = File.ReadAllBytes(PhonePath(uri.LocalPath)); return; }
                    using (var response = await client.GetAsync(uri))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { err = e is HttpRequestException h && h.InnerException != null ? h.InnerException.Message : e.Message; }
            });
        }
        // The phone's /sdcard is the storage folder that the PHONE_STORAGE setting names.
        static string PhonePath(string path)
        {
            return path.StartsWith("/sdcard/") ? Path.Combine(android.os.Storage.Root, path.Substring(8)) : path;
        }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(data) : ""; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (isDone) tex.LoadImage(data); }
        public void Dispose() { }
    }

    public class Ping
    {
        volatile bool answered;
        public string ip { get; private set; }
        public int time { get; private set; } = -1;
        public bool isDone { get { return answered; } }

        public Ping(string address)
        {
            ip = address;
            Task.Run(async () =>
            {
                try
                {
                    var host = (await Dns.GetHostAddressesAsync(address)).FirstOrDefault();
                    if (host == null) return;
                    using (var p = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = await p.SendPingAsync(host, 5000);
                        if (reply.Status != System.Net.NetworkInformation.IPStatus.Success) return;
                        time = (int)reply.RoundtripTime;
                        answered = true;
                    }
                }
                catch (Exception) { }
            });
        }
    }
}
