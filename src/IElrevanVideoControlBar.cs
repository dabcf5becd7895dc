/*
 * What the playback control bar (ElrevanVideoControlBar) offers to the bar's buttons, which reach
 * it through ElrevanVideoControlBarEvent.videobarcallback.
 */
using UnityEngine;

public interface IElrevanVideoControlBar
{
    void KeepControlBar();

    void Trigger();

    void PlayPause(GameObject obj);

    void Lock(GameObject obj);

    void GazeSliderBar(bool b);

    void SeekTo();

    void volAdjOfSlider();

    void ChangeView();

    void SceneOnOff();

    void VolChange(float vol);

    void Change2D3D();

    void Change2D3D(int mode2D3D);

    void ClickSettingQuality(int quality);

    void ClickSettingCC(int type);

    void ClickSettingLight(int type);

    void ClickMute();

    void ClickExit();

    void SetAudioTrack();
}
