/*
 * The sender of YoutubeSearchStatusListener calls (ElrevanYoutubeSearch). Listeners test it with
 * "is ElrevanYoutubeSearch"; nothing is called through this type.
 */
public interface YoutubeSearchStatusBroadcaster
{
}
