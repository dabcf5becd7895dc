// The cinema scene's input part: the "EventSystem" (gaze and gamepad input modules), the input manager with
// the two input configurations the scripts switch between ("Customization" with gyro, "CustomizationNoGyro"
// without), and the gamepad page of the in-video settings (ElrevanGampadSetting) with its cells, each
// cell's button wired as the scene has it: the direction first, then the scan of the axis or key.
using System;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // Every axis the scripts read, in both configurations (same order): with gyro the first six are
        // the ones the gamepad page sets, without it the last four.
        static InputConfiguration CinemaInputConfiguration(string name)
        {
            var config = new InputConfiguration(name);
            config.axes.Add(AxisConfiguration.Analog("Horizontal", 0, 0));
            config.axes.Add(AxisConfiguration.Analog("Vertical", 0, 1, true));
            config.axes.Add(AxisConfiguration.Button("Submit", KeyCode.JoystickButton0));
            config.axes.Add(AxisConfiguration.Button("Cancel", KeyCode.JoystickButton1));
            config.axes.Add(AxisConfiguration.Button("ReCenter", KeyCode.JoystickButton2));
            config.axes.Add(AxisConfiguration.Button("SourceSelect", KeyCode.JoystickButton3));
            config.axes.Add(AxisConfiguration.Analog("Seek", 0, 0));
            config.axes.Add(AxisConfiguration.Analog("Volume", 0, 1, true));
            config.axes.Add(AxisConfiguration.Button("PlayPause", KeyCode.JoystickButton0));
            config.axes.Add(AxisConfiguration.Button("Stop", KeyCode.JoystickButton1));
            return config;
        }

        static partial void BuildInput()
        {
            var eventSystem = Make("EventSystem", (Transform)null, typeof(EventSystem), typeof(GazeInputModule), typeof(TeamUtility.IO.StandaloneInputModule));
            var inputManager = Make("InputManager", (Transform)null, typeof(InputManager)).GetComponent<InputManager>();
            inputManager.inputConfigurations.Add(CinemaInputConfiguration("Customization"));
            inputManager.inputConfigurations.Add(CinemaInputConfiguration(ElrevanShowGazePointControl.inpConfigNoGyro));
            inputManager.playerOneDefault = "Customization";

            // The gamepad page: Col0 the title, Col1 the rows of cells; each cell a label and
            // SelectPanel/s0, the button with the current mapping's text.
            var setting = ControlBarPart.setting;
            var panel = Inactive(UiObject("GamePadSettingPanel", setting, typeof(ElrevanGampadSetting)));
            var gamepad = panel.GetComponent<ElrevanGampadSetting>();
            UiText("Col0", panel, "GamePad Setting");
            var col1 = UiObject("Col1", panel);
            var cells = new[]
            {
                new { row = 0, name = "HorizontalAxis0", label = "HAxis0Text", text = "Left", direction = 2, axis = 0, key = -1 },
                new { row = 0, name = "HorizontalAxis1", label = "HAxis1Text", text = "Right", direction = 3, axis = 0, key = -1 },
                new { row = 0, name = "VerticalAxis0", label = "VAxis0Text", text = "Up", direction = 0, axis = 1, key = -1 },
                new { row = 0, name = "VerticalAxis1", label = "VAxis1Text", text = "Down", direction = 1, axis = 1, key = -1 },
                new { row = 1, name = "Submit", label = "SubmitText", text = "OK", direction = -1, axis = -1, key = 2 },
                new { row = 1, name = "Cancel", label = "CancelText", text = "Cancel", direction = -1, axis = -1, key = 3 },
                new { row = 1, name = "ReCenter", label = "ReCenterText", text = "ReCenter", direction = -1, axis = -1, key = 4 },
                new { row = 1, name = "SourceSelect", label = "SourceSelectText", text = "Source Select", direction = -1, axis = -1, key = 5 },
            };
            var rows = new[] { UiObject("Row0", col1), UiObject("Row1", col1) };
            var cellObjects = new GameObject[cells.Length];
            for (int i = 0; i < cells.Length; i++)
            {
                var c = cells[i];
                var cell = cellObjects[i] = UiObject(c.name, rows[c.row]);
                UiText(c.label, cell, c.text);
                var s0 = UiButton("s0", UiObject("SelectPanel", cell));
                UiText("Text", s0.gameObject, "");
                if (c.direction >= 0) s0.onClick.AddPersistentListener(gamepad, "setDirection", c.direction);
                if (c.axis >= 0) s0.onClick.AddPersistentListener(gamepad, "SetAxisToInputConfiguration", c.axis);
                else s0.onClick.AddPersistentListener(gamepad, "SetKeyToInputConfiguration", c.key);
            }
            var saveNotifyTimer = Make("SaveNotifyTimer", panel, typeof(Timer)).GetComponent<Timer>();
            saveNotifyTimer.Duration = 2f;
            var saveComplete = Inactive(UiObject("CanvasForSaveComplete", panel, typeof(Canvas)));
            UiText("Text", saveComplete, "Saved");

            gamepad.GamePadSettings = panel;
            gamepad.elrevanSetting = SettingsPart.elrevanSettings;
            gamepad.HorizontalAxis0 = cellObjects[0];
            gamepad.HorizontalAxis1 = cellObjects[1];
            gamepad.VerticalAxis0 = cellObjects[2];
            gamepad.VerticalAxis1 = cellObjects[3];
            gamepad.SubmitPanel = cellObjects[4];
            gamepad.CancelPanel = cellObjects[5];
            gamepad.ReCenterPanel = cellObjects[6];
            gamepad.SourceSelectPanel = cellObjects[7];
            gamepad.showSaveCompleteNotify = saveNotifyTimer.gameObject;
            gamepad.canvasForSaveComplete = saveComplete;

            var gaze = SettingsPart.elrevanSettings.GetComponent<ElrevanShowGazePointControl>();
            gaze.eventSystem = eventSystem;
            gaze.gamepadSetting = panel;
            ControlBarPart.videoControlBarSystem.GetComponent<ElrevanVideoControlBar>().eventSystem = eventSystem;

            // The first-run question "set up the gamepad?" (Yes starts the wizard, No keeps the defaults),
            // a canvas of the menu system; the outline follows the gamepad's choice.
            var confirm = Inactive(UiObject("CanvasGamePadConfirm", (GameObject)null, typeof(Canvas), typeof(ElrevanGamePadConfirmOutlineCtrl)));
            confirm.GetComponent<ElrevanGamePadConfirmOutlineCtrl>().canvasGamePadConfirm = confirm;
            var confirmPanel = UiObject("Panel", confirm, typeof(Image));
            UiText("Text", confirmPanel, "Set up your gamepad now?");
            var option = UiObject("Option", confirmPanel);
            var yes = UiButton("Yes", option);
            var no = UiButton("No", option);
            foreach (var b in new[] { yes, no })
            {
                b.gameObject.AddComponent<Outline>().enabled = false;
                b.transform.localPosition = new Vector3(b == yes ? -100f : 100f, 0f, 0f);   // side by side: the stick moves between them
                UiText("Text", b.gameObject, b.name);
            }
            yes.onClick.AddPersistentListener(gaze, "startInputConfigWizard");
            no.onClick.AddPersistentListener(gaze, "gamePadSettingConfirmCanvasSwitch", false);

            Later(() =>
            {
                var videoSelect = GameObject.Find("VideoSelectControlSystem");
                if (videoSelect != null)
                {
                    if (videoSelect.transform.Find("CanvasGamePadConfirm") == null) confirm.transform.SetParent(videoSelect.transform, false);
                    else UnityEngine.Object.DestroyImmediate(confirm);
                    gaze.canvasGamePadConfirm = videoSelect.transform.Find("CanvasGamePadConfirm").gameObject;
                }
                // The bar stays off until a video plays (after the other parts have found it by name).
                ControlBarPart.videoControlBarSystem.SetActive(false);
            });
        }
    }
}
