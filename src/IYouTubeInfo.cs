/*
 * The online-video side of an InfoList entry (YouTubeStreamInfo). Callers reach it by casting the
 * IVideoInfo that YouTubeStreamInfoList hands out.
 */
public interface IYouTubeInfo
{
    string GetThumbnailUrl();

    YouTubeStreamInfo.Video360Info getVideo360Info();

    /// <summary>
    /// The resolution now playing and the resolutions the loaded stream offers.
    /// </summary>
    ValidResolution getValdiResolution();

    /// <summary>
    /// Starts fetching the entry's DASH manifest; the result comes back to the entry's listeners.
    /// </summary>
    void DownloadDashManifest();
}
