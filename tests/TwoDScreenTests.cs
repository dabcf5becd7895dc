// The 2D screen (no gyro): the 2D paths of J5-J9 (local folders, an online category and its list, a keyword, a country) and J10 voice search;
// the prompt message, a thumbnail for every row of the grid, the online list's next page and a category chosen in a scrolled list.
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test opens the cinema with no gyroscope, so the 2D canvas is used, then taps buttons
    /// found by path under CanvasFor2DScreen and checks the grid's titles, the tool panel title and
    /// the requests VideoService has recorded.
    /// </summary>
    public class TwoDScreenTests : MenuTest
    {
        Transform Screen2D { get { return Menu.transform.Find("CanvasFor2DScreen"); } }
        void Tap(string path) { Screen2D.Find(path).GetComponent<Button>().onClick.Invoke(); }
        // The grid's entries (after the two templates): their titles.
        string[] Items()
        {
            var content = Screen2D.Find("VideoListScrollView/Viewport/Content");
            // Inactive children and those whose names start with "Dummy" are left out, so the
            // result holds only shown entries, in child order.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(c => c.gameObject.activeSelf && !c.name.StartsWith("Dummy"))
                .Select(c => c.Find("Button/Text").GetComponent<Text>().text).ToArray();
        }

        string Title { get { return Screen2D.Find("ToolPanel/FunctionButton/TitleText").GetComponent<Text>().text; } }
        /// <summary>
        /// xUnit builds a new instance for each test, so before counts the requests made ahead of
        /// this test and LastRequest looks only at this test's own.
        /// </summary>
        readonly int before = VideoService.Requests.Length;
        /// <summary>
        /// Last throws if no API request has been made since before, so use it only after a search
        /// has been sent.
        /// </summary>
        string LastRequest { get { return VideoService.Requests.Skip(before).Last(r => r.StartsWith("/youtube/v3/")); } }
        void TapItem(string title)
        {
            var content = Screen2D.Find("VideoListScrollView/Viewport/Content");
            // First throws when no button's Text equals title, so wait for the title to appear in
            // Items() before tapping it.
            content.GetComponentsInChildren<Button>().First(b => b.transform.Find("Text").GetComponent<Text>().text == title).onClick.Invoke();
        }
        // A phone without a gyro: the cinema opens on the 2D screen.
        void Open2D(string countryCode = "US")
        {
            // Gyro support is turned off before LoadCinema so the cinema starts on the 2D canvas;
            // two frames more let it settle after it becomes active.
            SystemInfo.supportsGyroscope = false;
            LoadCinema(countryCode);
            Assert.True(RunUntil(() => Screen2D.gameObject.activeInHierarchy, 5));
            Engine.RunFrames(2);
        }
        void OpenOnline()
        {
            // Choosing the online source fills the grid with its first 12 videos and shows
            // ProOnlyPanel, which is closed before each online test goes on.
            Open2D();
            Tap("SourcePanel/YouTubeButton");
            Assert.True(RunUntil(() => Items().Length == 12, 10));
            Assert.True(Screen2D.Find("ProOnlyPanel").gameObject.activeSelf);
            Tap("ProOnlyPanel/CloseButton");
        }
        // A list's entry, once the opened list has filled in.
        Toggle Entry(string list, string label)
        {
            // Inactive toggles are searched too (the true argument) but only active ones with a
            // matching Label count; the list fills in over frames, so the lookup is retried until
            // RunUntil's limit of 2.
            Func<Toggle> find = () => Screen2D.Find(list).GetComponentsInChildren<Toggle>(true).FirstOrDefault(t => t.gameObject.activeSelf && t.transform.Find("Label").GetComponent<Text>().text == label);
            Assert.True(RunUntil(() => find() != null, 2));
            return find();
        }

        // A Movies folder with clip0..clip2.mp4 on the phone.
        void ThreeClips()
        {
            // The files hold 16 zero bytes; only their names and count matter, as the folder is
            // listed as "Movies(3)".
            var dir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Storage, "Movies")).FullName;
            for (int i = 0; i < 3; i++) System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, "clip" + i + ".mp4"), new byte[16]);
        }

        [Fact]
        public void LocalVideoFoldersOpenAndLeave()
        {
            ThreeClips();
            Open2D();
            // The photo source is tapped first so the test sees the video source list its folders
            // again after a switch; the title reads "Directories" at the folder level, and
            // FunctionButton goes back up to it from inside a folder.
            Tap("SourcePanel/LocalPhotoButton");
            Tap("SourcePanel/LocalVideoButton");
            Assert.True(RunUntil(() => Items().Contains("Movies(3)"), 10));
            Assert.Equal("Directories", Title);
            TapItem("Movies(3)");
            Assert.True(RunUntil(() => Items().SequenceEqual(new[] { "clip0.mp4", "clip1.mp4", "clip2.mp4" }), 5));
            Tap("ToolPanel/FunctionButton");
            Assert.True(RunUntil(() => Items().SequenceEqual(new[] { "Movies(3)" }), 5));
            Assert.Equal("Directories", Title);
        }

        [Fact]
        public void EveryRowOfAFolderGetsItsThumbnail()
        {
            ThreeClips();
            Open2D();
            Assert.True(RunUntil(() => Items().Contains("Movies(3)"), 10));
            TapItem("Movies(3)");
            Assert.True(RunUntil(() => Items().Length == 3, 5));
            // Two rows: the second row's clip shows its frame too.
            var content = Screen2D.Find("VideoListScrollView/Viewport/Content");
            // Entries are named 0, 1 and 2 under the content; each one's RawImage must end up with
            // a Texture2D 160 wide.
            Assert.True(RunUntil(() => Enumerable.Range(0, 3).All(i => content.Find(i + "/Button/RawImage").GetComponent<RawImage>().texture is Texture2D t && t.width == 160), 5));
        }

        [Fact]
        public void OnlineCategoryShowsItsThumbnailsAndAnotherCategoryIsChosen()
        {
            OpenOnline();
            Assert.Equal("Most Popular", Title);
            Assert.Equal(1, PlayerPrefs.GetInt("MediaSource"));
            var first = Screen2D.Find("VideoListScrollView/Viewport/Content/0/Button/RawImage").GetComponent<RawImage>();
            Assert.True(RunUntil(() => first.texture is Texture2D t && t.width == 320, 5));   // no gyro: the medium thumbnail
            Assert.Contains("/vi/v36Coa00027/mqdefault.png", VideoService.Requests);

            Tap("ToolPanel/FunctionButton");
            Assert.True(Screen2D.Find("ToolPanel/CategoryListScrollView").gameObject.activeSelf);
            var music = Entry("ToolPanel/CategoryListScrollView", "Music");
            // GetComponentsInChildren without true skips inactive toggles, so 10 counts only shown
            // categories; choosing Music hides the list at once and the next request carries
            // videoCategoryId=10, giving 6 items.
            Assert.Equal(10, Screen2D.Find("ToolPanel/CategoryListScrollView").GetComponentsInChildren<Toggle>().Length);
            music.isOn = true;
            Assert.False(Screen2D.Find("ToolPanel/CategoryListScrollView").gameObject.activeSelf);
            Assert.True(RunUntil(() => LastRequest.Contains("&videoCategoryId=10&") && Items().Length == 6, 10));
            Assert.Equal("Music", Title);
            Assert.Equal("Acoustic Guitar Session Live at the Harbour", Items()[0]);
        }

        [Fact]
        public void KeywordTypedIsSearchedAndJoinsTheCategoryList()
        {
            OpenOnline();
            Tap("ToolPanel/SearchButton");
            // The keyword is typed by the InputField's full scene path; the search sends q=robot
            // with type=video, and the keyword joins the category list as a toggle that is on.
            Assert.True(Program.Steps("type:" + Scenes.VideoSelectControlSystemName + "/CanvasFor2DScreen/SearchPanel/InputField=robot", 2));
            Assert.True(RunUntil(() => Items().Length == 2, 10));
            Assert.EndsWith("&q=robot&type=video", LastRequest);
            Assert.Equal(new[] { "Cat Meets Robot Vacuum", "Building a Tiny Robot at Home" }, Items());
            Assert.Equal("robot", Entry("ToolPanel/CategoryListScrollView", "robot").transform.Find("Label").GetComponent<Text>().text);
            Assert.True(Entry("ToolPanel/CategoryListScrollView", "robot").isOn);
        }

        [Fact]
        public void CountryChosenFromTheListIsSearchedAndSaved()
        {
            OpenOnline();
            Tap("ToolPanel/CountryCodeButton");
            // The panel's button reads "Cancel" until a country is chosen, then "Search"; pressing
            // it closes the panel, searches with regionCode=TW and saves "TW" under CountryCode.
            var search = Screen2D.Find("CountryCodePanel/CountryCodeListScrollView/SearchButton");
            Assert.Equal("Cancel", search.Find("Text").GetComponent<Text>().text);
            Entry("CountryCodePanel/CountryCodeListScrollView", "Taiwan").isOn = true;
            Assert.Equal("Search", search.Find("Text").GetComponent<Text>().text);
            search.GetComponent<Button>().onClick.Invoke();
            Assert.False(Screen2D.Find("CountryCodePanel").gameObject.activeSelf);
            Assert.True(RunUntil(() => LastRequest.EndsWith("&regionCode=TW") && Items().Contains("Piano Cover of Rainy Day Songs"), 10));
            Assert.Equal("TW", PlayerPrefs.GetString("CountryCode"));
        }

        [Fact]
        public void SpokenKeywordIsSearchedAndSilenceGivesNoMatch()
        {
            OpenOnline();
            Tap("ToolPanel/SearchButton");
            var input = Screen2D.Find("SearchPanel/InputField").GetComponent<InputField>();
            // The words are queued before the voice button is tapped; the recognized text fills
            // the input and is searched. A second tap with nothing queued shows "No match", and 40
            // more frames bring no new search.
            Assert.True(Program.Steps("say:robot", 1));
            Tap("SearchPanel/VoiceButton");
            Assert.True(RunUntil(() => Items().Length == 2 && LastRequest.EndsWith("&q=robot&type=video"), 10));
            Assert.Equal("robot", input.text);

            Tap("SearchPanel/VoiceButton");
            Assert.True(RunUntil(() => input.text == "No match", 10));
            Engine.RunFrames(40);
            Assert.EndsWith("&q=robot&type=video", LastRequest);
        }

        [Fact]
        public void SpokenKeywordAfterARecognitionErrorIsSearched()
        {
            OpenOnline();
            Tap("ToolPanel/SearchButton");
            var input = Screen2D.Find("SearchPanel/InputField").GetComponent<InputField>();
            // The handler's recognition-wait timer is read so the second session can be started in
            // the failed session's last second.
            var recognitionWait = Screen2D.Find("SearchPanel").GetComponent<SpeechToTextHandler>().TWaitingRecognition;
            // The recognizer fails on what it heard (its network): "try again." for its 2 s.
            com.mirera.androidplugin.SpeechToText.FailNextRecognition();
            Assert.True(Program.Steps("say:robot", 1));
            Tap("SearchPanel/VoiceButton");
            Assert.True(RunUntil(() => input.text == "try again.", 10));
            Assert.True(RunUntil(() => input.text == "", 5));

            // The user speaks again, at length, before the failed session's recognition wait could end (its last second).
            Assert.True(RunUntil(() => recognitionWait.IsTimerStopped() || recognitionWait.RemainingTime <= 1, 5));
            // Fifteen repeats make a long utterance; spaces go out as %20, so the expected query
            // is built with Replace.
            string words = string.Join(" ", Enumerable.Repeat("robot", 15));
            Assert.True(Program.Steps("say:" + words, 1));
            Tap("SearchPanel/VoiceButton");
            Assert.True(RunUntil(() => input.text == words, 10));
            Assert.True(RunUntil(() => Items().Length == 2 && LastRequest.EndsWith("&q=" + words.Replace(" ", "%20") + "&type=video"), 10));
        }

        [Fact]
        public void PromptShowsTheSearchsNetworkErrorAndHidesAfterItsTime()
        {
            OpenOnline();
            Tap("ToolPanel/FunctionButton");
            var music = Entry("ToolPanel/CategoryListScrollView", "Music");
            var prompt = Screen2D.Find("PromptMessage");
            // The network is unreachable only while Music is chosen; finally restores it even when
            // the assert fails, so later steps and tests see a reachable network.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                music.isOn = true;
                Assert.True(RunUntil(() => prompt.gameObject.activeSelf, 5));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            // shown is taken once the prompt has been seen, so the measured time can run slightly
            // under the full wait; 1.49 allows for that.
            float shown = Time.time;
            Assert.Equal("Network Error", prompt.Find("Text").GetComponent<Text>().text);
            Assert.True(RunUntil(() => !prompt.gameObject.activeSelf, 5));
            Assert.True(Time.time - shown >= 1.49f);   // its 1.5 s
        }

        [Fact]
        public void ListPulledPastItsBottomFetchesTheNextPageAndShowsIt()
        {
            OpenOnline();
            var content = (RectTransform)Screen2D.Find("VideoListScrollView/Viewport/Content");
            var bar = Screen2D.Find("VideoListScrollView/Scrollbar Vertical").GetComponent<Scrollbar>();
            // Twelve items at two a row make 6 rows of 470, a content 2820 high; with 1120 hidden
            // the viewport shows 1700, and a bar value of 1 is the top.
            Assert.True(RunUntil(() => content.sizeDelta.y == 6 * 470 && bar.value == 1, 2));   // 12 items, 2 a row
            // The user drags the list halfway, then 300 past its bottom (of the 1120 the 12 items hide).
            var list = Scenes.VideoSelectControlSystemName + "/CanvasFor2DScreen/VideoListScrollView=";
            // 560 is half of 1120; 860 more reaches 1420, 300 past the bottom, which sends a
            // request with pageToken and grows videoList to 24 while the grid still shows 12.
            Assert.True(Program.Steps("drag:" + list + "560;drag:" + list + "860", 2));
            Assert.True(RunUntil(() => bar.value == 0, 2));
            Assert.True(RunUntil(() => LastRequest.Contains("&pageToken=") && YouTubeStreamInfoList.Instance.videoList.Count == 24, 10));
            Assert.Equal(12, Items().Length);
            // The next pull, up from the bottom and back past it, shows the page that came.
            Assert.True(Program.Steps("drag:" + list + "-560;drag:" + list + "860", 2));
            // From the bottom, -560 goes back to 560, and 860 more again ends 300 past the bottom;
            // this pull appends the 12 fetched titles, in videoList order.
            Assert.True(RunUntil(() => Items().Length == 24, 2));
            Assert.Equal(YouTubeStreamInfoList.Instance.videoList.Skip(12).Select(v => v.GetTitle()), Items().Skip(12));
        }

        [Fact]
        public void CategoryChosenInAScrolledListShowsItsOwnVideos()
        {
            OpenOnline();
            // The finger drags the list's bar about two rows down (of the 1120 the 12 items hide).
            Assert.True(Program.Steps("slide:" + Scenes.VideoSelectControlSystemName + "/CanvasFor2DScreen/VideoListScrollView/Scrollbar Vertical=0.2", 2));
            // The slide to 0.2 has scrolled the grid (1 - 0.2) x 1120 = 896 down, about 1.9 rows
            // of 470, before the category changes.
            Tap("ToolPanel/FunctionButton");
            Entry("ToolPanel/CategoryListScrollView", "Sports").isOn = true;
            Assert.True(RunUntil(() => LastRequest.Contains("&videoCategoryId=17&") && Items().Length == 4, 10));
            Assert.Equal("Sports", Title);
            // The grid must match the new list in full and in order, with none of the earlier Most
            // Popular entries left.
            Assert.Equal(YouTubeStreamInfoList.Instance.videoList.Select(v => v.GetTitle()), Items());
        }

        [Fact]
        public void SpokenKeywordThroughTheSystemDialogIsItsResultAndSilenceLeavesNone()
        {
            OpenOnline();
            Tap("ToolPanel/SearchButton");
            var dialog = Screen2D.Find("SearchPanel").GetComponent<SpeechToTextAndroidUIHandler>();
            // QueueSpeech sets what the dialog hears; its result is the one-word array. A second
            // tap resets the result to null at once, and with nothing queued it is still null once
            // the status is back to IDLE and two frames have run.
            com.mirera.androidplugin.SpeechToText.QueueSpeech("robot");
            Tap("SearchPanel/VoiceDialogButton");
            Assert.True(RunUntil(() => dialog.getRecognizedResult() != null, 5));
            Assert.Equal(new[] { "robot" }, dialog.getRecognizedResult());

            Tap("SearchPanel/VoiceDialogButton");
            Assert.Null(dialog.getRecognizedResult());
            Assert.True(RunUntil(() => SpeechToText.Instance.getSpeechRecognitionStatus() == SpeechToText.SpeechRecognitionStatus.IDLE, 5));
            Engine.RunFrames(2);
            Assert.Null(dialog.getRecognizedResult());
        }
    }
}
