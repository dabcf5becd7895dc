/*
 * An online video entry (YouTubeStreamInfo) that tells its YoutubeListeners about its play address
 * and its resolutions.
 */
public interface YouTubeInfoUpdateBroadcaster
{
    void registerListener(YoutubeListener listener);

    void removeListener(YoutubeListener listener);
}
