// J4, J20, J24, J25: the cinema scene's theatres and seats, recenter, screen lock, messages, fade, user guide
// and the head tracking helpers, in VR and in 2D.
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The cinema scene's loading and helpers, shared with the gamepad tests.
    public abstract class CinemaTest : EngineTest
    {
        // The cinema scene in VR or in 2D, with short fades (the fade's inspector values).
        protected static ElrevanSceneSetting LoadCinema(bool vr = true)
        {
            // The mode is set before the scene loads, and the fade's durations are cut right after
            // the load and before any frame runs, so the first fade already uses the short values.
            ElrevanStartControl.VRMode = vr;
            Engine.LoadScene(Scenes.Cinema);
            var settings = Find("ElrevanSettings");
            var fade = settings.GetComponent<ElrevanFadeControl>();
            fade.fadeOutDuration = fade.fadeInDuration = 0.05f;
            // Two frames let the newly loaded scene run its first updates before the caller starts
            // asserting on it.
            Engine.RunFrames(2);
            return settings.GetComponent<ElrevanSceneSetting>();
        }
        // An object by its path from an active root, active or not (as the scripts' transform.Find).
        protected static GameObject Obj(string path)
        {
            // The path splits at the first slash: "SceneSettings/CanvasForHelpInfo" finds the root
            // "SceneSettings" with GameObject.Find, which sees only active objects, then looks up
            // "CanvasForHelpInfo" below it with transform.Find, which also reaches inactive
            // children.
            int slash = path.IndexOf('/');
            if (slash < 0) return Find(path);
            var root = Find(path.Substring(0, slash));
            // A missing root or child gives null rather than throwing, so tests can assert with
            // Assert.Null that an object has been destroyed.
            var t = root == null ? null : root.transform.Find(path.Substring(slash + 1));
            return t == null ? null : t.gameObject;
        }
        // The next run of the app, in VR.
        protected static void Restart()
        {
            NewRun();
            LoadCinema();
        }
        /// <summary>
        /// Invokes the button's listeners directly, with no gaze or pointer involved. A path with
        /// no object or no Button throws a NullReferenceException.
        /// </summary>
        protected static void Click(string path) { Obj(path).GetComponent<Button>().onClick.Invoke(); }
        protected static string SphereTexture()
        {
            // The left sphere's texture name is how the tests tell which theatre and seat is
            // showing, for example "imax_seat7" for the IMAX centre seat.
            var tex = Obj("SceneSettings/SphereScene/SphereLeft").GetComponent<MeshRenderer>().material.mainTexture;
            return tex == null ? null : tex.name;
        }
        /// <summary>
        /// The trailing slash lets callers append a child name; TrimEnd('/') gives the path of the
        /// panel itself.
        /// </summary>
        protected const string Theatres = "VideoSelectControlSystem/CanvasTheaterSelect/Panel/";
        protected const string Seats = Theatres + "SeatSelect/";
    }

    public class CinemaTests : CinemaTest
    {
        [Fact]
        public void VrStartWaitsForTheFirstRecenterThenSwitchesTheatreAndSeat()
        {
            // Ticking "no show again" beforehand keeps the user guide from appearing after the
            // recenter, as the user guide test shows.
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            // The phone starts turned 40 degrees in yaw, so the recenter's effect can be seen as
            // the head yaw going to 0.
            Input.gyro.attitude = Quaternion.Euler(0f, 40f, 0f);
            var setting = LoadCinema();
            Assert.True(ElrevanVrSdkCall.Instance.VREnable);
            Assert.True(Obj("SceneSettings/CanvasForHelpInfo").activeSelf);
            Assert.False(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);

            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            // The help canvas is gone, not just hidden: Obj returns null once the object no longer
            // exists.
            Assert.Null(Obj("SceneSettings/CanvasForHelpInfo"));
            Assert.True(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);
            // Compared to 2 decimal places, because the recentered yaw is a float read back
            // through eulerAngles.
            Assert.Equal(0f, ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y, 2);

            // A run starts in IMAX's centre seat: a preview in the FREE version, the FREE panel in front, the list hidden; the seat moves.
            Assert.Equal(ElrevanSceneSetting.CinemaScene.IMAX, setting.GetCinemaScene());
            Assert.True(Obj("SceneSettings/CanvasFreeVersion/Panel/Button").activeInHierarchy);
            Assert.False(Obj("VideoSelectControlSystem/CanvasForVideoPath").activeSelf);
            Assert.Equal("imax_seat7", SphereTexture());
            // Each seat button changes the sphere texture and writes the seat's number to
            // PlayerPrefs: rear is stored as 3 and front as 1.
            Click(Seats + "SeatToRear");
            Settle();
            Assert.Equal(ElrevanSceneSetting.IMAXSeat.REAR, setting.GetImaxSeat());
            Assert.Equal("imax_seat11", SphereTexture());
            Assert.Equal(3, PlayerPrefs.GetInt("IMAXSeat"));
            Click(Seats + "SeatFront");
            Settle();
            Assert.Equal(ElrevanSceneSetting.IMAXSeat.FRONT, setting.GetImaxSeat());
            Assert.Equal(1, PlayerPrefs.GetInt("IMAXSeat"));
            // The Cardboard3D rig itself also moves to a position for the front seat, not only the
            // sphere texture.
            Assert.Equal(new Vector3(0.0708f, -2.463f, -8.878f), Obj("SceneSettings/Cardboard3D").transform.localPosition);

            Click(Theatres + "BtTheaterHome");
            Settle();
            Assert.Equal("home", SphereTexture());
            Assert.True(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            // The FREE panel's one button goes to the regular theatre and its list.
            Click("SceneSettings/CanvasFreeVersion/Panel/Button");
            Settle();
            Assert.Equal(ElrevanSceneSetting.CinemaScene.REGULAR, setting.GetCinemaScene());
            Assert.Equal("regular", SphereTexture());
            Assert.False(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            Assert.True(Obj("VideoSelectControlSystem/CanvasForVideoPath").activeSelf);
            // IMAX again, at the saved seat.
            Click(Theatres + "BtTheaterIMAX");
            Settle();
            // Returning to IMAX stores 2 as "CinemaScene" and shows "imax_seat4", the front seat
            // saved earlier, not the centre seat a run starts in.
            Assert.Equal(2, PlayerPrefs.GetInt("CinemaScene"));
            Assert.Equal("imax_seat4", SphereTexture());
        }

        [Fact]
        public void TwoDStartIsForcedToRegularAndThePickerOffersFiveTheatres()
        {
            // With no gyroscope and VR off, the scene must fall back to 2D: regular theatre, no
            // head rotation, the standalone input module instead of gaze.
            SystemInfo.supportsGyroscope = false;
            var setting = LoadCinema(vr: false);
            Settle();
            Assert.Equal(ElrevanSceneSetting.CinemaScene.REGULAR, setting.GetCinemaScene());
            Assert.False(ElrevanVrSdkCall.Instance.VREnable);
            Assert.False(ElrevanVrSdkCall.Instance.Head.trackRotation);
            Assert.True(Obj("VideoSelectControlSystem/CanvasFor2DScreen").activeSelf);
            Assert.False(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);
            Assert.True(Obj("EventSystem").GetComponent<TeamUtility.IO.StandaloneInputModule>().enabled);
            Assert.False(Obj("EventSystem").GetComponent<GazeInputModule>().enabled);

            // The no-gyro bar (shown as a video plays) opens the picker from its theatre icon.
            const string bar = "VideoControlBarSystem/CanvasForVideoControlBar/";
            // No video plays in this test, so the control bar system, its canvas and the no-gyro
            // panel are turned on by hand, in that order from outer to inner.
            setting.videoCtrlBarSys.SetActive(true);
            Obj(bar.TrimEnd('/')).SetActive(true);
            Obj(bar + "CanvasForNoGyroVideoControl").SetActive(true);
            // One frame lets the newly activated objects run before the first click.
            Engine.RunFrames(1);
            Click(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene");
            var picker = Obj(bar + "CanvasSceneSelect");
            Assert.True(picker.activeSelf);
            Assert.False(Obj(bar + "CanvasForNoGyroVideoControl").activeSelf);
            Assert.Equal("btn_regular_h-01", picker.transform.Find("Regular").GetComponent<Image>().sprite.name);
            var expected = new[]
            {
                new { option = "IMAXFront", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.FRONT, sphere = "imax_seat4", icon = "icon_imaxfront" },
                new { option = "IMAXMiddle", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.CENTER, sphere = "imax_seat7", icon = "icon_imaxmiddle" },
                new { option = "IMAXRear", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.REAR, sphere = "imax_seat11", icon = "icon_imaxrear" },
                new { option = "LivingRoom", scene = ElrevanSceneSetting.CinemaScene.HOME, seat = ElrevanSceneSetting.IMAXSeat.NONE, sphere = "home", icon = "icon_livingroom" },
                new { option = "Regular", scene = ElrevanSceneSetting.CinemaScene.REGULAR, seat = ElrevanSceneSetting.IMAXSeat.NONE, sphere = "regular", icon = "icon_regular" },
            };
            // Picking an option closes the picker, so each pass opens it again from the bar's
            // theatre icon before choosing.
            foreach (var e in expected)
            {
                Click(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene");
                Click(bar + "CanvasSceneSelect/" + e.option);
                Settle();
                Assert.False(picker.activeSelf);
                Assert.True(Obj(bar + "CanvasForNoGyroVideoControl").activeSelf);
                Assert.Equal(e.scene, setting.GetCinemaScene());
                Assert.Equal(e.seat, setting.GetImaxSeat());
                Assert.Equal(e.sphere, SphereTexture());
                Assert.Equal(e.icon, Obj(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene").GetComponent<Image>().sprite.name);
                // Without a gyro the FREE panel (without its VR button) covers IMAX and HOME.
                Assert.Equal(e.scene != ElrevanSceneSetting.CinemaScene.REGULAR, Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            }
        }

        [Fact]
        public void TheSeatMapFollowsTheSeatInFocus()
        {
            LoadCinema();
            // Seats.TrimEnd('/') addresses the SeatSelect panel, whose ElrevanSeatSettingEvent
            // drives the map.
            var seats = Obj(Seats.TrimEnd('/')).GetComponent<ElrevanSeatSettingEvent>();
            var map = seats.seatBgObj.GetComponent<RawImage>();
            var names = new[] { "icon_imax_seat_bg", "icon_imax_seat_front", "icon_imax_seat_center", "icon_imax_seat_rear" };
            // Seats 1 to 3 index names directly: GetFocus(2) should give "icon_imax_seat_center",
            // and LostFocus always returns to the plain background at index 0.
            for (int seat = 1; seat <= 3; seat++)
            {
                seats.GetFocus(seat);
                Assert.Equal(names[seat], map.texture.name);
                seats.LostFocus();
                Assert.Equal(names[0], map.texture.name);
            }
        }

        // The phone's gyro as a function of the frame's time, set before the scripts read it (a sensor).
        class Gyro : MonoBehaviour
        {
            public System.Func<float, Quaternion> attitude;
            /// <summary>
            /// Reads Time.time on each Update, so a test can describe the head as a function of
            /// time; the component lives until destroyed and keeps overriding Input.gyro.attitude.
            /// </summary>
            void Update() { Input.gyro.attitude = attitude(Time.time); }
        }
        static Gyro Sensor(System.Func<float, Quaternion> attitude)
        {
            // The component is added to a new GameObject so that it takes part in the engine's
            // update loop; callers may replace attitude later or destroy the object.
            var gyro = new GameObject("TestGyro").AddComponent<Gyro>();
            gyro.attitude = attitude;
            return gyro;
        }
        // VR past the first recenter, the guide not shown.
        static ElrevanSceneSetting RecenteredVr()
        {
            // The shared start of the VR tests below: guide off, recentered, fade settled.
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            var setting = LoadCinema();
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            return setting;
        }

        [Fact]
        public void RollingThePhoneCountsDownToLockedAndBackToUnlocked()
        {
            RecenteredVr();
            var bar = Obj("SceneSettings/CanvasForMessage/MessageScreenLock").GetComponent<Text>();
            var seen = new System.Collections.Generic.List<string>();
            // The predicate doubles as a recorder: on each check it adds the bar's text when the
            // bar is shown and the text differs from the last recorded one, so each countdown step
            // appears once even across many frames.
            System.Func<ElrevanScreenLock.ScreenLockStatus, bool> until = status =>
            {
                if (bar.gameObject.activeInHierarchy && (seen.Count == 0 || seen[seen.Count - 1] != bar.text)) seen.Add(bar.text);
                return ElrevanScreenLock.GetLockStatus() == status;
            };
            // Level: nothing happens.
            Engine.RunFor(0.3f);
            Assert.Empty(seen);
            // The test requires Program.Steps to report success for this head pose step before it
            // waits.
            Assert.True(Program.Steps("head:0,0,45", 1));
            // Up to 8 seconds for the lock count, then up to 12 more for the unlock count while
            // the phone stays rolled.
            Assert.True(RunUntil(() => until(ElrevanScreenLock.ScreenLockStatus.LOCK), 8));
            // While locked, the head no longer follows rotation; unlocking turns it back on.
            Assert.False(ElrevanVrSdkCall.Instance.Head.trackRotation);
            Assert.True(RunUntil(() => until(ElrevanScreenLock.ScreenLockStatus.UNLOCK), 12));
            Assert.True(ElrevanVrSdkCall.Instance.Head.trackRotation);
            Assert.Equal(new[] { "Screen Lock in 3 seconds", "Screen Lock in 2 seconds", "Screen Lock in 1 seconds", "Locked",
                "Screen Unlock in 3 seconds", "Screen Unlock in 2 seconds", "Screen Unlock in 1 seconds", "Unlocked" }, seen);
            // Back to level before the count ends: the count starts again and the bar goes.
            Assert.True(Program.Steps("head:0,0,0", 1));
            // After "Unlocked", levelling the phone cancels the new count: the bar hides within 4
            // seconds and the status stays UNLOCK.
            Assert.True(RunUntil(() => !bar.gameObject.activeInHierarchy, 4));
            Assert.Equal(ElrevanScreenLock.ScreenLockStatus.UNLOCK, ElrevanScreenLock.GetLockStatus());
        }

        [Fact]
        public void TheVideoLockHoldsTheHeadUntilItIsShaken()
        {
            var setting = RecenteredVr();
            // The bar as a playing video has it; its lock button.
            setting.videoCtrlBarSys.SetActive(true);
            // The bar is activated by hand as if a video were playing, so that its Lock button
            // exists and is active.
            Obj("VideoControlBarSystem/CanvasForVideoControlBar").SetActive(true);
            Engine.RunFrames(2);
            var head = ElrevanVrSdkCall.Instance.Head;
            // The head is turned before locking, so that the test can check the lock leaves the
            // head transform at zero instead of following this pose.
            Input.gyro.attitude = Quaternion.Euler(10f, 30f, 0f);
            Engine.RunFrames(2);
            Click("VideoControlBarSystem/CanvasForVideoControlBar/PlayPanel/Lock");
            Assert.False(head.trackRotation);
            Assert.False(Obj("SceneSettings/SphereScene").activeSelf);
            Assert.True(Obj("VideoControlBarSystem/CanvasUnlockMessage").activeSelf);
            // A steady head, or a small turn, keeps the lock; the head stays put.
            Engine.RunFor(0.5f);
            // A 10 degree yaw change over 0.8 seconds counts as a small turn and must not unlock.
            Input.gyro.attitude = Quaternion.Euler(10f, 40f, 0f);
            Engine.RunFor(0.8f);
            Assert.False(head.trackRotation);
            Assert.Equal(Vector3.zero, head.transform.localEulerAngles);
            // A shake (a fast turn) unlocks it.
            Sensor(t => Quaternion.Euler(10f, 40f + 400f * (t % 0.6f), 0f));
            Assert.True(RunUntil(() => head.trackRotation, 5));
            Assert.True(Obj("SceneSettings/SphereScene").activeSelf);
            Assert.False(Obj("VideoControlBarSystem/CanvasUnlockMessage").activeSelf);
        }

        [Fact]
        public void MessageBarsHideAfterTheirTimeAndTheLockBarHasPriority()
        {
            RecenteredVr();
            var messages = Find("ElrevanSettings").GetComponent<ElrevanMessageControl>();
            var bars = Obj("SceneSettings/CanvasForMessage").transform;
            var controlBar = bars.GetChild(0).GetComponent<Text>();
            // Auto-hide after 0.3 seconds. Showing the bar with no message set leaves it hidden.
            messages.SetConfig(true, 0.3f);
            messages.ShowMessageBar(true);
            Assert.False(controlBar.gameObject.activeSelf);
            messages.SetMessage("Look Down to Wake Up ControlBar");
            messages.ShowMessageBar(true);
            Assert.True(controlBar.gameObject.activeSelf);
            Assert.True(RunUntil(() => !controlBar.gameObject.activeSelf, 2));
            // Hiding the bar also clears its text to the empty string.
            Assert.Equal("", controlBar.text);

            // A bar without auto-hide stays; the gaze/gamepad bar stays hidden behind it when it is the lock bar.
            messages.SetConfig(false, 0.1f, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
            messages.SetMessage("Screen Lock in 3 seconds", ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
            messages.ShowMessageBar(true, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
            messages.SetMessage("GamePad Mode", ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
            messages.ShowMessageBar(true, ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
            Engine.RunFor(0.3f);
            Assert.True(bars.GetChild(2).gameObject.activeSelf);
            Assert.False(bars.GetChild(1).gameObject.activeSelf);
            messages.ShowMessageBar(false, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
            // Once the lock bar is hidden, the same gamepad request shows child 1.
            messages.ShowMessageBar(true, ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
            Assert.True(bars.GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void ATheatreChangeFadesOutAndInWithGazeClicksOff()
        {
            var setting = RecenteredVr();
            var fadeImage = Obj("SceneSettings/FadeControl/FadeImage").GetComponent<Image>();
            float darkest = 0f;
            bool clickableBeforeTheChange = false;
            setting.SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.HOME);
            // Gaze clicks turn off as soon as the change is requested, before any frame runs.
            Assert.False(GazeInputModule.clickable);
            Assert.True(RunUntil(() =>
            {
                // darkest keeps the highest alpha seen, so the loop ends only after the fade image
                // has reached full black and then come back to clear.
                darkest = System.Math.Max(darkest, fadeImage.color.a);
                // Records any frame where gaze is clickable while the old theatre still shows; the
                // test expects none.
                if (SphereTexture() != "home" && GazeInputModule.clickable) clickableBeforeTheChange = true;
                return darkest >= 1f && fadeImage.color.a <= 0f;
            }, 5));
            Assert.False(clickableBeforeTheChange);
            Assert.True(GazeInputModule.clickable);
            Assert.Equal("home", SphereTexture());
        }

        [Fact]
        public void TheUserGuideShowsOnceAndNoShowAgainSkipsIt()
        {
            LoadCinema();
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            var guide = Obj("VideoSelectControlSystem/CanvasUserGuide");
            // Without the "no show again" preference, the guide opens after the first recenter,
            // with its gamepad hint shown.
            Assert.True(guide.activeSelf);
            Assert.True(guide.transform.Find("ControlPanel/GamePadHint").gameObject.activeSelf);
            // What a run's IMAX start shows after it, the FREE panel, waits for the guide.
            Assert.False(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            // The toggle writes the preference as soon as it changes: 1 when ticked, 0 when
            // cleared.
            guide.transform.Find("LockUnlockPanel/Toggle").GetComponent<Toggle>().isOn = true;
            Assert.Equal(1, PlayerPrefs.GetInt("toggleNoShowAgain"));
            guide.transform.Find("LockUnlockPanel/Toggle").GetComponent<Toggle>().isOn = false;
            Assert.Equal(0, PlayerPrefs.GetInt("toggleNoShowAgain"));
            Click("VideoSelectControlSystem/CanvasUserGuide/ControlPanel/ReturnButton");
            // Closing the guide shows the FREE panel at once; the guide itself is gone only after
            // a frame.
            Assert.True(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            Engine.RunFrames(1);
            Assert.Null(Obj("VideoSelectControlSystem/CanvasUserGuide"));

            // Next run: shown again (no "no show again"); ticked, the run after skips it.
            Restart();
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            guide = Obj("VideoSelectControlSystem/CanvasUserGuide");
            Assert.True(guide.activeSelf);
            guide.transform.Find("LockUnlockPanel/Toggle").GetComponent<Toggle>().isOn = true;
            Click("VideoSelectControlSystem/CanvasUserGuide/ControlPanel/ReturnButton");
            // The toggle was ticked before closing, so this run goes straight to the FREE panel
            // without a guide.
            Restart();
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            Assert.Null(Obj("VideoSelectControlSystem/CanvasUserGuide"));
            Assert.True(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
        }

        [Fact]
        public void ASteadyDriftIsEstimatedSavedAndTakenOffTheHeadPose()
        {
            // A saved speed is loaded into the estimate when the scene starts.
            PlayerPrefs.SetFloat("DriftSpeed", 1.5f);
            LoadCinema();
            Assert.Equal(1.5f, ElrevanGyroCalibration.DriftSpeed);
            // A moving head is no drift: the estimate stays.
            var sensor = Sensor(t => Quaternion.Euler(0f, 20f * Mathf.Sin(t * 6f), 0f));
            Engine.RunFor(1.5f);
            Assert.Equal(1.5f, ElrevanGyroCalibration.DriftSpeed);
            Assert.True(ElrevanGyroCalibration.HalfWidth > 3f);
            // A head held still while the yaw creeps at 4 degrees a second.
            sensor.attitude = t => Quaternion.Euler(0f, 4f * t, 0f);
            Assert.True(RunUntil(() => Mathf.Abs(ElrevanGyroCalibration.DriftSpeed - 4f) < 0.3f, 10));
            // The new estimate is saved to PlayerPrefs as soon as it is found.
            Assert.Equal(ElrevanGyroCalibration.DriftSpeed, PlayerPrefs.GetFloat("DriftSpeed"));
            float before = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y;
            Engine.RunFor(1f);
            float after = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y;
            // (after - before + 540) % 360 - 180 gives the signed change within a half turn, so it
            // works across 0: before 359.8 and after 0.1 give 180.3 % 360 - 180 = 0.3 degrees,
            // under the 0.5 limit.
            Assert.True(System.Math.Abs((after - before + 540f) % 360f - 180f) < 0.5f, before + " -> " + after);
            // Recenter starts the correction again from the current heading.
            ElrevanVrSdkCall.Instance.Recenter();
            Assert.Equal(0f, ElrevanGyroCalibration.DriftAngle);
            // Destroying the sensor stops it from setting the gyro on later frames.
            Object.Destroy(sensor.gameObject);
        }

        [Fact]
        public void TheGazeRingFillsWithTheDwellAndTheFlashFixSetsTheRenderingOnce()
        {
            RecenteredVr();
            var ring = Obj("SceneSettings/Cardboard3D/Head/CardboardReticle/CanvasReticle/GazeCircle").GetComponent<Image>();
            // The fill follows the gaze fraction after one frame.
            GazeInputModule.gazeFraction = 0.4f;
            Engine.RunFrames(1);
            Assert.Equal(0.4f, ring.fillAmount);
            Assert.Equal(new Vector3(0f, 0f, 10f), ring.transform.localPosition);
            Assert.Equal(GvrViewer.DistortionCorrectionMethod.Unity, ElrevanVrSdkCall.Instance.DistortionCorrection);
            // Compared to 3 decimal places, as a float.
            Assert.Equal(0.8f, ElrevanVrSdkCall.Instance.StereoScreenScale, 3);
            // No FlashScreenFix object is left in the scene by the time of this check.
            Assert.Null(Find("FlashScreenFix"));
        }

        [Fact]
        public void TheGyroLogRecordsTheHeadPoseOfEachFrameUntilQuit()
        {
            // The recorder writes to the phone's /sdcard; here it is made for the test when the machine has none.
            const string log = "/sdcard/GyroDataRecord.txt";
            // made records whether this test created /sdcard, so only then is the folder removed
            // afterwards; an existing log is deleted first so lines[0] comes from this run.
            bool made = !Directory.Exists("/sdcard");
            Directory.CreateDirectory("/sdcard");
            File.Delete(log);
            try
            {
                LoadCinema();
                Input.gyro.attitude = Quaternion.Euler(0f, 30f, 0f);
                var recorder = Find("GyroDataRecorder").GetComponent<ElrevanDataRecorder>();
                // The recorder is enabled by hand, then quit is simulated with SendMessage, so the
                // file is written without ending the run.
                recorder.enabled = true;
                Engine.RunFrames(5);
                recorder.SendMessage("OnApplicationQuit");
                var lines = File.ReadAllLines(log);
                Assert.StartsWith("=====Start Recording", lines[0]);
                // Five frames must give at least four lines, header included; the last line holds
                // the 30 degree yaw set above.
                Assert.True(lines.Length >= 4, string.Join("\n", lines));
                Assert.Contains("(00.000000, 30.000000, 00.000000)", lines[lines.Length - 1]);
            }
            finally
            {
                File.Delete(log);
                if (made) Directory.Delete("/sdcard");
            }
        }
    }
}
