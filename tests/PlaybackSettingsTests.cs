// J13 (the rest), J14, J15, J16, J17: during playback the bar's hiding, 2D/SBS/TAB, lock and gamepad keys;
// subtitles; the 2D/3D menu and question; the resolution of an online video; the in-video settings page.
// The videos are opened through PlaybackTests' helpers (the local one from the VR list, the online one from
// the 2D screen) on a PlaybackTests fixture: a fresh engine, app, PlayerPrefs and phone storage per test.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Test class that holds a PlaybackTests instance as a field instead of inheriting from it. It
    /// reuses that instance's helpers and passes its own disposal on to it. xUnit builds a new
    /// instance of this class for each test, so each test also gets a new fixture.
    /// </summary>
    public class PlaybackSettingsTests : IDisposable
    {
        /// <summary>
        /// Created together with this test instance and disposed from Dispose below, after the
        /// environment variable has been cleared.
        /// </summary>
        readonly PlaybackTests fixture = new PlaybackTests();
        const string Bar = PlaybackTests.Bar;
        /// <summary>
        /// Path prefix for items on the settings page. Names such as "CCPanel/SelectPanel/Small" or
        /// "QualityPanel/SelectPanel/HQ" are appended to it.
        /// </summary>
        const string Setting = Bar + "SETTING/SettingGroupPanel/";
        /// <summary>
        /// Play button of the first entry in the VR list. Replay waits for it to come back after a
        /// stop before clicking it again.
        /// </summary>
        const string V0 = "VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0/PlayButton";
        static GameObject Find(string path) { return GameObject.Find(path); }
        static bool RunUntil(Func<bool> until, float seconds = 10f) { return Engine.RunUntil(until, seconds); }
        static void Click(string path) { PlaybackTests.Click(path); }
        static monoflow.MPMP Player() { return PlaybackTests.Player(); }
        /// <summary>
        /// Prefers the bar that is an ancestor of the live player. Before any play there is no
        /// player, so it falls back to the bar object held by the scene's ElrevanVideoControl. This
        /// fallback lets PlayLocal hand the bar to an inspector before play starts.
        /// </summary>
        static ElrevanVideoControlBar ControlBar() { var p = Player(); return p != null ? p.GetComponentInParent<ElrevanVideoControlBar>() : UnityEngine.Object.FindObjectOfType<ElrevanVideoControl>().VideoControlBarSystem.GetComponent<ElrevanVideoControlBar>(); }
        static Elrevan2D3DCoontrol Screens() { return UnityEngine.Object.FindObjectOfType<Elrevan2D3DCoontrol>(); }
        static float Scale() { return ElrevanVrSdkCall.Instance.StereoScreenScale; }
        /// <summary>
        /// Returns the name of the sprite on the object's Image, or null when no sprite is set. The
        /// object must carry an Image component. Elsewhere a name ending in "_f" marks the option
        /// that is currently selected.
        /// </summary>
        static string Sprite(GameObject o) { var s = o.GetComponent<Image>().sprite; return s == null ? null : s.name; }

        public PlaybackSettingsTests()
        {
            // Every test in this class sees a 100 s video. The other file's test shows this value
            // as "01:40". The 30 s subtitle end and the tenth-of-the-video seek both rely on this
            // length.
            Environment.SetEnvironmentVariable("MPMP_DURATION_SECONDS", "100");
        }
        /// <summary>
        /// Clears the variable before disposing the fixture, so the next test does not inherit it.
        /// </summary>
        public void Dispose() { Environment.SetEnvironmentVariable("MPMP_DURATION_SECONDS", null); fixture.Dispose(); }

        // The local video from the VR list, with a subtitle file beside it when given; returns the bar.
        ElrevanVideoControlBar PlayLocal(string srt = null, Action<ElrevanVideoControlBar> inspector = null)
        {
            // ChangeExtension turns ".../clip.mp4" into ".../clip.srt" in the same folder. The
            // file is written before the play click, so it already exists when the video opens.
            var path = fixture.OpenVrFolder();
            if (srt != null) File.WriteAllText(Path.ChangeExtension(path, ".srt"), srt);
            var bar = ControlBar();
            // The inspector runs before the click, so shortened timers such as closeBarTimer or
            // lightCtrlDelayTime are in place for this play.
            if (inspector != null) inspector(bar);
            Click(V0);
            Assert.True(PlaybackTests.WaitPlaying());
            return bar;
        }
        /// <summary>
        /// Stop returns to the VR list. Waiting up to 5 s for V0 to exist before clicking it avoids
        /// a lookup on an object that is not back yet. The bar returned earlier by PlayLocal is
        /// reused afterwards, so tests assume the same bar object survives the replay.
        /// </summary>
        static void Replay() { Click(Bar + "PlayPanel/Stop"); Assert.True(RunUntil(() => Find(V0) != null, 5)); Click(V0); Assert.True(PlaybackTests.WaitPlaying()); }
        /// <summary>
        /// WakeandBack shows the bar so that Setup can be clicked. The assert stops the test at
        /// once if the SETTING page did not open.
        /// </summary>
        static void OpenSettings() { Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack"); Click(Bar + "PlayPanel/Setup"); Assert.True(Find(Bar + "SETTING") != null); }

        // ---- J14: subtitles
        const string Srt = "1\n00:00:00,000 --> 00:00:01,500\nHello <font color=\"red\">there</font>\n\n2\n00:00:02,500 --> 00:00:30,000\nשלום עולם\n";

        [Fact]
        public void SubtitleBesideTheVideoFollowsTheTimeInTheChosenSizeRightToLeftReorderedAndOffHidesIt()
        {
            var bar = PlayLocal(Srt);
            var text = bar.CCSubtitle;
            // The first cue must appear with its markup removed ("Hello there") while the position
            // is still inside its 1.5 s end.
            Assert.True(RunUntil(() => text.text == "Hello there", 3));
            Assert.True(Player().GetCurrentPosition() < 1.5f);
            // Size codes as these asserts pin them: middle is 28 px with CC_DisplayType 3, Small
            // is 24 with 2, Large is 32, and Off stores 1.
            Assert.Equal(28, text.fontSize);                      // first play: middle, saved
            Assert.NotNull(com.mirera.subtitleparser.SubtitleParser.instance().context);   // the parser has the activity from its first use
            Assert.Equal(3, PlayerPrefs.GetInt("CC_DisplayType"));
            // The text empties in the gap between the cues, at a position between 1.5 s and 2.6 s.
            Assert.True(RunUntil(() => text.text == "", 3));     // between the lines
            Assert.InRange(Player().GetCurrentPosition(), 1.5f, 2.6f);
            Assert.True(RunUntil(() => text.text != "", 3));
            // The expected string holds the same characters in reversed order, which is how the
            // bar must show a right-to-left line.
            Assert.Equal("םלוע םולש", text.text);                 // the Hebrew line in visual order
            Assert.True(Player().GetCurrentPosition() >= 2.5f);

            OpenSettings();
            Click(Setting + "CCPanel/SelectPanel/Small");
            Assert.Equal(24, text.fontSize);
            Assert.Equal(2, PlayerPrefs.GetInt("CC_DisplayType"));
            // Off clears the text at once. The following 20 frames show it stays empty even though
            // the 2.5–30 s cue is still current.
            Click(Setting + "CCPanel/SelectPanel/Off");
            Assert.Equal("", text.text);
            Engine.RunFrames(20);
            Assert.Equal("", text.text);                          // the line is still on, but off shows nothing
            Assert.Equal(1, PlayerPrefs.GetInt("CC_DisplayType"));
            Click(Setting + "CCPanel/SelectPanel/Large");            // on again: the line on screen comes back
            // Switching back on must re-show the current cue within 1 s, without waiting for a new
            // cue to start.
            Assert.True(RunUntil(() => text.text == "םלוע םולש", 1));
            Assert.Equal(32, text.fontSize);
        }

        [Fact]
        public void SubtitleIsTheOneNamedAfterTheWholeVideoNameWithALanguagePartAllowed()
        {
            // "talk.srt" belongs to another video "talk.mp4"; this video's own is "talk.part2.en.srt".
            var path = fixture.OpenVrFolder("talk.part2.mp4");
            var folder = Path.GetDirectoryName(path);
            // "talk" is only a prefix of this video's base name "talk.part2", so this file must
            // not be chosen.
            File.WriteAllText(Path.Combine(folder, "talk.srt"), "1\n00:00:00,000 --> 00:00:30,000\nPart one\n");
            // The full base name plus a ".en" language part is the file whose line must be shown.
            File.WriteAllText(Path.Combine(folder, "talk.part2.en.srt"), "1\n00:00:00,000 --> 00:00:30,000\nPart two\n");
            Click(V0);
            Assert.True(PlaybackTests.WaitPlaying());
            // The bar is looked up again here because it was not captured before the play.
            Assert.True(RunUntil(() => ControlBar().CCSubtitle.text != "", 3));
            Assert.Equal("Part two", ControlBar().CCSubtitle.text);
        }

        [Fact]
        public void SubtitleLineOnScreenAtTheExitShowsAgainOnTheNextPlay()
        {
            // One cue covering 0–30 s, so it is still current both when the bar is left and after
            // the replay restarts near the start.
            var bar = PlayLocal("1\n00:00:00,000 --> 00:00:30,000\nOne long line\n");
            Assert.True(RunUntil(() => bar.CCSubtitle.text == "One long line", 3));
            // Shows the bar so that Replay's Stop button can be found.
            Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack");
            // After the replay the position is back near the start and still inside the cue, so
            // the same line must be shown again.
            Replay();
            Assert.True(RunUntil(() => bar.CCSubtitle.text == "One long line", 3));
        }

        // ---- J15: the 2D/3D menu after the start
        [Fact]
        public void DimensionMenuAfterTheStartAppliesAndSavesTheChoiceAndTimesOutLeavingIt()
        {
            var bar = PlayLocal();
            // The menu is found through the bar's transform, which can reach it while it is
            // inactive, before it first shows.
            var menu = bar.transform.Find("CanvasPlayDimensionController").gameObject;
            float playing = Time.time;
            Assert.True(RunUntil(() => menu.activeSelf, 6));
            // The menu must not appear in the first 2.5 s of play, and must appear within 6 s.
            Assert.True(Time.time - playing > 2.5f);
            var countdown = menu.transform.Find("CountDown").GetComponent<Text>();
            Assert.True(RunUntil(() => countdown.text != "", 1));
            // Right after the menu shows, the countdown reads 4 or 5.
            Assert.InRange(int.Parse(countdown.text), 4, 5);
            // The selected option's sprite carries the "_f" suffix. Here the 2D option is selected
            // because 2D was detected, and the 2D screen is shown without the 3D flag.
            Assert.Equal("icon_2D2_f", Sprite(menu.transform.Find("OptionList/2D").gameObject));   // the detected 2D, saved at the start
            Assert.True(Screens().screen2D.activeSelf);
            Assert.False(ElrevanDefines.ELREVAN_3D);
            // A tap on the screen (the viewer's button; nothing selected yet) restarts the countdown at 3 s.
            Assert.True(Program.Steps("tap", 1));
            Assert.True(RunUntil(() => countdown.text == "3", 1));

            // Invoking onClick directly selects SBS. The asserts that follow show this choice
            // saves mode 1, swaps the 2D screen for the left/right screen and sets ELREVAN_3D. It
            // also moves the "_f" highlight from 2D to SBS and changes the bar's 2D/3D icon.
            menu.transform.Find("OptionList/SBS").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, PlayerPrefs.GetInt(ElrevanDefines.PrefabVideoPlayDimensionMode));
            Assert.True(Screens().screen3DLR.activeSelf);
            Assert.False(Screens().screen2D.activeSelf);
            Assert.True(ElrevanDefines.ELREVAN_3D);
            Assert.Equal("icon_SBS_f", Sprite(menu.transform.Find("OptionList/SBS").gameObject));
            Assert.Equal("icon_2D2", Sprite(menu.transform.Find("OptionList/2D").gameObject));
            Assert.Equal("icon_SBS", Sprite(bar.button2D3D));

            // A gamepad key in the last second restarts the countdown at 3 s.
            Assert.True(RunUntil(() => countdown.text == "1", 6));
            // The key is held for a single frame, which is enough to restart the countdown at 3 s.
            Input.PressKey(KeyCode.Joystick1Button5);
            Engine.RunFrames(1);
            Input.ReleaseKey(KeyCode.Joystick1Button5);
            float pressed = Time.time;
            Assert.True(RunUntil(() => countdown.text == "3", 1));
            // Once the restarted countdown runs out (more than 2.5 s after the press), the menu
            // hides and its text is cleared. The SBS screen and playback stay as they were.
            Assert.True(RunUntil(() => !menu.activeSelf, 5));
            Assert.True(Time.time - pressed > 2.5f);
            Assert.Equal("", countdown.text);
            Assert.True(Screens().screen3DLR.activeSelf);
            Assert.True(Player().IsPlaying());
        }

        [Fact]
        public void QuestionWhenThePictureCannotBeReadAppliesAndSavesTheChoiceAndItsRemembering()
        {
            // The file is away while the picture is read (the detection fails), back when the choice is made.
            var path = fixture.OpenVrFolder();
            // With the file moved away, the picture cannot be read, so the 2D/3D question opens in
            // place of the list panel.
            File.Move(path, path + ".away");
            Click(V0);
            const string question = "VideoSelectControlSystem/Message2D3D/Panel/";
            Assert.True(RunUntil(() => Find(question + "SBS") != null, 10));
            Assert.False(Find("VideoSelectControlSystem/CanvasForVideoPath/Panel"));
            // The file is put back before any choice is made, so the chosen play can actually open
            // it.
            File.Move(path + ".away", path);
            // Setting isOn through the property fires the toggle's change event. The next assert
            // shows that 2d3dToggleSetting is saved as 1 at once, before any button is pressed.
            Find(question + "Toggle").GetComponent<Toggle>().isOn = true;
            Assert.Equal(1, PlayerPrefs.GetInt("2d3dToggleSetting"));
            Click(question + "SBS");
            // SBS saves mode 1, and playback then runs on the left/right screen with the whole
            // selection system gone.
            Assert.Equal(1, PlayerPrefs.GetInt(ElrevanDefines.PrefabVideoPlayDimensionMode));
            Assert.True(PlaybackTests.WaitPlaying());
            Assert.True(RunUntil(() => Screens().screen3DLR.activeSelf, 3));
            Assert.False(Find("VideoSelectControlSystem"));
        }

        // ---- J16: the resolution of an online video (2D screen)
        static GameObject WakeNoGyroAndOpenResolutions(string item = null)
        {
            // A mouse press released after one frame, with one more frame after the release, wakes
            // the no-gyro bar so VideoTrack can be clicked.
            Input.PressMouse(0);
            Engine.RunFrames(1);
            Input.ReleaseMouse(0);
            Engine.RunFrames(1);
            Click(Bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/VideoTrack");
            // The controller must be active for GameObject.Find to reach it. Its Panel is taken
            // through transform.Find because the panel only turns active once the list is ready,
            // and the wait that follows covers that.
            var panel = Find(Bar + "Canvas2DResolutionController").transform.Find("Panel").gameObject;
            Engine.RunFrames(2);   // the menu starts: its panel waits for the list
            Assert.True(RunUntil(() => panel.activeSelf, 5));
            return panel;
        }
        /// <summary>
        /// Names of the panel's active children in hierarchy order, which is the order the
        /// resolutions are listed.
        /// </summary>
        static string[] Shown(GameObject panel) { return Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i).gameObject).Where(o => o.activeSelf).Select(o => o.name).ToArray(); }
        /// <summary>
        /// Single throws unless exactly one active child has the highlighted "btn_160x160_f"
        /// sprite, so the highlight must be unique.
        /// </summary>
        static string Highlighted(GameObject panel) { return Enumerable.Range(0, panel.transform.childCount).Select(i => panel.transform.GetChild(i).gameObject).Single(o => o.activeSelf && Sprite(o) == "btn_160x160_f").name; }
        /// <summary>
        /// The text of the VideoTrack button, which shows the current resolution.
        /// </summary>
        static Text TrackLabel() { return ControlBar().CanvasBarForNoGyro.transform.Find("Panel/ButtonPanel/VideoTrack/Text").GetComponent<Text>(); }

        [Fact]
        public void DashVideoListsItsResolutionsHighlightsTheCurrentAndSwitchesTrack()
        {
            var content = PlaybackTests.SearchOnline2D(null);
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(PlaybackTests.WaitPlaying());
            var panel = WakeNoGyroAndOpenResolutions();
            // Tracks of 360, 720, 1080, 1440 and 2160: every choice has a track, 480 the nearest (360).
            Assert.Equal(new[] { 360, 720, 1080, 1440, 2160 }, new org.monoflow.media.MPMP(null).getVideoResolutionList());
            // 480 is listed even though the engine has no 480 track, and Auto comes first. The
            // label on the bar must match the highlighted entry.
            Assert.Equal(new[] { "Auto", "360", "480", "720", "1080", "1440", "2160" }, Shown(panel));
            Assert.True(RunUntil(() => TrackLabel().text == Highlighted(panel), 2));
            // The controller's own list of enabled icons must give the same names in the same
            // order as the visible children.
            Assert.Equal(Shown(panel), panel.transform.parent.GetComponent<PlayResolutionController2D>().getEnabledIcons().Select(o => o.name));

            panel.transform.Find("720").GetComponent<Button>().onClick.Invoke();
            // Choosing an entry closes the whole controller. The engine then reports 720, the
            // label follows within 3 s, and playback continues.
            Assert.False(panel.transform.parent.gameObject.activeSelf);
            Assert.Equal(720, new org.monoflow.media.MPMP(null).getCurrentVideoResolution());
            Assert.True(RunUntil(() => TrackLabel().text == "720", 3));
            Assert.True(Player().IsPlaying());
            Click(Bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/VideoTrack");
            // Reopening the controller must highlight the entry that was chosen.
            Assert.True(RunUntil(() => panel.activeSelf && Highlighted(panel) == "720", 3));
        }

        [Fact]
        public void StreamWithoutManifestReloadsAtTheChosenResolutionFromWhereItWas()
        {
            var content = PlaybackTests.SearchOnline2D("Classical Guitar");   // 360 and 480, no DASH manifest
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(PlaybackTests.WaitPlaying());
            // itag=135 is the 480p stream that the priority picks for this video, as the other
            // file's test shows.
            Assert.Contains("itag=135", Player().videoPath);
            // Waits past 1 s so that resuming from the saved position can be told apart from
            // restarting at zero.
            Assert.True(RunUntil(() => Player().GetCurrentPosition() > 1f, 5));
            var panel = WakeNoGyroAndOpenResolutions();
            Assert.Equal(new[] { "360", "480" }, Shown(panel));
            Assert.Equal("480", Highlighted(panel));

            float at = Player().GetCurrentPosition();
            // Without a manifest, a new stream URL is loaded for the chosen resolution.
            panel.transform.Find("360").GetComponent<Button>().onClick.Invoke();
            Assert.Contains("itag=18&", Player().videoPath);   // the 360p stream with its sound
            // The reloaded stream resumes at or after the saved position, but less than 1 s later.
            // For example, a switch at 1.2 s must resume between 1.2 s and 2.2 s.
            Assert.True(RunUntil(() => Player().IsPlaying() && Player().GetCurrentPosition() >= at, 3));
            Assert.True(Player().GetCurrentPosition() < at + 1f);
            Assert.True(RunUntil(() => TrackLabel().text == "360", 3));
        }

        // ---- J17: the in-video settings page
        static float Light() { return UnityEngine.Object.FindObjectOfType<ElrevanSceneSetting>().sphere[0].GetComponent<MeshRenderer>().material.GetColor("_EmissionColor").r; }
        /// <summary>
        /// The text colour of a settings option. White marks the selected option, as the HQ and ST
        /// asserts show.
        /// </summary>
        static Color Label(string item) { return Find(Setting + item + "/Text").GetComponent<Text>().color; }

        [Fact]
        public void SettingsAreSavedAppliedAndRestoredOnTheNextPlay()
        {
            // Shortens the light delay to 0.2 s so the automatic dimming happens within the 3 s
            // wait.
            var bar = PlayLocal(Srt, b => b.lightCtrlDelayTime = 0.2f);
            // Quality codes as pinned by these asserts: 3 is standard with scale 0.8, 2 is HQ with
            // scale 1, and 5 is auto. SP gives scale 0.6.
            Assert.True(RunUntil(() => PlayerPrefs.GetInt("Setting_Qulity") == 3, 1));   // the first play takes the standard quality
            Assert.Equal(0.8f, Scale(), 3);
            Assert.True(RunUntil(() => Light() < 0.81f, 3));          // the light dims (auto) once the delay is over

            OpenSettings();
            Assert.Equal(Color.white, Label("QualityPanel/SelectPanel/ST"));
            Click(Setting + "QualityPanel/SelectPanel/HQ");
            Assert.Equal(1f, Scale(), 3);
            Assert.Equal(2, PlayerPrefs.GetInt("Setting_Qulity"));
            Assert.Equal(Color.white, Label("QualityPanel/SelectPanel/HQ"));
            Assert.NotEqual(Color.white, Label("QualityPanel/SelectPanel/ST"));
            Click(Setting + "QualityPanel/SelectPanel/SP");
            Assert.Equal(0.6f, Scale(), 3);
            // HQ is chosen last, so it is the saved choice when the page closes.
            Click(Setting + "QualityPanel/SelectPanel/HQ");
            Click(Setting + "CCPanel/SelectPanel/Large");
            Assert.Equal(32, bar.CCSubtitle.fontSize);
            // Off saves LightCtrlType 1 and the light returns above 0.99 within 3 s.
            Click(Setting + "LightPanel/SelectPanel/Off");
            Assert.Equal(1, PlayerPrefs.GetInt("LightCtrlType"));
            Assert.True(RunUntil(() => Light() > 0.99f, 3));
            // Exit removes the SETTING page and brings back the play panel.
            Click(Bar + "SETTING/PageControlPanel/ExitButton");
            Assert.Null(Find(Bar + "SETTING"));
            Assert.NotNull(Find(Bar + "PlayPanel"));

            Replay();
            Assert.True(RunUntil(() => Scale() > 0.99f, 1));          // HQ again (the exit set the standard)
            Assert.Equal(32, bar.CCSubtitle.fontSize);
            Assert.True(RunUntil(() => bar.CCSubtitle.text == "Hello there", 3));
            // Runs longer than the 0.2 s light delay, so dimming would have started if the saved
            // Off had not been applied.
            Engine.RunFor(0.5f);
            Assert.True(Light() > 0.99f);                             // off: no dimming
            OpenSettings();
            // The reopened page highlights the saved quality, subtitle size and light choices.
            Assert.Equal(Color.white, Label("QualityPanel/SelectPanel/HQ"));
            Assert.Equal(Color.white, Label("CCPanel/SelectPanel/Large"));
            Assert.Equal(Color.white, Label("LightPanel/SelectPanel/Off"));

            // Next turns to the gamepad page (with Save), Prev back to the settings (without it).
            const string page = Bar + "SETTING/PageControlPanel/";
            // The Save button belongs only to the gamepad page. Next and Prev swap the two groups
            // while keeping the same page control panel.
            Assert.Null(Find(page + "SaveButton"));
            Click(page + "NextButton");
            Assert.NotNull(Find(Bar + "SETTING/GamePadSettingPanel"));
            Assert.Null(Find(Bar + "SETTING/SettingGroupPanel"));
            Assert.NotNull(Find(page + "SaveButton"));
            Assert.Null(Find(page + "NextButton"));
            Click(page + "PrevButton");
            Assert.NotNull(Find(Bar + "SETTING/SettingGroupPanel"));
            Assert.Null(Find(page + "SaveButton"));
        }

        [Fact]
        public void AutoQualityStepsTheScaleDownAndUpWithTheFrameRate()
        {
            PlayLocal();
            var quality = UnityEngine.Object.FindObjectOfType<ElrevanQualityControl>();
            // AutoFramRate is the frame rate the auto quality aims for. Set far above what the
            // engine reaches, it makes auto step the scale down.
            quality.AutoFramRate = 1000f;   // the frame rate is far below the aim: step down
            OpenSettings();
            Click(Setting + "QualityPanel/SelectPanel/AT");
            // AT saves code 5 and starts from a scale of 1. The scale must then drop below 0.95
            // within 3 s.
            Assert.Equal(5, PlayerPrefs.GetInt("Setting_Qulity"));
            Assert.True(Scale() > 0.99f);
            Assert.True(RunUntil(() => Scale() < 0.95f, 3));
            quality.AutoFramRate = 1f;      // now far above it: step back up to full
            // With the aim far below the real rate, the scale climbs back above 0.995.
            Assert.True(RunUntil(() => Scale() > 0.995f, 3));
        }

        // ---- J13, the rest: the bar hiding, 2D/SBS/TAB, lock, and the no-gyro gamepad keys
        [Fact]
        public void BarHidesAfterItsTimeViewStepsThroughTheModesAndLockPausesUntilTheMessageGoes()
        {
            // With closeBarTimer at 0.5 s, the bar must hide between 0.4 s and 1.5 s after it is
            // shown.
            PlayLocal(null, b => b.closeBarTimer = 0.5f);
            Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack");
            Assert.NotNull(Find(Bar + "PlayPanel"));
            float shown = Time.time;
            Assert.True(RunUntil(() => Find(Bar + "PlayPanel") == null, 3));
            Assert.InRange(Time.time - shown, 0.4f, 1.5f);

            Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack");
            // Each press of View2D3D moves 2D to SBS, SBS to TAB, and TAB back to 2D. The first
            // press also pauses playback, which PlayPause resumes below.
            Click(Bar + "PlayPanel/View2D3D");
            Assert.True(Screens().screen3DLR.activeSelf);
            Assert.True(Player().IsPaused());
            Click(Bar + "PlayPanel/View2D3D");
            Assert.True(Screens().screen3DTB.activeSelf);
            Assert.False(Screens().screen3DLR.activeSelf);
            Click(Bar + "PlayPanel/View2D3D");
            Assert.True(Screens().screen2D.activeSelf);
            Assert.Equal("icon_2D2", Sprite(Find(Bar + "PlayPanel/View2D3D")));

            Click(Bar + "PlayPanel/PlayPause");
            Assert.True(Player().IsPlaying());
            // Lock turns off head rotation tracking, pauses playback, hides the bar and shows the
            // unlock message. When the message goes (within 6 s), playback resumes.
            Click(Bar + "PlayPanel/Lock");
            Assert.False(ElrevanVrSdkCall.Instance.Head.trackRotation);
            Assert.True(Player().IsPaused());
            Assert.Null(Find(Bar + "PlayPanel"));
            Assert.NotNull(Find("VideoControlBarSystem/CanvasUnlockMessage"));
            Assert.True(RunUntil(() => Find("VideoControlBarSystem/CanvasUnlockMessage") == null, 6));
            Assert.True(Player().IsPlaying());
        }

        [Fact]
        public void NoGyroGamepadKeysSetTheVolumeSeekPauseAndStop()
        {
            var content = PlaybackTests.SearchOnline2D(null);
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(PlaybackTests.WaitPlaying());
            var player = Player();
            // Each input is sent only after 0.6 s of run time, so each is handled as a separate
            // action.
            Engine.RunFor(0.6f);
            float volume = player.volume;
            Input.SetAxis("joystick 1 axis 1", -1f);   // the inverted volume axis: up
            Engine.RunFrames(2);
            Input.SetAxis("joystick 1 axis 1", 0f);
            // Axis 1 is held at -1 for two frames but raises the volume by a single 0.05 step,
            // clamped to 1, and the new value is saved to SetVolume.
            Assert.Equal(Mathf.Clamp01(volume + 0.05f), player.volume, 3);
            Assert.Equal(player.volume, PlayerPrefs.GetFloat("SetVolume"), 3);

            Engine.RunFor(0.6f);
            float at = player.GetCurrentPosition();
            Input.SetAxis("joystick 1 axis 0", 1f);    // seek forward a tenth of the video
            Engine.RunFrames(2);
            Input.SetAxis("joystick 1 axis 0", 0f);
            // With the 100 s length, a tenth is 10 s. The lower bound uses the whole seconds of
            // the start: from 3.7 s the position must land between 12.5 s and 14.7 s.
            Assert.InRange(player.GetCurrentPosition(), (int)at + 9.5f, at + 11f);

            Engine.RunFor(0.6f);
            Input.PressKey(KeyCode.Joystick1Button0);  // PlayPause
            Engine.RunFrames(1);
            Input.ReleaseKey(KeyCode.Joystick1Button0);
            // Button 0 pauses. Button 1 then stops and returns to the online list, with the bar
            // system removed within 5 s.
            Assert.True(player.IsPaused());
            Engine.RunFor(0.6f);
            Input.PressKey(KeyCode.Joystick1Button1);  // Stop
            Engine.RunFrames(1);
            Input.ReleaseKey(KeyCode.Joystick1Button1);
            Assert.True(RunUntil(() => content.gameObject.activeInHierarchy && !Find("VideoControlBarSystem"), 5));
        }
    }
}
