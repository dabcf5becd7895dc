/*
 * The video resolutions a stream can be played at. Each value is the picture height in pixels,
 * compared with the heights of the player's tracks (YouTubeStreamInfo); AUTO is 0, the player's
 * own choice. The resolution buttons pass these numbers, and the icon lists follow this order.
 */
public enum StreamResolutionType
{
    AUTO = 0,
    R360 = 360,
    R480 = 480,
    R720 = 720,
    R1080 = 1080,
    R1440 = 1440,
    R2160 = 2160
}
