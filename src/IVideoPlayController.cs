/*
 * The player side (ElrevanVideoControlBar) that the resolution menus (PlayResolutionController,
 * PlayResolutionController2D) tell when the user picks another resolution.
 */
public interface IVideoPlayController
{
    void onResolutionChange(StreamResolutionType resolution);
}
