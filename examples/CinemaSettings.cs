// The cinema scene's settings part: "SceneSettings" (the VR head and its cameras, the sphere of the theatre,
// the fade, the canvases, the fake screen, the recenter panel, exit signs, foot hints and subtitle, the video
// screens), "ElrevanSettings" with the scene, gaze, message, quality, fade and 2D/3D scripts, the seat
// chooser, the user guide canvas and the VR helpers, as the scene holds them.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // The objects of this part that the control bar and input parts bind (set anew at each load).
        static class SettingsPart
        {
            public static GameObject elrevanSettings, head, sphereScene, fakeScreen;
            public static Text subtitle;
        }

        // A UI object (with a RectTransform) under a parent, with components.
        static GameObject UiObject(string name, GameObject parent, params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            return Make(name, parent, types);
        }
        static Text UiText(string name, GameObject parent, string text)
        {
            var t = UiObject(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }
        static Button UiButton(string name, GameObject parent)
        {
            return UiObject(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        }
        // A mesh object whose renderer has its own material (the screens, spheres and signs).
        static GameObject MeshObject(string name, GameObject parent, string layer = null)
        {
            var go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
            go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = name, triangles = new[] { 0, 1, 2, 2, 1, 3 } };
            go.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            return go;
        }

        static partial void BuildSettings()
        {
            // ---- SceneSettings: the VR head first (ElrevanVrSdkCall takes its instance in Start, which the
            // scene's other scripts use in theirs).
            var sceneSettings = Make("SceneSettings");
            var cardboard3D = Make("Cardboard3D", sceneSettings, typeof(GvrViewer), typeof(ElrevanGyroCalibration));
            var head = Make("Head", cardboard3D, typeof(GvrHead), typeof(ElrevanVrSdkCall));
            var mainCamera = Make("Main Camera", head, typeof(Camera), typeof(StereoController));
            mainCamera.tag = "MainCamera";
            var vrSdk = head.GetComponent<ElrevanVrSdkCall>();
            vrSdk.CameraLeft = Make("Main Camera Left", mainCamera, typeof(Camera), typeof(GvrEye));
            vrSdk.CameraRight = Make("Main Camera Right", mainCamera, typeof(Camera), typeof(GvrEye));
            var reticle = Make("CardboardReticle", head, typeof(MeshRenderer), typeof(ElrevanGazeCircle));
            var reticleMaterial = new Material(Shader.Find("Standard")) { name = "GvrReticleMaterial" };
            reticleMaterial.SetFloat("_DistanceInMeters", 10f);
            reticle.GetComponent<MeshRenderer>().sharedMaterial = reticleMaterial;
            var canvasReticle = UiObject("CanvasReticle", reticle, typeof(Canvas));
            UiObject("GazeCircle", canvasReticle, typeof(Image)).GetComponent<Image>().type = Image.Type.Filled;

            var sphereScene = Make("SphereScene", sceneSettings);
            Make("ProjectorGlow", sphereScene, typeof(MeshRenderer));
            var sphere = new[] { MeshObject("SphereLeft", sphereScene, "LeftPanorama"), MeshObject("SphereRight", sphereScene, "RightPanorama") };

            var fadeControl = UiObject("FadeControl", sceneSettings, typeof(Canvas));
            var fadeImage = UiObject("FadeImage", fadeControl, typeof(Image));
            fadeImage.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

            var canvasForHelpInfo = UiObject("CanvasForHelpInfo", sceneSettings, typeof(Canvas));
            UiText("Text", canvasForHelpInfo, "Look straight ahead and click ReCenter");

            // The old theatre boards (shown for CinemaScene.NONE, removed after the first set-up).
            var canvasSceneSelect = UiObject("CanvasSceneSelect", sceneSettings, typeof(Canvas));
            var boards = new[] { "BoardREGULAR", "BoardIMAX", "BoardHOME" };
            var boardButtons = new Button[boards.Length];
            for (int i = 0; i < boards.Length; i++)
                boardButtons[i] = UiButton("Button", UiObject(boards[i], canvasSceneSelect));

            var canvasFreeVersion = UiObject("CanvasFreeVersion", sceneSettings, typeof(Canvas));
            var freePanel = UiObject("Panel", canvasFreeVersion, typeof(Image));
            UiText("Text", freePanel, "IMAX and Home theatre are a preview in the free version");
            var freeButton = UiButton("Button", freePanel);
            UiText("Text", freeButton.gameObject, "Regular theatre");

            var canvasForScreenLock = UiObject("CanvasForScreenLock", sceneSettings, typeof(Canvas), typeof(ElrevanScreenLock));
            UiText("ScreenMessage", canvasForScreenLock, "");

            // The three message bars (default/control bar, gaze or gamepad, screen lock), each a Text.
            var canvasForMessage = UiObject("CanvasForMessage", sceneSettings, typeof(Canvas));
            foreach (var bar in new[] { "MessageControlBar", "MessageGazeGamePad", "MessageScreenLock" })
                Inactive(UiText(bar, canvasForMessage, "").gameObject);

            var fakeScreen = Make("FakeScreen", sceneSettings);
            MeshObject("ScreenQuad", fakeScreen);
            MeshObject("ScreenCurve", fakeScreen);

            var componentForScene = Make("ComponentForScene", sceneSettings);
            var panelRecenter = UiObject("PanelRecenter", componentForScene, typeof(Canvas));
            var btReCenter = UiButton("BtReCenter", panelRecenter);
            UiText("Text", btReCenter.gameObject, "ReCenter");
            var exit = Make("Exit", componentForScene);
            foreach (var sign in new[] { "ExitFrontLeft", "ExitFrontRight", "ExitRearLeft", "ExitRearRight" })
                UiObject("ExitImage", UiObject(sign, exit, typeof(Canvas)), typeof(Image));
            var foots = Make("Foots", componentForScene);
            foreach (var foot in new[] { "FootUp", "FootDown" })
            {
                var mark = MeshObject("Foot", Make(foot, foots));
                mark.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            }
            var subtitle = UiObject("Subtitle", componentForScene, typeof(Canvas));
            var subtitleText = UiText("Text", subtitle, "");

            // The video screens: one group for each picture mode (Elrevan2D3DCoontrol), each with the flat
            // screens (regular, home), the curved ones (IMAX) and the spheres (360) of both eyes.
            var videoScreens = Make("VideoScreens", sceneSettings);
            var quads = new GameObject[6];
            var curvies = new GameObject[6];
            var spheres = new GameObject[5];
            int s = 0;
            var modes = new[] { "Screen2D", "Screen3DLR", "Screen3DTB" };
            var modeGroups = new GameObject[3];
            for (int m = 0; m < modes.Length; m++)
            {
                var group = modeGroups[m] = Make(modes[m], videoScreens);
                quads[2 * m] = MeshObject("ScreenQuadLeft", group, "LeftScreen");
                quads[2 * m + 1] = MeshObject("ScreenQuadRight", group, "RightScreen");
                curvies[2 * m] = MeshObject("ScreenCurvyLeft", group, "LeftScreen");
                curvies[2 * m + 1] = MeshObject("ScreenCurvyRight", group, "RightScreen");
                if (m == 0) spheres[s++] = MeshObject("ScreenSphere", group);
                else
                {
                    spheres[s++] = MeshObject("ScreenSphereLeft", group, "LeftPanorama");
                    spheres[s++] = MeshObject("ScreenSphereRight", group, "RightPanorama");
                }
                if (m > 0) group.SetActive(false);
            }

            // The seat chooser of the IMAX theatre: the seat map follows the seat in focus; it is moved
            // into the VR theatre canvas once the menu part is built. Its labels are the theatre texts
            // that ElrevanSceneSetting sizes (description).
            var seatSelect = UiObject("SeatSelect", UiObject("CanvasSeatSelect", sceneSettings, typeof(Canvas)), typeof(ElrevanSeatSettingEvent));
            UiObject("SeatMap", seatSelect, typeof(RawImage));
            var description = new Text[6];
            var labels = new[] { "Regular", "IMAX", "Home", "Front", "Center", "Rear" };
            for (int i = 0; i < labels.Length; i++)
                description[i] = UiText("Description" + labels[i], seatSelect, labels[i]);

            // ---- ElrevanSettings. The gaze control starts before the scene setting (which switches its
            // input modules in its Start), the message bars before anything shows one.
            var elrevanSettings = Make("ElrevanSettings", (Transform)null,
                typeof(ElrevanMessageControl), typeof(ElrevanShowGazePointControl), typeof(ElrevanSceneSetting),
                typeof(ElrevanQualityControl), typeof(ElrevanFadeControl), typeof(Elrevan2D3DCoontrol));
            var gazeInputTimer = Make("GazeInput", Make("Timer", elrevanSettings), typeof(Timer)).GetComponent<Timer>();
            gazeInputTimer.Duration = 5f;

            var sceneSetting = elrevanSettings.GetComponent<ElrevanSceneSetting>();
            sceneSetting.elrevanSetting = elrevanSettings;
            sceneSetting.sceneSettings = sceneSettings;
            sceneSetting.sphere = sphere;
            sceneSetting.screenQuad = quads;
            sceneSetting.screenCurvy = curvies;
            sceneSetting.screenSphere = spheres;
            sceneSetting.description = description;

            var gaze = elrevanSettings.GetComponent<ElrevanShowGazePointControl>();
            gaze.gazePointObj = reticle;
            gaze.ScreenLockObj = canvasForScreenLock;
            gaze.sceneSet = sceneSettings;
            gaze.timer = gazeInputTimer.transform.parent.gameObject;

            elrevanSettings.GetComponent<ElrevanMessageControl>().canvasForMessage = canvasForMessage;
            elrevanSettings.GetComponent<ElrevanFadeControl>().fadeImage = fadeImage;
            var mode3D = elrevanSettings.GetComponent<Elrevan2D3DCoontrol>();
            mode3D.screen2D = modeGroups[0];
            mode3D.screen3DLR = modeGroups[1];
            mode3D.screen3DTB = modeGroups[2];
            mode3D.leftEye = vrSdk.CameraLeft;
            mode3D.rightEye = vrSdk.CameraRight;

            var screenLock = canvasForScreenLock.GetComponent<ElrevanScreenLock>();
            screenLock.sphereScene = sphereScene;
            screenLock.elrevanSetting = elrevanSettings;
            screenLock.cardboard3D = cardboard3D;

            btReCenter.onClick.AddPersistentListener(sceneSetting, "ClickRecenter");
            freeButton.onClick.AddPersistentListener(sceneSetting, "SetCinemaScene", (int)ElrevanSceneSetting.CinemaScene.REGULAR);
            for (int i = 0; i < boardButtons.Length; i++)
                boardButtons[i].onClick.AddPersistentListener(sceneSetting, "SetCinemaScene", i + 1);
            WireSeatSelect(seatSelect, sceneSetting);

            // The VR helpers: the start-up flash fix, and the gyro recorder (a debug tool, off in the scene:
            // its writer thread runs until the app quits or the scene is left).
            Make("FlashScreenFix", (Transform)null, typeof(ElrevanFlashScreenFix)).GetComponent<ElrevanFlashScreenFix>().elrevanSetting = elrevanSettings;
            Make("GyroDataRecorder", (Transform)null, typeof(ElrevanDataRecorder)).GetComponent<ElrevanDataRecorder>().enabled = false;

            // The user guide, shown once in VR; it goes under the menu system once that is built.
            var canvasUserGuide = Inactive(UiObject("CanvasUserGuide", (GameObject)null, typeof(Canvas), typeof(ElrevanUserGuide)));
            var lockUnlockPanel = UiObject("LockUnlockPanel", canvasUserGuide, typeof(Image));
            UiText("Text", lockUnlockPanel, "Roll the phone and hold it to lock or unlock the screen");
            var noShowAgain = UiObject("Toggle", lockUnlockPanel, typeof(Toggle)).GetComponent<Toggle>();
            noShowAgain.isOn = false;
            noShowAgain.onValueChanged.AddPersistentListener(canvasUserGuide.GetComponent<ElrevanUserGuide>(), "toggleNoShowAgain");
            var controlPanel = UiObject("ControlPanel", canvasUserGuide, typeof(Image));
            var returnButton = UiButton("ReturnButton", controlPanel);
            UiText("Text", returnButton.gameObject, "OK");
            returnButton.onClick.AddPersistentListener(canvasUserGuide, "SetActive", false);
            Inactive(UiText("GamePadHint", controlPanel, "Press OK on the gamepad to close").gameObject);
            UiText("Title", canvasUserGuide, "User Guide");

            SettingsPart.elrevanSettings = elrevanSettings;
            SettingsPart.head = head;
            SettingsPart.sphereScene = sphereScene;
            SettingsPart.fakeScreen = fakeScreen;
            SettingsPart.subtitle = subtitleText;

            Later(() =>
            {
                var videoSelect = GameObject.Find("VideoSelectControlSystem");
                sceneSetting.videoCtrlSys = videoSelect;
                gaze.videoCtrlSys = videoSelect;
                if (videoSelect == null) return;
                canvasUserGuide.transform.SetParent(videoSelect.transform, false);
                // The VR theatre buttons call the scene setting with their theatre; the seat chooser sits beside them.
                var theater = videoSelect.transform.Find("CanvasTheaterSelect");
                if (theater != null && theater.childCount > 0)
                {
                    var panel = theater.GetChild(0);
                    var names = new[] { "BtTheaterREGULAR", "BtTheaterIMAX", "BtTheaterHome" };
                    for (int i = 0; i < names.Length; i++)
                    {
                        int scene = i + 1;
                        WireIfUnwired(panel.Find(names[i]), b => b.onClick.AddPersistentListener(sceneSetting, "SetCinemaScene", scene));
                    }
                    if (videoSelect.GetComponentsInChildren<ElrevanSeatSettingEvent>(true).Length == 0)
                        seatSelect.transform.SetParent(panel, false);
                }
            });
        }

        // The seat buttons: a click takes the seat; the arrows move it to the front (-1) or to the rear (+1).
        // The seat map follows the pointer (the gaze): a seat button's pointer enter calls GetFocus with its
        // seat, its pointer exit LostFocus.
        static void WireSeatSelect(GameObject seatSelect, ElrevanSceneSetting sceneSetting)
        {
            var seatEvent = seatSelect.GetComponent<ElrevanSeatSettingEvent>();
            var seats = new[] { "SeatFront", "SeatCenter", "SeatRear" };
            for (int i = 0; i < seats.Length; i++)
            {
                var seat = UiButton(seats[i], seatSelect);
                seat.onClick.AddPersistentListener(sceneSetting, "SetImaxSeat", i + 1);
                OnPointer(seat.gameObject, EventTriggerType.PointerEnter).AddPersistentListener(seatEvent, "GetFocus", i + 1);
                OnPointer(seat.gameObject, EventTriggerType.PointerExit).AddPersistentListener(seatEvent, "LostFocus");
            }
            UiButton("SeatToFront", seatSelect).onClick.AddPersistentListener(sceneSetting, "ChangeImaxSeat", -1);
            UiButton("SeatToRear", seatSelect).onClick.AddPersistentListener(sceneSetting, "ChangeImaxSeat", 1);
            seatEvent.seatBgObj = seatSelect.transform.Find("SeatMap").gameObject;
        }

        // A new entry of the object's EventTrigger (added with its first entry) for a pointer event.
        static EventTrigger.TriggerEvent OnPointer(GameObject go, EventTriggerType type)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
            return entry.callback;
        }

        // Wires a button of another part to this part's handler, unless that part wired it already.
        static void WireIfUnwired(Transform button, Action<Button> wire)
        {
            var b = button == null ? null : button.GetComponent<Button>();
            if (b != null && b.onClick.GetPersistentEventCount() == 0) wire(b);
        }
    }
}
