/*
 * The sender of VideoPrepareProcessListener calls (ElrevanVideoControl). Nothing is called through
 * this type.
 */
public interface VideoPrepareProcessBroadcaster
{
}
