/*
 * Runs the media-browsing screen: it picks a media source, pages through the current item list six
 * slots at a time, and prepares a chosen video for playback. The static VideoList is swapped by
 * source selection, search callbacks and folder navigation, and every redraw reads it. Each frame,
 * Update polls thumbnail loading, the keyboard, the StartVideoStatus preparation state machine and
 * the folder and back buttons. Preparation runs from StartVideoProcess through a ping and URI
 * preparation for YouTube, a file-path worker thread, optional info retrieval and 2D/3D detection,
 * to StartVideoCanvasChange. A timeout or any failure goes to ExitStartVideoProcessDueToError
 * instead. StateChangeUiHandler holds the canvas toggling for every UI transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.UI;
using System.Reflection;
using System;
using YoutubeExtractor;
using TalesFromTheRift;

/// <summary>
/// Implements the callback interfaces for search completion, YouTube URI preparation, ping results
/// and search error status. OnEnable also installs this instance as the static callback target of
/// the video buttons, the YouTube search and the local file search, so those components reach it
/// without a reference.
/// </summary>
public class ElrevanVideoControl : MonoBehaviour , VideoPrepareProcessBroadcaster , IElrevanVideoControl , YoutubeListener , YouTubeInfoUpdateListener , NetworkTestListener , VideoProcessStatusListener
{
    private const string TOKEN_SEND = "_ELREVAN_YOUTUBE_SEND_TOKEN_";

    public class th
    {
        public bool a;
        public bool b;
        public int c;
        public int d;
        /// <summary>
        /// Sets both flags to false and both counters to zero.
        /// </summary>
        public th()
        {
            this.a = false;
            this.b = false;
            this.c = 0;
            this.d = 0;
        }
    }
    /// <summary>
    /// Splits an array of path strings into pages of six. The total page count is rounded up, so 13
    /// paths give CeilToInt(13 / 6f) = CeilToInt(2.17) = 3 pages. Dividing by the float 6f is what
    /// keeps 13 / 6 from truncating to 2.
    /// </summary>
    public class VideoPageList
    {
        public int totalpage;
        public string[] videostring;
        public int totalvideos;
        public string[] videopath = new string[6];
        public VideoPageList(string[] videoPathString)
        {
            videostring = videoPathString;
            totalvideos = videostring.Length;
            totalpage = Mathf.CeilToInt(totalvideos / 6f);
        }
        /// <summary>
        /// Takes a 1-based page number and returns a fresh six-element array each call, replacing
        /// videopath. Page 1 covers indices 0 to 5. With 13 paths, page 3 starts at 12 and ends
        /// before 18, so slot 0 gets path 12 and slots 1 to 5 are padded. The page must be at least
        /// 1, or the start index falls below zero.
        /// </summary>
        public string[] getlist(int page)
        {
            int count = (page - 1) * 6;
            int endcount = count + 6;
            Debug.Log("PAGE :" + page.ToString());
            videopath = new string[6];
            for (int i = count; i < endcount; i++)
            {
                if (i < totalvideos)
                {
                    videopath[i - count] = videostring[i];
                }
                else
                {
                    // Padding uses the literal text "Null", not a null reference, so every
                    // returned slot holds a non-null string.
                    videopath[i - count] = "Null";
                }
            }
            return videopath;
        }
        /// <summary>
        /// Frame depth 2 skips GetFileName, or whichever helper builds the trace, at frame 0 and
        /// this method at frame 1, so the log names the method that called this one. Unlike the
        /// outer class's version, this one logs with no debug switch.
        /// </summary>
        private void PrintElrevanDebugTrace(string message = "")
        {
            Debug.Log(" elrevan_tag " + GetFileName(2) + " " + GetMethod(2) + " #" + GetLineNumber(2) + " " + message);
        }
        private void PrintElrevanDebug(string message = "")
        {

            Debug.Log(" elrevan_tag " + message);
        }
        /// <summary>
        /// Each helper captures a whole new stack trace with file information just to read one
        /// frame, so every trace call captures three stack traces.
        /// </summary>
        private string GetMethod(int depth)
        {
            return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
        }
        private string GetFileName(int depth)
        {
            return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileName();
        }
        private int GetLineNumber(int depth)
        {
            return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
        }
    }
    public class VideoThumbnails
    {
        public byte[] thumbnail1;
    }

    /// <summary>
    /// Sprite resource paths for the four source buttons, in selected and unselected pairs.
    /// UpdateSourceSelectButtonImage first loads every unselected sprite, then loads one selected
    /// sprite.
    /// </summary>
    private const string MEDIA_SOURCE_ICON_LOCALVIDEO_SELECT = "icon/button_my_video_2";
    private const string MEDIA_SOURCE_ICON_LOCALVIDEO_UNSELECT = "icon/button_my_video_1";
    private const string MEDIA_SOURCE_ICON_YOUTUBE_SELECT = "icon/button_youtube2_2";
    private const string MEDIA_SOURCE_ICON_YOUTUBE_UNSELECT = "icon/button_youtube3";
    private const string MEDIA_SOURCE_ICON_YOUTUBE360_SELECT = "icon/button_youtube360_1";
    private const string MEDIA_SOURCE_ICON_YOUTUBE360_UNSELECT = "icon/button_youtube360_2";
    private const string MEDIA_SOURCE_ICON_LOCALPHOTO_SELECT = "icon/button_my_photo_2";
    private const string MEDIA_SOURCE_ICON_LOCALPHOTO_UNSELECT = "icon/button_my_photo_1";
    private const string VIDEO_CONTROL_BLACK = "black.64";
    /// <summary>
    /// Created lazily by GetJavaObject and shared by every instance, because it is static. The
    /// worker thread in detect3DbyOpenCVThread calls methods on it too.
    /// </summary>
    private static AndroidJavaObject javaObj = null;
    private static byte[][] thumbnails = new byte[18][];
    private static th thttt = new th();
    /// <summary>
    /// The list every redraw and every playback preparation reads. Start sets it to the local file
    /// list. Source selection, YouTube search results, folder navigation and photo hand-off replace
    /// it.
    /// </summary>
    public static InfoList VideoList;

    private static GameObject[] viobj = new GameObject[6];
    // video control
    public GameObject[] videoSelects = new GameObject[6];
    /// <summary>
    /// aCheckThumbnail paces the thumbnail refresh passes in CheckThumbnailLoadStatus.
    /// playVideoTimer is handed to the preparation timeout coroutine.
    /// </summary>
    public Timer aCheckThumbnail;
    public Timer playVideoTimer;
    private enum LoadingType
    {
        YOUTUBE_SEARCH,
        VIDEO_PLAY_LOADING,
    }
    /// <summary>
    /// UI events given to StateChangeUiHandler. SetVideoPlayer also reads the three source-select
    /// values to choose the native media player.
    /// </summary>
    private enum StateSwitchType{
        SOURCE_SELECT_LOCAL_VIDEO,
        SOURCE_SELECT_YOUTUBE,
        SOURCE_SELECT_YOUTUBE360,
        SOURCE_SELECT_LOCAL_PHOTO,
        YOUTUBE_SEARCH_START,
        YOUTUBE_NEW_SEARCH_DONE,
        YOUTUBE_ADD_PAGE_SEARCH_DONE,
        LOADING_TIMEOUT_MSG_DONE,
        LOCAL_FILE_SEARCH_DONE,
        OPEN_KEYBOARD,
        CLOSE_KEYBOARD,
        ENTER_COUNTRY_CODE_SELECT,
        EXIT_COUNTRY_CODE_SELECT,
        VIDEO_LOADING_START,
        VIDEO_LOADING_DONE,
    }
    /// <summary>
    /// Stages of the playback preparation. IDLE doubles as cancelled:
    /// StartVideoStatus.moveToNextState refuses any move while the state is IDLE. So once reset()
    /// runs, later transitions from worker threads or coroutines are dropped.
    /// </summary>
    private enum StartVideoPreprocess
    {
        IDLE,
        START,
        YOUTUBE_PREPARE_PLAY_URI,
        READY_FOR_INFO_RETRIVAL,
        PING_FAIL,
        TIME_OUT,
        INFO_RETRIVALING,
        INFO_READY,
        WAITING_OPENCV_RESULT,
        READ_TO_PLAY,
        DONE,
    }
    /// <summary>
    /// Thumbnail progress, both for one item and for the whole page. IDLE means not checked yet,
    /// which UpdateThumbnail does not count as pending.
    /// </summary>
    public enum ProcessStatus
    {
        IDLE,
        NOT_DONE,
        DONE,
    }
    /// <summary>
    /// Thumbnail progress for the page on screen. startTime is compared with
    /// ElrevanDefines.ElrevanVideoControl.ThumbnailLoadDuration to decide when items still missing
    /// a thumbnail get the default one.
    /// </summary>
    private class ListOfThumbnailLoadStatus
    {
        public ProcessStatus StatusOfGetThumbnailDone;
        public List<ThumbnailLoadStatus> DataList;
        public float startTime;
        public ListOfThumbnailLoadStatus()
        {
            DataList = null;
            DataList = new List<ThumbnailLoadStatus>();
            StatusOfGetThumbnailDone = ProcessStatus.IDLE;
            this.startTime = Time.realtimeSinceStartup;
        }
    }
    private class ThumbnailLoadStatus
    {
        public IVideoInfo video;
        public ProcessStatus StatusOfGetThumbnail;
        public ThumbnailLoadStatus(IVideoInfo v)
        {
            StatusOfGetThumbnail = ProcessStatus.IDLE;
            this.video = v;
        }
    }
    /// <summary>
    /// Null until the first page of items is shown, and replaced by each UpdateVideoListGroup call.
    /// CheckThumbnailLoadStatus does nothing while it is null.
    /// </summary>
    private static ListOfThumbnailLoadStatus aListOfThumbnailLoadStatus = null;
    public class ThreadFlag
    {
        public volatile bool run;
    }
    public GameObject YouTubeCategory;
    public GameObject YouTubeTool;
    public GameObject CanvasLoading;
    public GameObject AnimationTimer;
    public GameObject canvasDrew;
    private GameObject canvasSourceSelect;
    public GameObject canvasCountryCodeSelect;
    public GameObject canvasKeyboard;
    public GameObject Message2D3D;
    public GameObject PageGroup;
    public GameObject prevPage;
    public GameObject nextPage;
    public GameObject totalPage;
    public GameObject BackFolder;
    public Text FolderTitleText;
    private string folderTitle;

    private Vector3 LastDescriptPosition;
    private Vector2 LastDescriptSize;
    private TextAnchor LastDescriptTextAnchor;
    private AndroidJavaObject activityContext = null;
    private VideoPageList videoPageList;
    private int currentSelectIndex;
    private bool bGuiEn = false;
    private Texture2D prevGazeIn;
    private Texture2D prevGazeOut;
    private Texture2D nextGazeIn;
    private Texture2D nextGazeOut;
    private Texture2D iconLoading;
    private Texture2D icon_no_movie;
    private Texture2D TmpThumbnail;
    private Texture2D noPreview;
    private Sprite playVideo_big;
    private Sprite playVideo;
    private Sprite folder;
    private Sprite folder_big;
    private Sprite iconBack;
    private Sprite iconBack_f;
    private Sprite iconBack_big;
    private Sprite iconBack_f_big;

    bool bStartLoad = false;
    Texture2D currentPageThumbnail;
    Texture2D[] pageThumbnail;
    int iIndex = 0;



    bool stopFlag;

    private ElrevanVideoControl()
    {
    }

    /// <summary>
    /// Creates the Java-side object on first use and reuses it afterwards. It needs the Android
    /// Java bridge, so it only works on a device.
    /// </summary>
    private AndroidJavaObject GetJavaObject()
    {
        if (javaObj == null)
        {
            javaObj = new AndroidJavaObject("com.example.test_bitmap.texture");
        }
        return javaObj;
    }

    public GameObject HeadOBJ;
    public GameObject VideoSelectControlSystem;
    public GameObject VideoControlBarSystem;
    private bool isCountryCodeInitialState;
    private List<Vector3> SourceButtonPosition;
    public GameObject fakeScreen;

    private GameObject ProOnlyImage;

    private ElrevanYoutubeSearch mElrevanYoutubeSearch;
    private AnimationLoadingErrorMessage animationLoadingErrorMessage;
    private ElrevanNetworkTestControl NetworkTestControl;

    private GameObject Keyboard;
    public GameObject elrevanSetting;

    /// <summary>
    /// Each flag records that a one-time selectOnUp link has been written. The first update sets
    /// the up-neighbour, and later updates change only the left or right links.
    /// </summary>
    private bool isCountryNavModified = false;
    private bool isKeyboardNavModified = false;
    private bool isPreNextButtonNavModified = false;
    private bool isCategoryNavModified = false;

    /// <summary>
    /// Shared between the main thread, which polls it in CheckVideoPlayPrprocess, and the Loom
    /// worker threads, which write filePathStatus, flag2D3D, is3D2DdectectSuccess and state into
    /// it.
    /// </summary>
    StartVideoStatus mStartVideoStatus = new StartVideoStatus();
    private GUIStyle gs = new GUIStyle();

    private string PlayVideoPath;
    private string PlayVideoTitle;

    /// <summary>
    /// The YouTube item this control subscribed to in YoutubePreparePlayUriThread. It is
    /// unsubscribed and cleared when info retrieval starts.
    /// </summary>
    YouTubeInfoUpdateBroadcaster targetYouTubeBroadcaster;

    public Canvas CanvasKeyboardObject;
    public GameObject inputObject;

    private void OnEnable()
    {
        ElrevanVideoButton.videocallback = this;
        ElrevanYoutubeSearch.ElrevanVideoControlCallback = this;
        LocalFileSearch.ElrevanVideoControlCallback = this;
    }
    /// <summary>
    /// Clears each static callback only if it still points at this instance, so disabling an old
    /// instance does not remove a newer instance's registration.
    /// </summary>
    private void OnDisable()
    {
        if (ElrevanVideoButton.videocallback == this)
        {
            ElrevanVideoButton.videocallback = null;
        }
        if (ElrevanYoutubeSearch.ElrevanVideoControlCallback == this)
        {
            ElrevanYoutubeSearch.ElrevanVideoControlCallback = null;
        }
        if (LocalFileSearch.ElrevanVideoControlCallback == this)
        {
            LocalFileSearch.ElrevanVideoControlCallback = null;
        }
    }
    /// <summary>
    /// Hides the previous-page button when the list is empty or already on its first page. For the
    /// YouTube source it then relinks the country-code button's right neighbour. For other sources
    /// it relinks the play buttons' down neighbours.
    /// </summary>
    private void UpdatePrePageObject()
    {
        if (VideoList.getCount() == 0 || VideoList.IsAtFirstPage())
        {
            prevPage.SetActive(false);
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE)
            {
                updateCountryButtonNav(false);
            }
            else
            {
                Debug.Log("Update prevPage");
                updatePlayButtonNav();
            }

        }
        else
        {
            prevPage.SetActive(true);
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE)
            {
                updateCountryButtonNav(true);
            }
            else
            {
                Debug.Log("Update prevPage");
                updatePlayButtonNav();
            }
        }
    }

    /// <summary>
    /// Navigation is a struct, so it is copied, edited and assigned back, or the button keeps its
    /// old links. The right neighbour is the previous-page button if it exists, else the next-page
    /// button if active, else the keyboard button. The upward link to the Category Previous button
    /// is written only once.
    /// </summary>
    private void updateCountryButtonNav(bool prevPageExist)
    {
        Button countryButton = canvasDrew.transform.FindChild("Tool").FindChild("CountryCode").GetComponent<Button>();
        Navigation tmpNavigation = countryButton.navigation;

        if(!isCountryNavModified)
        {
            tmpNavigation.selectOnUp = canvasDrew.transform.FindChild("Category").FindChild("Previous").GetComponent<Button>();
            isCountryNavModified = true;
        }

        if (prevPageExist)
        {
            tmpNavigation.selectOnRight = prevPage.GetComponent<Button>();
        }
        else if (nextPage.activeSelf)
        {
            tmpNavigation.selectOnRight = nextPage.GetComponent<Button>();
        }
        else
        {
            tmpNavigation.selectOnRight = canvasDrew.transform.FindChild("Tool").FindChild("Keyboard").GetComponent<Button>();
        }

        countryButton.navigation = tmpNavigation;
    }

    /// <summary>
    /// Points the down link of the play buttons in slots V3 and V4 at the previous-page button, and
    /// slot V5 at the next-page button. Each link is set only while its page button is active in
    /// the hierarchy; otherwise that button's existing down link is left as it was.
    /// </summary>
    private void updatePlayButtonNav()
    {
        Button button3 = canvasDrew.transform.FindChild("VideoList").FindChild("V3").FindChild("PlayButton").GetComponent<Button>();
        Button button4 = canvasDrew.transform.FindChild("VideoList").FindChild("V4").FindChild("PlayButton").GetComponent<Button>();
        Button button5 = canvasDrew.transform.FindChild("VideoList").FindChild("V5").FindChild("PlayButton").GetComponent<Button>();
        Navigation tmpNavigation;

        if (prevPage.activeInHierarchy)
        {
            tmpNavigation = button3.navigation;
            tmpNavigation.selectOnDown = prevPage.GetComponent<Button>();
            button3.navigation = tmpNavigation;

            tmpNavigation = button4.navigation;
            tmpNavigation.selectOnDown = prevPage.GetComponent<Button>();
            button4.navigation = tmpNavigation;
        }

        if (nextPage.activeInHierarchy)
        {
            tmpNavigation = button5.navigation;
            tmpNavigation.selectOnDown = nextPage.GetComponent<Button>();
            button5.navigation = tmpNavigation;
        }
    }

    /// <summary>
    /// Ceiling division of the server's total result count by the items per page. For 45 results at
    /// 6 per page, 45 % 6 is 3, so 45 / 6 + 1 = 8 pages. For 48 results the remainder is 0, giving
    /// exactly 8.
    /// </summary>
    private int GetYouTubeTotalPage()
    {
        int totalNumberResult = mElrevanYoutubeSearch.TotalResult;
        int totalPageResult = (totalNumberResult % VideoList.aPageInfo.ItemPerPage == 0) ? (totalNumberResult / VideoList.aPageInfo.ItemPerPage) : ((totalNumberResult / VideoList.aPageInfo.ItemPerPage) + 1);
        return totalPageResult;
    }

    /// <summary>
    /// CurrentPage is zero-based, so with 8 pages in total the final page is index 7. With no
    /// results the total is 0 and the check compares against -1.
    /// </summary>
    private bool IsAtFinalPageOfYouTubeSearchResult()
    {
        int totalPageResult = GetYouTubeTotalPage();
        return VideoList.aPageInfo.CurrentPage == totalPageResult - 1;
    }

    /// <summary>
    /// YouTube lists have two ends. One is the end of the server's results, where the next button
    /// is hidden. The other is the end of the items loaded so far. There the button keeps its
    /// visibility but gets the "Untagged" tag, and pressing it makes PageButton fetch another page.
    /// Other lists simply hide the button on their last page.
    /// </summary>
    private void UpdateNextPageObject()
    {
        if (VideoList.getCount() == 0)
        {
            nextPage.SetActive(false);
            updateKeyboardButtonNav(false);
            updatePlayButtonNav();
            return;
        }
        if (VideoList is YouTubeStreamInfoList)
        {
            if (IsAtFinalPageOfYouTubeSearchResult())
            {
                PrintElrevanDebugTrace("VideoList is YouTubeStreamInfoList && IsAtFinalPageOfYouTubeSearchResult");
                nextPage.SetActive(false);
                updateKeyboardButtonNav(false);
            }
            else
            {
                if (VideoList.IsAtFinalPage())
                {
                    PrintElrevanDebugTrace("tag Untagged");
                    nextPage.tag = "Untagged";
                }
                else
                {
                    nextPage.tag = "continueTag";
                    nextPage.SetActive(true);
                    updateKeyboardButtonNav(true);
                }
            }
        }
        else
        {
            if (VideoList.IsAtFinalPage())
            {
                nextPage.SetActive(false);
                Debug.Log("Update nextPage");
            }
            else
            {
                nextPage.SetActive(true);
                Debug.Log("Update nextPage");
            }
            updatePlayButtonNav();
        }
    }

    /// <summary>
    /// Mirror of updateCountryButtonNav for the keyboard button. The left neighbour is the
    /// next-page button if it exists, else the previous-page button if active, else the
    /// country-code button. The upward link to Category Next is written once.
    /// </summary>
    private void updateKeyboardButtonNav(bool nextPageExist)
    {
        Button keyboardButton = canvasDrew.transform.FindChild("Tool").FindChild("Keyboard").GetComponent<Button>();
        Navigation tmpNavigation = keyboardButton.navigation;

        if (!isKeyboardNavModified)
        {
            tmpNavigation.selectOnUp = canvasDrew.transform.FindChild("Category").FindChild("Next").GetComponent<Button>();
            isKeyboardNavModified = true;
        }

        if (nextPageExist)
        {
            tmpNavigation.selectOnLeft = nextPage.GetComponent<Button>();
        }
        else if (prevPage.activeSelf)
        {
            tmpNavigation.selectOnLeft = prevPage.GetComponent<Button>();
        }
        else
        {
            tmpNavigation.selectOnLeft = canvasDrew.transform.FindChild("Tool").FindChild("CountryCode").GetComponent<Button>();
        }

        keyboardButton.navigation = tmpNavigation;
    }

    /// <summary>
    /// Child 2 shows the total page count, capped as "99+", so 120 pages display as "99+". For
    /// YouTube that total comes from the server's result count. Child 0 shows the one-based current
    /// page, so page index 0 shows "1", or "0" when the list has no pages.
    /// </summary>
    private void UpdatePageObject()
    {
        int totalpageResult = (VideoList is YouTubeStreamInfoList) ? GetYouTubeTotalPage() : VideoList.GetTotalPage();
        totalPage.transform.GetChild(2).GetComponent<Text>().text = ((totalpageResult) > 99) ? "99+" : totalpageResult.ToString();
        totalPage.transform.GetChild(0).GetComponent<Text>().text = (VideoList.GetTotalPage() > 0) ? (VideoList.GetCurrentPage() + 1).ToString() : "0";
    }

    /// <summary>
    /// Shows the country-code and keyboard tools only for the plain YouTube source, not YouTube
    /// 360. VR mode uses 80x60 icons and other modes 180x90 ones, then the gamepad navigation is
    /// rebuilt for all buttons.
    /// </summary>
    private void UpdateYouTubeTool(bool clear)
    {
        if (clear)
        {
            YouTubeTool.SetActive(false);
        }
        else
        {
            bool isYouTubeSource = SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE;
            YouTubeTool.SetActive(isYouTubeSource);
            if (isYouTubeSource)
            {
                if (ElrevanVrSdkCall.Instance.VREnable)
                {
                    YouTubeTool.transform.FindChild("CountryCode").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 60);
                    YouTubeTool.transform.FindChild("CountryCode").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_country code-02");
                    YouTubeTool.transform.FindChild("Keyboard").GetComponent<RectTransform>().sizeDelta = new Vector2(80, 60);
                    YouTubeTool.transform.FindChild("Keyboard").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_keyboard-03");
                }
                else
                {
                    YouTubeTool.transform.FindChild("CountryCode").GetComponent<RectTransform>().sizeDelta = new Vector2(180, 90);
                    YouTubeTool.transform.FindChild("CountryCode").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_country code_big");
                    YouTubeTool.transform.FindChild("Keyboard").GetComponent<RectTransform>().sizeDelta = new Vector2(180, 90);
                    YouTubeTool.transform.FindChild("Keyboard").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_keyboard_big");
                }

            }
            gameObject.GetComponent<ElrevanNavMainScreenGamePad>().updateGamePadNavigation(ElrevanNavMainScreenGamePad.ButtonCategory.ALL);
        }
    }

    /// <summary>
    /// The category bar is shown whenever VideoList is a YouTube list, which covers both YouTube
    /// sources. Its Previous and Next buttons then point down to the country-code and keyboard
    /// buttons. The title falls back to "none" when no category is current.
    /// </summary>
    private void UpdateYouTubeCategoryObject(bool clear)
    {

        Button previousCategoryButton = canvasDrew.transform.FindChild("Category").FindChild("Previous").GetComponent<Button>();
        Button nextCategoryButton = canvasDrew.transform.FindChild("Category").FindChild("Next").GetComponent<Button>();

        if (clear)
        {
            YouTubeCategory.SetActive(false);
        }
        else
        {
            Navigation tmpNavigation;
            bool isYouTubeVideoList = (VideoList is YouTubeStreamInfoList) ? true : false;
            YouTubeCategory.SetActive(isYouTubeVideoList);
            if (YouTubeCategory.activeSelf)
            {
                Text tmp = YouTubeCategory.transform.Find("Title").GetComponent<Text>();

                if (tmp != null)
                {
                    tmp.text = (YouTubeCateInfoList.Instance.CurrentData == null) ? "none" : tmp.text = YouTubeCateInfoList.Instance.CurrentData.Title;
                }

                tmpNavigation = previousCategoryButton.navigation;
                tmpNavigation.selectOnDown = canvasDrew.transform.FindChild("Tool").FindChild("CountryCode").GetComponent<Button>();
                previousCategoryButton.navigation = tmpNavigation;

                tmpNavigation = nextCategoryButton.navigation;
                tmpNavigation.selectOnDown = canvasDrew.transform.FindChild("Tool").FindChild("Keyboard").GetComponent<Button>();
                nextCategoryButton.navigation = tmpNavigation;

                isCategoryNavModified = true;
            }
        }
    }
    /// <summary>
    /// Order matters here. UpdatePreNextButtonNav reads the activeSelf state that
    /// UpdatePrePageObject and UpdateNextPageObject have just set, and the counters are written
    /// last.
    /// </summary>
    private void UpdatePageGroup(bool clear)
    {
        PageGroup.SetActive(!clear);
        if (clear)
        {
            return;
        }

        UpdatePrePageObject();
        UpdateNextPageObject();
        UpdatePreNextButtonNav();
        UpdatePageObject();
    }

    /// <summary>
    /// When a page button is hidden, its partner links sideways to the country-code or keyboard
    /// button instead, and the UI selection is cleared so no button stays selected. For the YouTube
    /// source, the upward links to the category buttons are added once.
    /// </summary>
    private void UpdatePreNextButtonNav()
    {
        Button prevButton = prevPage.GetComponent<Button>();
        Button nextButton = nextPage.GetComponent<Button>();

        Navigation tmpNavigation;
        if (!prevPage.activeSelf)
        {
            tmpNavigation = nextButton.navigation;
            tmpNavigation.selectOnLeft = canvasDrew.transform.FindChild("Tool").FindChild("CountryCode").GetComponent<Button>();
            nextButton.navigation = tmpNavigation;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }
        else
        {
            tmpNavigation = nextButton.navigation;
            tmpNavigation.selectOnLeft = prevButton;
            nextButton.navigation = tmpNavigation;
        }

        if (!nextPage.activeSelf)
        {
            tmpNavigation = prevButton.navigation;
            tmpNavigation.selectOnRight = canvasDrew.transform.FindChild("Tool").FindChild("Keyboard").GetComponent<Button>();
            prevButton.navigation = tmpNavigation;
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }
        else
        {
            tmpNavigation = prevButton.navigation;
            tmpNavigation.selectOnRight = nextButton;
            prevButton.navigation = tmpNavigation;
        }

        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE && !isPreNextButtonNavModified)
        {
            tmpNavigation = prevButton.navigation;
            tmpNavigation.selectOnUp = canvasDrew.transform.FindChild("Category").FindChild("Previous").GetComponent<Button>();
            prevButton.navigation = tmpNavigation;

            tmpNavigation = nextButton.navigation;
            tmpNavigation.selectOnUp = canvasDrew.transform.FindChild("Category").FindChild("Next").GetComponent<Button>();
            nextButton.navigation = tmpNavigation;

            isPreNextButtonNavModified = true;
        }
    }

    /// <summary>
    /// In VR mode it rebuilds the page group, category bar, tools, item slots, play icons and
    /// gamepad links. In non-VR mode, all of this is handed to the 2D thumbnail scroll view.
    /// </summary>
    private void UpdateCanvasForVideoPath()
    {
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            UpdatePageGroup(false);
            UpdateYouTubeCategoryObject(false);
            UpdateYouTubeTool(false);
            UpdateVideoListGroup(false);
            updateVideoPlayIcon();
            gameObject.GetComponent<ElrevanNavMainScreenGamePad>().updateGamePadNavigation(ElrevanNavMainScreenGamePad.ButtonCategory.ALL);
        }
        else
        {
            GameObject ScrollView = VideoSelectControlSystem.transform.FindChild("CanvasFor2DScreen").gameObject.transform.FindChild("VideoListScrollView").gameObject;
            ScrollView.GetComponent<Elrevan2DThumbnailScrollView>().UpdateThumbnail();
        }
    }

    /// <summary>
    /// Counterpart of UpdateCanvasForVideoPath. Every part is cleared in VR mode, and the 2D scroll
    /// view is cleared otherwise.
    /// </summary>
    private void ClearCanvasForVideoPath()
    {
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            UpdatePageGroup(true);
            UpdateYouTubeCategoryObject(true);
            UpdateYouTubeTool(true);
            UpdateVideoListGroup(true);
        }
        else
        {
            GameObject ScrollView = VideoSelectControlSystem.transform.FindChild("CanvasFor2DScreen").gameObject.transform.FindChild("VideoListScrollView").gameObject;
            ScrollView.GetComponent<Elrevan2DThumbnailScrollView>().ClearThumbnail();
        }
    }
    
    /// <summary>
    /// Called after a search completes. With isReset true, as after a new YouTube search or local
    /// scan, VR mode returns to page 0. With false, after an appended search page, VR mode steps
    /// forward one page, onto the page that was just fetched. Non-VR mode leaves the page index
    /// alone. The next-page tag is reset to "continueTag" before redrawing.
    /// </summary>
    void init(bool isReset)
    {
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            UpdateYouTubeCategoryObject(isReset);
            UpdateYouTubeTool(isReset);
        }
        
        if (VideoList == null || VideoList.GetTotalPage() == 0)
        {
            ClearCanvasForVideoPath();
        }
        if (VideoList.GetTotalPage() > 0)
        {
            if (ElrevanVrSdkCall.Instance.VREnable)
            {
                if (isReset)
                {
                    VideoList.SetCurrentPage(0);
                }
                else
                {
                    VideoList.MoveToNextPage();
                }
            }
            nextPage.tag = "continueTag";
            UpdateCanvasForVideoPath();
        }
    }

    private void ShowProgramInf()
    {
        Debug.Log("This is Free Version");

        Debug.Log("Company Name : " + Application.companyName);
        Debug.Log("Product Name : " + Application.productName);

        Debug.Log("Version Number : " + Application.version);
        Debug.Log("Package Name : " + Application.bundleIdentifier);

        Debug.Log("Product Name : " + Application.productName);
    }


    private void InitYouTubeCateList()
    {
        YouTubeCateInfoList.Instance.Init();
    }

    /// <summary>
    /// Returns true when at least 10 plays are recorded, the device is not in the head-mounted
    /// phone mode, and the ShowRating preference is still 0. For example, PlayCounts 12, ShowRating
    /// 0 and PhoneForHead false make ExitApp load the Rating scene instead of quitting.
    /// </summary>
    bool CheckShowRating()
        {
	        int playCount = 10;
	        bool isRatingTime = false;

                if(PlayerPrefs.GetInt("PlayCounts") >= playCount)
		        {
			        isRatingTime = true;
		        }

                if (ElrevanStartControl.PhoneForHead == true)
                {
                    isRatingTime = false;
                }

	        if(isRatingTime && (PlayerPrefs.GetInt("ShowRating") == 0))
			        return true;
		        else 
			        return false;
        }

    /// <summary>
    /// Start sets VideoList to the local list before clearing the canvas, and records the Unity
    /// main thread id for the native bridge. The YouTube search component, the status handler
    /// registration and the network test listener are set up last. So actions that search or ping
    /// only work after Start has run.
    /// </summary>
    void Start()
    {
        canvasSourceSelect = gameObject.transform.FindChild("CanvasSourceSelect").gameObject;

        PrintElrevanDebugTrace("AppVersion:"+ElrevanDefines.AppVersion);
        PrintElrevanDebugTrace("Start");
        VideoList = LocalFileInfoList.Instance;
        ClearCanvasForVideoPath();
        InitYouTubeCateList();
        InitVideoSelect();
        PrintElrevanDebugTrace("mainThreadId:" + Thread.CurrentThread.ManagedThreadId);

        MpmpAndroidMethodAccess.Instance.setMainThreadId(System.Threading.Thread.CurrentThread.ManagedThreadId);

        canvasDrew.SetActive(false);

        BackFolder.SetActive(false);
        FolderTitleText.gameObject.SetActive(false);

        ProOnlyImage = canvasDrew.transform.Find("ProOnlyImage").gameObject;

        // PlayerPrefs.GetFloat returns 0 for a missing key, so on first launch the default volume
        // of 1.0 is written exactly once.
        if (PlayerPrefs.GetFloat("FirstTimeUse") == 0)
        {
            PlayerPrefs.SetFloat("FirstTimeUse", 1);
            PlayerPrefs.SetFloat("SetVolume", 1.0f);
        }

        prevGazeIn = (Texture2D)Resources.Load("icon/icon_arrow_l_f", typeof(Texture2D));
        prevGazeOut = (Texture2D)Resources.Load("icon/icon_arrow_l", typeof(Texture2D));
        nextGazeIn = (Texture2D)Resources.Load("icon/icon_arrow_r_f", typeof(Texture2D));
        nextGazeOut = (Texture2D)Resources.Load("icon/icon_arrow_r", typeof(Texture2D));

        iconLoading = (Texture2D)Resources.Load("icon/icon_loading", typeof(Texture2D));
        
        
        noPreview = (Texture2D)Resources.Load("icon/icon_no_preview", typeof(Texture2D));

        playVideo_big = Resources.Load<Sprite>("icon/icon_play_big");
        playVideo = Resources.Load<Sprite>("icon/icon_play2");


        folder = Resources.Load<Sprite>("icon/icon_folder-01");
        folder_big = Resources.Load<Sprite>("icon/icon_folder_big");

        iconBack = Resources.Load<Sprite>("icon/icon_back");
        iconBack_big = Resources.Load<Sprite>("icon/icon_back_big");

        iconBack_f = Resources.Load<Sprite>("icon/icon_back_f");
        iconBack_f_big = Resources.Load<Sprite>("icon/icon_back_f_big");

        ShowProgramInf();
        setUpCountryCode();


        mElrevanYoutubeSearch = GameObject.Find("EventHandler").GetComponent<ElrevanYoutubeSearch>();

        VideoProcessStatusHandler.Instance.RegisterListener(this);
        animationLoadingErrorMessage = CanvasLoading.GetComponent<AnimationLoadingErrorMessage>();

        NetworkTestControl = gameObject.GetComponent<ElrevanNetworkTestControl>();
        NetworkTestControl.RegisterListener(this);
    }

    /// <summary>
    /// Resets the description geometry that GazeVideoName saves on gaze-in and restores on
    /// gaze-out.
    /// </summary>
    private void InitVideoSelect()
    {
        LastDescriptPosition = new Vector3();
        LastDescriptSize = new Vector2();
        LastDescriptTextAnchor = new TextAnchor();
    }

    /// <summary>
    /// Gives every item not yet marked DONE the default thumbnail. It does not change the item's
    /// status, so the next UpdateThumbnail pass picks up whatever GetThumbnail then returns.
    /// </summary>
    private void setDefaultThumbnail()
    {
        foreach (ThumbnailLoadStatus obj in aListOfThumbnailLoadStatus.DataList)
        {
            if (obj.StatusOfGetThumbnail != ProcessStatus.DONE)
            {
                PrintElrevanDebugTrace("set to default file:" + obj.video.GetFilePath());
                obj.video.SetThumbnail(ElrevanDefines.getDefaultThumbnail()); 
            }
        }
    }

    /// <summary>
    /// Polled every frame while a page's thumbnails are pending. Once ThumbnailLoadDuration seconds
    /// have passed since the page was built, defaults are applied. Separately, the timer paces
    /// refresh passes: it is started when stopped, and when it times out it is reset and
    /// UpdateThumbnail runs once. Polling stops when UpdateThumbnail marks the page DONE.
    /// </summary>
    private void CheckThumbnailLoadStatus()
    {
        if (aListOfThumbnailLoadStatus == null)
        {
            return;
        }

        if (aListOfThumbnailLoadStatus.StatusOfGetThumbnailDone == ProcessStatus.NOT_DONE)
        {
            if (Time.realtimeSinceStartup - aListOfThumbnailLoadStatus.startTime > ElrevanDefines.ElrevanVideoControl.ThumbnailLoadDuration)
            {
                setDefaultThumbnail();
            }

            if (aCheckThumbnail.IsTimeOut())
            {
                aCheckThumbnail.ResetData();
                PrintElrevanDebugTrace("ProcessStatus.NOT_DONE");
                UpdateThumbnail();
            }
            else
            {
                if (aCheckThumbnail.IsTimerStopped())
                {
                    aCheckThumbnail.StartTimer();
                }
            }
        }
    }

    /// <summary>
    /// If the keyboard canvas is shown but the keyboard parent has no children left, the keyboard
    /// instance is gone, so the canvas is closed through the normal path.
    /// </summary>
    private void CheckKeyBoard()
    {
        if (!canvasKeyboard.activeSelf)
        {
            return;
        }
        if (CanvasKeyboardObject.transform.childCount == 0)
        {
            AccessCanvasKeyboard(false);
        }

    }

    /// <summary>
    /// Caches the current Unity activity from the Java UnityPlayer class. If the Java call throws,
    /// the cache stays null and the lookup is tried again on the next call.
    /// </summary>
    private AndroidJavaObject GetActivityContext()
    {
        if (activityContext == null)
        {
            try
            {
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {

                    activityContext = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    if (activityContext == null)
                    {
                        PrintElrevanDebugError("activityContext == null");
                    }
                    else
                    {
                        PrintElrevanDebugTrace("setContext type:" + activityContext.GetType() + " class:" + activityContext.GetRawClass());
                    }
                }
            }
            catch (AndroidJavaException e)
            {
                activityContext = null;
                PrintElrevanDebugError("Exception while connecting to the Activity: " + e);
            }
        }
        return activityContext;
    }

    /// <summary>
    /// Sets WAITING_OPENCV_RESULT, passes the activity to the Java object on the main thread, then
    /// starts the detection thread. CheckVideoPlayPrprocess has no branch for this state, so
    /// nothing advances until the thread moves the state to READ_TO_PLAY.
    /// </summary>
    private void detect3DbyOpenCV()
    {
        PrintElrevanDebugTrace();
        mStartVideoStatus.state = StartVideoPreprocess.WAITING_OPENCV_RESULT;
        GetJavaObject().Call("setContext", GetActivityContext());
        Loom.StartSingleThread(detect3DbyOpenCVThread);
    }

    private bool isThumbnailEmpty()
    {
        Texture2D thumbnail = VideoList.getThumbnail();
        PrintElrevanDebugTrace(" thumbnail is null ? " +  (thumbnail == null));
        return (thumbnail == null);
    }

    /// <summary>
    /// Sets the mode flag to 0 and marks detection as successful. StartVideoCanvasChange then
    /// stores mode 0 and goes straight to playback without asking the user.
    /// </summary>
    private void forceTo2Dmode()
    {
        PrintElrevanDebugTrace("local file thumbnail is empty, force to 2D mode");
        mStartVideoStatus.flag2D3D = 0;
        PrintElrevanDebugTrace(("flag2D3D :" + mStartVideoStatus.flag2D3D));
        mStartVideoStatus.is3D2DdectectSuccess = true;
        mStartVideoStatus.moveToNextState(StartVideoPreprocess.READ_TO_PLAY);
    }

    /// <summary>
    /// Only sources configured for detection through the Java call reach detect3DbyOpenCV. A local
    /// file whose thumbnail is missing is forced to 2D instead. Tag-based sources go directly to
    /// READ_TO_PLAY with detection unmarked, so StartVideoCanvasChange falls back to the 2D/3D
    /// toggle preference.
    /// </summary>
    private void detect2D3D()
    {
        PrintElrevanDebugTrace();
        if (mStartVideoStatus.isDetectByOpenCV())
        {
            if (VideoList.getCurrentInfo() is LocalFileInfo && isThumbnailEmpty())
            {
                forceTo2Dmode();
            }
            else
            {
                detect3DbyOpenCV();
            }
        }
        else
        {
            mStartVideoStatus.moveToNextState(StartVideoPreprocess.READ_TO_PLAY);
        }

    }

    /// <summary>
    /// Main-thread driver of the preparation states, run once per frame from Update. Each branch
    /// either moves the state forward or waits, so one stage is handled per frame at most.
    /// </summary>
    private void CheckVideoPlayPrprocess()
    {
        if (mStartVideoStatus.state == StartVideoPreprocess.READY_FOR_INFO_RETRIVAL)
        {
            // The state moves on before the work starts, so this branch runs only once.
            // Unsubscribing from the YouTube item stops any further URI callbacks for this
            // attempt.
            mStartVideoStatus.moveToNextState(StartVideoPreprocess.INFO_RETRIVALING);

            if (targetYouTubeBroadcaster != null)
            {
                targetYouTubeBroadcaster.removeListener(this);
                targetYouTubeBroadcaster = null;
            }

            Loom.StartSingleThread(GetFilePathThread);

            // The YouTube info coroutine is needed only when detection relies on video tags.
            // isInfoRetrivalDone then waits for both the path and the info.
            if (mStartVideoStatus.isNeedYoutubeContentDetail())
            {
                PrintElrevanDebugTrace();
                StartCoroutine("crGetYouTubeInfo");
            }
        }
        else if (mStartVideoStatus.state == StartVideoPreprocess.INFO_RETRIVALING)
        {
            // Waits until the worker thread has set filePathStatus and, when tags are needed,
            // crGetYouTubeInfo has set isYouTubeInfoDone. A missing or rejected path ends the
            // attempt as FILE_CANNOT_RESOLVE.
            if (mStartVideoStatus.isInfoRetrivalDone())
            {
                PrintElrevanDebugTrace();
                if (mStartVideoStatus.isInfoRetrivalSuccess())
                {
                    PrintElrevanDebugTrace();
                    mStartVideoStatus.moveToNextState(StartVideoPreprocess.INFO_READY);
                }
                else
                {
                    PrintElrevanDebugTrace();
                    mStartVideoStatus.errorCode = StartVideoStatus.ErrorStatus.FILE_CANNOT_RESOLVE;
                    ExitStartVideoProcessDueToError();
                }
            }
        }
        else if (mStartVideoStatus.state == StartVideoPreprocess.INFO_READY)
        {
            if (ElrevanDefines.ElrevanVideoControl.DebugShowTagStatusOnImage)
            {
                mElrevanYoutubeSearch.showTagStatusOnImage(mStartVideoStatus.mVideo360Info);
            }
            // With Test2D3DOnPC set, preparation stops after info retrieval. The state goes to
            // IDLE, the timeout monitor stops, and the browsing UI comes back without playing
            // anything.
            if (ElrevanDefines.ElrevanVideoControl.Test2D3DOnPC)
            {
                mStartVideoStatus.moveToNextState(StartVideoPreprocess.IDLE);
                stopVideoProcessTimeOutMonitor();
                StateChangeUiHandler(StateSwitchType.LOADING_TIMEOUT_MSG_DONE);
                return;
            }
            if (mStartVideoStatus.isNeed3DDetection())
            {
                detect2D3D();
            }
            else
            {
                forceTo2Dmode();
                mStartVideoStatus.moveToNextState(StartVideoPreprocess.READ_TO_PLAY);
            }
        }
        else if (mStartVideoStatus.state == StartVideoPreprocess.READ_TO_PLAY)
        {
            // StartVideoCanvasChange calls reset(), which returns the state to IDLE, so this
            // branch runs once per attempt. The listeners are told DONE before that reset.
            PrintElrevanDebugTrace();
            stopVideoProcessTimeOutMonitor();
            stopLoadingAnimation();
            notifyListenerVideoPrepareStatus();
            StartVideoCanvasChange();
        }
    }

    /// <summary>
    /// Only non-PRO builds change the image: it is shown for either YouTube source and hidden for
    /// the others.
    /// </summary>
    private void CheckShowProOnly()
    {
        if (ElrevanDefines.AppVersion != ElrevanDefines.APP_VERSION.PRO)
        {
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
               || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360)
            {
                ProOnlyImage.SetActive(true);
            }
            else
            {
                ProOnlyImage.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Polling order each frame: thumbnails, keyboard, preparation, pro image, then folder and back
    /// buttons. On the platform back button, VR mode closes the photo view if it is open and
    /// otherwise exits. In non-VR mode the 2D control handles the key first, and the app exits only
    /// if it reports the key unhandled.
    /// </summary>
    void Update()
    {
        CheckThumbnailLoadStatus();
        CheckKeyBoard();
        CheckVideoPlayPrprocess();
        CheckShowProOnly();
        CheckFolderBtnChange();
        CheckBackBtn();// back btn
        if (ElrevanVrSdkCall.Instance.BackButtonPressed)
        {

            if (ElrevanVrSdkCall.Instance.VREnable)
            {
                if (VideoSelectControlSystem.transform.FindChild("CanvasForPhoto").gameObject.activeInHierarchy)
                {
                    VideoSelectControlSystem.transform.GetComponent<ElrevanPhotoControl>().ClickButtBack();
                }
                else
                {
                    ExitApp();
                }
            }

            else if (!VideoSelectControlSystem.transform.FindChild("CanvasFor2DScreen").GetComponent<Elrevan2DVideoControl>().checkDoEscapeKey())
            {
                ExitApp();
            }

        }
    }

    /// <summary>
    /// Only records which slot has focus; the flag and the object are logged and otherwise ignored.
    /// </summary>
    public void GazeFocus(int i, bool b, GameObject obj)
    {
        PrintElrevanDebugTrace("b:" + b + " i:" + i);
        currentSelectIndex = i;
    }

    /// <summary>
    /// Hides all six slots, then shows one per item on the current page with its title and the
    /// loading icon. A new tracking record is built, marked NOT_DONE, with one entry per item.
    /// Thumbnails then fill in through CheckThumbnailLoadStatus.
    /// </summary>
    public void UpdateVideoListGroup(bool clear)
    {
        foreach (GameObject video in videoSelects)
        {
            video.SetActive(false);
        }

        if (clear)
        {
            return;
        }

        List<IVideoInfo> ListOfThisPage = VideoList.GetItemByPage();
        if (ListOfThisPage.Count <= 0)
        {
            PrintElrevanDebugTrace();
            return;
        }


        PrintElrevanDebugTrace("VideoList.getCount():" + VideoList.getCount() + "ListOfThisPage.Count:" + ListOfThisPage.Count);
        for (int j = 0; j < ListOfThisPage.Count; j++)
        {
            videoSelects[j].SetActive(true);
            string title = ListOfThisPage[j].GetTitle();
            videoSelects[j].transform.FindChild("Description").FindChild("Image").FindChild("Text").GetComponent<Text>().text = title;
            videoSelects[j].transform.FindChild("RawImage").GetComponent<RawImage>().texture = iconLoading;
            
        }
        
        aListOfThumbnailLoadStatus = null;
       
        aListOfThumbnailLoadStatus = new ListOfThumbnailLoadStatus();
        aListOfThumbnailLoadStatus.StatusOfGetThumbnailDone = ProcessStatus.NOT_DONE;
        aListOfThumbnailLoadStatus.startTime = Time.realtimeSinceStartup;

        for (int k = 0; k < ListOfThisPage.Count; k++)
        {
            aListOfThumbnailLoadStatus.DataList.Add(new ThumbnailLoadStatus(ListOfThisPage[k]));
        }
        PrintElrevanDebugTrace("new ListOfThumbnailLoadStatus(), = ProcessStatus.NOT_DONE DataList:" + aListOfThumbnailLoadStatus.DataList.Count);
    }


    /// <summary>
    /// In FREE builds the play buttons are hidden for both YouTube sources. Every other case shows
    /// them. A slot without a PlayButton child is skipped.
    /// </summary>
    private void updateVideoPlayIcon()
    {
        bool showPlayBtn = true;

        if (ElrevanDefines.AppVersion == ElrevanDefines.APP_VERSION.FREE)
        {
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
              || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360)
            {
                showPlayBtn = false;
            }
        }

        foreach (GameObject video in videoSelects)
        {
            GameObject PlayBtn = video.transform.FindChild("PlayButton").gameObject;
            if (PlayBtn != null)
            {
                PlayBtn.SetActive(showPlayBtn);
            }
        }
    }
    /// <summary>
    /// Puts every available thumbnail into its slot and marks it DONE. Slots still waiting are
    /// marked NOT_DONE, and inactive slots keep their status. Example: four items, three thumbnails
    /// ready and one null leave that one NOT_DONE, so the page stays NOT_DONE and polling
    /// continues. Items left IDLE do not block completion.
    /// </summary>
    private void UpdateThumbnail()
    {
        if (aListOfThumbnailLoadStatus == null)
        {
            PrintElrevanDebugTrace();
            return;

        }
        if (aListOfThumbnailLoadStatus.DataList == null)
        {
            PrintElrevanDebugTrace();
            return;
        }

        for (int i = 0; i < aListOfThumbnailLoadStatus.DataList.Count; i++)
        {
            if (i >= videoSelects.Length)
            {
                break;
            }
            ThumbnailLoadStatus mValue = aListOfThumbnailLoadStatus.DataList[i];
            if (mValue.StatusOfGetThumbnail == ProcessStatus.DONE)
            {
                continue;
            }
            Texture2D thumbnail = mValue.video.GetThumbnail();

            if (videoSelects[i].activeSelf)
            {
                if (thumbnail != null)
                {
                    videoSelects[i].transform.FindChild("RawImage").GetComponent<RawImage>().texture = thumbnail;
                    mValue.StatusOfGetThumbnail = ProcessStatus.DONE;
                }
                else
                {
                    mValue.StatusOfGetThumbnail = ProcessStatus.NOT_DONE;
                }
            }
        }

        aListOfThumbnailLoadStatus.StatusOfGetThumbnailDone = ProcessStatus.DONE;
        for (int i = 0; i < aListOfThumbnailLoadStatus.DataList.Count; i++)
        {
            ThumbnailLoadStatus mValue = aListOfThumbnailLoadStatus.DataList[i];
            if (mValue.StatusOfGetThumbnail == ProcessStatus.NOT_DONE)
            {
                aListOfThumbnailLoadStatus.StatusOfGetThumbnailDone = ProcessStatus.NOT_DONE;
                break;
            }
        }
    }

    /// <summary>
    /// Runs on a worker thread. It stores the path and title, then sets filePathStatus, which the
    /// main thread polls through isFilePathGetDone. An empty or null path counts as unresolvable.
    /// </summary>
    private void GetLocalFilePath()
    {
        PlayVideoPath = VideoList.getFilePath();
        PlayVideoTitle = VideoList.getTitle();
        if (PlayVideoPath == null || PlayVideoPath.Length == 0)
        {
            PrintElrevanDebugTrace("video path is empty");
            mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
        }
        else
        {
            mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.SUCCESS;
        }
    }

    /// <summary>
    /// Like GetLocalFilePath, but a non-empty path is also rejected when YoutubeVideo reports it as
    /// a download exception or a video-info download error.
    /// </summary>
    private void GetYoutubeFilePath()
    {
        PlayVideoPath = VideoList.getFilePath();
        PlayVideoTitle = VideoList.getTitle();
        if (PlayVideoPath == null || PlayVideoPath.Length == 0)
        {
            PrintElrevanDebugTrace("video path is empty");
            mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
        }
        else
        {
            if (YoutubeVideo.isFileDownloadException(PlayVideoPath))
            {
                PrintElrevanDebugError("FILE_DOWNLOAD_EXCEPTION");
                mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
            }
            else if (YoutubeVideo.isVideoInfoDownloadError(PlayVideoPath))
            {
                PrintElrevanDebugError("VIDEO_INFO_DOWNLOAD_ERROR");
                mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
            }
            else
            {
                PrintElrevanDebugTrace("Get file path success \n" + PlayVideoPath);
                mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.SUCCESS;
            }
        }
    }

    /// <summary>
    /// Merges the local and YouTube path checks, choosing between them by the runtime type of
    /// VideoList.
    /// </summary>
    private void GetFilePath()
    {
        PlayVideoPath = VideoList.getFilePath();
        PlayVideoTitle = VideoList.getTitle();
        if (PlayVideoPath == null || PlayVideoPath.Length == 0)
        {
            PrintElrevanDebugTrace("video path is empty");
            mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
        }
        else
        {
            if (VideoList is YouTubeStreamInfoList)
            {
                if (YoutubeVideo.isFileDownloadException(PlayVideoPath))
                {
                    PrintElrevanDebugError("FILE_DOWNLOAD_EXCEPTION");
                    mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
                }
                else if(YoutubeVideo.isVideoInfoDownloadError(PlayVideoPath))
                {
                    PrintElrevanDebugError("VIDEO_INFO_DOWNLOAD_ERROR");
                    mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.FILE_CANNOT_RESOLVE;
                }
                else
                {
                    PrintElrevanDebugTrace("Get file path success");
                    mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.SUCCESS;
                }
            }
            else
            {
                PrintElrevanDebugTrace("Get file path success");
                mStartVideoStatus.filePathStatus = StartVideoStatus.FilePathStatus.SUCCESS;
            }
        }
    }

    /// <summary>
    /// Entry point for the Loom worker thread. The branch depends on the list type, not the
    /// selected source.
    /// </summary>
    void GetFilePathThread()
    {
        if (VideoList is YouTubeStreamInfoList)
        {
            PrintElrevanDebugTrace();
            GetYoutubeFilePath();
        }
        else
        {
            PrintElrevanDebugTrace();
            GetLocalFilePath();
        }
    }

    /// <summary>
    /// Subscribes before calling preparePlayUri, so the completion callback onPreparePlayUriDone
    /// cannot be missed. If the current item is not a YouTube stream, nothing happens, and the
    /// state stays at YOUTUBE_PREPARE_PLAY_URI until the timeout monitor ends the attempt.
    /// </summary>
    void YoutubePreparePlayUriThread()
    {
        PrintElrevanDebugTrace();
        IVideoInfo mVideoInfo = VideoList.getCurrentInfo();
        if (mVideoInfo is YouTubeStreamInfo && mVideoInfo is YouTubeInfoUpdateBroadcaster)
        {
            PrintElrevanDebugTrace();
            targetYouTubeBroadcaster = ((YouTubeInfoUpdateBroadcaster)mVideoInfo);
            targetYouTubeBroadcaster.registerListener(this);
            ((YouTubeStreamInfo)mVideoInfo).preparePlayUri();
        }
    }

    /// <summary>
    /// Passes the thumbnail URL for YouTube lists, or the resolved file path otherwise, plus a flag
    /// telling the Java side which one it got. The thread attaches to the JVM before the Java call
    /// and detaches on both paths. Either way the state moves to READ_TO_PLAY. On an exception the
    /// success flag stays false, so the stored toggle preference decides the mode.
    /// </summary>
    void detect3DbyOpenCVThread()
    {
        PrintElrevanDebugTrace();
        object[] args = new object[2];
        if (VideoList is YouTubeStreamInfoList)
        {
            args[0] = GetThumbnailUrl();
        }
        else
        {
            args[0] = PlayVideoPath;
        }
        args[1] = (VideoList is YouTubeStreamInfoList);
        PrintElrevanDebugTrace("arglist0:" + args[0]);
        PrintElrevanDebugTrace("arglist1:" + args[1]);
        try
        {
            AndroidJNI.AttachCurrentThread();
            mStartVideoStatus.flag2D3D = GetJavaObject().Call<int>("PicDetect2D3D", args);
            AndroidJNI.DetachCurrentThread();
            PrintElrevanDebugTrace("flag2D3D :" + mStartVideoStatus.flag2D3D);
            mStartVideoStatus.is3D2DdectectSuccess = true;
        }
        catch (System.Exception e)
        {
            AndroidJNI.DetachCurrentThread();
            PrintElrevanDebugError(e.StackTrace);
            mStartVideoStatus.is3D2DdectectSuccess = false;
        }
        mStartVideoStatus.moveToNextState(StartVideoPreprocess.READ_TO_PLAY);
    }

    /// <summary>
    /// Saves the title and page and resets seek time and scene to 0. If detection succeeded, its
    /// flag becomes the play mode and playback starts at once. Otherwise the 2d3dToggleSetting
    /// preference decides: 1 plays with the previously stored mode, and 0 shows the 2D/3D prompt so
    /// Click2d3dSetting can pick. reset() runs before either switch.
    /// </summary>
    public void StartVideoCanvasChange()
    {

        if (VideoList is YouTubeStreamInfoList)
        {
            ElrevanVideoControlBar.videoPlayPath = PlayVideoPath;
        }
        else
        {
            ElrevanVideoControlBar.videoPlayPath = PlayVideoPath;
        }
        PlayerPrefs.SetString(ElrevanDefines.ElrevanVideoControl.PrefabsVideoTitle, PlayVideoTitle);
        PlayerPrefs.SetInt("currentPage", VideoList.GetCurrentPage());
        PlayerPrefs.SetFloat("SeekTime", 0);
        PlayerPrefs.SetInt("SceneNO", 0);


        int setting = 0;
        if (mStartVideoStatus.is3D2DdectectSuccess)
        {
            PrintElrevanDebugTrace("mStartVideoStatus.flag2D3D:" + mStartVideoStatus.flag2D3D);
            PlayerPrefs.SetInt(ElrevanDefines.PrefabVideoPlayDimensionMode, mStartVideoStatus.flag2D3D);
            setting = 1;
        }
        else
        {
            setting = PlayerPrefs.GetInt("2d3dToggleSetting");
        }

        mStartVideoStatus.reset();


        if (setting == 1)
        {
            PlayerPrefs.SetFloat("HeadRotationY", HeadOBJ.transform.localEulerAngles.y);
            LoadLevel_tmpScene();
        }
        else
        {
            canvasSourceSelect.SetActive(false);
            canvasDrew.SetActive(false);
            Message2D3D.SetActive(true);
        }
    }

    /// <summary>
    /// Starts the coroutine by name, which is what lets StopCoroutine with the same name stop it
    /// later.
    /// </summary>
    private void startVideoProcessTimeOutMonitor()
    {
        StartCoroutine("crStartVideoProcessTimeOutMonitor", playVideoTimer);
    }

    private void stopVideoProcessTimeOutMonitor()
    {
        playVideoTimer.StopTimer();
        StopCoroutine("crStartVideoProcessTimeOutMonitor");
    }

    /// <summary>
    /// Configures the timer from the preparation time limit and check period, then polls at that
    /// period. isTimeOut needs the timer both timed out and stopped. The coroutine ends either when
    /// stopVideoProcessTimeOutMonitor stops it or with a TIME_OUT error.
    /// </summary>
    IEnumerator crStartVideoProcessTimeOutMonitor(Timer timer)
    {
        PrintElrevanDebugTrace("crStartVideoProcessTimeOutMonitor");
        timer.ResetData();
        timer.Duration = ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalLimitTime;
        timer.CheckPeriod = ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalCheckPeriod;
        timer.StartTimer();
        while (!isTimeOut(timer))
        {
            yield return new WaitForSeconds(ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalCheckPeriod);
        }
        PrintElrevanDebugError("crStartVideoProcessTimeOutMonitor time out, " + playVideoTimer.Duration + "s");
        mStartVideoStatus.errorCode = StartVideoStatus.ErrorStatus.TIME_OUT;
        ExitStartVideoProcessDueToError();
    }

    /// <summary>
    /// Photo sources are ignored. In local-video folder mode, selecting a slot opens that folder:
    /// the saved page allows a later return, and the list becomes the folder's files. Otherwise the
    /// timeout monitor starts, the preparation restarts at START, listeners hear START, and the
    /// loading UI is shown. YouTube then pings, and local files go straight to
    /// READY_FOR_INFO_RETRIVAL.
    /// </summary>
    public void StartVideoProcess(int IndexOfThisPage)
    {

        PrintElrevanDebugTrace();

        if (!(SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO
          || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
          || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360))
        {

            return;
        }

        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO && FolderFileControl.Instance.FolderMode)
        {

            FolderFileControl.Instance.lastFolderCurrentPage = VideoList.GetCurrentPage();

            int index = 0;
            // The folder set is copied into an array so it can be indexed by absolute position.
            // Slot 2 on page index 1 at 6 items per page gives 2 + 1 * 6 = 8.
            string[] arrFolderPathTemp = new string[FolderFileControl.Instance.AllFolderPath.Count];

            foreach (string folderPath in FolderFileControl.Instance.AllFolderPath)
            {
                arrFolderPathTemp[index] = folderPath;
                index++;
            }

            folderTitle = FolderFileControl.Instance.GetFolderTitle(arrFolderPathTemp[IndexOfThisPage + VideoList.GetCurrentPage() * VideoList.GetItemPerPage()]); // folder title

            VideoList = FolderFileControl.Instance.FileList(arrFolderPathTemp[IndexOfThisPage + VideoList.GetCurrentPage() * VideoList.GetItemPerPage()]);
            FolderFileControl.Instance.FolderMode = false;
            ClearCanvasForVideoPath();
            UpdateCanvasForVideoPath();
        }
        else
        {
            startVideoProcessTimeOutMonitor();
            // CurrentIndex gets the slot index within the page, not the absolute index.
            VideoList.CurrentIndex = IndexOfThisPage;
            mStartVideoStatus.moveToTheFirstState();
            notifyListenerVideoPrepareStatus();
            StateChangeUiHandler(StateSwitchType.VIDEO_LOADING_START);
            if (mStartVideoStatus.isYouTubeVideo())
            {
                PingTest();
            }
            else
            {
                mStartVideoStatus.moveToNextState(StartVideoPreprocess.READY_FOR_INFO_RETRIVAL);
            }
        }
    }

    private void PingTest()
    {
        NetworkTestControl.StartTest();
    }

    /// <summary>
    /// Polls every half second until the YouTube list returns the 360 info, then sets
    /// isYouTubeInfoDone. VideoList is cast on every pass, so it must stay a YouTube list while
    /// this runs. ExitStartVideoProcessDueToError stops it by name.
    /// </summary>
    IEnumerator crGetYouTubeInfo()
    {
        PrintElrevanDebugTrace("crGetYouTubeInfo()");
        while (true)
        {
            YouTubeStreamInfoList list = ((YouTubeStreamInfoList)VideoList);
            mStartVideoStatus.mVideo360Info = list.GetVideo360Info();
            if (mStartVideoStatus.mVideo360Info != null)
            {
                mStartVideoStatus.isYouTubeInfoDone = true;
                PrintElrevanDebugTrace("get YouTube info success");
                break;
            }
            yield return new WaitForSeconds(0.5f);
            PrintElrevanDebugTrace("crGetYouTubeInfo, wait 0.5s");
        }
    }

    /// <summary>
    /// Switches all slots between folder icons and play icons, with a VR and a non-VR size and
    /// position. Slot 0's sprite is compared with folder or playVideo first, so when it already
    /// matches, the loop is skipped.
    /// </summary>
    public void ChangePlayBtnImage(bool IsFolder)
    {
        if (IsFolder)
        {
            if (videoSelects[0].transform.FindChild("PlayButton").GetComponent<Image>().sprite == folder)
            {
                return;
            }
            for (int i = 0; i < videoSelects.Length; i++)
            {
                if (ElrevanVrSdkCall.Instance.VREnable)
                {
                    videoSelects[i].transform.FindChild("PlayButton").gameObject.transform.localPosition = new Vector3(80, -34, 0);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<RectTransform>().sizeDelta = new Vector2(65, 50);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<Image>().sprite = folder;
                }
                else
                {
                    videoSelects[i].transform.FindChild("PlayButton").gameObject.transform.localPosition = Vector3.zero;
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<RectTransform>().sizeDelta = new Vector2(240, 130);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<Image>().sprite = folder_big;
                }
            }
        }
        else
        {
            if (videoSelects[0].transform.FindChild("PlayButton").GetComponent<Image>().sprite == playVideo)
            {
                return;
            }
            for (int i = 0; i < videoSelects.Length; i++)
            {
                if (ElrevanVrSdkCall.Instance.VREnable)
                {
                    videoSelects[i].transform.FindChild("PlayButton").gameObject.transform.localPosition = new Vector3(80, -34, 0);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<RectTransform>().sizeDelta = new Vector2(65, 50);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<Image>().sprite = playVideo;
                }
                else
                {
                    videoSelects[i].transform.FindChild("PlayButton").gameObject.transform.localPosition = Vector3.zero;
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<RectTransform>().sizeDelta = new Vector2(240, 130);
                    videoSelects[i].transform.FindChild("PlayButton").GetComponent<Image>().sprite = playVideo_big;
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame: folder icons while a local source is in folder mode, play icons in every
    /// other case.
    /// </summary>
    private void CheckFolderBtnChange()
    {
        if ((SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO
          || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO)
          && FolderFileControl.Instance.FolderMode)
        {
            ChangePlayBtnImage(true);
        }
        else
        {
            ChangePlayBtnImage(false);
        }
    }

    /// <summary>
    /// Sets the back button's normal and highlighted sprites and its size for VR (55x55) or non-VR
    /// (110x110). It returns early when the normal sprite already matches.
    /// </summary>
    private void changeBackBtnIcon()
    {
        SpriteState st = new SpriteState();
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            if (BackFolder.GetComponent<Image>().sprite == iconBack)
            {
                return;
            }

            BackFolder.GetComponent<RectTransform>().sizeDelta = new Vector2(55, 55);
            BackFolder.GetComponent<Image>().sprite = iconBack;
            st.highlightedSprite = iconBack_f;
            BackFolder.GetComponent<Button>().spriteState = st;

        }
        else
        {
            if (BackFolder.GetComponent<Image>().sprite == iconBack_big)
            {
                return;
            }
            BackFolder.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 110);
            BackFolder.GetComponent<Image>().sprite = iconBack_big;
            st.highlightedSprite = iconBack_f_big;
            BackFolder.GetComponent<Button>().spriteState = st;
        }
    }
    /// <summary>
    /// For local sources inside a folder, that is with folder mode off, it shows the back button
    /// and the folder title. In every other case both are hidden. Each branch returns early when
    /// nothing would change, so the gamepad navigation rebuild at the end runs only on an actual
    /// change.
    /// </summary>
    private void CheckBackBtn()
    {
        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO
          || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO)
        {
            if (!FolderFileControl.Instance.FolderMode)
            {
                if (BackFolder.activeSelf && FolderTitleText.gameObject.activeSelf)
                {
                    return;
                }
                changeBackBtnIcon();
                BackFolder.SetActive(true);
                FolderTitleText.text = folderTitle;
                FolderTitleText.gameObject.SetActive(true);
            }
            else
            {
                if (!BackFolder.activeSelf && !FolderTitleText.gameObject.activeSelf)
                {
                    return;
                }
                BackFolder.SetActive(false);
                FolderTitleText.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!BackFolder.activeSelf && !FolderTitleText.gameObject.activeSelf)
            {
                return;
            }
            BackFolder.SetActive(false);
            FolderTitleText.gameObject.SetActive(false);
        }
        gameObject.GetComponent<ElrevanNavMainScreenGamePad>().updateGamePadNavigation(ElrevanNavMainScreenGamePad.ButtonCategory.ALL);
    }

    /// <summary>
    /// Shows a photo folder's items through the same list and canvas path as videos, with the given
    /// folder title.
    /// </summary>
    public void PhotoDataToVideo(InfoList PhotoList, string photofolderTitle)
    {
        VideoList = PhotoList;
        folderTitle = photofolderTitle;
        ClearCanvasForVideoPath();
        UpdateCanvasForVideoPath();

    }

    /// <summary>
    /// Returns to the folder list on the page saved when the folder was opened in
    /// StartVideoProcess.
    /// </summary>
    public void ClickBackToFolder()
    {
        FolderFileControl.Instance.FolderMode = true;
        VideoList = FolderFileControl.Instance.FolderList();
        VideoList.SetCurrentPage(FolderFileControl.Instance.lastFolderCurrentPage);
        ClearCanvasForVideoPath();
        UpdateCanvasForVideoPath();
    }
    /// <summary>
    /// Dismisses the 2D/3D prompt and shows the browsing canvases again. The source bar comes back
    /// only in VR mode.
    /// </summary>
    public void ClickBack()
    {
        Message2D3D.SetActive(false);
        canvasSourceSelect.SetActive(ElrevanVrSdkCall.Instance.VREnable);
        canvasDrew.SetActive(true);
    }

    /// <summary>
    /// An argument of 0 goes back a page. Any other value goes forward, or, at the end of the
    /// loaded items, starts a next-page search. Its result arrives through UpdateSearchDone and
    /// init(false), which then step forward. The redraw here happens at once, before any search
    /// result.
    /// </summary>
    public void PageButton(int i)
    {
        if (i == 0)
        {
            VideoList.MoveToPreviousPage();
        }
        else
        {
            if (VideoList.IsAtFinalPage())
            {
                StateChangeUiHandler(StateSwitchType.YOUTUBE_SEARCH_START);
        
                mElrevanYoutubeSearch.NextPageSearch();
            }
            else
            {
                VideoList.MoveToNextPage();
            }
        }
        UpdateCanvasForVideoPath();
    }

    /// <summary>
    /// Stores the chosen play mode and the head's current yaw, then switches to playback.
    /// </summary>
    public void Click2d3dSetting(int i)
    {
        PlayerPrefs.SetInt(ElrevanDefines.PrefabVideoPlayDimensionMode, i);
        PlayerPrefs.SetFloat("HeadRotationY", HeadOBJ.transform.localEulerAngles.y);
        LoadLevel_tmpScene();
    }

    public void ClickToggle(bool b)
    {
        if (b)
            PlayerPrefs.SetInt("2d3dToggleSetting", 1);
        else
            PlayerPrefs.SetInt("2d3dToggleSetting", 0);
    }

    /// <summary>
    /// When CheckShowRating is true, the Rating scene is loaded instead of quitting. On a real
    /// quit, the shared play path is cleared first.
    /// </summary>
    void ExitApp()
    {
        Debug.Log("AppEXIT!!");

	if(CheckShowRating())
		Application.LoadLevel("Rating");
	else
	{
        ElrevanVideoControlBar.videoPlayPath = "";
        Application.Quit();
    }
    }

    /// <summary>
    /// Exits only while the selection screen is shown and the playback control bar is hidden.
    /// </summary>
    public void ClickExit()
    {
	if(VideoSelectControlSystem.activeSelf && !VideoControlBarSystem.activeSelf)
        ExitApp();
    }

    /// <summary>
    /// Moves from selection to playback inside the current scene. The control bar is enabled, and
    /// the selection system and fake screen are disabled. The selection canvases are set back to
    /// their browsing state for when the user returns.
    /// </summary>
    public void LoadLevel_tmpScene()
    {
        canvasSourceSelect.SetActive(ElrevanVrSdkCall.Instance.VREnable);
        canvasDrew.SetActive(true);
        Message2D3D.SetActive(false);
        VideoControlBarSystem.SetActive(true);
        VideoSelectControlSystem.SetActive(false);
        fakeScreen.SetActive(false);
    }

    /// <summary>
    /// Ignored unless a YouTube source is current. The list becomes the YouTube list, and the UI
    /// handles the result as a new search or as an added page.
    /// </summary>
    private void YouTubeSearchDone(bool isReset)
    {
        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
            || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360)
        {
            VideoList = YouTubeStreamInfoList.Instance;
            PrintElrevanDebugTrace("VideoList.getCount():" + VideoList.getCount());
            if (isReset)
            {
                StateChangeUiHandler(StateSwitchType.YOUTUBE_NEW_SEARCH_DONE);
            }
            else
            {
                StateChangeUiHandler(StateSwitchType.YOUTUBE_ADD_PAGE_SEARCH_DONE);
            }

        }
    }

    public void LocalFileSearchDone()
    {
        StateChangeUiHandler(StateSwitchType.LOCAL_FILE_SEARCH_DONE);
    }

    void OnDestroy()
    {
    }

    private bool isYoutubeSearchError()
    {
        if (VideoProcessStatusHandler.Instance.YouTubeSearchErrorStatus
          != ElrevanYoutubeSearch.ErrorStatus.NONE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The timer counts as expired only when it reports both timed out and stopped.
    /// </summary>
    private bool isTimeOut(Timer timer)
    {
        return timer.IsTimeOut() && timer.IsTimerStopped();
    }

    private void startLoadingAnimation()
    {
        PrintElrevanDebugTrace();
        animationLoadingErrorMessage.messageType = AnimationLoadingErrorMessage.MessageType.LOADING;
        CanvasLoading.SetActive(true);
    }
    private void stopLoadingAnimation()
    {
        PrintElrevanDebugTrace();
        CanvasLoading.SetActive(false);
    }

    /// <summary>
    /// Shows an error through the loading canvas for loadingErrorMessageDisplayDuration seconds,
    /// using the Timer on AnimationTimer. A coroutine then hides the message, clears the YouTube
    /// search error status and restores the browsing UI.
    /// </summary>
    private void startErrorMessageAnimation(AnimationLoadingErrorMessage.ErrorMessage errorMessage)
    {
        PrintElrevanDebugTrace();
        Timer timer = AnimationTimer.GetComponent<Timer>();
        animationLoadingErrorMessage.AnimationTimer = timer;
        timer.Duration = ElrevanDefines.ElrevanVideoControl.loadingErrorMessageDisplayDuration;

        animationLoadingErrorMessage.messageType = AnimationLoadingErrorMessage.MessageType.ERROR;
        animationLoadingErrorMessage.errorMessage = errorMessage;
        CanvasLoading.SetActive(true);
        StartCoroutine("WaitToStopErrorMessageAnimation", timer);
    }
    private IEnumerator WaitToStopErrorMessageAnimation(Timer timer)
    {
        timer.StartTimer();
        PrintElrevanDebugTrace("WaitToStopErrorMessageAnimation");
        while (!isTimeOut(timer))
        {
            yield return new WaitForSeconds(0.1f);
        }
        stopErrorMessageAnimation();
        VideoProcessStatusHandler.Instance.YouTubeSearchErrorStatus = ElrevanYoutubeSearch.ErrorStatus.NONE;

        StateChangeUiHandler(StateSwitchType.LOADING_TIMEOUT_MSG_DONE);
    }

    private void stopErrorMessageAnimation()
    {
        PrintElrevanDebugTrace();
        CanvasLoading.SetActive(false);

    }

    /// <summary>
    /// Hides the source bar while loading. When loading ends, the bar comes back only in VR mode.
    /// </summary>
    private void CanvasLoadingEnable(bool enable)
    {
        if (enable)
        {
            canvasSourceSelect.SetActive(false);
            startLoadingAnimation();
        }
        else
        {
            CanvasLoading.SetActive(false);
            canvasSourceSelect.SetActive(ElrevanVrSdkCall.Instance.VREnable);
            stopLoadingAnimation();
        }
    }

    /// <summary>
    /// Skipped in the editor. Both YouTube sources reach the source-select YouTube value, because
    /// ClickSourceSelect sends it for index 2 too, so both use the Android player. Photos set no
    /// player, and other event types leave the player unchanged.
    /// </summary>
    private void SetVideoPlayer(StateSwitchType type)
    {
        if (Application.isEditor)
        {
            PrintElrevanDebugTrace("Application.isEditor");
            return;
        }
        switch (type)
        {
            case StateSwitchType.SOURCE_SELECT_YOUTUBE:
                MpmpAndroidMethodAccess.Instance.setMediaPlayer(IjkMediaPlayer.ANDROID_PLAYER);
                break;
            case StateSwitchType.SOURCE_SELECT_LOCAL_VIDEO:
                MpmpAndroidMethodAccess.Instance.setMediaPlayer(IjkMediaPlayer.ANDROID_PLAYER);
                break;
            case StateSwitchType.SOURCE_SELECT_LOCAL_PHOTO:
                MpmpAndroidMethodAccess.Instance.setMediaPlayer(IjkMediaPlayer.NONE);
                break;
        }
    }

    /// <summary>
    /// Central switch for canvas visibility. Each case toggles only the canvases whose state
    /// differs from the target, and the source-select cases also clear the UI selection and the
    /// item canvas.
    /// </summary>
    private void StateChangeUiHandler(StateSwitchType type)
    {
        
        PrintElrevanDebugTrace("state change type:" + type);
        SetVideoPlayer(type);
        switch (type)
        {
            case StateSwitchType.SOURCE_SELECT_YOUTUBE:
                if(canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(false);
                }
                if(canvasKeyboard.activeSelf)
                {
                    canvasKeyboard.SetActive(false);
                }
                if(canvasCountryCodeSelect.activeSelf)
                {
                    canvasCountryCodeSelect.SetActive(false);
                }
                if(!CanvasLoading.activeSelf)
                {
                    // Always Turn ON For Loading
                    CanvasLoadingEnable(true);
                }
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                ClearCanvasForVideoPath();
                break;
                
            case StateSwitchType.SOURCE_SELECT_LOCAL_VIDEO:
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                if(canvasKeyboard.activeSelf)
                {
                    canvasKeyboard.SetActive(false);
                }
                if(canvasCountryCodeSelect.activeSelf)
                {
                    canvasCountryCodeSelect.SetActive(false);
                }
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                ClearCanvasForVideoPath();
                break;
            case StateSwitchType.SOURCE_SELECT_LOCAL_PHOTO:
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                if(canvasKeyboard.activeSelf)
                {
                    canvasKeyboard.SetActive(false);
                }
                if(canvasCountryCodeSelect.activeSelf)
                {
                    canvasCountryCodeSelect.SetActive(false);
                }
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                ClearCanvasForVideoPath();
                break;
            case StateSwitchType.YOUTUBE_SEARCH_START:
                if(canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(false);
                }
                if(!CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(true);
                }
                break;
                
            case StateSwitchType.YOUTUBE_NEW_SEARCH_DONE:
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                if(CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(false);
                }
                init(true);
                break; 
                
            case StateSwitchType.YOUTUBE_ADD_PAGE_SEARCH_DONE:
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                if(CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(false);
                }
                init(false);
                break;
                
            case StateSwitchType.LOADING_TIMEOUT_MSG_DONE:
                
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                if(!canvasSourceSelect.activeSelf)
                {
                    canvasSourceSelect.SetActive(ElrevanVrSdkCall.Instance.VREnable);
                }
                if(CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(false);
                }
                UpdateYouTubeTool(false);
                break;
           
            // Folder mode is forced on, then ReInitFolderVideoControl may turn it off. The folder
            // list is used only if it stays on; otherwise VideoList keeps its previous value.
            // Non-local sources fall back to the plain local list. Both paths redraw from page 0.
            case StateSwitchType.LOCAL_FILE_SEARCH_DONE:
                PrintElrevanDebugTrace("StateSwitchType.LOCAL_FILE_SEARCH_DONE");
                if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO
                  || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO)
                {
                    FolderFileControl.Instance.FolderMode = true;
                    FolderFileControl folderInstance = FolderFileControl.Instance;
                    FolderFileControl.Instance.ReInitFolderVideoControl();
                    if (FolderFileControl.Instance.FolderMode)
                    {
                        VideoList = folderInstance.FolderList();
                    }
                }
                else
                {
                    VideoList = LocalFileInfoList.Instance;
                }
                
                init(true);
                break;
                
            case StateSwitchType.OPEN_KEYBOARD:
                if(canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(false);
                }
                if(!canvasKeyboard.activeSelf)
                {
                    canvasKeyboard.SetActive(true);
                }
                break;
                
            case StateSwitchType.CLOSE_KEYBOARD:
                if(canvasKeyboard.activeSelf)
                {
                    canvasKeyboard.SetActive(false);
                }
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                break;
                
            case StateSwitchType.ENTER_COUNTRY_CODE_SELECT:
                if(canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(false);
                }
                if(!canvasCountryCodeSelect.activeSelf)
                {
                    canvasCountryCodeSelect.SetActive(true);
                }
                break;
                
            case StateSwitchType.EXIT_COUNTRY_CODE_SELECT:
                if(canvasCountryCodeSelect.activeSelf)
                {
                    canvasCountryCodeSelect.SetActive(false);
                }
                if(!canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(true);
                }
                break;
            case StateSwitchType.VIDEO_LOADING_START:
                if (canvasDrew.activeSelf)
                {
                    canvasDrew.SetActive(false);
                }
                if (!CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(true);
                }
                break;
            case StateSwitchType.VIDEO_LOADING_DONE:
                if(CanvasLoading.activeSelf)
                {
                    CanvasLoadingEnable(false);
                }
                break;
            default:
                break;
        }
    }

    
    /// <summary>
    /// When no country code is set, it is detected automatically. The init state is marked DONE
    /// either way.
    /// </summary>
    private void setUpCountryCode()
    {
        CountryCodeHandler handler = CountryCodeHandler.Instance;
        if (handler.CodeNow == null)
        {
            PrintElrevanDebugTrace();
            handler.AutoDetectCode();
        }
        CountryCodeInitStateKeeper.Instance.State = CountryCodeInitStateKeeper.CountryCodeInitState.DONE;
    }

    /// <summary>
    /// Resets all four source buttons to their unselected sprites, then selects the one matching
    /// the index (0 to 3, as in ClickSourceSelect). Any other index leaves all four unselected.
    /// </summary>
    private void UpdateSourceSelectButtonImage(int source)
    {
        GameObject local_video = canvasSourceSelect.transform.GetChild(0).gameObject.transform.Find("SourceLocalVideo").gameObject;
        GameObject youtube = canvasSourceSelect.transform.GetChild(0).gameObject.transform.Find("SourceYouTube").gameObject;
        GameObject youtube360 = canvasSourceSelect.transform.GetChild(0).gameObject.transform.Find("SourceYouTube360").gameObject;
        GameObject local_photo = canvasSourceSelect.transform.GetChild(0).gameObject.transform.Find("SourceLocalPhoto").gameObject;

        local_video.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_LOCALVIDEO_UNSELECT);
        youtube.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_YOUTUBE_UNSELECT);
        youtube360.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_YOUTUBE360_UNSELECT);
        local_photo.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_LOCALPHOTO_UNSELECT);
        switch (source)
        {
            case 0:
                local_video.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_LOCALVIDEO_SELECT);
                break;
            case 1:
                youtube.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_YOUTUBE_SELECT);
                break;
            case 2:
                youtube360.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_YOUTUBE360_SELECT);
                break;
            case 3:
                local_photo.GetComponent<Image>().sprite = Resources.Load<Sprite>(MEDIA_SOURCE_ICON_LOCALPHOTO_SELECT);
                break;
        }
    }
    /// <summary>
    /// An unknown index falls through to the local-video case. The raw index still goes to the
    /// button images and the MediaSource preference, so 5 selects local video, shows no button
    /// selected and stores 5. The YouTube cases start the search before showing the loading UI.
    /// </summary>
    public void ClickSourceSelect(int index)
    {
        LocalFileSearch LFSinstance = LocalFileSearch.Instance;
        switch (index)
        {
            case 0:
            default:
                SourceList.Instance.SetCurrent(SourceList.SourceType.LOCAL_VIDEO);
                StateChangeUiHandler(StateSwitchType.SOURCE_SELECT_LOCAL_VIDEO);
                PrintElrevanDebugTrace();
                LFSinstance.search(true);
                break;
            case 1:
                SourceList.Instance.SetCurrent(SourceList.SourceType.YOUTUBE);
                mElrevanYoutubeSearch.YoutubeV3Call();
                StateChangeUiHandler(StateSwitchType.SOURCE_SELECT_YOUTUBE);
                break;
            case 2:
                SourceList.Instance.SetCurrent(SourceList.SourceType.YOUTUBE360);
                mElrevanYoutubeSearch.YoutubeV3Call();
                StateChangeUiHandler(StateSwitchType.SOURCE_SELECT_YOUTUBE);
                break;
            case 3:
                SourceList.Instance.SetCurrent(SourceList.SourceType.LOCAL_PHOTO);
                StateChangeUiHandler(StateSwitchType.SOURCE_SELECT_LOCAL_PHOTO);
                PrintElrevanDebugTrace();
                LFSinstance.search(false);
                break;
        }

        UpdateSourceSelectButtonImage(index);
        Resources.UnloadUnusedAssets();
        PlayerPrefs.SetInt("MediaSource", index);
    }
    /// <summary>
    /// A positive index moves to the next category, and zero or a negative index to the previous
    /// one. A new search starts for that category, with the loading UI shown.
    /// </summary>
    public void ChangeYouTubeCategory(int index)
    {
        if (index > 0)
        {
            YouTubeCateInfoList.Instance.IndexUp();
        }
        else
        {
            YouTubeCateInfoList.Instance.IndexDown();
        }
        mElrevanYoutubeSearch.YoutubeV3Call();

        StateChangeUiHandler(StateSwitchType.YOUTUBE_SEARCH_START);
    }


    /// <summary>
    /// On gaze-in, the description's position and size are saved, then it is raised by 30 units and
    /// made 90 units tall, bottom-left aligned. A y of 10 becomes 40. On gaze-out the saved
    /// geometry is restored, and the alignment goes back to LastDescriptTextAnchor, which
    /// InitVideoSelect sets to the enum default UpperLeft.
    /// </summary>
    public void GazeVideoName(bool gazeIn, GameObject obj)
    {
        PrintElrevanDebugTrace();
        GameObject desObject = obj.transform.FindChild("Image").gameObject;
        Text text = obj.transform.FindChild("Image").FindChild("Text").GetComponent<Text>();
        if (gazeIn)
        {
            LastDescriptPosition = desObject.transform.localPosition;
            LastDescriptSize = desObject.GetComponent<RectTransform>().sizeDelta;
            Vector3 tmpPosition = LastDescriptPosition;
            Vector2 tmpSize = LastDescriptSize;
            tmpPosition.y += 30f;
            tmpSize.y = 90f;
            desObject.transform.localPosition = tmpPosition;
            desObject.GetComponent<RectTransform>().sizeDelta = tmpSize;
            text.GetComponent<RectTransform>().sizeDelta = tmpSize;
            text.GetComponent<Text>().alignment = TextAnchor.LowerLeft;
        }
        else
        {
            desObject.transform.localPosition = LastDescriptPosition;
            desObject.GetComponent<RectTransform>().sizeDelta = LastDescriptSize;
            text.GetComponent<RectTransform>().sizeDelta = LastDescriptSize;
            text.GetComponent<Text>().alignment = LastDescriptTextAnchor;
        }
    }
    
    /// <summary>
    /// Finds the keyboard instance created under the keyboard panel and points the up link of every
    /// key in its four rows at the Search button. That is how the gamepad can move from any key to
    /// Search. Disabling only logs.
    /// </summary>
    private void gamePadEventHdlrForKeyPad(bool enable)
    {
    	if(enable)
    	{
            Keyboard = canvasKeyboard.transform.FindChild("KeyBoardPanel").FindChild("Keyboard").FindChild("CanvasKeyboard(Clone)").gameObject;
            
            Button searchButton = canvasKeyboard.transform.FindChild("KeyBoardPanel").FindChild("Search").GetComponent<Button>();
    		if(Keyboard!=null)
    		{
    		    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

                Button[] buttons;
                Navigation tmpNavigation;
            
                buttons = Keyboard.transform.GetChild(0).GetChild(0).GetChild(0).GetComponentsInChildren<Button>();
    		    foreach (Button button in buttons)
    		    {
    		        tmpNavigation = button.navigation;
                    tmpNavigation.selectOnUp = searchButton;
                    button.navigation = tmpNavigation;
    		    }

                buttons = Keyboard.transform.GetChild(0).GetChild(1).GetChild(0).GetComponentsInChildren<Button>();
    		    foreach (Button button in buttons)
    		    {
    		        tmpNavigation = button.navigation;
                    tmpNavigation.selectOnUp = searchButton;
                    button.navigation = tmpNavigation;
    		    }
            
                buttons = Keyboard.transform.GetChild(0).GetChild(2).GetChild(0).GetComponentsInChildren<Button>();
    		    foreach (Button button in buttons)
    		    {
    		        tmpNavigation = button.navigation;
                    tmpNavigation.selectOnUp = searchButton;
                    button.navigation = tmpNavigation;
    		    }
                
                buttons = Keyboard.transform.GetChild(0).GetChild(3).GetChild(0).GetComponentsInChildren<Button>();
    		    foreach (Button button in buttons)
    		    {
    		        tmpNavigation = button.navigation;
                    tmpNavigation.selectOnUp = searchButton;
                    button.navigation = tmpNavigation;
    		    }
            }
    	}
    	else
    	{
    	    Debug.Log("gamePadEventHdlrForKeyPad disable");
    	}
    }
    
    /// <summary>
    /// Opening shows the keyboard canvas before creating the keyboard into it. Closing destroys the
    /// keyboard before restoring the browse canvas. The navigation patch runs last, after the
    /// keyboard exists.
    /// </summary>
    public void AccessCanvasKeyboard(bool enable)
    {
        if (enable)
        {
    	    StateChangeUiHandler(StateSwitchType.OPEN_KEYBOARD);
            OpenKeyboard();
        }
        else
        {
            CloseKeyboard();
        	StateChangeUiHandler(StateSwitchType.CLOSE_KEYBOARD);
        }
        gamePadEventHdlrForKeyPad(enable);
    }

    /// <summary>
    /// Typed text goes to inputObject, or to this object when no input object is set.
    /// </summary>
    public void OpenKeyboard()
    {
        CanvasKeyboard.Open(CanvasKeyboardObject, inputObject != null ? inputObject : gameObject, CanvasKeyboard.CanvasKeyboardType.ASCIICapable);
    }
    public void CloseKeyboard()
    {
        CanvasKeyboard.Close();
    }

    /// <summary>
    /// Uses reflection to find each component on inputObject with a public instance text property.
    /// Each one is read, cleared and searched for, so if several components expose text, several
    /// searches start. A value that is not a string is passed as null.
    /// </summary>
    public void YouTubeKeywordSearch()
    {

        PrintElrevanDebugTrace(" !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! ");
        if (inputObject != null)
        {
            string val = string.Empty;
            Component[] comps = inputObject.GetComponents(typeof(Component));
            foreach (Component comp in comps)
            {
                var compType = comp.GetType();
                var prop = compType.GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (prop != null)
                {
                    val = prop.GetValue(comp, null) as string;
                    prop.SetValue(comp, string.Empty, null);
                    mElrevanYoutubeSearch.KeywordSearch(val);
                    StateChangeUiHandler(StateSwitchType.CLOSE_KEYBOARD);
                    StateChangeUiHandler(StateSwitchType.YOUTUBE_SEARCH_START);
                }
            }
        }
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    public void CountryCodeCanvasEnter()
    {
        PrintElrevanDebugTrace();
        StateChangeUiHandler(StateSwitchType.ENTER_COUNTRY_CODE_SELECT);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// In language-test mode it only refreshes the test code and stays on the country canvas.
    /// Otherwise it leaves the canvas, stores the code if first-time setup is still in progress,
    /// and starts a new YouTube search with the loading UI.
    /// </summary>
    public void CountryCodeCanvasExit()
    {
        PrintElrevanDebugTrace();
        CountryCodeCanvas mCountryCodeCanvas = canvasCountryCodeSelect.GetComponent<CountryCodeCanvas>();
        if (ElrevanDefines.CountryCodeDefine.LanguageTest)
        {
            if (mCountryCodeCanvas != null)
            {
                mCountryCodeCanvas.testEditLineUpdateCode();
            }
        }
        else
        {
            StateChangeUiHandler(StateSwitchType.EXIT_COUNTRY_CODE_SELECT);
            
            if (CountryCodeInitStateKeeper.Instance.State == CountryCodeInitStateKeeper.CountryCodeInitState.ING)
            {
                mCountryCodeCanvas.StoreCode();
                CountryCodeInitStateKeeper.Instance.State = CountryCodeInitStateKeeper.CountryCodeInitState.DONE;
            }

            mElrevanYoutubeSearch.YoutubeV3Call();
            StateChangeUiHandler(StateSwitchType.YOUTUBE_SEARCH_START);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

    }

    /// <summary>
    /// Returns an empty string when the list is not a YouTube list, so the detection thread then
    /// receives an empty URL.
    /// </summary>
    private string GetThumbnailUrl()
    {
        if (VideoList is YouTubeStreamInfoList)
        {
            YouTubeStreamInfoList target = (YouTubeStreamInfoList)VideoList;
            string url = target.GetThumbnailUrl();
            PrintElrevanDebugTrace(" url:" + url);
            return url;
        }
        PrintElrevanDebugError("VideoList is NOT YouTubeStreamInfoList");
        return string.Empty;
    }

    /// <summary>
    /// Search-done callback. A NEW page type is treated as a fresh search (page 0); any other type
    /// counts as an added page.
    /// </summary>
    public void UpdateSearchDone(VideoProcessStatusBroadcaster broadcaster)
    {
        PrintElrevanDebugTrace("page:" + VideoProcessStatusHandler.Instance.YouTubeSearchPageInfo.page);
        YouTubeSearchDone(VideoProcessStatusHandler.Instance.YouTubeSearchPageInfo.page == ElrevanYoutubeSearch.SearchPageType.NEW);
    }

    /// <summary>
    /// Replaces the loading animation with the error message only when the search reports an error
    /// status.
    /// </summary>
    public void UpdateErrorStatus(VideoProcessStatusBroadcaster broadcaster)
    {
        PrintElrevanDebugTrace();
        if (isYoutubeSearchError())
        {
            AnimationLoadingErrorMessage.ErrorMessage errorMsg = getYouTubeSearchErrorMessage();
            stopLoadingAnimation();
            startErrorMessageAnimation(errorMsg);
        }
    }

    static readonly string INTERNET_CONNECTION_FAIL = "Internet Connection Fail";
    static readonly string YOUTUBE_VIDEO_IS_RESTRICTED = "Video is Restricted";
    static readonly string YOUTUBE_VIDEO_SEARCH_TIMEOUT = "Video Searching Time Out";
    static readonly string VIDEO_IS_NOT_FOUND = "Video is Not Found";

    /// <summary>
    /// Ping failures and unreachable network get the network message. Any other search error
    /// carries its code with the source, search API and category index.
    /// </summary>
    private AnimationLoadingErrorMessage.ErrorMessage getYouTubeSearchErrorMessage()
    {
        ElrevanYoutubeSearch.ErrorStatus errorType = VideoProcessStatusHandler.Instance.YouTubeSearchErrorStatus;
        PrintElrevanDebugTrace("erorr:" + errorType);
        if (errorType == ElrevanYoutubeSearch.ErrorStatus.PING_FAIL
          || errorType == ElrevanYoutubeSearch.ErrorStatus.NETWORK_NOT_REACHABLE)
        {
            return getPingFailErrorMessage((errorType == ElrevanYoutubeSearch.ErrorStatus.PING_FAIL) ? ElrevanNetworkTestControl.NetworkStatus.PING_FAIL : ElrevanNetworkTestControl.NetworkStatus.NETWORK_NOT_REACHABLE);
        }

        return new AnimationLoadingErrorMessage.ErrorMessage()
        {
            mainMessage = INTERNET_CONNECTION_FAIL,
            errorCode = (int)errorType,
            VideoSourceType = SourceList.Instance.CurrentData.sourceType,
            searchApi = (int)mElrevanYoutubeSearch.getSearchPageInfo().api,
            categoryID = YouTubeCateInfoList.Instance.CurrentIndex,
        };
    }

    /// <summary>
    /// Network errors from the ping get the network message; any other error gets the play-error
    /// message for the current source.
    /// </summary>
    private AnimationLoadingErrorMessage.ErrorMessage getStartVideoErrorMessage()
    {
        StartVideoStatus.ErrorStatus errorCode = mStartVideoStatus.errorCode;
        if (mStartVideoStatus.isNetworkError())
        {
            return getPingFailErrorMessage((errorCode == StartVideoStatus.ErrorStatus.PING_FAIL ? ElrevanNetworkTestControl.NetworkStatus.PING_FAIL : ElrevanNetworkTestControl.NetworkStatus.NETWORK_NOT_REACHABLE));
        }

        return getVideoPlayErrorMessage();
    }

    private AnimationLoadingErrorMessage.ErrorMessage getVideoPlayErrorMessage()
    {
        AnimationLoadingErrorMessage.ErrorMessage msg = new AnimationLoadingErrorMessage.ErrorMessage();
        msg.errorType = VideoProcessStatusHandler.ErrorType.VideoPlay;
        msg.errorCode = (int)mStartVideoStatus.errorCode;
        msg.VideoSourceType = SourceList.Instance.CurrentData.sourceType;
        if(mStartVideoStatus.isYouTubeVideo())
        {
            return getYouTubePlayErrorMessage(msg);
        }
        return getLocalFilePlayErrorMessage(msg);
    }

    /// <summary>
    /// A timed-out YouTube preparation gets the timeout text; any other YouTube error gets the
    /// connection text. Either way the current video's ID is attached.
    /// </summary>
    private AnimationLoadingErrorMessage.ErrorMessage getYouTubePlayErrorMessage(AnimationLoadingErrorMessage.ErrorMessage msg)
    {
        if (mStartVideoStatus.isGetVideoInfoTimeout())
        {
            msg.mainMessage = YOUTUBE_VIDEO_SEARCH_TIMEOUT;
        }
        else
        {
            msg.mainMessage = INTERNET_CONNECTION_FAIL;
        }
        msg.videoID = getYoutubeID();
        return msg;
    }

    /// <summary>
    /// Returns an empty string when the current item is missing or not a YouTube stream.
    /// </summary>
    private string getYoutubeID()
    {
        IVideoInfo mCurrentInfo = VideoList.getCurrentInfo();
        if (mCurrentInfo!=null && mCurrentInfo is YouTubeStreamInfo)
        {
            YouTubeStreamInfo youTubeStreamInfo = (YouTubeStreamInfo)mCurrentInfo;
            return youTubeStreamInfo.ID;
        }
        return string.Empty;
    }

    /// <summary>
    /// For local files, the title goes in the videoID field.
    /// </summary>
    private AnimationLoadingErrorMessage.ErrorMessage getLocalFilePlayErrorMessage(AnimationLoadingErrorMessage.ErrorMessage msg)
    {
        msg.mainMessage = VIDEO_IS_NOT_FOUND;
        msg.errorCode = (int)mStartVideoStatus.errorCode;
        msg.videoID = VideoList.getTitle();
        return msg;
    }

    private AnimationLoadingErrorMessage.ErrorMessage getPingFailErrorMessage(ElrevanNetworkTestControl.NetworkStatus errorCode)
    {
        AnimationLoadingErrorMessage.ErrorMessage errorMesg = new AnimationLoadingErrorMessage.ErrorMessage();
        errorMesg.mainMessage = INTERNET_CONNECTION_FAIL;
        errorMesg.errorType = VideoProcessStatusHandler.ErrorType.PING_ERROR;
        errorMesg.errorCode = (int)errorCode;
        return errorMesg;
    }

    /// <summary>
    /// Only this control's own network test counts. Success moves to URI preparation on a worker
    /// thread, and the two failure statuses end the attempt. Any other status does nothing, leaving
    /// the timeout monitor to end the attempt.
    /// </summary>
    public void UpdatePingTestDone(NetworkTestBroadcaster broadcaster)
    {
        if (broadcaster is ElrevanNetworkTestControl)
        {
            PrintElrevanDebugTrace();
            ElrevanNetworkTestControl.NetworkStatus errorCode = NetworkTestControl.mNetworkStatus;
            if (errorCode == ElrevanNetworkTestControl.NetworkStatus.PING_SUCCESS)
            {
                mStartVideoStatus.moveToNextState(StartVideoPreprocess.YOUTUBE_PREPARE_PLAY_URI);
                Loom.StartSingleThread(YoutubePreparePlayUriThread);
            }
            else if (errorCode == ElrevanNetworkTestControl.NetworkStatus.PING_FAIL)
            {
                mStartVideoStatus.errorCode = StartVideoStatus.ErrorStatus.PING_FAIL;
                ExitStartVideoProcessDueToError();
            }
            else if (errorCode == ElrevanNetworkTestControl.NetworkStatus.NETWORK_NOT_REACHABLE)
            {
                mStartVideoStatus.errorCode = StartVideoStatus.ErrorStatus.NETWORK_NOT_REACHABLE;
                ExitStartVideoProcessDueToError();
            }
        }
    }

    /// <summary>
    /// Stops the animation, the timeout monitor and the info coroutine, then shows the error.
    /// Listeners are notified before reset() so they still see the error code. reset() then sets
    /// IDLE, so worker threads that finish later have their transitions refused.
    /// </summary>
    private void ExitStartVideoProcessDueToError()
    {
        stopLoadingAnimation();
        stopVideoProcessTimeOutMonitor();
        StopCoroutine("crGetYouTubeInfo");
        startErrorMessageAnimation(getStartVideoErrorMessage());
        StartVideoStatus.ErrorStatus errorCode = mStartVideoStatus.errorCode;
        notifyListenerVideoPrepareStatus();
        mStartVideoStatus.reset();
    }

    /// <summary>
    /// Ignores broadcasts from any item other than the current one, so a late callback from an
    /// earlier selection cannot advance this attempt.
    /// </summary>
    public void onPreparePlayUriDone(YouTubeInfoUpdateBroadcaster broadcaster)
    {
        IVideoInfo mCurrentInfo = VideoList.getCurrentInfo();
        if (mCurrentInfo.Equals(broadcaster))
        {
            PrintElrevanDebugTrace("broadcaster is right");
            mStartVideoStatus.moveToNextState(StartVideoPreprocess.READY_FOR_INFO_RETRIVAL);
        }
    }
    /// <summary>
    /// Outside the editor, kills the process outright once the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!Application.isEditor)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }


    /// <summary>
    /// State record for one preparation attempt. Worker threads write filePathStatus, flag2D3D,
    /// is3D2DdectectSuccess and state, and the coroutine writes isYouTubeInfoDone and
    /// mVideo360Info. The main thread reads them all.
    /// </summary>
    private class StartVideoStatus
    {
        public YouTubeStreamInfo.Video360Info mVideo360Info;
        public StartVideoPreprocess state;
        public FilePathStatus filePathStatus;
        public bool isYouTubeInfoDone;
        public bool is3D2DdectectSuccess;
        public int flag2D3D;
        public ErrorStatus errorCode;
        public enum FilePathStatus
        {
            IDLE,
            SUCCESS,
            FILE_CANNOT_RESOLVE
        }

        public enum ErrorStatus
        {
            NONE,
            PING_FAIL,
            NETWORK_NOT_REACHABLE,
            FILE_CANNOT_RESOLVE,
            TIME_OUT,
        }

        public StartVideoStatus()
        {
            reset();
        }
        public void moveToTheFirstState()
        {
            reset();
            state = StartVideoPreprocess.START;
        }
        /// <summary>
        /// Refused whenever the current state is IDLE. So moves only take effect between
        /// moveToTheFirstState and the next reset(). Example: after a timeout reset, the detection
        /// thread's move to READ_TO_PLAY returns false and is only logged.
        /// </summary>
        public bool moveToNextState(StartVideoPreprocess next)
        {
            if (isStartVideoProcessCancel())
            {
                Debug.Log("ERROR StartVideoProcess is Cancel");
                return false;
            }
            state = next;
            return true;
        }

        private bool isStartVideoProcessCancel()
        {
            return (state == StartVideoPreprocess.IDLE);
        }

        /// <summary>
        /// Chooses Java-side detection per source from its configured detection type. Local photos
        /// never match.
        /// </summary>
        public bool isDetectByOpenCV()
        {
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
              && (ElrevanDefines.ElrevanVideoControl.Youtube3DDetectType == ElrevanDefines.Auto3DDetection.Type.OPENCV))
            {
                return true;
            }
            else if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360
              && (ElrevanDefines.ElrevanVideoControl.Youtube3603DDetectType == ElrevanDefines.Auto3DDetection.Type.OPENCV))
            {
                return true;
            }
            else if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO
              && (ElrevanDefines.ElrevanVideoControl.LocalVideo3DDetectType == ElrevanDefines.Auto3DDetection.Type.OPENCV))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tag detection applies only to the two YouTube sources, each with its own configured
        /// type.
        /// </summary>
        public bool isDetectByYoutubeTag()
        {
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
              && (ElrevanDefines.ElrevanVideoControl.Youtube3DDetectType == ElrevanDefines.Auto3DDetection.Type.TAG))
            {
                return true;
            }
            else if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360
              && (ElrevanDefines.ElrevanVideoControl.Youtube3603DDetectType == ElrevanDefines.Auto3DDetection.Type.TAG))
            {
                return true;
            }
            return false;
        }

        public bool isNeed3DDetection()
        {
            return (isDetectByYoutubeTag() || isDetectByOpenCV());
        }

        /// <summary>
        /// Same conditions as isDetectByYoutubeTag: tag detection is the only case that needs the
        /// YouTube info fetched by crGetYouTubeInfo.
        /// </summary>
        public bool isNeedYoutubeContentDetail()
        {
            if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
              && (ElrevanDefines.ElrevanVideoControl.Youtube3DDetectType == ElrevanDefines.Auto3DDetection.Type.TAG))
            {
                return true;
            }
            else if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360
              && (ElrevanDefines.ElrevanVideoControl.Youtube3603DDetectType == ElrevanDefines.Auto3DDetection.Type.TAG))
            {
                return true;
            }
            return false;
        }

        public bool isYouTubeVideo()
        {
            return (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE
              || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360);
        }

        public bool isError()
        {
            return (errorCode != ErrorStatus.NONE);
        }

        public bool isFilePathGetDone()
        {
            return (filePathStatus != FilePathStatus.IDLE);
        }

        public bool isGetFilePathError()
        {
            return (errorCode == ErrorStatus.FILE_CANNOT_RESOLVE);
        }

        public bool isNetworkError()
        {
            return (errorCode == ErrorStatus.PING_FAIL || errorCode == ErrorStatus.NETWORK_NOT_REACHABLE);
        }

        public bool isGetVideoInfoTimeout()
        {
            return (errorCode == ErrorStatus.TIME_OUT);
        }

       

        public bool isFilePathGetSuccess()
        {
            return (filePathStatus == FilePathStatus.SUCCESS);
        }

        /// <summary>
        /// Without tag detection, a resolved path, successful or not, is enough. With it, both the
        /// path and the YouTube info are needed. Example: path SUCCESS with info still pending
        /// returns false.
        /// </summary>
        public bool isInfoRetrivalDone()
        {
            bool ret = false;
            if (isNeedYoutubeContentDetail())
            {
                if (isFilePathGetDone() && isYouTubeInfoDone)
                {
                    ret = true;
                }
            }
            else
            {
                if (isFilePathGetDone())
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Done and successful only when the path resolved. A failed path after retrieval completes
        /// gives false here, and CheckVideoPlayPrprocess turns that into FILE_CANNOT_RESOLVE.
        /// </summary>
        public bool isInfoRetrivalSuccess()
        {
            return (isInfoRetrivalDone() && isFilePathGetSuccess());
        }

        /// <summary>
        /// Returns the record to IDLE, which also cancels any attempt still running, and clears
        /// every result field.
        /// </summary>
        public void reset()
        {
            state = StartVideoPreprocess.IDLE;
            filePathStatus = FilePathStatus.IDLE;
            errorCode = ErrorStatus.NONE;
            isYouTubeInfoDone = false;
            this.is3D2DdectectSuccess = false;
            this.flag2D3D = 0;
            mVideo360Info = null;
        }
    }


    /// <summary>
    /// Lazily created singleton. It starts as DONE when the country code storage is already
    /// initialised, and as NOT_INIT otherwise.
    /// </summary>
    private class CountryCodeInitStateKeeper
    {
        public enum CountryCodeInitState
        {
            NOT_INIT,
            ING,
            DONE
        }
        public CountryCodeInitState State;

        private static CountryCodeInitStateKeeper instance = null;
        private CountryCodeInitStateKeeper()
        {
            if (CountryCodeHandler.Instance.isCodeStorageInitialize())
            {
                State = CountryCodeInitState.DONE;
            }
            else
            {
                State = CountryCodeInitState.NOT_INIT;
            }
        }

        public static CountryCodeInitStateKeeper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CountryCodeInitStateKeeper();
                }
                return instance;
            }
        }
    }

    /// <summary>
    /// Null until the first listener registers; notify does nothing while it is null.
    /// </summary>
    private List<VideoPrepareProcessListener> StatusListeners = null;

    /// <summary>
    /// An error takes precedence over the state. Both network error codes map to
    /// ERROR_NETWORK_NOT_REACHABLE. START and READ_TO_PLAY map to START and DONE, and everything
    /// else stays IDLE.
    /// </summary>
    private VideoPrepareStatus TransferToVideoPrepareStatus()
    {
        VideoPrepareStatus prepareStatus = VideoPrepareStatus.IDLE;
        if (mStartVideoStatus.isError())
        {
            if (mStartVideoStatus.isNetworkError())
            {
                prepareStatus = VideoPrepareStatus.ERROR_NETWORK_NOT_REACHABLE;
            }
            else if (mStartVideoStatus.isGetVideoInfoTimeout())
            {
                prepareStatus = VideoPrepareStatus.ERROR_TIMEOUT;
            }
            else if (mStartVideoStatus.isGetFilePathError())
            {
                prepareStatus = VideoPrepareStatus.ERROR_FILE_CANNOT_RESOLVE;
            }
        }
        else if (mStartVideoStatus.state == StartVideoPreprocess.START)
        {
            prepareStatus = VideoPrepareStatus.START;
        }
        else if (mStartVideoStatus.state == StartVideoPreprocess.READ_TO_PLAY)
        {
            prepareStatus = VideoPrepareStatus.DONE;
        }
        return prepareStatus;
    }

    /// <summary>
    /// Listeners hear only three things: the START state, the READ_TO_PLAY state, or an error. Any
    /// other state is filtered out before conversion.
    /// </summary>
    private void notifyListenerVideoPrepareStatus()
    {
        if (StatusListeners == null)
        {
            return;
        }
        if (!mStartVideoStatus.isError() && (mStartVideoStatus.state != StartVideoPreprocess.START && mStartVideoStatus.state != StartVideoPreprocess.READ_TO_PLAY))
        {
            return;
        }
        VideoPrepareStatus prepareStatus = TransferToVideoPrepareStatus();
        foreach (VideoPrepareProcessListener value in StatusListeners)
        {
            value.UpdateStatus(this, prepareStatus);
        }
    }

    /// <summary>
    /// The list is created on the first registration. Registering the same listener again is
    /// ignored, so each listener is notified once per update.
    /// </summary>
    public void RegisterListener(VideoPrepareProcessListener listener)
    {
        PrintElrevanDebugTrace();
        if (StatusListeners == null)
        {
            StatusListeners = new List<VideoPrepareProcessListener>();
        }
        if (!StatusListeners.Contains(listener))
        {
            PrintElrevanDebugTrace("add " + listener.GetHashCode());
            StatusListeners.Add(listener);
        }
        else
        {
            PrintElrevanDebugTrace("it's contain " + listener.GetHashCode());
        }
    }
    /// <summary>
    /// Does nothing before any registration; an unknown listener is only logged.
    /// </summary>
    public void unregisterListener(VideoPrepareProcessListener listener)
    {
        if (StatusListeners == null)
        {
            return;
        }
        if (StatusListeners.Contains(listener))
        {
            PrintElrevanDebugTrace("remove " + listener.GetHashCode());
            StatusListeners.Remove(listener);
        }
        else
        {
            PrintElrevanDebugTrace("it's NOT contain " + listener.GetHashCode());
        }
    }

    /// <summary>
    /// Logs only when both the global debug switch and this class's DebugEnable are on. Frame depth
    /// 2 names the method that called this one. The error variant below logs unconditionally.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }
    private void PrintElrevanDebugError(string message = "")
    {
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }
    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            Debug.Log("elrevan_tag " + message);
        }
    }
    private string GetMethod(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    private string GetTypeName()
    {
        return GetType().ToString();
    }
    private int GetLineNumber(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
    /// <summary>
    /// Static, so it switches trace logging for every instance of this class at once.
    /// </summary>
    private static bool DebugEnable = true;

}
