/*
 * Told by the video select screen (ElrevanVideoControl) how preparing a chosen video for playback
 * goes: START, then DONE or one of the errors.
 */
public interface VideoPrepareProcessListener
{
    void UpdateStatus(VideoPrepareProcessBroadcaster broadcaster, VideoPrepareStatus status);
}
