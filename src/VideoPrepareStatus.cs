/*
 * How preparing a chosen video for playback goes, as ElrevanVideoControl tells its
 * VideoPrepareProcessListeners. IDLE is 0: a listener's field starts there before the first call.
 */
public enum VideoPrepareStatus
{
    IDLE = 0,
    START,
    WIP,
    DONE,
    ERROR_NETWORK_NOT_REACHABLE,
    ERROR_FILE_CANNOT_RESOLVE,
    ERROR_TIMEOUT
}
