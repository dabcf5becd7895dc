// The cinema scene's control bar part: "VideoControlBarSystem" with the control bar scripts, the VR bar
// (play, volume, track, lock, 2D/3D, view), the no-gyro bar, the resolution menus, the 2D theatre picker,
// the in-video settings page, the 2D/3D choice menu, the unlock message, the timers and the player
// (monoflow.MPMP), which GvrHead.videoStates points at. The scene holds it switched off until a video
// plays (the bar's OnEnable needs the VR head ready).
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The objects of this part that the input part binds (set anew at each load).
        static class ControlBarPart
        {
            /// <summary>
            /// Both fields are written at the end of BuildControlBar and read by BuildInput, which
            /// hangs the gamepad page under setting and later switches videoControlBarSystem off,
            /// so the control bar part has to be built first in each load.
            /// </summary>
            public static GameObject videoControlBarSystem, setting;
        }

        // A button under a parent whose click calls the handler (no argument, or an int).
        static Button BarButton(string name, GameObject parent, UnityEngine.Object target, string method, int? argument = null)
        {
            // The button comes with no label; name only names the GameObject.
            var b = UiButton(name, parent);
            // A nullable argument picks the listener form: BarButton("VolUp", volPanel, volEvent,
            // "volup") adds a call with no argument, while the resolution, option and theatre
            // buttons pass their int, for example onClickScene(2) for the third theatre.
            if (argument.HasValue) b.onClick.AddPersistentListener(target, method, argument.Value);
            else b.onClick.AddPersistentListener(target, method);
            return b;
        }
        static Slider UiSlider(string name, GameObject parent)
        {
            return UiObject(name, parent, typeof(Slider)).GetComponent<Slider>();
        }
        // A selectable item whose first child is its label, with the gamepad focus outline (off).
        static Button OutlinedButton(string name, GameObject parent, string label)
        {
            // Unlike BarButton, the label is a Text child that also carries an Outline, so the
            // child can be found and outlined later.
            var b = UiButton(name, parent);
            var text = UiObject("Text", b.gameObject, typeof(Text), typeof(Outline));
            text.GetComponent<Text>().text = label;
            // The outline starts disabled, so no item looks focused when the page opens.
            text.GetComponent<Outline>().enabled = false;
            return b;
        }

        static partial void BuildControlBar()
        {
            // A null parent makes the system a root object; the bar, its event script and the
            // screen lock all sit on it, so lookups of these components on the system find them.
            var system = Make("VideoControlBarSystem", (Transform)null,
                typeof(ElrevanVideoControlBar), typeof(ElrevanVideoControlBarEvent), typeof(ElrevanVideoScreenLock));
            var bar = system.GetComponent<ElrevanVideoControlBar>();
            var elrevanSettings = SettingsPart.elrevanSettings;
            // The player is created before anything else reads it, because the head's GvrHead and
            // later bar.VideoManager both get this same instance; SettingsPart must already hold
            // the head.
            var player = Make("MPMP", system, typeof(monoflow.MPMP)).GetComponent<monoflow.MPMP>();
            SettingsPart.head.GetComponent<GvrHead>().videoStates = player;

            // "Look down to wake up": the panel under the screen that shows and hides the bar.
            var canvasForWakeandBack = UiObject("CanvasForWakeandBack", system, typeof(Canvas), typeof(ElrevanVideoControlBarEvent));
            // The wake button calls ClickTrigger on the event component of its own canvas, not on
            // the system's.
            BarButton("WakeandBack", canvasForWakeandBack, canvasForWakeandBack.GetComponent<ElrevanVideoControlBarEvent>(), "ClickTrigger");

            // Everything under canvasBar starts hidden; the bar's scripts decide which of its
            // panels to show.
            var canvasBar = Inactive(UiObject("CanvasForVideoControlBar", system, typeof(Canvas)));

            // The VR bar: play panel and volume panel.
            var playPanel = Inactive(UiObject("PlayPanel", canvasBar, typeof(ElrevanVideoControlBarEvent), typeof(AudioVideoTrackNav), typeof(EnableTrackButton)));
            var playEvent = playPanel.GetComponent<ElrevanVideoControlBarEvent>();
            // The track navigator is handed the panel it sits on.
            playPanel.GetComponent<AudioVideoTrackNav>().playPanel = playPanel;
            var playPause = BarButton("PlayPause", playPanel, playEvent, "ClickPlayPause");
            BarButton("Stop", playPanel, playEvent, "ClickExit");
            var audioTrack = BarButton("AudioTrack", playPanel, playEvent, "ClickAudioTrack");
            UiText("Text", audioTrack.gameObject, "1/1");
            // The video track button is only meant for online sources: EnableBySource lists
            // YOUTUBE and YOUTUBE360, and EnableTrackButton on the panel is given the same object.
            var videoTrack = UiObject("VideoTrack", playPanel, typeof(EnableBySource), typeof(Image), typeof(Button), typeof(VideoTrackIconController));
            videoTrack.GetComponent<EnableBySource>().activeOnTheseSources = new[] { SourceList.SourceType.YOUTUBE, SourceList.SourceType.YOUTUBE360 };
            playPanel.GetComponent<EnableTrackButton>().objects = new[] { videoTrack };
            // Setup has no listener yet; it gets one once the settings page exists below.
            var setup = UiButton("Setup", playPanel);
            BarButton("Lock", playPanel, playEvent, "ClickLock");
            var view2D3D = BarButton("View2D3D", playPanel, playEvent, "view2d3d");
            var sceneView = BarButton("SceneView", playPanel, playEvent, "changeView");
            // The seek slider: the gaze on it previews the time at the gazed point, a click seeks there.
            var slider = UiSlider("SliderBar", playPanel);
            // Enter and exit call the same handler with true and false, so the preview starts and
            // stops through one method; a click then seeks.
            OnPointer(slider.gameObject, EventTriggerType.PointerEnter).AddPersistentListener(playEvent, "GazeSliderBar", true);
            OnPointer(slider.gameObject, EventTriggerType.PointerExit).AddPersistentListener(playEvent, "GazeSliderBar", false);
            OnPointer(slider.gameObject, EventTriggerType.PointerClick).AddPersistentListener(playEvent, "SliderBarSeek");
            var videoName = UiText("VideoName", playPanel, "");
            var videoDuration = UiText("VideoDuration", playPanel, "00:00");
            var videoTimer = UiText("Videotimer", playPanel, "00:00");

            var volPanel = Inactive(UiObject("VolPanel", canvasBar, typeof(ElrevanVideoControlBarEvent)));
            var volEvent = volPanel.GetComponent<ElrevanVideoControlBarEvent>();
            BarButton("VolUp", volPanel, volEvent, "volup");
            BarButton("VolDown", volPanel, volEvent, "voldown");
            var volIcon = BarButton("Mute", volPanel, volEvent, "ClickMute");
            var volValue = UiObject("VolValue", volPanel, typeof(Image)).GetComponent<Image>();
            volValue.type = Image.Type.Filled;

            // The resolution menus of an online video (VR and 2D): each button passes its StreamResolutionType.
            var resolutions = (StreamResolutionType[])Enum.GetValues(typeof(StreamResolutionType));
            var canvasResolution = Inactive(UiObject("CanvasResolutionController", canvasBar, typeof(PlayResolutionController)));
            var resolutionMenu = canvasResolution.GetComponent<PlayResolutionController>();
            resolutionMenu.panel = UiObject("Panel", canvasResolution, typeof(Image));
            resolutionMenu.videoControlBarPlayPanel = playPanel;
            var canvas2DResolution = Inactive(UiObject("Canvas2DResolutionController", canvasBar, typeof(PlayResolutionController2D)));
            var resolutionMenu2D = canvas2DResolution.GetComponent<PlayResolutionController2D>();
            resolutionMenu2D.panel = UiObject("Panel", canvas2DResolution, typeof(Image));
            resolutionMenu.iconObjects = new GameObject[resolutions.Length];
            resolutionMenu2D.iconObjects = new GameObject[resolutions.Length];
            for (int i = 0; i < resolutions.Length; i++)
            {
                // AUTO becomes the name "Auto"; any other member is named by its integer value,
                // and the same int is what onClickResolution receives.
                string label = resolutions[i] == StreamResolutionType.AUTO ? "Auto" : ((int)resolutions[i]).ToString();
                resolutionMenu.iconObjects[i] = BarButton(label, resolutionMenu.panel, resolutionMenu, "onClickResolution", (int)resolutions[i]).gameObject;
                resolutionMenu2D.iconObjects[i] = BarButton(label, resolutionMenu2D.panel, resolutionMenu2D, "onClickResolution", (int)resolutions[i]).gameObject;
            }
            // The VR track button opens the VR resolution menu; the 2D one below opens the 2D
            // menu.
            videoTrack.GetComponent<Button>().onClick.AddPersistentListener(canvasResolution, "SetActive", true);

            // The no-gyro (2D) bar.
            var noGyro = Inactive(UiObject("CanvasForNoGyroVideoControl", canvasBar, typeof(Canvas), typeof(ElrevanVideoControlBarEvent)));
            var noGyroEvent = noGyro.GetComponent<ElrevanVideoControlBarEvent>();
            var noGyroPanel = UiObject("Panel", noGyro, typeof(Image));
            var buttonPanel = UiObject("ButtonPanel", noGyroPanel, typeof(EnableTrackButton));
            var playPauseNoGyro = BarButton("PlayPause", buttonPanel, noGyroEvent, "ClickPlayPause");
            BarButton("Stop", buttonPanel, noGyroEvent, "ClickExit");
            var view2D3DNoGyro = BarButton("View2D3D", buttonPanel, noGyroEvent, "view2d3d");
            // Unlike the VR bar's changeView, this SceneView button calls SceneOnOff.
            var sceneViewNoGyro = BarButton("SceneView", buttonPanel, noGyroEvent, "SceneOnOff");
            var sceneIcon = UiObject("Scene", buttonPanel, typeof(Image), typeof(Button), typeof(Elrevan2DSceneIconControl));
            var videoTrack2D = UiObject("VideoTrack", buttonPanel, typeof(EnableBySource), typeof(Image), typeof(Button), typeof(VideoTrackIconController2D));
            videoTrack2D.GetComponent<EnableBySource>().activeOnTheseSources = new[] { SourceList.SourceType.YOUTUBE, SourceList.SourceType.YOUTUBE360 };
            UiText("Text", videoTrack2D, "Auto");
            videoTrack2D.GetComponent<Button>().onClick.AddPersistentListener(canvas2DResolution, "SetActive", true);
            buttonPanel.GetComponent<EnableTrackButton>().objects = new[] { videoTrack2D };
            var audioTrack2D = BarButton("AudioTrack", buttonPanel, noGyroEvent, "ClickAudioTrack");
            UiText("Text", audioTrack2D.gameObject, "1/1");
            var setupNoGyro = UiButton("Setup", buttonPanel);
            var volIconNoGyro = BarButton("Mute", buttonPanel, noGyroEvent, "ClickMute");
            var videoNameNoGyro = UiText("VideoName", noGyroPanel, "");
            var videoDurationNoGyro = UiText("VideoDuration", noGyroPanel, "00:00");
            var videoTimerNoGyro = UiText("Videotimer", noGyroPanel, "00:00");
            // The 2D seek slider seeks to its value when the finger lets go of it.
            var sliderNoGyro = UiSlider("SliderBar", noGyroPanel);
            // The 2D slider seeks on PointerUp, so dragging moves the handle without seeking until
            // release, where the VR slider seeks on a click.
            OnPointer(sliderNoGyro.gameObject, EventTriggerType.PointerUp).AddPersistentListener(noGyroEvent, "SliderBarSeek");
            var volSlider = UiSlider("VolSlider", noGyroPanel);
            volSlider.onValueChanged.AddPersistentListener(noGyroEvent, "SliderBarVolAdj");

            // The 2D theatre picker, opened from the no-gyro bar's theatre icon.
            var picker = Build2DTheatrePicker(canvasBar, noGyro, sceneIcon);
            // The theatre icon opens the picker; the picker's own buttons close it again.
            sceneIcon.GetComponent<Button>().onClick.AddPersistentListener(picker, "SetActive", true);

            // The in-video settings page (its gamepad page is the input part's).
            var setting = BuildSettingPage(canvasBar, noGyro);
            // Both setup buttons open the same settings page.
            setup.onClick.AddPersistentListener(setting, "SetActive", true);
            setupNoGyro.onClick.AddPersistentListener(setting, "SetActive", true);

            // The 2D/3D choice shown after the video starts, with its countdown.
            var dimension = Inactive(UiObject("CanvasPlayDimensionController", system, typeof(Canvas),
                typeof(PlayDimensionController), typeof(Timer), typeof(ElrevanVideoControlBarEvent)));
            var dimensionController = dimension.GetComponent<PlayDimensionController>();
            var optionList = UiObject("OptionList", dimension);
            var options = new[] { "2D", "SBS", "TAB" };
            var optionIcons = new[] { "icon/icon_2D2", "icon/icon_SBS", "icon/icon_TAB" };
            var optionObjects = new GameObject[options.Length];
            for (int i = 0; i < options.Length; i++)
            {
                // The option's index is its argument: 0 for 2D, 1 for SBS, 2 for TAB, the same
                // order as optionIcons.
                var option = BarButton(options[i], optionList, dimensionController, "onButtonClick", i);
                option.gameObject.AddComponent<Outline>().enabled = false;
                // Resources.Load returns null for a path it cannot find, which would leave the
                // option without a sprite.
                option.GetComponent<Image>().sprite = Resources.Load<Sprite>(optionIcons[i]);
                optionObjects[i] = option.gameObject;
            }
            // These assignments rely on the order of options; reordering that array would hand the
            // controller the wrong objects.
            dimensionController.optionNormal2D = optionObjects[0];
            dimensionController.optionSideBySide = optionObjects[1];
            dimensionController.optionTopButtom = optionObjects[2];
            dimensionController.canvasPlayDimensionControler = dimension;
            dimensionController.CountDownTextObject = UiText("CountDown", dimension, "").gameObject;

            var canvasUnlockMessage = Inactive(UiObject("CanvasUnlockMessage", system, typeof(Canvas)));
            UiText("Text", canvasUnlockMessage, "Shake your head to unlock");
            // The timer is nested one level down, under a child named Timer, rather than directly
            // under the system.
            Make("ShowPlayDimensionMenuTimer", Make("Timer", system), typeof(Timer));

            // The bar's inspector values.
            bar.VideoManager = player;
            bar.CanvasBar = canvasBar;
            bar.CanvasBarForNoGyro = noGyro;
            bar.PlayPauseButton = playPause.gameObject;
            bar.PlayPauseButtonNoGyro = playPauseNoGyro.gameObject;
            bar.VideoName = videoName.gameObject;
            bar.VideoNameNoGyro = videoNameNoGyro.gameObject;
            bar.VideoDuration = videoDuration.gameObject;
            bar.Videotimer = videoTimer.gameObject;
            bar.VideoDurationNoGyro = videoDurationNoGyro.gameObject;
            bar.VideotimerNoGyro = videoTimerNoGyro.gameObject;
            bar.SliderBar = slider.gameObject;
            bar.SliderBarForNoGyroVideo = sliderNoGyro.gameObject;
            bar.volvalue = volValue.gameObject;
            bar.volSlider = volSlider.gameObject;
            bar.elrevanSetting = elrevanSettings;
            bar.button2D3D = view2D3D.gameObject;
            bar.button2D3DNoGyro = view2D3DNoGyro.gameObject;
            bar.sceneView = sceneView.gameObject;
            bar.sceneViewNoGyro = sceneViewNoGyro.gameObject;
            bar.volIcon = volIcon.gameObject;
            bar.volIconNoGyro = volIconNoGyro.gameObject;
            bar.VideoControlBarSystem = system;
            bar.fakeScreen = SettingsPart.fakeScreen;
            bar.AudioTrack = audioTrack.gameObject;
            bar.CCSubtitle = SettingsPart.subtitle;
            bar.HeadOBJ = SettingsPart.head;
            // The screen lock gets the head and the sphere scene from the settings part, like the
            // bar.
            var videoScreenLock = system.GetComponent<ElrevanVideoScreenLock>();
            videoScreenLock.HeadObj = SettingsPart.head;
            videoScreenLock.SphereScene = SettingsPart.sphereScene;

            // The scene setting and the gaze control each hold the system, so they can reach the
            // bar while it is switched off.
            elrevanSettings.GetComponent<ElrevanSceneSetting>().videoCtrlBarSys = system;
            elrevanSettings.GetComponent<ElrevanShowGazePointControl>().videoCtrlBarSys = system;

            ControlBarPart.videoControlBarSystem = system;
            ControlBarPart.setting = setting;

            // The video select system is built by another part; the lookup waits for Later, and
            // because GameObject.Find only finds active objects, it stays null if that system is
            // missing or inactive by then.
            Later(() => { bar.VideoSelectControlSystem = GameObject.Find("VideoSelectControlSystem"); });
        }

        // The 2D theatre picker: five options (regular, IMAX front, middle, rear, living room); a choice
        // changes the theatre and closes the picker, which hides the no-gyro bar while it is open.
        static GameObject Build2DTheatrePicker(GameObject canvasBar, GameObject noGyroBar, GameObject sceneIcon)
        {
            // The picker is a hidden canvas under canvasBar, and its script is given the no-gyro
            // bar so it can hide it while the picker is open.
            var picker = Inactive(UiObject("CanvasSceneSelect", canvasBar, typeof(Canvas), typeof(ElrevanSceneSelectControl)));
            var select = picker.GetComponent<ElrevanSceneSelectControl>();
            select.canvasVideoControl = noGyroBar;
            select.gameObjectWithElrevan2DSceneIconControl = sceneIcon;
            select.elrevanSetting = SettingsPart.elrevanSettings;
            // The index passed to onClickScene follows this array: 0 Regular, 1 IMAXFront, 2
            // IMAXMiddle, 3 IMAXRear, 4 LivingRoom.
            var names = new[] { "Regular", "IMAXFront", "IMAXMiddle", "IMAXRear", "LivingRoom" };
            select.sceneOptionList = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var option = BarButton(names[i], picker, select, "onClickScene", i);
                // Listeners run in the order they were added, so the theatre changes before the
                // picker closes.
                option.onClick.AddPersistentListener(picker, "SetActive", false);
                select.sceneOptionList[i] = option.gameObject;
            }
            return picker;
        }

        // The in-video settings page: quality (2..5), subtitle size (1..4) and light (1..2) items, and the
        // page buttons. Each item's first child is its label with the gamepad focus outline.
        static GameObject BuildSettingPage(GameObject canvasBar, GameObject noGyroBar)
        {
            var setting = Inactive(UiObject("SETTING", canvasBar, typeof(ElrevanVideoSetupPage), typeof(ElrevanVideoControlBarEvent)));
            var page = setting.GetComponent<ElrevanVideoSetupPage>();
            // The page holds the no-gyro bar, the same object the picker receives.
            page.canvasVideoControlNoGyro = noGyroBar;
            var group = UiObject("SettingGroupPanel", setting, typeof(Image));
            // first is the value of a row's first item and each next item adds one: Quality sends
            // HQ 2, ST 3, SP 4, AT 5; CC sends Off 1 up to Large 4; Light sends Off 1, Auto 2.
            var rows = new[]
            {
                new { panel = "QualityPanel", handler = "SetQualityItemValue", first = 2, items = new[] { "HQ", "ST", "SP", "AT" } },
                new { panel = "CCPanel", handler = "SetCCItemValue", first = 1, items = new[] { "Off", "Small", "Middle", "Large" } },
                new { panel = "LightPanel", handler = "SetLightItemValue", first = 1, items = new[] { "Off", "Auto" } },
            };
            foreach (var row in rows)
            {
                var panel = UiObject(row.panel, group);
                var selectPanel = UiObject("SelectPanel", panel);
                for (int i = 0; i < row.items.Length; i++)
                    OutlinedButton(row.items[i], selectPanel, row.items[i]).onClick.AddPersistentListener(page, row.handler, row.first + i);
            }
            var pageControl = UiObject("PageControlPanel", setting);
            OutlinedButton("ExitButton", pageControl, "Exit").onClick.AddPersistentListener(page, "exitButtonOnClick");
            OutlinedButton("PrevButton", pageControl, "Prev").onClick.AddPersistentListener(page, "prevButtonOnClick");
            OutlinedButton("NextButton", pageControl, "Next").onClick.AddPersistentListener(page, "nextButtonOnClick");
            // Save carries its label itself: the page renames it while it is hidden.
            var save = UiObject("SaveButton", pageControl, typeof(Text), typeof(Button));
            save.GetComponent<Text>().text = "Save";
            UiObject("Focus", save, typeof(Outline)).GetComponent<Outline>().enabled = false;
            save.GetComponent<Button>().onClick.AddPersistentListener(page, "SaveButtonOnClick");
            return setting;
        }
    }
}
