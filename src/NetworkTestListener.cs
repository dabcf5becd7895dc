/*
 * Told by the network test (ElrevanNetworkTestControl) that its ping test has ended; the result is
 * in the broadcaster's mNetworkStatus.
 */
public interface NetworkTestListener
{
    void UpdatePingTestDone(NetworkTestBroadcaster broadcaster);
}
