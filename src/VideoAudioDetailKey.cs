/*
 * The keys of the stream filter tables (YouTubeStreamInfoHandler): one per video height, and the
 * 128 kbit audio track that goes with the video-only streams.
 */
public enum VideoAudioDetailKey
{
    VIDEO_360,
    VIDEO_480,
    VIDEO_720,
    VIDEO_1080,
    VIDEO_1440,
    VIDEO_2160,
    AUDIO_128_BITS
}
