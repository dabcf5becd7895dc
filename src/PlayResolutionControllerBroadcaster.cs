/*
 * The sender of PlayResolutionControllerListener calls (PlayResolutionController). Nothing is
 * called through this type.
 */
public interface PlayResolutionControllerBroadcaster
{
}
