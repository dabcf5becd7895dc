// J7, J8, J9: online video lists, keyword search and country, against the video service stand-in.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The cinema scene's menu: the VR list, the 2D screen.
    public abstract class MenuTest : EngineTest
    {
        /// <summary>
        /// Looked up by name on each read, so it follows a scene reload.
        /// </summary>
        protected GameObject Menu { get { return Find(Scenes.VideoSelectControlSystemName); } }
        protected ElrevanVideoControl Control { get { return Menu.GetComponent<ElrevanVideoControl>(); } }

        // The user guide was closed for good on an earlier run; in VR the user recenters and takes the regular theatre, whose menu shows.
        protected void LoadCinema(string countryCode = "US")
        {
            // Set as if the guide's "don't show again" had been chosen, so the guide does not
            // cover the menu.
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            // null leaves any saved country alone, letting the device region decide.
            if (countryCode != null) PlayerPrefs.SetString("CountryCode", countryCode);
            Engine.LoadScene(Scenes.Cinema);
            // Two frames for the scene to start before the recenter button is pressed.
            Engine.RunFrames(2);
            // The recenter and theatre choice happen only in VR on a device with a gyroscope;
            // otherwise the menu is left as loaded.
            if (ElrevanStartControl.VRMode && SystemInfo.supportsGyroscope)
            {
                Find("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter").GetComponent<Button>().onClick.Invoke();
                Regular();
            }
        }
        /// <summary>
        /// Invokes onClick directly, so no pointer, raycast or focus is involved.
        /// </summary>
        protected void Click(string path) { Menu.transform.Find(path).GetComponent<Button>().onClick.Invoke(); }

        // The VR grid: its shown items' titles, its page.
        protected Transform Grid { get { return Menu.transform.Find("CanvasForVideoPath/Panel"); } }
        protected string[] Titles()
        {
            // Only active items count, in videoSelects order, so a short page gives fewer titles.
            return Control.videoSelects.Where(v => v.activeSelf)
                .Select(v => v.transform.Find("Description/Image/Text").GetComponent<Text>().text).ToArray();
        }
        protected string Page()
        {
            var total = Grid.Find("PageGroup/TotalPage");
            // Joins the current and total page texts, e.g. "1/6".
            return total.Find("CurrentPage").GetComponent<Text>().text + "/" + total.Find("TotalPages").GetComponent<Text>().text;
        }
    }

    public class OnlineListTests : MenuTest
    {
        /// <summary>
        /// The category title; after a keyword search it holds the keyword.
        /// </summary>
        string Category { get { return Grid.Find("Category/Title").GetComponent<Text>().text; } }
        // The list requests of this test (the service runs for the whole test run).
        readonly int before = VideoService.Requests.Length;
        /// <summary>
        /// Only list API calls; thumbnail image requests under other paths are left out.
        /// </summary>
        string[] ApiRequests() { return VideoService.Requests.Skip(before).Where(r => r.StartsWith("/youtube/v3/")).ToArray(); }
        /// <summary>
        /// Throws if this test has made no API request.
        /// </summary>
        string LastRequest { get { return ApiRequests().Last(); } }

        // The VR menu once the online list has come: the loading canvas gone, the grid back.
        void OpenSource(string button, string countryCode = "US")
        {
            // countryCode null leaves the country to the device region.
            LoadCinema(countryCode);
            Assert.True(RunUntil(() => Menu.transform.Find("CanvasSourceSelect").gameObject.activeInHierarchy, 5));
            Click("CanvasSourceSelect/Panel/" + button);
            // Up to 10 s for the request, the answer and the grid to come back.
            Assert.True(RunUntil(ListShown, 10));
        }
        /// <summary>
        /// The loading canvas can be gone while the grid is still empty, so at least one title is
        /// also required.
        /// </summary>
        bool ListShown() { return Grid.gameObject.activeInHierarchy && !Menu.transform.Find("CanvasLoading").gameObject.activeSelf && Titles().Length > 0; }
        /// <summary>
        /// Unlike ListShown it accepts an empty grid, for searches that match nothing, and waits
        /// for exactly the given number of API requests.
        /// </summary>
        bool Searched(int requests) { return ApiRequests().Length == requests && Grid.gameObject.activeInHierarchy && !Menu.transform.Find("CanvasLoading").gameObject.activeSelf; }

        [Fact]
        public void CategoryListShowsTitlesTotalAndThumbnailsAndPagesToACleanEnd()
        {
            OpenSource("SourceYouTube");
            // Each request asks for 12 videos, two pages of six.
            Assert.Equal("/youtube/v3/videos?key=YOUR_API_KEY&part=snippet&chart=mostPopular&maxResults=12&regionCode=US", LastRequest);
            Assert.Equal(new[] { "360 Roller Coaster Ride", "Cat Meets Robot Vacuum", "Acoustic Guitar Session Live at the Harbour",
                "Rocket Launch Seen from Space", "Puppy Learns to Swim", "360 Walk on the Space Station" }, Titles());
            Assert.Equal("Most Popular", Category);
            // 35 videos at 6 a page: five full pages and 5 videos on the sixth, hence 5 titles at
            // the end.
            Assert.Equal("1/6", Page());   // 35 videos listed in the US, 6 a page
            Assert.Equal(1, PlayerPrefs.GetInt("MediaSource"));
            Assert.True(Grid.Find("ProOnlyImage").gameObject.activeSelf);   // FREE: the online sources are pro-only in VR
            // Waits until every slot holds a 120-wide Texture2D, the loaded thumbnails.
            Assert.True(RunUntil(() => Control.videoSelects.All(v => v.transform.Find("RawImage").GetComponent<RawImage>().texture is Texture2D t && t.width == 120), 5));
            Assert.Contains("/vi/cAtPet00011/default.png", VideoService.Requests);

            // Paging on: the third page asks the service for the next 12 with the token, the sixth is the last.
            for (int page = 2; page <= 6; page++)
            {
                Click("CanvasForVideoPath/Panel/PageGroup/RIGHT");
                Assert.True(RunUntil(() => Page() == page + "/6" && ListShown(), 10));
            }
            Assert.Equal(5, Titles().Length);
            Assert.Equal("Electric Car Road Trip Across the Alps", Titles().Last());
            Assert.False(Grid.Find("PageGroup/RIGHT").gameObject.activeSelf);
            var requests = ApiRequests();
            // Three requests in all: 35 videos at 12 per request.
            Assert.Equal(3, requests.Length);
            Assert.Contains("&pageToken=", requests[1]);
            Assert.Contains("&pageToken=", requests[2]);
            // The tokens differ, so the third request continues after the second instead of
            // repeating it.
            Assert.NotEqual(requests[1], requests[2]);

            // The next category arrow asks for that category.
            Click("CanvasForVideoPath/Panel/Category/Next");
            // The category change is this test's fourth API request.
            Assert.True(RunUntil(() => Searched(4), 10));
            Assert.Contains("&videoCategoryId=1&regionCode=US", LastRequest);
            Assert.Equal("Film & Animation", Category);
            Assert.Equal(new[] { "Paper Boat - Animated Short Film", "Mountain Rescue Official Trailer", "3D Ocean Documentary Side by Side", "Stop Motion Kitchen Adventure" }, Titles());
            // Four videos fit on one page.
            Assert.Equal("1/1", Page());
        }

        [Fact]
        public void KeywordTypedOnTheKeyboardIsSearchedAndOneThatMatchesNothingEmptiesTheList()
        {
            OpenSource("SourceYouTube");
            Click("CanvasForVideoPath/Panel/Tool/Keyboard");
            // The keyboard is created as a clone under the panel when the Keyboard tool is
            // clicked.
            var keyboard = Menu.transform.Find("Canvas Keyboard/KeyBoardPanel/Keyboard/CanvasKeyboard(Clone)");
            Assert.NotNull(keyboard);
            // Each letter is typed by invoking the button named after that character.
            foreach (char c in "guitar") keyboard.GetComponentsInChildren<Button>().First(b => b.name == c.ToString()).onClick.Invoke();
            Assert.Equal("guitar", Menu.transform.Find("Canvas Keyboard/KeyBoardPanel/InputText").GetComponent<Text>().text);
            Click("Canvas Keyboard/KeyBoardPanel/Search");
            Assert.True(RunUntil(() => Searched(2), 10));
            // The search request carries the keyword in q and asks for videos only.
            Assert.Equal("/youtube/v3/search?key=YOUR_API_KEY&part=snippet&maxResults=12&q=guitar&type=video", LastRequest);
            Assert.Equal(new[] { "Acoustic Guitar Session Live at the Harbour", "Violin and Guitar Duet in the Old Library",
                "360 Concert Front Row Guitar Solo", "Classical Guitar Lesson for Beginners" }, Titles());
            Assert.Equal("guitar", Category);   // the keyword became the list's search entry
            Assert.Equal("1/1", Page());

            // A keyword that matches nothing: an empty list whose total is its own, not the last list's.
            Click("CanvasForVideoPath/Panel/Tool/Keyboard");
            // Types the whole string at once, with a space in it.
            Menu.GetComponentInChildren<TalesFromTheRift.CanvasKeyboard>().Type("zebra unicorn");
            Click("Canvas Keyboard/KeyBoardPanel/Search");
            Assert.True(RunUntil(() => Searched(3), 10));
            // The space is sent percent-encoded as %20.
            Assert.Contains("&q=zebra%20unicorn&type=video", LastRequest);
            Assert.Empty(Titles());
            // TotalResult is taken from this empty answer, 0, not from the earlier guitar list;
            // with it at zero the next arrow stays hidden.
            Assert.Equal(0, Find("EventHandler").GetComponent<ElrevanYoutubeSearch>().TotalResult);
            Assert.False(Grid.Find("PageGroup/RIGHT").gameObject.activeSelf);
        }

        [Fact]
        public void Online360ListsItsPlaylists()
        {
            OpenSource("SourceYouTube360");
            // This source asks for a playlist's items instead of a chart.
            Assert.Equal("/youtube/v3/playlistItems?key=YOUR_API_KEY&part=snippet&maxResults=12&playlistId=PLU8wpH_LfhmvMokgsfQtiHNsP96bU7cnr", LastRequest);
            Assert.Equal(new[] { "360 Roller Coaster Ride", "360 Walk on the Space Station", "360 Shark Dive in the Coral Reef",
                "360 Haunted House Horror Experience", "360 Skydive Brave Jump", "360 Ferris Wheel at the Amusement Park" }, Titles());
            // The saved source is 2 here, against 1 for the other online source.
            Assert.Equal(2, PlayerPrefs.GetInt("MediaSource"));
            Click("CanvasForVideoPath/Panel/Category/Next");
            Assert.True(RunUntil(() => Searched(2), 10));
            // The next category switches to another playlist id.
            Assert.EndsWith("&playlistId=PLU8wpH_LfhmvCvcBGui3LHC8DufjgvxNn", LastRequest);
            Assert.Equal(new[] { "360 Forest Birds Spatial Audio", "360 Concert Front Row Guitar Solo", "360 Musical Adventure Through the Orchestra" }, Titles());
        }

        [Fact]
        public void TheDeviceCountryComesFirstAndAChosenCountryIsSavedAndSent()
        {
            var culture = CultureInfo.CurrentCulture;
            // With no saved country the region comes from the current culture; finally restores
            // the culture even if OpenSource fails.
            CultureInfo.CurrentCulture = new CultureInfo("ja-JP");   // the machine's region is the device's country
            try
            {
                OpenSource("SourceYouTube", null);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // ja-JP gives the region code JP.
            Assert.EndsWith("&regionCode=JP", LastRequest);

            Click("CanvasForVideoPath/Panel/Tool/CountryCode");
            var picker = Menu.transform.Find("CanvasCountryCode/Panel");
            // The picker shows the country's name, not its code.
            Assert.Equal("Japan", picker.Find("EditLine/Text").GetComponent<Text>().text);
            Func<Button> taiwan = () => picker.Find("CodeList").GetComponentsInChildren<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>().text == "Taiwan");
            string firstPage = picker.Find("Page/CurrentPage").GetComponent<Text>().text;
            // Pages right at most 10 times until a Taiwan button appears; the next check shows
            // paging was needed.
            for (int i = 0; i < 10 && taiwan() == null; i++) picker.Find("PageGroup/RIGHT").GetComponent<Button>().onClick.Invoke();
            Assert.NotEqual(firstPage, picker.Find("Page/CurrentPage").GetComponent<Text>().text);
            taiwan().onClick.Invoke();
            Assert.Equal("Taiwan", picker.Find("EditLine/Text").GetComponent<Text>().text);
            // OK saves TW and searches again, the second API request.
            picker.Find("OK").GetComponent<Button>().onClick.Invoke();
            Assert.True(RunUntil(() => Searched(2), 10));
            Assert.EndsWith("&regionCode=TW", LastRequest);
            Assert.Equal("TW", PlayerPrefs.GetString("CountryCode"));
            // Not just the request but the listed data changed, to the answer given for TW.
            Assert.Contains("Piano Cover of Rainy Day Songs", YouTubeStreamInfoList.Instance.videoList.Select(v => v.GetTitle()));
        }

        [Fact]
        public void NetworkTestFailuresStopTheSearchWithTheirMessages()
        {
            LoadCinema();
            Assert.True(RunUntil(() => Menu.transform.Find("CanvasSourceSelect").gameObject.activeInHierarchy, 5));
            var loading = Menu.transform.Find("CanvasLoading/Panel");
            Func<string> shown = () => loading.Find("MainMessage").GetComponent<Text>().text + " " + loading.Find("ErrorCodeMessage").GetComponent<Text>().text;
            // Set before the click and restored in finally, so later tests have a network again.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Click("CanvasSourceSelect/Panel/SourceYouTube");
                // No connection shows error code "1 3".
                Assert.True(RunUntil(() => shown().StartsWith("Internet Connection Fail "), 5));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            string notReachable = shown();

            // An address that never answers: the test gives up after its 10 s.
            Environment.SetEnvironmentVariable("ELREVAN_PING_ADDRESS", "never-answers.invalid");
            Click("CanvasForVideoPath/Panel/Category/Next");
            Assert.True(RunUntil(() => shown().StartsWith("Internet Connection Fail ") && shown() != notReachable, 15));
            Assert.Equal(ElrevanNetworkTestControl.NetworkStatus.PING_FAIL, Find("EventHandler").GetComponent<ElrevanNetworkTestControl>().mNetworkStatus);
            Assert.Equal("Internet Connection Fail Error Code 1 3 ", notReachable);
            Assert.Equal("Internet Connection Fail Error Code 1 2 ", shown());
            // Neither failure reached the list API: the network test runs before any list request.
            Assert.Empty(ApiRequests());
        }
    }
}
