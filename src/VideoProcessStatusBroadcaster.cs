/*
 * The sender of VideoProcessStatusListener calls (VideoProcessStatusHandler). Nothing is called
 * through this type.
 */
public interface VideoProcessStatusBroadcaster
{
}
