/*
 * Told by a YouTubeStreamInfo that the resolutions of its loaded stream are known. It is often
 * called on a worker thread; the listeners move to the main thread themselves.
 */
public interface YouTubeResolutionUpdateListener : YoutubeListener
{
    void onResolutionUpdate(YouTubeInfoUpdateBroadcaster broadcaster);
}
