/*
 * Asks the video service, at the configured base address, for one video's streams. getDashManifest works
 * on a worker thread: it reads the video's stream list, downloads the DASH manifest named there and always
 * reports back through setDashManifest on the list entries with that id: SUCCESS with the manifest's
 * address, or FAIL when the video offers no manifest, when the manifest's address is ciphered (the streams
 * are then deciphered one by one from getVideoInfos) or when a download fails, in which case an error marker
 * stands in place of the address. getVideoInfos reads the same stream list through YoutubeExtractor, on the
 * caller's thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using YoutubeExtractor;
using QueryStatus = YouTubeStreamInfo.DashManifestInfo.QueryStatus;

public class YoutubeVideo : MonoBehaviour {

    private static bool DebugEnable = false;

    /// <summary>
    /// Put in place of a path when a download fails: FILE_DOWNLOAD_EXCEPTION when no answer came (no
    /// connection, an error status), VIDEO_INFO_DOWNLOAD_ERROR when the answer holds no usable stream list or
    /// manifest.
    /// </summary>
    private static readonly string FileDownloadException = "FILE_DOWNLOAD_EXCEPTION";
    private static readonly string VideoInfoDownloadError = "VIDEO_INFO_DOWNLOAD_ERROR";
    private static readonly string TokenSend = "_ELREVAN_YOUTUBE_SEND_TOKEN_=";

    private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

    /// <summary>
    /// A play path starts with its video address, so a marker counts alone or joined to the rest of a path.
    /// </summary>
    private static bool isErrorMarker(string path, string marker) {
        return path != null && (path == marker || path.StartsWith(marker + TokenSend));
    }

    public static bool isFileDownloadException(string path) {
        return isErrorMarker(path, FileDownloadException);
    }

    public static bool isVideoInfoDownloadError(string path) {
        return isErrorMarker(path, VideoInfoDownloadError);
    }

    private string getVideoInfoUrl(string id) {
        return ElrevanDefines.YouTubeSearch.ApiUrl + "get_video_info?video_id=" + Uri.EscapeDataString(id);
    }

    /// <summary>
    /// The video's streams, ciphered signatures left for the caller to decrypt; null when the stream list
    /// cannot be had or holds none.
    /// </summary>
    public IEnumerable<VideoInfo> getVideoInfos(string id) {
        try {
            List<VideoInfo> infos = new List<VideoInfo>(DownloadUrlResolver.GetDownloadUrls(getVideoInfoUrl(id), false));
            return infos.Count == 0 ? null : infos;
        }
        catch (Exception e) {
            PrintElrevanDebugError("id:" + id + " " + e.Message);
            return null;
        }
    }

    public void getDashManifest(string id) {
        Loom.StartSingleThread(DashManifestThread, id, System.Threading.ThreadPriority.Normal, true);
    }

    private void DashManifestThread(object videoId) {
        string id = (string)videoId;
        QueryStatus status = QueryStatus.FAIL;
        bool isCipher = false;
        string uri = string.Empty;
        try {
            string videoInfo = download(getVideoInfoUrl(id));
            string manifestUrl = Regex.Match(videoInfo, "\"dashManifestUrl\": \"([^\"]*)\"").Groups[1].Value;
            if (!videoInfo.Contains("\"status\": \"ok\"")) {
                uri = VideoInfoDownloadError;
            }
            else if (Regex.IsMatch(manifestUrl, "[?&]s=")) {
                // The player cannot open a manifest whose signature is still ciphered.
                isCipher = true;
            }
            else if (manifestUrl.Length > 0) {
                if (download(manifestUrl).Contains("<MPD")) {
                    status = QueryStatus.SUCCESS;
                    uri = manifestUrl;
                }
                else {
                    uri = VideoInfoDownloadError;
                }
            }
        }
        catch (Exception e) {
            PrintElrevanDebugError("id:" + id + " " + e.Message);
            uri = FileDownloadException;
        }
        PrintElrevanDebugTrace("id:" + id + " status:" + status + " isCipher:" + isCipher + " uri:" + uri);

        // Every entry with that id still waiting for its manifest; a copy, as the main thread may replace the list meanwhile.
        bool found = false;
        foreach (IVideoInfo each in new List<IVideoInfo>(YouTubeStreamInfoList.Instance.videoList)) {
            YouTubeStreamInfo info = each as YouTubeStreamInfo;
            if (info == null || !id.Equals(info.ID) ||
                info.getDashManifest().queryStatus == QueryStatus.SUCCESS || info.getDashManifest().queryStatus == QueryStatus.FAIL) {
                continue;
            }
            found = true;
            try {
                info.setDashManifest(status, isCipher, uri);
            }
            catch (Exception e) {
                PrintElrevanDebugError("id:" + id + " " + e);
            }
        }
        if (!found) {
            PrintElrevanDebugError("no list entry waits for id:" + id);
        }
    }

    private static string download(string url) {
        using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult()) {
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }

    #region debug

    private void PrintElrevanDebugTrace(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    private void PrintElrevanDebugError(string message = "") {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private string GetMethod(int depth) {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName() {
        return GetType().ToString();
    }

    private int GetLineNumber(int depth) {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }

    #endregion
}
