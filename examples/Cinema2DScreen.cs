// The cinema scene's 2D screen (phones without a gyro, or VR turned off): "CanvasFor2DScreen" under
// "VideoSelectControlSystem", with Elrevan2DVideoControl and what it looks up: the video grid
// (VideoListScrollView, Elrevan2DThumbnailScrollView, its two item templates), the tool panel with the
// category list (Elrevan2DCategoryScrollView), the country list (Elrevan2DCountryCodeScrollView), the
// keyword search panel with voice input (SpeechToTextHandler, SpeechToTextAndroidUIHandler and the
// SpeechToTextTriggers on its two voice buttons, their timers and recording indicator), the source buttons,
// the pro-only panel, the input blocker with its loading animation (AnimationLoading2D) and the prompt
// (PromptMessage). The canvas starts inactive: ElrevanSceneSetting shows it in 2D.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static partial void Build2DScreen(GameObject videoSelectControlSystem)
        {
            var canvas = VideoSelectUi.Inactive(VideoSelectUi.Node("CanvasFor2DScreen", videoSelectControlSystem, typeof(Canvas), typeof(CanvasScaler),
                typeof(Elrevan2DVideoControl)));
            var control = canvas.GetComponent<Elrevan2DVideoControl>();
            canvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

            BuildThumbnailScrollView(canvas);

            // The tool panel: the title and function button (back to folders, or the category list), the
            // country and search buttons, and the drop-down category list.
            var toolPanel = VideoSelectUi.Node("ToolPanel", canvas, typeof(Image));
            var function = VideoSelectUi.MakeButton("FunctionButton", toolPanel);
            function.onClick.AddPersistentListener(control, "OnClickFunctionButton");
            VideoSelectUi.Label("TitleText", function.gameObject);
            VideoSelectUi.MakeButton("CountryCodeButton", toolPanel).onClick.AddPersistentListener(control, "OnClickCountryCodeToolButton");
            VideoSelectUi.MakeButton("SearchButton", toolPanel).onClick.AddPersistentListener(control, "OnClickSearchToolButton");
            var categoryList = VideoSelectUi.Inactive(VideoSelectUi.Node("CategoryListScrollView", toolPanel, typeof(Image), typeof(ScrollRect),
                typeof(Elrevan2DCategoryScrollView)));
            VideoSelectUi.MakeButton("IconButton", categoryList).onClick.AddPersistentListener(categoryList, "SetActive", false);
            var categoryItem = ToggleList(categoryList);
            categoryItem.tag = "2DCategory";

            // The country list: toggles, and the button that searches with the chosen country ("Search")
            // or leaves it ("Cancel"); either closes the panel.
            var countryPanel = VideoSelectUi.Inactive(VideoSelectUi.Node("CountryCodePanel", canvas, typeof(Image)));
            var countryList = VideoSelectUi.Node("CountryCodeListScrollView", countryPanel, typeof(ScrollRect), typeof(Elrevan2DCountryCodeScrollView));
            var countrySearch = VideoSelectUi.MakeButton("SearchButton", countryList);
            VideoSelectUi.Label("Text", countrySearch.gameObject, "Cancel");
            countrySearch.onClick.AddPersistentListener(countryList.GetComponent<Elrevan2DCountryCodeScrollView>(), "OnClickSearchButton");
            countrySearch.onClick.AddPersistentListener(countryPanel, "SetActive", false);
            ToggleList(countryList);

            BuildSearchPanel(canvas, control);

            // The source tabs: local video, online, local photo (the SourceList numbers).
            var sourcePanel = VideoSelectUi.Node("SourcePanel", canvas, typeof(Image));
            VideoSelectUi.MakeButton("LocalVideoButton", sourcePanel).onClick.AddPersistentListener(control, "OnClickSourceSelect", (int)SourceList.SourceType.LOCAL_VIDEO);
            VideoSelectUi.MakeButton("YouTubeButton", sourcePanel).onClick.AddPersistentListener(control, "OnClickSourceSelect", (int)SourceList.SourceType.YOUTUBE);
            VideoSelectUi.MakeButton("LocalPhotoButton", sourcePanel).onClick.AddPersistentListener(control, "OnClickSourceSelect", (int)SourceList.SourceType.LOCAL_PHOTO);

            // The FREE version's note over the online list, closed by its button.
            var proOnly = VideoSelectUi.Inactive(VideoSelectUi.Node("ProOnlyPanel", canvas, typeof(Image)));
            VideoSelectUi.Label("Text", proOnly, "PRO version only");
            VideoSelectUi.MakeButton("CloseButton", proOnly).onClick.AddPersistentListener(proOnly, "SetActive", false);

            // Blocks the screen while a video is prepared, with the loading animation.
            var block = VideoSelectUi.Inactive(VideoSelectUi.Node("BlockUserInteractive", canvas, typeof(Image), typeof(AnimationLoading2D)));
            block.GetComponent<AnimationLoading2D>().MainWaitingImage = VideoSelectUi.Node("LoadingImage", block, typeof(Image)).GetComponent<Image>();

            var prompt = VideoSelectUi.Inactive(VideoSelectUi.Node("PromptMessage", canvas, typeof(Image), typeof(PromptMessage)));
            prompt.GetComponent<PromptMessage>().msgTextGameObject = VideoSelectUi.Label("Text", prompt, "Prompt Message").gameObject;
        }

        // The 2D grid: a scroll view whose content holds the two inactive item templates first: a photo
        // (ImageButton) and a titled item with one button per kind (VideoButton, YoutubeButton,
        // PhotoButton); each button has a RawImage (folder picture) and the children RawImage and Text.
        static void BuildThumbnailScrollView(GameObject canvas)
        {
            var view = VideoSelectUi.Node("VideoListScrollView", canvas, typeof(Image), typeof(ScrollRect), typeof(Elrevan2DThumbnailScrollView));
            var viewport = VideoSelectUi.Node("Viewport", view, typeof(Image));
            var content = VideoSelectUi.Node("Content", viewport, typeof(GridLayoutGroup), typeof(ContentSizeFitter));
            content.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            var grid = content.GetComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(520, 450);
            grid.spacing = new Vector2(20, 20);
            // Half the spacing around the cells: two columns fill the 1080 width, each row takes cell + spacing.
            grid.padding = new RectOffset(10, 10, 10, 10);
            var photoItem = VideoSelectUi.Inactive(VideoSelectUi.Node("DummyThumbnail", content));
            ThumbnailButton("ImageButton", photoItem);
            var textItem = VideoSelectUi.Inactive(VideoSelectUi.Node("DummyThumbnailText", content));
            ThumbnailButton("VideoButton", textItem);
            ThumbnailButton("YoutubeButton", textItem);
            ThumbnailButton("PhotoButton", textItem);
            var scrollbar = VideoSelectUi.Node("Scrollbar Vertical", view, typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();
            scrollbar.onValueChanged.AddPersistentListener(view.GetComponent<Elrevan2DThumbnailScrollView>(), "OnValueChangedScrollBarV");
            var scroll = view.GetComponent<ScrollRect>();
            scroll.content = content.GetComponent<RectTransform>();
            scroll.viewport = viewport.GetComponent<RectTransform>();
            scroll.horizontal = false;
            scroll.verticalScrollbar = scrollbar;
            ((RectTransform)view.transform).sizeDelta = new Vector2(1080, 1700);
            ((RectTransform)viewport.transform).sizeDelta = new Vector2(1080, 1700);
            ((RectTransform)content.transform).sizeDelta = new Vector2(1080, 1700);
            // The content hangs from the viewport's top; its fitter grows it down with the grid's rows.
            ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1f);
            content.transform.localPosition = new Vector3(0, 850, 0);
        }
        static void ThumbnailButton(string name, GameObject item)
        {
            var button = VideoSelectUi.Node(name, item, typeof(RawImage), typeof(Button));
            VideoSelectUi.Node("RawImage", button, typeof(RawImage));
            VideoSelectUi.Label("Text", button);
        }

        // A scroll view of toggles: Viewport/Content with a toggle group and, as its first child, the
        // inactive template (a Toggle with a "Label") that the list script copies once per entry.
        static GameObject ToggleList(GameObject view)
        {
            var viewport = VideoSelectUi.Node("Viewport", view, typeof(Image));
            var content = VideoSelectUi.Node("Content", viewport, typeof(ToggleGroup), typeof(GridLayoutGroup));
            var item = VideoSelectUi.Inactive(VideoSelectUi.Node("Item", content, typeof(Image), typeof(Toggle)));
            VideoSelectUi.Label("Label", item);
            item.GetComponent<Toggle>().group = content.GetComponent<ToggleGroup>();
            var scroll = view.GetComponent<ScrollRect>();
            scroll.content = content.GetComponent<RectTransform>();
            scroll.viewport = viewport.GetComponent<RectTransform>();
            scroll.horizontal = false;
            return item;
        }

        // The keyword search: the input field (its end of edit searches), the close icon, the voice button
        // (listens, then the 2D screen waits for the recognized words) and the search button; the speech
        // handlers sit on the panel, whose name the speech plug-in messages.
        static void BuildSearchPanel(GameObject canvas, Elrevan2DVideoControl control)
        {
            var searchPanel = VideoSelectUi.Inactive(VideoSelectUi.Node("SearchPanel", canvas, typeof(Image), typeof(SpeechToTextHandler),
                typeof(SpeechToTextAndroidUIHandler)));
            var inputObject = VideoSelectUi.Node("InputField", searchPanel, typeof(Image), typeof(InputField));
            var input = inputObject.GetComponent<InputField>();
            input.textComponent = VideoSelectUi.Label("Text", inputObject);
            input.placeholder = VideoSelectUi.Label("Placeholder", inputObject, "Search");
            input.onEndEdit.AddPersistentListener(control, "OnEndEditInputField");
            VideoSelectUi.MakeButton("IconButton", searchPanel).onClick.AddPersistentListener(searchPanel, "SetActive", false);
            var voice = VideoSelectUi.MakeButton("VoiceButton", searchPanel, typeof(SpeechToTextTrigger));
            voice.onClick.AddPersistentListener(voice.GetComponent<SpeechToTextTrigger>(), "startListen");
            voice.onClick.AddPersistentListener(control, "crVoiceResult");
            // Voice input through the system dialog: the trigger's other call (SpeechToTextAndroidUIHandler).
            var dialogVoice = VideoSelectUi.MakeButton("VoiceDialogButton", searchPanel, typeof(SpeechToTextTrigger));
            dialogVoice.onClick.AddPersistentListener(dialogVoice.GetComponent<SpeechToTextTrigger>(), "startListenWithAndroidDialog");
            var search = VideoSelectUi.MakeButton("SearchButton", searchPanel);
            search.onClick.AddPersistentListener(control, "OnEndEditInputField");
            search.onClick.AddPersistentListener(searchPanel, "SetActive", false);

            var indicator = VideoSelectUi.Inactive(VideoSelectUi.Node("RecordingIndicator", searchPanel));
            var speech = searchPanel.GetComponent<SpeechToTextHandler>();
            speech.Indicator = VideoSelectUi.Node("Indicator", indicator, typeof(Image)).GetComponent<Image>();
            speech.RecordingIndicator = indicator;
            speech.SpeechText = inputObject;
            speech.IndicatorUpdatePeroid = 0.3f;
            speech.recordingColorMember = new Color32[] { new Color32(255, 60, 60, 255), new Color32(255, 140, 140, 255), new Color32(255, 220, 220, 255) };
            speech.TWaitReadyForSpeech = VideoSelectUi.MakeTimer("TimerWaitReadyForSpeech", searchPanel, 3f, 0.1f);
            speech.TWaitSpeechEnd = VideoSelectUi.MakeTimer("TimerWaitSpeechEnd", searchPanel, 10f, 0.1f);
            speech.TWaitingRecognition = VideoSelectUi.MakeTimer("TimerWaitingRecognition", searchPanel, 5f, 0.1f);
        }
    }
}
