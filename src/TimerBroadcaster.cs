/*
 * The sender of TimerListener calls (Timer). Listeners compare it with their Timer or cast it
 * back; nothing is called through this type.
 */
public interface TimerBroadcaster
{
}
