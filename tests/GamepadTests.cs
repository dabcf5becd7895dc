// J18, J19: the gamepad set-up (first-run question, wizard, XML in PlayerPrefs) and the switch between
// gaze and gamepad input in the cinema scene.
using System.IO;
using System.Linq;
using Host;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the cinema scene in process and drives the gamepad through key presses and the host's
    /// axis steps, checking what is selected, how axes and buttons are mapped, and what ends up
    /// stored under InputKey.
    /// </summary>
    public class GamepadTests : CinemaTest
    {
        /// <summary>
        /// PlayerPrefs key that holds the saved input layout as XML; the asserts look in it for
        /// Customization or CustomizationNoGyro.
        /// </summary>
        const string InputKey = "VUCinema.InputConfig";

        // VR past the first recenter and the guide, in the regular theatre.
        static void ReadyVr()
        {
            // As in the other cinema suites, this flag keeps the user guide from showing, so only
            // the recenter button stands between the load and the theatre.
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            LoadCinema();
            // The 0.5 duration shortens the timer after which gaze input comes back, so the
            // gaze-return wait in the mode-switch case ends well within its limit.
            Find("ElrevanSettings/Timer/GazeInput").GetComponent<Timer>().Duration = 0.5f;
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Regular();
        }
        /// <summary>
        /// Press, one frame, release, one frame: code polling the key in its update sees the down
        /// frame and the up frame separately, and the key is up again before the next tap.
        /// </summary>
        static void Tap(KeyCode key) { Input.PressKey(key); Engine.RunFrames(1); Input.ReleaseKey(key); Engine.RunFrames(1); }
        static void Tilt(int axis, float value)
        {
            // The value is formatted with the invariant culture so the step reads, for example,
            // "axis:joystick 1 axis 5=-1" and never gets a decimal comma; Steps returning false
            // fails the test.
            Assert.True(Program.Steps("axis:joystick 1 axis " + axis + "=" + value.ToString(System.Globalization.CultureInfo.InvariantCulture), 1));
        }
        static Text Cell(string row, string cell) { return Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel/Col1/" + row + "/" + cell + "/SelectPanel/s0/Text").GetComponent<Text>(); }
        // VR with the first-start question answered "No" (the default layout saved), the saved source listed.
        static void Declined()
        {
            PlayerPrefs.SetString("CountryCode", "US");
            ReadyVr();
            // With no layout saved, this first press opens the Yes/No question with Yes selected,
            // as the first-run case checks.
            Tap(KeyCode.Joystick1Button5);
            // The stick moves the choice (and its outline) to No; OK answers.
            var option = Obj("VideoSelectControlSystem/CanvasGamePadConfirm/Panel/Option").transform;
            // Axis 0 is the horizontal stick, so +1 moves the choice right from Yes to No.
            Tilt(0, 1f);
            Engine.RunFrames(1);
            Assert.Same(option.Find("No").gameObject, Selected);
            Assert.True(option.Find("No").GetComponent<Outline>().enabled);
            Assert.False(option.Find("Yes").GetComponent<Outline>().enabled);
            // Button 0 is OK in the default layout; answering hides the option panel.
            Tap(KeyCode.Joystick1Button0);
            Assert.False(option.gameObject.activeInHierarchy);
        }
        const string Grid = "VideoSelectControlSystem/CanvasForVideoPath/Panel/";
        static Button B(string path) { return Obj(Grid + path).GetComponent<Button>(); }
        static GameObject Selected { get { return EventSystem.current.currentSelectedGameObject; } }
        static ElrevanVideoControl Menu { get { return Obj("VideoSelectControlSystem").GetComponent<ElrevanVideoControl>(); } }
        /// <summary>
        /// True once the loading canvas is off and exactly items list entries are active; for
        /// example, eight files give Shown(6) on the first page and Shown(2) on the second.
        /// </summary>
        static bool Shown(int items) { return !Obj("VideoSelectControlSystem/CanvasLoading").activeSelf && Menu.videoSelects.Count(v => v.activeSelf) == items; }
        // A stick move of the gamepad (Vertical is axis 1 inverted, Horizontal axis 0), then the stick back.
        static void Move(int axis, float value, string to)
        {
            Tilt(axis, value);
            Engine.RunFrames(1);
            // Comparing the exact object checks which navigation link the stick followed, not just
            // that something is selected.
            Assert.Same(Obj(Grid + to), Selected);
        }

        [Fact]
        public void FirstGamepadPressAsksThenTheWizardMapsSavesAndTheNextStartLoads()
        {
            ReadyVr();
            var confirm = Obj("VideoSelectControlSystem/CanvasGamePadConfirm");
            Assert.False(confirm.activeSelf);
            // With nothing stored under InputKey, the first press opens the question instead of
            // acting as OK.
            Tap(KeyCode.Joystick1Button0);
            Assert.True(confirm.activeSelf);
            Assert.Equal("Yes", EventSystem.current.currentSelectedGameObject.name);
            // One more frame lets the selected option's outline turn on.
            Engine.RunFrames(1);
            Assert.True(confirm.transform.Find("Panel/Option/Yes").GetComponent<Outline>().enabled);

            Click("VideoSelectControlSystem/CanvasGamePadConfirm/Panel/Option/Yes");
            // Two frames let the wizard open; its title then names the key it waits for, in the
            // order up, left, ok, cancel, recenter, source select.
            Engine.RunFrames(2);
            var title = Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel/Col0").GetComponent<Text>();
            Assert.Equal("GamePad setting: Determine up key", title.text);
            // Up is taken from axis 5 at -1 and left from axis 4 at -1, which is why Vertical ends
            // on axis 5 and Horizontal on axis 4.
            Tilt(5, -1f);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine left key", 3));
            Tilt(4, -1f);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine ok key", 3));
            // Buttons 7 to 10 answer ok, cancel, recenter and source select in turn, so ReCenter
            // ends on button 9 and SourceSelect on button 10; the stored code is the any-joystick
            // JoystickButton form.
            Tap(KeyCode.Joystick1Button7);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine cancel key", 3));
            Tap(KeyCode.Joystick1Button8);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine recenter key", 3));
            Tap(KeyCode.Joystick1Button9);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine source select key", 3));
            Tap(KeyCode.Joystick1Button10);
            // After the last key the wizard closes, the control bar hides, source select shows and
            // gaze input is on again.
            Assert.True(RunUntil(() => !ElrevanGampadSetting.isWizardOn, 3));
            Assert.True(RunUntil(() => !Object.FindObjectOfType<ElrevanSceneSetting>().videoCtrlBarSys.activeSelf, 3));
            Assert.True(Obj("VideoSelectControlSystem/CanvasSourceSelect").activeSelf);
            Assert.True(Obj("EventSystem").GetComponent<GazeInputModule>().enabled);

            var xml = PlayerPrefs.GetString(InputKey);
            Assert.Contains("Customization", xml);
            Assert.Equal(5, InputManager.GetAxisConfiguration(PlayerID.One, "Vertical").axis);
            Assert.Equal(4, InputManager.GetAxisConfiguration(PlayerID.One, "Horizontal").axis);
            Assert.Equal(KeyCode.JoystickButton9, InputManager.GetAxisConfiguration(PlayerID.One, "ReCenter").positive);

            // Next start: no question; the saved layout is loaded at the first press.
            NewRun();
            ReadyVr();
            // A fresh run starts from the default layout, with Horizontal on axis 0, until the
            // first press loads the saved XML.
            Assert.Equal(0, InputManager.GetAxisConfiguration(PlayerID.One, "Horizontal").axis);
            Tap(KeyCode.Joystick1Button0);
            Assert.False(Obj("VideoSelectControlSystem/CanvasGamePadConfirm").activeSelf);
            Assert.True(ElrevanShowGazePointControl.isInputConfigLoad);
            Assert.Equal(4, InputManager.GetAxisConfiguration(PlayerID.One, "Horizontal").axis);
            Assert.Equal(KeyCode.JoystickButton10, InputManager.GetAxisConfiguration(PlayerID.One, "SourceSelect").positive);
        }

        [Fact]
        public void GamepadInputSwitchesToGamepadModeAndGazeComesBackWithTheReCenterHotKey()
        {
            // An empty layout string is set before loading; answering No must then write the
            // default layout, which the assert below checks is no longer empty.
            PlayerPrefs.SetString(InputKey, "");
            ReadyVr();
            Click("VideoSelectControlSystem/CanvasGamePadConfirm/Panel/Option/No");
            var events = Obj("EventSystem");
            var gazeBar = Obj("SceneSettings/CanvasForMessage/MessageGazeGamePad").GetComponent<Text>();
            Assert.True(events.GetComponent<GazeInputModule>().enabled);
            Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(InputKey)));

            // ReCenter (button 2 by default) recenters the head; the gamepad takes over and hides the gaze pointer.
            Input.gyro.attitude = Quaternion.Euler(0f, 50f, 0f);
            // One frame lets the 50-degree yaw be read before the recenter.
            Engine.RunFrames(1);
            // Button 2 is ReCenter in the default layout: yaw goes from 50 to about 0, and the
            // gamepad module replaces the gaze module.
            Tap(KeyCode.Joystick1Button2);
            Assert.Equal(0f, ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y, 1);
            Assert.False(events.GetComponent<GazeInputModule>().enabled);
            Assert.True(events.GetComponent<StandaloneInputModule>().enabled);
            Assert.Equal("GamePad Mode", gazeBar.text);
            Assert.False(Obj("SceneSettings/Cardboard3D/Head/CardboardReticle").GetComponent<MeshRenderer>().enabled);
            // No more presses: gaze is back after the timer, with its message.
            Assert.True(RunUntil(() => events.GetComponent<GazeInputModule>().enabled, 6));
            Assert.False(events.GetComponent<StandaloneInputModule>().enabled);
            Assert.Equal("Gaze Mode", gazeBar.text);
            // After the static gaze mode is set to 0 and a frame runs, the reticle renderer is
            // expected to be back on.
            GazeInputModule.gazeModeStatic = 0;
            Engine.RunFrames(1);
            Assert.True(Obj("SceneSettings/Cardboard3D/Head/CardboardReticle").GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void WithoutGyroThePageShowsThePlaybackLayoutAndOneStickAndOneKeyAreRemapped()
        {
            // Without a gyroscope the page shows the playback layout, which is saved under
            // CustomizationNoGyro.
            SystemInfo.supportsGyroscope = false;
            var setting = LoadCinema(vr: false);
            Settle();
            // The gamepad page of the in-video settings, opened outside the wizard.
            setting.videoCtrlBarSys.SetActive(true);
            Obj("VideoControlBarSystem/CanvasForVideoControlBar").SetActive(true);
            Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING").SetActive(true);
            const string page = "VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel";
            Obj(page).SetActive(true);
            // Two frames let the page fill its labels; the recenter and source-select cells are
            // hidden in this layout.
            Engine.RunFrames(2);
            Assert.Equal("Backward", Obj(page + "/Col1/Row0/HorizontalAxis0/HAxis0Text").GetComponent<Text>().text);
            Assert.Equal("Vol Up", Obj(page + "/Col1/Row0/VerticalAxis0/VAxis0Text").GetComponent<Text>().text);
            Assert.Equal("Play/Pause", Obj(page + "/Col1/Row1/Submit/SubmitText").GetComponent<Text>().text);
            Assert.Equal("Stop", Obj(page + "/Col1/Row1/Cancel/CancelText").GetComponent<Text>().text);
            Assert.False(Obj(page + "/Col1/Row1/ReCenter").activeSelf);
            Assert.False(Obj(page + "/Col1/Row1/SourceSelect").activeSelf);

            // Vol Up: its cell scans the next stick, here one whose up is its plus side; the side is read from that stick.
            Click(page + "/Col1/Row0/VerticalAxis0/SelectPanel/s0");
            // The stick goes to +1, the cell then reads "Axis 5-", and once saved the same +1 on
            // axis 5 reads as Volume 1.
            Tilt(5, 1f);
            Engine.RunFrames(2);
            Assert.Equal("Axis 5-", Obj(page + "/Col1/Row0/VerticalAxis0/SelectPanel/s0/Text").GetComponent<Text>().text);
            // Stop: its cell scans the next button, which becomes the mapping once saved.
            Click(page + "/Col1/Row1/Cancel/SelectPanel/s0");
            Tap(KeyCode.Joystick1Button6);
            Engine.RunFrames(2);
            // The new mappings are checked only after this save, which also writes the XML checked
            // at the end.
            Obj(page).GetComponent<ElrevanGampadSetting>().saveInputConfiguration();
            Input.SetAxis("joystick 1 axis 5", 1f);
            Assert.Equal(1f, InputManager.GetAxis("Volume"));
            // The axis is put back to 0 so it does not act in later frames.
            Input.SetAxis("joystick 1 axis 5", 0f);
            Assert.Equal(KeyCode.JoystickButton6, InputManager.GetAxisConfiguration(PlayerID.One, "Stop").positive);
            // PlayPause was not scanned, so it keeps button 0.
            Assert.Equal(KeyCode.JoystickButton0, InputManager.GetAxisConfiguration(PlayerID.One, "PlayPause").positive);
            Assert.Contains("CustomizationNoGyro", PlayerPrefs.GetString(InputKey));
        }

        [Fact]
        public void SourceSelectHotKeyStepsLocalVideoOnlinePhotoAndBackAndTheListRelinks()
        {
            Declined();
            var sources = Obj("VideoSelectControlSystem/CanvasSourceSelect");
            // Starting from local video, three presses go online, then to local photo, then back
            // to local video.
            foreach (var step in new[] { SourceList.SourceType.YOUTUBE, SourceList.SourceType.LOCAL_PHOTO, SourceList.SourceType.LOCAL_VIDEO })
            {
                // A press steps once; the next is taken 0.7 s later, once the source buttons are back.
                Assert.True(RunUntil(() => { if (sources.activeSelf) Tap(KeyCode.Joystick1Button3); return SourceList.Instance.CurrentData.sourceType == step; }, 10));
                // MediaSource stores the enum's int value of the source just reached.
                Assert.Equal((int)step, PlayerPrefs.GetInt("MediaSource"));
                // Only the online list gets the link checks.
                if (step != SourceList.SourceType.YOUTUBE) continue;
                // The online list (play buttons hidden in FREE): category, tools and paging linked to each other.
                Assert.True(RunUntil(() => Shown(6) && Obj(Grid + "Tool").activeSelf, 10));
                Button country = B("Tool/CountryCode"), keyboard = B("Tool/Keyboard"), next = B("PageGroup/RIGHT");
                // On page one the previous-page arrow is hidden, so the links go around it.
                Assert.False(Obj(Grid + "PageGroup/LEFT").activeSelf);
                // Country sits under Category/Previous and Keyboard under Category/Next; the RIGHT
                // arrow lies between Country and Keyboard, linked both ways.
                Assert.Same(B("Category/Previous"), country.navigation.selectOnUp);
                Assert.Same(next, country.navigation.selectOnRight);
                Assert.Same(country, B("Category/Previous").navigation.selectOnDown);
                Assert.Same(keyboard, B("Category/Next").navigation.selectOnDown);
                Assert.Same(country, next.navigation.selectOnLeft);
                Assert.Same(keyboard, next.navigation.selectOnRight);
                Assert.Same(next, keyboard.navigation.selectOnLeft);
            }
            Assert.Equal("button_my_video_2", Obj("VideoSelectControlSystem/CanvasSourceSelect/Panel/SourceLocalVideo").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void GamepadMovesFollowTheLinksBetweenTheVisibleListButtonsAcrossAPageChange()
        {
            // Eight 16-byte files in one folder: the first list shows one folder entry, which
            // opens to 6 items on page one and 2 on page two.
            var movies = Directory.CreateDirectory(Path.Combine(Storage, "Movies")).FullName;
            for (int i = 0; i < 8; i++) File.WriteAllBytes(Path.Combine(movies, "m" + i + ".mp4"), new byte[16]);
            Declined();
            Assert.True(RunUntil(() => Shown(1), 5));
            Click(Grid + "VideoList/V0/PlayButton");
            Assert.True(RunUntil(() => Shown(6), 5));
            // The first press loads the saved layout, the next selects the first item.
            Tap(KeyCode.Joystick1Button5);
            Tap(KeyCode.Joystick1Button5);
            Assert.Same(Obj(Grid + "VideoList/V0/PlayButton"), Selected);
            // Vertical is axis 1 inverted, so +1 moves down: V0 to V3 (one row down), down to the
            // RIGHT arrow, right to BackFolder, left back, up to V4, down to RIGHT again.
            Move(1, 1f, "VideoList/V3/PlayButton");
            Move(1, 1f, "PageGroup/RIGHT");
            Move(0, 1f, "BackFolder");
            Move(0, -1f, "PageGroup/RIGHT");
            Move(1, -1f, "VideoList/V4/PlayButton");
            Move(1, 1f, "PageGroup/RIGHT");
            // OK on the next page: two items, the previous page's arrow; the links are set again.
            Tap(KeyCode.Joystick1Button0);
            Assert.True(RunUntil(() => Shown(2), 5));
            // The last page hides the next-page arrow, so the links must skip it.
            Assert.False(Obj(Grid + "PageGroup/RIGHT").activeSelf);
            Tap(KeyCode.Joystick1Button5);
            Assert.Same(Obj(Grid + "VideoList/V0/PlayButton"), Selected);
            // With two items, down from V0 reaches the LEFT arrow, right reaches BackFolder, and
            // up returns to V1.
            Move(1, 1f, "PageGroup/LEFT");
            Move(0, 1f, "BackFolder");
            Move(1, -1f, "VideoList/V1/PlayButton");
        }

        [Fact]
        public void AfterTheLastCountryPageTheStickStillMovesDownTheRowsOfAFullPage()
        {
            Declined();
            Click("VideoSelectControlSystem/CanvasSourceSelect/Panel/SourceYouTube");
            Assert.True(RunUntil(() => Shown(6) && Obj(Grid + "Tool").activeSelf, 10));
            Click(Grid + "Tool/CountryCode");
            // On to the last page (two rows), then round to the first (four rows).
            const string picker = "VideoSelectControlSystem/CanvasCountryCode/Panel/";
            var page = Obj(picker + "Page/CurrentPage").GetComponent<Text>();
            // Clicks until the page reads 5 (at most five), then one more wraps to page 1.
            for (int i = 0; i < 5 && page.text != "5"; i++) Click(picker + "PageGroup/RIGHT");
            Click(picker + "PageGroup/RIGHT");
            Assert.Equal("1", page.text);
            // Button 5 selects the first country code on the page.
            Tap(KeyCode.Joystick1Button5);
            Assert.Same(Obj(picker + "CodeList/CountryCodeList 0/ButtonCountryCode"), Selected);
            // Page 1 has four rows, so the stick must still reach rows 1 to 3 after the two-row
            // last page.
            foreach (var row in new[] { "1", "2", "3" })
            {
                Tilt(1, 1f);
                Engine.RunFrames(1);
                Assert.Same(Obj(picker + "CodeList/CountryCodeList " + row + "/ButtonCountryCode"), Selected);
            }
        }

        [Fact]
        public void TheStickMovesRightAndLeftAlongARowOfTheList()
        {
            // Two folders with one file each give two list entries, V0 and V1, in one row.
            foreach (var folder in new[] { "Movies", "Clips" })
                File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(Storage, folder)).FullName, "m.mp4"), new byte[16]);
            Declined();
            Assert.True(RunUntil(() => Shown(2), 5));
            Tap(KeyCode.Joystick1Button5);
            Tap(KeyCode.Joystick1Button5);
            Assert.Same(Obj(Grid + "VideoList/V0/PlayButton"), Selected);
            Move(0, 1f, "VideoList/V1/PlayButton");
            Move(0, -1f, "VideoList/V0/PlayButton");
        }

        [Fact]
        public void WithTheKeyboardOpenAPressSelectsSearchEveryKeyLeadsUpToItAndOkSearches()
        {
            Declined();
            Click("VideoSelectControlSystem/CanvasSourceSelect/Panel/SourceYouTube");
            Assert.True(RunUntil(() => Shown(6) && Obj(Grid + "Tool").activeSelf, 10));
            Click(Grid + "Tool/Keyboard");
            var panel = Obj("VideoSelectControlSystem/Canvas Keyboard/KeyBoardPanel").transform;
            var keys = panel.Find("Keyboard/CanvasKeyboard(Clone)").GetComponentsInChildren<Button>();
            // There are 38 keys, and each one's up link goes to Search.
            Assert.Equal(38, keys.Length);
            Assert.All(keys, k => Assert.Same(panel.Find("Search").GetComponent<Button>(), k.navigation.selectOnUp));
            // The query is typed straight into the keyboard component before the gamepad press.
            panel.Find("Keyboard/CanvasKeyboard(Clone)").GetComponent<TalesFromTheRift.CanvasKeyboard>().Type("vacuum");
            Tap(KeyCode.Joystick1Button5);
            Assert.Same(panel.Find("Search").gameObject, Selected);
            Tap(KeyCode.Joystick1Button0);
            // The search for the typed query is expected to give one result, shown once the
            // keyboard panel closes.
            Assert.True(RunUntil(() => Shown(1), 10));
            Assert.False(panel.gameObject.activeInHierarchy);
            Assert.Equal("Cat Meets Robot Vacuum", Menu.videoSelects[0].transform.Find("Description/Image/Text").GetComponent<Text>().text);
        }

        [Fact]
        public void HotKeysDoNothingOnTheGamepadPageAndFromOnline360SourceSelectGoesOnline()
        {
            Declined();
            var bar = Object.FindObjectOfType<ElrevanSceneSetting>().videoCtrlBarSys;
            const string page = "VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel";
            bar.SetActive(true);
            // Each parent is turned on down to the gamepad page, so its hot-key handling is
            // active.
            foreach (var path in new[] { "VideoControlBarSystem/CanvasForVideoControlBar", "VideoControlBarSystem/CanvasForVideoControlBar/SETTING", page }) Obj(path).SetActive(true);
            Input.gyro.attitude = Quaternion.Euler(0f, 50f, 0f);
            // Source select (button 3) and recenter (button 2) are pressed with a 50-degree yaw;
            // the source stays local video and the yaw stays 50.
            Tap(KeyCode.Joystick1Button3);
            Tap(KeyCode.Joystick1Button2);
            Assert.Equal(SourceList.SourceType.LOCAL_VIDEO, SourceList.Instance.CurrentData.sourceType);
            Assert.Equal(50f, ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y, 1);

            // With the page and bar closed again, hot keys act: from the online 360 source, source
            // select lands on YOUTUBE, stored as 1.
            Obj(page).SetActive(false);
            bar.SetActive(false);
            Click("VideoSelectControlSystem/CanvasSourceSelect/Panel/SourceYouTube360");
            var sources = Obj("VideoSelectControlSystem/CanvasSourceSelect");
            Assert.True(RunUntil(() => { if (sources.activeSelf) Tap(KeyCode.Joystick1Button3); return SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE; }, 10));
            Assert.Equal(1, PlayerPrefs.GetInt("MediaSource"));
        }
    }
}
