/*
 * Told by a Timer, registered with Timer.RegisterListener, that its time has run out. The listener
 * may start the timer again from inside the call.
 */
public interface TimerListener
{
    void UpdateTimeout(TimerBroadcaster broadcaster);
}
