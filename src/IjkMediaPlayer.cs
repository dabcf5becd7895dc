/*
 * The player engine that MpmpAndroidMethodAccess.setMediaPlayer hands to the MPMP Java side, sent
 * as its number: NONE when no video is played (the photo source), ANDROID_PLAYER for the system's
 * media player.
 */
public enum IjkMediaPlayer
{
    NONE = 0,
    ANDROID_PLAYER = 1
}
