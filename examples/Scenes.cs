// The scenes of the program, built in code as Unity would load them from the scene files: the
// GameObjects, children and components that the scripts look up or bind, with their inspector values
// and the buttons wired to the handlers the scene calls. Tests reuse them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string Start = "Start";
        public const string Splash = "Splash";
        public const string Cinema = "cinema_imax_with3dvideo_big";
        public const string VideoSelect = "VideoSelect";
        public const string Rating = "Rating";
        public const string DebugOverlays = "DebugOverlays";

        public static void Register()
        {
            Engine.RegisterScene(Start, BuildStart);
            Engine.RegisterScene(Splash, BuildSplash);
            Engine.RegisterScene(Cinema, BuildCinema);
            Engine.RegisterScene(VideoSelect, BuildCinema);
            Engine.RegisterScene(Rating, () => BuildRating());
            Engine.RegisterScene(DebugOverlays, BuildDebugOverlays);
        }

        // A GameObject under a parent, with components.
        public static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
        public static GameObject Make(string name, GameObject parent, params Type[] components)
        {
            return Make(name, parent == null ? null : parent.transform, components);
        }
        public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        // The start scene: logo, version, note page with the store icons and the VR and gyro switches; the
        // cinema scene loads behind it. ElrevanDontDestroy has its own object, which outlives the scene.
        static void BuildStart()
        {
            var startImage = Inactive(Make("startImage", (Transform)null, typeof(Image)));
            Make("Version", startImage, typeof(Text));
            var iconImage = Inactive(Make("iconImage", (Transform)null, typeof(Image)));
            var iconImageForHead = Inactive(Make("iconImageForHead", (Transform)null, typeof(Image)));
            var notePage = Inactive(Make("notePage", (Transform)null, typeof(Image)));
            var start = new GameObject("StartControl").AddComponent<ElrevanStartControl>();
            new GameObject("DontDestroy", typeof(ElrevanDontDestroy));
            start.startImage = startImage;
            start.iconImage = iconImage;
            start.iconImageForHead = iconImageForHead;
            start.notePage = notePage;
            var skip = Make("Skip", notePage, typeof(Button)).GetComponent<Button>();
            skip.onClick.AddPersistentListener(start, "ClickNotePageSkip");
            var skipStart = Make("Skip", startImage, typeof(Button)).GetComponent<Button>();
            skipStart.onClick.AddPersistentListener(start, "ClickSkip");
            for (int i = 1; i <= 4; i++)
                Make("AppIcon" + i, notePage, typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(start, "ClickAppIcon", i);
            // The VR and gyro detection switches, on (as the statics start), pass their value to the handlers.
            var vr = Make("VRToggle", notePage, typeof(Toggle)).GetComponent<Toggle>();
            vr.isOn = true;
            vr.onValueChanged.AddPersistentListener(start, "setVREnable");
            var gyro = Make("GyroToggle", notePage, typeof(Toggle)).GetComponent<Toggle>();
            gyro.isOn = true;
            gyro.onValueChanged.AddPersistentListener(start, "setGyroDetectEnable");
        }

        // The splash scene: a button whose first child's Text shows the loading progress.
        static void BuildSplash()
        {
            var button = Make("Button", (Transform)null, typeof(Button));
            Make("Text", button, typeof(Text));
            var splash = new GameObject("SplashSceneControl").AddComponent<ElrevanSplashSceneControl>();
            splash.button = button;
            button.GetComponent<Button>().onClick.AddPersistentListener(splash, "ClickButton");
        }

        // The cinema scene: each part of it is built in its own file (Cinema*.cs). A part that sets a
        // field to another part's object does it in Later(...), which runs once every part is built.
        static readonly List<Action> wiring = new List<Action>();
        public static void Later(Action wire) { wiring.Add(wire); }
        static void BuildCinema()
        {
            wiring.Clear();
            BuildEventHandler();
            BuildSettings();
            BuildVideoSelect();
            BuildControlBar();
            BuildInput();
            foreach (var wire in wiring) wire();
        }
        // "EventHandler" (search, network test, timers, YoutubeVideo): CinemaEventHandler.cs
        static partial void BuildEventHandler();
        // "ElrevanSettings", the theatres, seats, screens, head and the VR helpers: CinemaSettings.cs
        static partial void BuildSettings();
        // "VideoSelectControlSystem": the VR menu (CinemaVideoSelect.cs), whose builder calls
        // Build2DScreen (Cinema2DScreen.cs) and BuildPhoto (CinemaPhoto.cs) for its children.
        static partial void BuildVideoSelect();
        static partial void Build2DScreen(GameObject videoSelectControlSystem);
        static partial void BuildPhoto(GameObject videoSelectControlSystem);
        // "VideoControlBarSystem": the control bar and the player: CinemaControlBar.cs
        static partial void BuildControlBar();
        // The EventSystem, the input manager and the gamepad set-up page: CinemaInput.cs
        static partial void BuildInput();

        // "Rating": the rate-us dialog: RatingScene.cs
        static partial void BuildRating();
    }
}
