// The cinema scene's photo viewer: "CanvasForPhoto" under "VideoSelectControlSystem", with what
// ElrevanPhotoControl looks up: the strip of five thumbnails (PhotoThumbnail/Mask/Grid, the centre slot
// showing the photo) and its control bar, the slideshow (PhotoSlideShow), the 360 view's bar
// (SphereControlBar), the tap menu of the gyro-less VR mode (PhotoControl2D) and its theatre choice
// (SceneSelect2D). The buttons call the ElrevanPhotoControlEvent relays on the canvas. The canvas starts
// inactive: a photo click shows it.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void BuildPhoto(GameObject videoSelectControlSystem)
        {
            var canvas = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasForPhoto", videoSelectControlSystem, typeof(Canvas), typeof(ElrevanPhotoControlEvent)));
            var relay = canvas.GetComponent<ElrevanPhotoControlEvent>();

            // Child 0: the thumbnail strip (slots 0..4, slot 2 the photo itself) and its control bar.
            var thumbnail = VideoSelectUi.Node("PhotoThumbnail", canvas);
            var grid = VideoSelectUi.Node("Grid", VideoSelectUi.Node("Mask", thumbnail, typeof(Image)), typeof(GridLayoutGroup));
            grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(160, 90);
            grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(10, 0);
            for (int i = 0; i < 5; i++) VideoSelectUi.Node("Photo" + i, grid, typeof(RawImage));
            var thumbnailBar = VideoSelectUi.Node("Panel", VideoSelectUi.Node("PhotoControl", thumbnail));
            PhotoButton("Back", thumbnailBar, relay, "ClickButtBack");
            PhotoButton("Left", thumbnailBar, relay, "ClickPhotoShowL");
            PhotoButton("Rotation", thumbnailBar, relay, "ClickRotation");
            PhotoButton("SlideMode", thumbnailBar, relay, "ClickSlideShow");
            PhotoButton("ViewMode", thumbnailBar, relay, "ClickViewMode", 1);
            PhotoButton("Right", thumbnailBar, relay, "ClickPhotoShowR");
            VideoSelectUi.Node("Mode2D3D", thumbnailBar);
            PhotoButton("2D", thumbnailBar.transform.Find("Mode2D3D").gameObject, relay, "Click2d3dMode", 0);
            PhotoButton("SBS", thumbnailBar.transform.Find("Mode2D3D").gameObject, relay, "Click2d3dMode", 1);
            PhotoButton("TAB", thumbnailBar.transform.Find("Mode2D3D").gameObject, relay, "Click2d3dMode", 2);

            // Child 1: the slideshow: Panel (its child 0 is the shown photo) and its bar.
            var slideShow = VideoSelectUi.Inactive(VideoSelectUi.Node("PhotoSlideShow", canvas));
            var slidePanel = VideoSelectUi.Node("Panel", slideShow, typeof(Image), typeof(GridLayoutGroup));
            slidePanel.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1600, 900);
            ((RectTransform)slidePanel.transform).sizeDelta = new Vector2(1600, 900);
            VideoSelectUi.Inactive(VideoSelectUi.Node("Image", slidePanel, typeof(RawImage)));
            var slideBar = VideoSelectUi.Node("Panel", VideoSelectUi.Node("PhotoControl", slideShow));
            PhotoButton("Back", slideBar, relay, "ClickButtBack");
            PhotoButton("PlayPause", slideBar, relay, "ClickSlideShowPlayPause");

            // Child 2: the back area whose highlight ElrevanSceneSetting.WakeandBackControl sets.
            PhotoButton("WakeandBack", canvas, relay, "ClickButtBack");

            // The 360 view's bar: back to the flat photo.
            var sphereBar = VideoSelectUi.Inactive(VideoSelectUi.Node("SphereControlBar", canvas));
            PhotoButton("Back", VideoSelectUi.Node("Panel", sphereBar), relay, "ClickViewMode", 0);

            // The tap menu of the gyro-less VR mode: back, slideshow play/pause, cinema on/off and the
            // theatre choice; each touch keeps the menu open.
            var menu = VideoSelectUi.Inactive(VideoSelectUi.Node("PhotoControl2D", canvas));
            PhotoButton("Back", menu, relay, "ClickButtBack");
            PhotoButton("SlideShowPlayPause", menu, relay, "ClickSlideShowPlayPause");
            PhotoButton("CinemaMode", menu, relay, "ChangeCinemaMode");
            var sceneIcon = VideoSelectUi.MakeButton("SceneSelect", menu, typeof(Elrevan2DSceneIconControl));
            var sceneSelect = VideoSelectUi.Inactive(VideoSelectUi.Node("SceneSelect2D", canvas, typeof(ElrevanSceneSelectControl)));
            sceneIcon.onClick.AddPersistentListener(sceneSelect, "SetActive", true);
            foreach (Transform child in menu.transform)
                child.GetComponent<Button>().onClick.AddPersistentListener(relay, "KeepMenu");

            var sceneControl = sceneSelect.GetComponent<ElrevanSceneSelectControl>();
            sceneControl.canvasVideoControl = menu;
            sceneControl.gameObjectWithElrevan2DSceneIconControl = sceneIcon.gameObject;
            string[] scenes = { "Regular", "ImaxFront", "ImaxMiddle", "ImaxRear", "LivingRoom" };
            sceneControl.sceneOptionList = new GameObject[scenes.Length];
            for (int i = 0; i < scenes.Length; i++)
            {
                var option = VideoSelectUi.MakeButton(scenes[i], sceneSelect);
                option.onClick.AddPersistentListener(sceneControl, "onClickScene", i);
                option.onClick.AddPersistentListener(relay, "KeepMenu");
                sceneControl.sceneOptionList[i] = option.gameObject;
            }
            VideoSelectUi.MakeButton("Close", sceneSelect).onClick.AddPersistentListener(sceneSelect, "SetActive", false);

            Later(() => { sceneControl.elrevanSetting = GameObject.Find("ElrevanSettings"); });
        }

        static Button PhotoButton(string name, GameObject parent, ElrevanPhotoControlEvent relay, string handler)
        {
            var button = VideoSelectUi.MakeButton(name, parent);
            button.onClick.AddPersistentListener(relay, handler);
            return button;
        }
        static Button PhotoButton(string name, GameObject parent, ElrevanPhotoControlEvent relay, string handler, int argument)
        {
            var button = VideoSelectUi.MakeButton(name, parent);
            button.onClick.AddPersistentListener(relay, handler, argument);
            return button;
        }
    }
}
