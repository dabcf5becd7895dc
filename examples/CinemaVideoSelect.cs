// The cinema scene's "VideoSelectControlSystem": the VR menu (source buttons, the video grid with its
// paging, folder and online-category tools, the country-code and keyboard canvases, the loading and
// error canvas, the 2D/3D question) and the controllers on the root (ElrevanVideoControl,
// ElrevanNavMainScreenGamePad, ElrevanNetworkTestControl, ElrevanPhotoControl). Its children
// CanvasFor2DScreen and CanvasForPhoto come from Build2DScreen and BuildPhoto. The buttons are wired to
// ElrevanVideoButton as the scene wires them; the fields that point at other parts' objects
// ("ElrevanSettings", "VideoControlBarSystem", "SceneSettings") are set in Later.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string VideoSelectControlSystemName = "VideoSelectControlSystem";

        static partial void BuildVideoSelect()
        {
            // The controllers first: the gamepad navigation collects the grid's buttons in its Start
            // before ElrevanVideoControl's Start hides the grid.
            var system = new GameObject(VideoSelectControlSystemName, typeof(ElrevanNavMainScreenGamePad), typeof(ElrevanNetworkTestControl),
                typeof(ElrevanVideoControl), typeof(ElrevanPhotoControl));
            var control = system.GetComponent<ElrevanVideoControl>();

            // The search and its helpers sit under the scene root that the 2D screen's scripts look in.
            var eventHandler = GameObject.Find("EventHandler");
            if (eventHandler != null) eventHandler.transform.SetParent(system.transform, false);

            // Source select: child 0 is the panel of source buttons (0 local video, 1 online, 2 online 360,
            // 3 local photo), and the exit button.
            var sourceSelect = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasSourceSelect", system, typeof(Canvas)));
            var sourcePanel = VideoSelectUi.Node("Panel", sourceSelect);
            string[] sourceNames = { "SourceLocalVideo", "SourceYouTube", "SourceYouTube360", "SourceLocalPhoto" };
            for (int i = 0; i < sourceNames.Length; i++)
                VideoSelectUi.VideoButton(sourceNames[i], sourcePanel, "ClickSourceSelect", i);
            VideoSelectUi.VideoButton("Exit", sourcePanel, "ClickExit");

            // The VR theatre choice beside the sources: child 0 holds the theatre buttons, which the
            // settings part wires to ElrevanSceneSetting (and puts its seat chooser beside).
            var theaterSelect = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasTheaterSelect", system, typeof(Canvas)));
            var theaterPanel = VideoSelectUi.Node("Panel", theaterSelect);
            foreach (var theater in new[] { "BtTheaterREGULAR", "BtTheaterIMAX", "BtTheaterHome" })
                VideoSelectUi.MakeButton(theater, theaterPanel);

            // The video grid canvas; its Panel is ElrevanVideoControl.canvasDrew.
            var videoPath = VideoSelectUi.Node("CanvasForVideoPath", system, typeof(Canvas));
            var panel = VideoSelectUi.Node("Panel", videoPath, typeof(Image));
            var tool = VideoSelectUi.Node("Tool", panel);
            VideoSelectUi.VideoButton("CountryCode", tool, "CountryCodeCanvasEnter");
            VideoSelectUi.VideoButton("Keyboard", tool, "AccessCanvasKeyboard", true);
            var category = VideoSelectUi.Node("Category", panel);
            VideoSelectUi.VideoButton("Previous", category, "ClickChangeYouTubeCategory", -1);
            VideoSelectUi.Label("Title", category);
            VideoSelectUi.VideoButton("Next", category, "ClickChangeYouTubeCategory", 1);
            var videoList = VideoSelectUi.Node("VideoList", panel, typeof(ElrevanPhotoControlEvent));
            var photoEvent = videoList.GetComponent<ElrevanPhotoControlEvent>();
            var plays = new Button[control.videoSelects.Length];
            for (int i = 0; i < control.videoSelects.Length; i++)
            {
                // RawImage (thumbnail), Highlight (child 1, ElrevanVideoButton.GazeVideo), Description/Image/Text
                // (title) and PlayButton (play a video, open a folder or a photo).
                var item = VideoSelectUi.Node("V" + i, videoList, typeof(ElrevanVideoButton));
                VideoSelectUi.Node("RawImage", item, typeof(RawImage));
                VideoSelectUi.Inactive(VideoSelectUi.Node("Highlight", item, typeof(Image)));
                VideoSelectUi.Label("Text", VideoSelectUi.Node("Image", VideoSelectUi.Node("Description", item), typeof(Image)));
                var play = VideoSelectUi.MakeButton("PlayButton", item);
                play.onClick.AddPersistentListener(item.GetComponent<ElrevanVideoButton>(), "OnClickVideo", i);
                play.onClick.AddPersistentListener(photoEvent, "onClickPhoto", i);
                control.videoSelects[i] = item;
                plays[i] = play;
            }
            var pageGroup = VideoSelectUi.Node("PageGroup", panel);
            var prevPage = VideoSelectUi.VideoButton("LEFT", pageGroup, "OnClickPage", 0).gameObject;
            var nextPage = VideoSelectUi.VideoButton("RIGHT", pageGroup, "OnClickPage", 1).gameObject;
            var totalPage = VideoSelectUi.Node("TotalPage", pageGroup);
            VideoSelectUi.Label("CurrentPage", totalPage, "0");
            VideoSelectUi.Label("Slash", totalPage, "/");
            VideoSelectUi.Label("TotalPages", totalPage, "0");
            var backFolder = VideoSelectUi.VideoButton("BackFolder", panel, "ClickBackToFolder").gameObject;
            var folderTitle = VideoSelectUi.Label("FolderTitle", panel);
            VideoSelectUi.Inactive(VideoSelectUi.Node("ProOnlyImage", panel, typeof(Image)));
            // The grid's buttons move by explicit links (navigation mode Explicit): the scripts set the tools' links and
            // the items' up and down; the inspector's join neighbouring items of each row of three left and right.
            foreach (var b in panel.GetComponentsInChildren<Button>(true)) { var n = b.navigation; n.mode = Navigation.Mode.Explicit; b.navigation = n; }
            for (int i = 0; i + 1 < plays.Length; i++)
            {
                if (i % 3 == 2) continue;
                ElrevanNavigation.set(ElrevanNavigation.Direction.RIGHT, plays[i], plays[i + 1]);
                ElrevanNavigation.set(ElrevanNavigation.Direction.LEFT, plays[i + 1], plays[i]);
            }

            // Loading and error messages: child 1 is the content that the FREE panel replaces in IMAX/HOME.
            var loading = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasLoading", system, typeof(Canvas), typeof(AnimationLoadingErrorMessage)));
            VideoSelectUi.Node("Background", loading, typeof(Image));
            var loadingPanel = VideoSelectUi.Node("Panel", loading);
            var loadingMessage = loading.GetComponent<AnimationLoadingErrorMessage>();
            loadingMessage.MainWaitingImage = VideoSelectUi.Node("LoadingImage", loadingPanel, typeof(Image)).GetComponent<Image>();
            loadingMessage.MainMessage = VideoSelectUi.Label("MainMessage", loadingPanel);
            loadingMessage.CountDownMessage = VideoSelectUi.Label("CountDownMessage", loadingPanel);
            loadingMessage.ErrorCodeMessage = VideoSelectUi.Label("ErrorCodeMessage", loadingPanel);

            // The timers: the error message's countdown, the thumbnail poll and the play-start time-out.
            var animationTimer = VideoSelectUi.MakeTimer("AnimationTimer", system, ElrevanDefines.ElrevanVideoControl.loadingErrorMessageDisplayDuration, 0.1f);
            var thumbnailTimer = VideoSelectUi.MakeTimer("CheckThumbnailTimer", system, 0.5f, 0.1f);
            var playVideoTimer = VideoSelectUi.MakeTimer("PlayVideoTimer", system, ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalLimitTime,
                ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalCheckPeriod);

            var countryCode = BuildCountryCodeCanvas(system);
            var keyboard = BuildKeyboardCanvas(system, control);

            // The 2D/3D question shown when the picture's kind could not be detected.
            var message2D3D = VideoSelectUi.Inactive(VideoSelectUi.Node("Message2D3D", system, typeof(Canvas)));
            var options = VideoSelectUi.Node("Panel", message2D3D, typeof(Image));
            VideoSelectUi.VideoButton("2D", options, "Click2d3dSetting", 0);
            VideoSelectUi.VideoButton("SBS", options, "Click2d3dSetting", 1);
            VideoSelectUi.VideoButton("TAB", options, "Click2d3dSetting", 2);
            var toggle = VideoSelectUi.Node("Toggle", options, typeof(Image), typeof(Toggle), typeof(ElrevanVideoButton));
            VideoSelectUi.Label("Label", toggle, "Remember");
            toggle.GetComponent<Toggle>().onValueChanged.AddPersistentListener(toggle.GetComponent<ElrevanVideoButton>(), "ClickTaggle");
            VideoSelectUi.VideoButton("Back", options, "ClickBack");

            control.YouTubeCategory = category;
            control.YouTubeTool = tool;
            control.CanvasLoading = loading;
            control.AnimationTimer = animationTimer.gameObject;
            control.aCheckThumbnail = thumbnailTimer;
            control.playVideoTimer = playVideoTimer;
            control.canvasDrew = panel;
            control.canvasCountryCodeSelect = countryCode;
            control.canvasKeyboard = keyboard;
            control.Message2D3D = message2D3D;
            control.PageGroup = pageGroup;
            control.prevPage = prevPage;
            control.nextPage = nextPage;
            control.totalPage = totalPage;
            control.BackFolder = backFolder;
            control.FolderTitleText = folderTitle;
            control.VideoSelectControlSystem = system;

            Build2DScreen(system);
            BuildPhoto(system);

            var photo = system.GetComponent<ElrevanPhotoControl>();
            photo.canvasDrew = panel;
            photo.canvasSourceSelect = sourceSelect;
            photo.canvasTheaterSelect = theaterSelect;
            photo.canvasPhoto = system.transform.Find("CanvasForPhoto").gameObject;
            photo.VideoSystemObj = system;
            photo.slideShowTimer = 3f;
            var strip = photo.canvasPhoto.transform.Find("PhotoThumbnail/Mask/Grid");
            photo.PhotoLeftObj = strip.GetChild(1).gameObject;
            photo.PhotoCenterObj = strip.GetChild(2).gameObject;
            photo.PhotoRightObj = strip.GetChild(3).gameObject;

            // The other parts' objects, once every part is built.
            Later(() =>
            {
                var settings = GameObject.Find("ElrevanSettings");
                control.elrevanSetting = settings;
                photo.elrevanSetting = settings;
                control.VideoControlBarSystem = GameObject.Find("VideoControlBarSystem");
                var sceneSettings = GameObject.Find("SceneSettings");
                if (sceneSettings != null)
                {
                    var head = sceneSettings.transform.Find("Cardboard3D/Head");
                    if (head != null) control.HeadOBJ = head.gameObject;
                    var fakeScreen = sceneSettings.transform.Find("FakeScreen");
                    if (fakeScreen != null) control.fakeScreen = fakeScreen.gameObject;
                }
            });
        }

        // The VR country picker: rows of country buttons (CountryCodeSelect), page arrows (LEFT previous,
        // RIGHT next), the page counter, the chosen country's line and OK (CountryCodeCanvasExit).
        static GameObject BuildCountryCodeCanvas(GameObject system)
        {
            const int rows = 4, perRow = 5;
            var canvas = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasCountryCode", system, typeof(Canvas), typeof(CountryCodeCanvas)));
            var picker = canvas.GetComponent<CountryCodeCanvas>();
            var panel = VideoSelectUi.Node("Panel", canvas, typeof(Image));
            picker.EditLineText = VideoSelectUi.Label("Text", VideoSelectUi.Node("EditLine", panel, typeof(Image)));
            var codeList = VideoSelectUi.Node("CodeList", panel);
            picker.ItemList = new System.Collections.Generic.List<GameObject>();
            for (int r = 0; r < rows; r++)
            {
                var row = VideoSelectUi.Node("CountryCodeList " + r, codeList);
                for (int k = 0; k < perRow; k++)
                    VideoSelectUi.Label("Text", VideoSelectUi.VideoButton(k == 0 ? "ButtonCountryCode" : "ButtonCountryCode (" + k + ")", row, "CountryCodeSelect").gameObject);
                picker.ItemList.Add(row);
            }
            picker.PageGroup = VideoSelectUi.Node("PageGroup", panel);
            VideoSelectUi.VideoButton("LEFT", picker.PageGroup, "CountryCodePageMove", 1);
            VideoSelectUi.VideoButton("RIGHT", picker.PageGroup, "CountryCodePageMove", 0);
            picker.Page = VideoSelectUi.Node("Page", panel);
            VideoSelectUi.Label("CurrentPage", picker.Page, "0");
            VideoSelectUi.Label("Slash", picker.Page, "/");
            VideoSelectUi.Label("TotalPages", picker.Page, "0");
            VideoSelectUi.VideoButton("OK", panel, "CountryCodeCanvasExit");
            // The countries move by explicit links (navigation mode Explicit): the inspector's join each to its neighbours
            // in its row and in the rows above and below; the script links a page's last row down to the arrows and OK.
            foreach (var b in panel.GetComponentsInChildren<Button>(true)) { var n = b.navigation; n.mode = Navigation.Mode.Explicit; b.navigation = n; }
            Func<int, int, Button> country = (r, k) => picker.ItemList[r].transform.GetChild(k).GetComponent<Button>();
            for (int r = 0; r < rows; r++)
                for (int k = 0; k < perRow; k++)
                {
                    if (k + 1 < perRow) { ElrevanNavigation.set(ElrevanNavigation.Direction.RIGHT, country(r, k), country(r, k + 1)); ElrevanNavigation.set(ElrevanNavigation.Direction.LEFT, country(r, k + 1), country(r, k)); }
                    if (r + 1 < rows) { ElrevanNavigation.set(ElrevanNavigation.Direction.DOWN, country(r, k), country(r + 1, k)); ElrevanNavigation.set(ElrevanNavigation.Direction.UP, country(r + 1, k), country(r, k)); }
                }
            return canvas;
        }

        // The VR keyboard: the typed keyword's line (ElrevanVideoControl.inputObject), the canvas that the
        // on-screen keyboard opens under (CanvasKeyboardObject), Search and Close.
        static GameObject BuildKeyboardCanvas(GameObject system, ElrevanVideoControl control)
        {
            var canvas = VideoSelectUi.Inactive(VideoSelectUi.Node("Canvas Keyboard", system, typeof(Canvas)));
            var panel = VideoSelectUi.Node("KeyBoardPanel", canvas, typeof(Image));
            control.inputObject = VideoSelectUi.Label("InputText", panel).gameObject;
            control.CanvasKeyboardObject = VideoSelectUi.Node("Keyboard", panel, typeof(Canvas)).GetComponent<Canvas>();
            VideoSelectUi.VideoButton("Search", panel, "YouTubeKeywordSearch");
            VideoSelectUi.VideoButton("Close", panel, "AccessCanvasKeyboard", false);
            return canvas;
        }

        // Small helpers for the menu's UI objects (named apart from the other parts' helpers).
        static class VideoSelectUi
        {
            public static GameObject Node(string name, GameObject parent, params Type[] components)
            {
                var all = new Type[components.Length + 1];
                all[0] = typeof(RectTransform);
                Array.Copy(components, 0, all, 1, components.Length);
                return Make(name, parent, all);
            }
            public static GameObject Inactive(GameObject go) { return Scenes.Inactive(go); }
            public static Text Label(string name, GameObject parent, string text = "")
            {
                var label = Node(name, parent, typeof(Text)).GetComponent<Text>();
                label.text = text;
                return label;
            }
            public static Button MakeButton(string name, GameObject parent, params Type[] components)
            {
                var all = new Type[components.Length + 2];
                all[0] = typeof(Image);
                all[1] = typeof(Button);
                Array.Copy(components, 0, all, 2, components.Length);
                return Node(name, parent, all).GetComponent<Button>();
            }
            // A button that calls its own ElrevanVideoButton's handler, with the inspector's fixed argument.
            public static Button VideoButton(string name, GameObject parent, string handler)
            {
                var button = MakeButton(name, parent, typeof(ElrevanVideoButton));
                button.onClick.AddPersistentListener(button.GetComponent<ElrevanVideoButton>(), handler);
                return button;
            }
            public static Button VideoButton(string name, GameObject parent, string handler, int argument)
            {
                var button = MakeButton(name, parent, typeof(ElrevanVideoButton));
                button.onClick.AddPersistentListener(button.GetComponent<ElrevanVideoButton>(), handler, argument);
                return button;
            }
            public static Button VideoButton(string name, GameObject parent, string handler, bool argument)
            {
                var button = MakeButton(name, parent, typeof(ElrevanVideoButton));
                button.onClick.AddPersistentListener(button.GetComponent<ElrevanVideoButton>(), handler, argument);
                return button;
            }
            public static Timer MakeTimer(string name, GameObject parent, float duration, float checkPeriod)
            {
                var timer = Make(name, parent, typeof(Timer)).GetComponent<Timer>();
                timer.Duration = duration;
                timer.CheckPeriod = checkPeriod;
                return timer;
            }
        }
    }
}
