// J18, J19: the gamepad set-up (first-run question, wizard, XML in PlayerPrefs) and the switch between
// gaze and gamepad input in the cinema scene.
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GamepadTests : CinemaTest
    {
        const string InputKey = "VUCinema.InputConfig";

        // VR past the first recenter and the guide, the app's gamepad flags as a fresh run has them.
        static void ReadyVr()
        {
            ElrevanShowGazePointControl.isInputConfigLoad = false;
            ElrevanShowGazePointControl.isVideoCtrlBarExecuted = false;
            ElrevanGampadSetting.isWizardOn = false;
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            LoadCinema();
            Find("ElrevanSettings/Timer/GazeInput").GetComponent<Timer>().Duration = 0.5f;
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
        }
        static void Tap(KeyCode key) { Input.PressKey(key); Engine.RunFrames(1); Input.ReleaseKey(key); Engine.RunFrames(1); }
        static void Tilt(int axis, float value)
        {
            Input.SetAxis("joystick 1 axis " + axis, value);
            Engine.RunFrames(2);
            Input.SetAxis("joystick 1 axis " + axis, 0f);
        }
        static Text Cell(string row, string cell) { return Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel/Col1/" + row + "/" + cell + "/SelectPanel/s0/Text").GetComponent<Text>(); }

        [Fact]
        public void FirstGamepadPressAsksThenTheWizardMapsSavesAndTheNextStartLoads()
        {
            ReadyVr();
            var confirm = Obj("VideoSelectControlSystem/CanvasGamePadConfirm");
            Assert.False(confirm.activeSelf);
            Tap(KeyCode.Joystick1Button0);
            Assert.True(confirm.activeSelf);
            Assert.Equal("Yes", EventSystem.current.currentSelectedGameObject.name);
            Engine.RunFrames(1);
            Assert.True(confirm.transform.Find("Panel/Option/Yes").GetComponent<Outline>().enabled);

            Click("VideoSelectControlSystem/CanvasGamePadConfirm/Panel/Option/Yes");
            Engine.RunFrames(2);
            var title = Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel/Col0").GetComponent<Text>();
            Assert.Equal("GamePad setting: Determine up key", title.text);
            Tilt(5, -1f);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine left key", 3));
            Tilt(4, -1f);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine ok key", 3));
            Tap(KeyCode.Joystick1Button7);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine cancel key", 3));
            Tap(KeyCode.Joystick1Button8);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine recenter key", 3));
            Tap(KeyCode.Joystick1Button9);
            Assert.True(RunUntil(() => title.text == "GamePad setting: Determine source select key", 3));
            Tap(KeyCode.Joystick1Button10);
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
            Engine.Reset();
            Host.Scenes.Register();
            ReadyVr();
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
            PlayerPrefs.SetString(InputKey, "");
            ReadyVr();
            Click("VideoSelectControlSystem/CanvasGamePadConfirm/Panel/Option/No");
            var events = Obj("EventSystem");
            var gazeBar = Obj("SceneSettings/CanvasForMessage/MessageGazeGamePad").GetComponent<Text>();
            Assert.True(events.GetComponent<GazeInputModule>().enabled);
            Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(InputKey)));

            // ReCenter (button 2 by default) recenters the head; the gamepad takes over and hides the gaze pointer.
            Input.gyro.attitude = Quaternion.Euler(0f, 50f, 0f);
            Engine.RunFrames(1);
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
            GazeInputModule.gazeModeStatic = 0;
            Engine.RunFrames(1);
            Assert.True(Obj("SceneSettings/Cardboard3D/Head/CardboardReticle").GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void WithoutGyroThePageShowsThePlaybackLayoutAndOneKeyIsRemapped()
        {
            SystemInfo.supportsGyroscope = false;
            ElrevanGampadSetting.isWizardOn = false;
            var setting = LoadCinema(vr: false);
            Settle();
            // The gamepad page of the in-video settings, opened outside the wizard.
            setting.videoCtrlBarSys.SetActive(true);
            Obj("VideoControlBarSystem/CanvasForVideoControlBar").SetActive(true);
            Obj("VideoControlBarSystem/CanvasForVideoControlBar/SETTING").SetActive(true);
            const string page = "VideoControlBarSystem/CanvasForVideoControlBar/SETTING/GamePadSettingPanel";
            Obj(page).SetActive(true);
            Engine.RunFrames(2);
            Assert.Equal("Backward", Obj(page + "/Col1/Row0/HorizontalAxis0/HAxis0Text").GetComponent<Text>().text);
            Assert.Equal("Vol Up", Obj(page + "/Col1/Row0/VerticalAxis0/VAxis0Text").GetComponent<Text>().text);
            Assert.Equal("Play/Pause", Obj(page + "/Col1/Row1/Submit/SubmitText").GetComponent<Text>().text);
            Assert.Equal("Stop", Obj(page + "/Col1/Row1/Cancel/CancelText").GetComponent<Text>().text);
            Assert.False(Obj(page + "/Col1/Row1/ReCenter").activeSelf);
            Assert.False(Obj(page + "/Col1/Row1/SourceSelect").activeSelf);

            // Stop: its cell scans the next button, which becomes the mapping once saved.
            Click(page + "/Col1/Row1/Cancel/SelectPanel/s0");
            Tap(KeyCode.Joystick1Button6);
            Engine.RunFrames(2);
            Obj(page).GetComponent<ElrevanGampadSetting>().saveInputConfiguration();
            Assert.Equal(KeyCode.JoystickButton6, InputManager.GetAxisConfiguration(PlayerID.One, "Stop").positive);
            Assert.Equal(KeyCode.JoystickButton0, InputManager.GetAxisConfiguration(PlayerID.One, "PlayPause").positive);
            Assert.Contains("CustomizationNoGyro", PlayerPrefs.GetString(InputKey));
        }
    }
}
