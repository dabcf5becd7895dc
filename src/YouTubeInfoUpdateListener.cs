/*
 * Told by a YouTubeStreamInfo that preparing its play address has ended. The address can still be
 * empty, which the listener takes as a stream that cannot be resolved. It may be called on a
 * worker thread.
 */
public interface YouTubeInfoUpdateListener : YoutubeListener
{
    void onPreparePlayUriDone(YouTubeInfoUpdateBroadcaster broadcaster);
}
