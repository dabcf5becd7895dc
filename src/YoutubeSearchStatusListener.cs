/*
 * Told by the online video search (ElrevanYoutubeSearch) how a search goes. The search resets its
 * error status right after UpdateErrorStatus, so a listener reads getErrorStatus() during the call.
 */
public interface YoutubeSearchStatusListener
{
    void UpdateSearchStatus(YoutubeSearchStatusBroadcaster broadcaster, ElrevanYoutubeSearch.enumSearchStatus status);

    void UpdateErrorStatus(YoutubeSearchStatusBroadcaster broadcaster);

    void UpdateSearchDone(YoutubeSearchStatusBroadcaster broadcaster);
}
