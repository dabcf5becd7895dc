/*
 * Anything that registers with a YouTubeStreamInfo (registerListener/removeListener). The entry
 * keeps them in one list and tells each one what it implements of YouTubeInfoUpdateListener and
 * YouTubeResolutionUpdateListener.
 */
public interface YoutubeListener
{
}
