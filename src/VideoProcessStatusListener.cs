/*
 * Told by VideoProcessStatusHandler that an online search has ended or failed; the page kind and
 * the error are kept on VideoProcessStatusHandler.Instance.
 */
public interface VideoProcessStatusListener
{
    void UpdateSearchDone(VideoProcessStatusBroadcaster broadcaster);

    void UpdateErrorStatus(VideoProcessStatusBroadcaster broadcaster);
}
