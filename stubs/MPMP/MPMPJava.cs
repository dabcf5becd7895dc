// Stand-in for the MPMP plug-in's Java side (org.monoflow.media.MPMP), which the app builds with the
// activity through AndroidJavaObject (a new object per caller): every object acts on the one player, the
// stream that the monoflow.MPMP component has loaded (shared through statics): its video track heights
// (from a DASH manifest's Representations), its audio tracks, the track choice, and Stop. It records for
// tests the player engine number (MediaPlayer, -1 before any), the start delay that the last load took
// from the "PlayDelaySeconds" preference (StartDelaySeconds) and how often the resolution list was read.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

namespace org.monoflow.media
{
    public class MPMP
    {
        internal class Stream { public string Path; public int[] Heights = new int[0]; public int AudioTracks = 1; }

        const string Token = "_ELREVAN_YOUTUBE_SEND_TOKEN_=";
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly object gate = new object();
        static global::monoflow.MPMP player;
        static Stream loaded;
        static int selectedHeight, selectedAudio;

        public static int MediaPlayer { get; private set; } = -1;
        public static float StartDelaySeconds { get; private set; }
        public static int ResolutionListReads { get; private set; }

        public MPMP(android.app.Activity context) { }

        public void setMediaPlayer(int engine) { lock (gate) MediaPlayer = engine; }
        public void Stop() { global::monoflow.MPMP p; lock (gate) p = player; if (p) p.Stop(); }
        public int GetAudioTrackCount() { lock (gate) return loaded == null ? 0 : loaded.AudioTracks; }
        public int GetSelectedAudioTrack() { lock (gate) return selectedAudio; }
        public void SelectTrack(int track) { lock (gate) if (loaded != null && track >= 0 && track < loaded.AudioTracks) selectedAudio = track; }
        public int[] getVideoResolutionList() { lock (gate) { ResolutionListReads++; return loaded == null ? new int[0] : (int[])loaded.Heights.Clone(); } }
        // The chosen track's height, or in automatic choice the highest (the stand-in network is fast); 0 without tracks.
        public int getCurrentVideoResolution() { lock (gate) return loaded == null || loaded.Heights.Length == 0 ? 0 : selectedHeight != 0 ? selectedHeight : loaded.Heights.Max(); }
        public void setVideoSelectedAuto() { lock (gate) selectedHeight = 0; }
        public void setVideoSelectedTrack(int height) { lock (gate) if (loaded != null && loaded.Heights.Contains(height)) selectedHeight = height; }

        // Back to no player, no stream and nothing recorded (a new run of the program).
        public static void Reset() { lock (gate) { player = null; loaded = null; selectedHeight = selectedAudio = 0; MediaPlayer = -1; StartDelaySeconds = 0f; ResolutionListReads = 0; } }

        // The component starts a load: it becomes the player, the old stream is gone; the start delay is read.
        internal static float BeginLoad(global::monoflow.MPMP p)
        {
            float delay = PlayerPrefs.GetFloat("PlayDelaySeconds", 0f);
            lock (gate) { player = p; loaded = null; selectedHeight = selectedAudio = 0; StartDelaySeconds = delay; }
            return delay;
        }
        internal static void Opened(global::monoflow.MPMP p, Stream s) { lock (gate) if ((object)player == p) loaded = s; }
        internal static void Closed(global::monoflow.MPMP p) { lock (gate) if ((object)player == p) loaded = null; }

        // Opens a path as the player does: a local file (or file:// address), or "video<T>audio<T>extension" with
        // the app's token T, where each address is asked for; null and the reason when it cannot be opened.
        internal static Stream Open(string path, out string error)
        {
            if (string.IsNullOrEmpty(path)) { error = "no path"; return null; }
            var parts = path.Split(new[] { Token }, StringSplitOptions.None);
            string video = parts[0], audio = parts.Length > 1 ? parts[1] : "", ext = parts.Length > 2 ? parts[2] : "", body;
            error = Check(video, ext == "mpd", out body);
            if (error == null && audio.Length > 0) error = Check(audio, false, out _);
            if (error != null) return null;
            var s = new Stream { Path = path };
            if (body != null)
            {
                s.Heights = Regex.Matches(body, "<Representation\\b[^>]*\\sheight=\"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToArray();
                s.AudioTracks = Regex.Matches(body, "<AdaptationSet\\b[^>]*(mimeType=\"audio|contentType=\"audio)").Count;
            }
            return s;
        }

        static string Check(string address, bool read, out string body)
        {
            body = null;
            if (address.Length == 0) return "no address";
            if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    using (var response = http.GetAsync(address, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
                    {
                        if (!response.IsSuccessStatusCode) return address + " answered " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        if (read) body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        return null;
                    }
                }
                catch (Exception e) { return address + ": " + (e.InnerException ?? e).Message; }
            }
            string file = address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(address).LocalPath : address;
            if (!File.Exists(file)) return file + ": no such file";
            if (read) body = File.ReadAllText(file);
            return null;
        }
    }
}
