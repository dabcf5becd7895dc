// Stand-in for the YoutubeExtractor library (VideoInfo, VideoType, AudioType, DownloadUrlResolver): it reads a
// video's stream list from the video service stand-in (the JSON at the video's get_video_info address),
// describes each stream by its format code as the library does (formats it does not know are left out), and
// deciphers a scrambled signature with the operations found at the player address the list names.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace YoutubeExtractor
{
    public enum VideoType { Mp4, WebM, Unknown }

    public enum AudioType { Aac, Vorbis, Unknown }

    public class VideoInfo
    {
        // What each format code stands for: container, picture height (0: sound only), sound and its bitrate
        // (Unknown and 0: picture only).
        internal static readonly Dictionary<int, VideoInfo> Defaults = new Dictionary<int, VideoInfo>();

        static VideoInfo()
        {
            foreach (var f in new[] { (18, VideoType.Mp4, 360, AudioType.Aac, 96), (22, VideoType.Mp4, 720, AudioType.Aac, 192),
                (43, VideoType.WebM, 360, AudioType.Vorbis, 128), (134, VideoType.Mp4, 360, AudioType.Unknown, 0),
                (135, VideoType.Mp4, 480, AudioType.Unknown, 0), (136, VideoType.Mp4, 720, AudioType.Unknown, 0),
                (137, VideoType.Mp4, 1080, AudioType.Unknown, 0), (264, VideoType.Mp4, 1440, AudioType.Unknown, 0),
                (266, VideoType.Mp4, 2160, AudioType.Unknown, 0), (243, VideoType.WebM, 360, AudioType.Unknown, 0),
                (244, VideoType.WebM, 480, AudioType.Unknown, 0), (247, VideoType.WebM, 720, AudioType.Unknown, 0),
                (248, VideoType.WebM, 1080, AudioType.Unknown, 0), (140, VideoType.Mp4, 0, AudioType.Aac, 128),
                (171, VideoType.WebM, 0, AudioType.Vorbis, 128) })
                Defaults[f.Item1] = new VideoInfo { VideoType = f.Item2, Resolution = f.Item3, AudioType = f.Item4, AudioBitrate = f.Item5 };
        }

        internal VideoInfo() { }

        public VideoType VideoType { get; private set; }
        public int Resolution { get; private set; }
        public AudioType AudioType { get; private set; }
        public int AudioBitrate { get; private set; }
        public string DownloadUrl { get; internal set; }
        public bool RequiresDecryption { get; internal set; }
        internal string Signature;       // scrambled, while RequiresDecryption
        internal string HtmlPlayerUrl;

        internal VideoInfo With(string downloadUrl, string signature, string playerUrl)
        {
            return new VideoInfo { VideoType = VideoType, Resolution = Resolution, AudioType = AudioType, AudioBitrate = AudioBitrate,
                DownloadUrl = downloadUrl, Signature = signature, HtmlPlayerUrl = playerUrl, RequiresDecryption = signature != null };
        }
    }

    public static class DownloadUrlResolver
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        // The streams of the video whose stream list is at videoUrl. Throws when the download fails, and when
        // the service answers that the video is not available.
        public static IEnumerable<VideoInfo> GetDownloadUrls(string videoUrl, bool decryptSignature = true)
        {
            var infos = new List<VideoInfo>();
            using (JsonDocument document = JsonDocument.Parse(Download(videoUrl)))
            {
                JsonElement info = document.RootElement, reason, player, s;
                if (info.GetProperty("status").GetString() != "ok")
                    throw new InvalidOperationException("Video not available: " + (info.TryGetProperty("reason", out reason) ? reason.GetString() : "no reason given"));
                string playerUrl = info.TryGetProperty("playerUrl", out player) ? player.GetString() : null;
                foreach (JsonElement format in info.GetProperty("formats").EnumerateArray())
                {
                    VideoInfo known;
                    if (!VideoInfo.Defaults.TryGetValue(format.GetProperty("itag").GetInt32(), out known)) continue;
                    VideoInfo stream = known.With(format.GetProperty("url").GetString(), format.TryGetProperty("s", out s) ? s.GetString() : null, playerUrl);
                    if (decryptSignature) DecryptDownloadUrl(stream);
                    infos.Add(stream);
                }
            }
            return infos;
        }

        // Puts the deciphered signature into the stream's DownloadUrl (nothing to do when none is needed).
        public static void DecryptDownloadUrl(VideoInfo videoInfo)
        {
            lock (videoInfo)
            {
                if (!videoInfo.RequiresDecryption) return;
                var signature = new StringBuilder(videoInfo.Signature);
                foreach (string op in Download(videoInfo.HtmlPlayerUrl).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    int n = op.Length > 1 ? int.Parse(op.Substring(1)) : 0;
                    if (op[0] == 'r') { char[] c = signature.ToString().ToCharArray(); Array.Reverse(c); signature.Clear().Append(c); }
                    else if (op[0] == 'w') { int k = n % signature.Length; char first = signature[0]; signature[0] = signature[k]; signature[k] = first; }
                    else if (op[0] == 's') signature.Remove(0, n);
                    else throw new FormatException("Unknown signature operation " + op + " in " + videoInfo.HtmlPlayerUrl);
                }
                videoInfo.DownloadUrl += "&signature=" + signature;
                videoInfo.RequiresDecryption = false;
            }
        }

        static string Download(string url)
        {
            using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
