/*
 * The sender of NetworkTestListener calls (ElrevanNetworkTestControl). Listeners test it with
 * "is ElrevanNetworkTestControl"; nothing is called through this type.
 */
public interface NetworkTestBroadcaster
{
}
