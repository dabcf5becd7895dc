/*
 * Told by a PlayResolutionController, registered with its registerListener, that the resolutions
 * it shows have been updated.
 */
public interface PlayResolutionControllerListener
{
    void onResolutionUpdate(PlayResolutionControllerBroadcaster broadcaster);
}
