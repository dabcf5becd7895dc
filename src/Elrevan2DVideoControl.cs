/*
 * Drives a 2D media-browsing screen. Start looks up its panels and sprites once. The tool panel
 * then switches between local-video, local-photo and YouTube modes, and the canvas rotates between
 * portrait (for keyboard entry) and landscape-left. Two polling coroutines follow background work:
 * one tracks a YouTube search through callbacks from ElrevanYoutubeSearch, the other tracks video
 * play preparation reported by ElrevanVideoControl. The callbacks mostly just write status fields,
 * and each coroutine turns those fields into prompt messages and overlay changes every 0.1 s, then
 * unregisters itself on a terminal state. Every public method relies on Start having filled the
 * fields first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using TeamUtility.IO;

using System;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Implements both listener interfaces so it can register itself with the search component and the
/// video-control component while a monitor coroutine runs.
/// </summary>
public class Elrevan2DVideoControl : MonoBehaviour, VideoPrepareProcessListener, YoutubeSearchStatusListener
{
    /// <summary>
    /// Root of the hierarchy; it carries the ElrevanVideoControl that receives source selection and
    /// folder navigation.
    /// </summary>
    private GameObject videoCtrlSys;
    private GameObject proOnlyPanel;
    private GameObject toolPanel;
    private GameObject titleText;
    private GameObject functionButton;
    private GameObject countryCodeButton;
    private GameObject searchButton;
    private GameObject categoryListScrollView;
    private GameObject videoListScrollView;
    private GameObject countryCodePanel;
    private GameObject countryCodeListScrollView;
    private GameObject countryCodeSearchButton;
    private GameObject searchPanel;
    private GameObject inputField;
    private GameObject searchPanelIcon;
    private GameObject searchVoiceButton;
    private GameObject searchPanelButton;
    private GameObject sourcePanel;
    /// <summary>
    /// Full-screen overlay made active while a video is being prepared and inactive again after a
    /// preparation error.
    /// </summary>
    private GameObject BlockUserInteractive;

    private ElrevanYoutubeSearch mElrevanYoutubeSearch;
    private ElrevanVideoControl mElrevanVideoControl;

    private GameObject PromptMessage;
    /// <summary>
    /// Set while parseVoiceResult runs, so repeated crVoiceResult calls do not start a second
    /// polling coroutine.
    /// </summary>
    private bool voiceResultFlag;

    /// <summary>
    /// Loaded once in Start, so later checks such as functionButton's sprite == icon_back compare
    /// against these same references; the function button's current sprite is how the code tells
    /// folder-back mode from category-dropdown mode.
    /// </summary>
    private Sprite icon_back;
    private Sprite icon_down;
    private Sprite icon_country_code;
    private Sprite icon_youtube_search;
    private Sprite icon_local_video_select;
    private Sprite icon_local_video_unselect;
    private Sprite icon_youtube_select;
    private Sprite icon_youtube_unselect;
    private Sprite icon_local_photo_select;
    private Sprite icon_local_photo_unselect;

    /// <summary>
    /// Starts at -1 so the first SwitchToolPanelButton call, made from Start, is not rejected as a
    /// repeat of the current source.
    /// </summary>
    private int localCurrentSrcType = -1;

    /// <summary>
    /// YouTube Search monitor
    /// </summary>
    public enum YouTubeSearchStatus
    {
        IDLE,
        START,
        WIP,
        DONE,
        ERROR_NETWORK,
        ERROR_YOUTUBE_SEARCH,
        CANCEL
    };

    /// <summary>
    /// Prompt texts passed to showPromptMessage by the two status handlers.
    /// </summary>
    private static String PREPARE_VIDEO_START                    = "Prepare Video";
    private static String PREPARE_VIDEO_WIP                      = "Prepare . . . ";
    private static String PREPARE_VIDEO_ERROR_NETWORK_NOT_REACHABLE = "Network Error";
    private static String PREPARE_VIDEO_ERROR_FILE_CANNOT_RESOLVE   = "Get Video Error";
    private static String PREPARE_VIDEO_ERROR_TIMEOUT               = "Timeout Error";

    private static String YOUTUBE_SEARCH_START                   = "Search START";
    private static String YOUTUBE_SEARCH_WIP                     = "Loading . . . ";
    private static String YOUTUBE_SEARCH_NETWORK_ERROR           = "Network Error";
    private static String YOUTUBE_SEARCH_DOWNLOAD_ERROR          = "Download Error";
    private static String YOUTUBE_SEARCH_CANCEL                  = "Search Cancel";
    private static String YOUTUBE_SEARCH_DONE                    = "Search Finish";

    /// <summary>
    /// Written by the listener callbacks and read by crYouTubeSearchMonitor on its 0.1 s ticks.
    /// </summary>
    private YouTubeSearchStatus youTubeSearchStatus;
    private ElrevanYoutubeSearch.ErrorStatus youTubeSearchErrorStatus;
    /// <summary>
    /// Realtime timestamp of entering WIP or of the last "Loading" prompt; isTimeElapsed measures
    /// the repeat period from it.
    /// </summary>
    private float YouTubeSearchLastMessageSendTime;

    private VideoPrepareStatus videoPrepareStatus;
    /// <summary>
    /// Set when crVideoPlayPrepareMonitor begins; isTimeoutVideoPlayPrepare measures the time limit
    /// from it.
    /// </summary>
    private float VideoPlayPrepareStartTime;

    /// <summary>
    /// Tracing needs both this flag and ElrevanDefines.DEBUG_LOG_ENABLE to be true.
    /// </summary>
    private static bool DebugEnable = false;

    /// <summary>
    /// Resolves every child by its name path. Transform lookups return null for a missing name, so
    /// a renamed child makes the following .gameObject access throw and leaves the later fields
    /// unset.
    /// </summary>
    void Start()
    {
        videoCtrlSys                = gameObject.transform.root.gameObject;
        proOnlyPanel                = gameObject.transform.FindChild("ProOnlyPanel").gameObject;
        toolPanel                   = gameObject.transform.FindChild("ToolPanel").gameObject;
        functionButton              = toolPanel.transform.FindChild("FunctionButton").gameObject;
        titleText                   = functionButton.transform.FindChild("TitleText").gameObject;
        countryCodeButton           = toolPanel.transform.FindChild("CountryCodeButton").gameObject;
        searchButton                = toolPanel.transform.FindChild("SearchButton").gameObject;
        categoryListScrollView      = toolPanel.transform.FindChild("CategoryListScrollView").gameObject;
        videoListScrollView         = gameObject.transform.FindChild("VideoListScrollView").gameObject;
        countryCodePanel            = gameObject.transform.FindChild("CountryCodePanel").gameObject;
        countryCodeListScrollView   = countryCodePanel.transform.FindChild("CountryCodeListScrollView").gameObject;
        countryCodeSearchButton     = countryCodeListScrollView.transform.FindChild("SearchButton").gameObject;
        searchPanel                 = gameObject.transform.FindChild("SearchPanel").gameObject;
        inputField                  = searchPanel.transform.FindChild("InputField").gameObject;
        searchPanelIcon             = searchPanel.transform.FindChild("IconButton").gameObject;
        searchVoiceButton           = searchPanel.transform.FindChild("VoiceButton").gameObject;
        searchPanelButton           = searchPanel.transform.FindChild("SearchButton").gameObject;
        sourcePanel                 = gameObject.transform.FindChild("SourcePanel").gameObject;

        // The search component sits on an "EventHandler" child of the root object. Both monitor
        // start/stop pairs and OnDisable call into these two components, so they must exist.
        mElrevanYoutubeSearch           = gameObject.transform.root.gameObject.transform.FindChild("EventHandler").GetComponent<ElrevanYoutubeSearch>();
        mElrevanVideoControl            = videoCtrlSys.GetComponent<ElrevanVideoControl>();

        BlockUserInteractive        = gameObject.transform.FindChild("BlockUserInteractive").gameObject;
        PromptMessage               = gameObject.transform.FindChild("PromptMessage").gameObject;

        icon_back                   = Resources.Load<Sprite>("icon/2DScreen/icon_back");
        icon_down                   = Resources.Load<Sprite>("icon/2DScreen/icon_down");
        icon_country_code           = Resources.Load<Sprite>("icon/2DScreen/icon_global");
        icon_youtube_search         = Resources.Load<Sprite>("icon/2DScreen/icon_search");
        icon_local_video_select     = Resources.Load<Sprite>("icon/2DScreen/btn_my video_h");
        icon_local_video_unselect   = Resources.Load<Sprite>("icon/2DScreen/btn_my video");
        icon_youtube_select         = Resources.Load<Sprite>("icon/2DScreen/btn_youtube_h");
        icon_youtube_unselect       = Resources.Load<Sprite>("icon/2DScreen/btn_youtube");
        icon_local_photo_select     = Resources.Load<Sprite>("icon/2DScreen/btn_my photo_h");
        icon_local_photo_unselect   = Resources.Load<Sprite>("icon/2DScreen/btn_my photo");

        // Order matters here: default visibility first, then an empty title, then the saved
        // "MediaSource" preference picks the mode. PlayerPrefs.GetInt yields 0 when the key is
        // absent, so the enum member with value 0 is chosen on first run.
        InitObjectActive();
        SetToolPanelTitleText(string.Empty);
        SwitchToolPanelButton((SourceList.SourceType)PlayerPrefs.GetInt("MediaSource"));
    }

    void Update()
    {
        // Closes the open category dropdown on a click, but only when some object is selected and
        // that object is not tagged "2DCategory". A click that leaves nothing selected keeps the
        // dropdown open.
        if (InputManager.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject && categoryListScrollView.activeSelf && EventSystem.current.currentSelectedGameObject.tag != "2DCategory")
        {
            categoryListScrollView.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the overlay and prompt and stops both monitors, so neither component keeps this object
    /// registered as a listener while it is disabled.
    /// </summary>
    void OnDisable()
    {
        PrintElrevanDebugTrace("BlockUserInteractive.SetActive(false)");
        BlockUserInteractive.SetActive(false);
        stopMonitorYouTubeSearch();
        stopMonitorVideoPlayPrepare();
        PromptMessage.SetActive(false);
    }

    /// <summary>
    /// Returns true when the escape key was consumed here, and false so the caller can handle it.
    /// In local modes it only acts while the function button is enabled and shows the back icon,
    /// i.e. inside a folder, and it returns to the directory list. In YouTube mode it only closes
    /// an open country-code panel.
    /// </summary>
    public bool checkDoEscapeKey()
    {
        bool doEscape = false;

        switch (SourceList.Instance.CurrentData.sourceType)
        {
            case SourceList.SourceType.LOCAL_VIDEO:
            case SourceList.SourceType.LOCAL_PHOTO:
                if (functionButton.GetComponent<Button>().enabled && functionButton.GetComponent<Image>().sprite == icon_back)
                {
                    SetToolPanelFunctionBtnEnable(false);
                    SetToolPanelTitleText("Directories");
                    videoCtrlSys.GetComponent<ElrevanVideoControl>().ClickBackToFolder();
                    doEscape = true;
                }
                break;
            case SourceList.SourceType.YOUTUBE:
                if (countryCodePanel.activeSelf)
                {
                    countryCodePanel.SetActive(false);
                    doEscape = true;
                }
                break;
            default:
                break;
        }

        return doEscape;
    }

    /// <summary>
    /// Entry point for voice input; the flag check lets only one polling coroutine exist at a time.
    /// </summary>
    public void crVoiceResult()
    {
        if (!voiceResultFlag)
        {
            StartCoroutine(parseVoiceResult(0.5f));
        }
    }

    /// <summary>
    /// Empties the input field, then polls it every interval seconds until text appears or the
    /// search panel closes. After that it reads the recognizer's result list. A non-null list puts
    /// its first entry in the field and starts the search through OnEndEditInputField. The loop can
    /// also end because the panel closed, and the result is still checked in that case.
    /// </summary>
    private IEnumerator parseVoiceResult(float interval)
    {
        voiceResultFlag = true;
        inputField.GetComponent<InputField>().text = string.Empty;

        String inputText = inputField.GetComponent<InputField>().text;
        while (inputText.Length == 0 && searchPanel.activeSelf)
        {
            yield return new WaitForSeconds(interval);
            inputText = inputField.GetComponent<InputField>().text;
        }

        List<String> result = searchPanel.GetComponent<SpeechToTextHandler>().getRecognizedResult();

        if (result != null)
        {
            inputField.GetComponent<InputField>().text = result[0];
            OnEndEditInputField();
        }

        voiceResultFlag = false;
    }

    /// <summary>
    /// Default layout before any source is chosen: the list, toolbar and source bar are visible;
    /// the country and search buttons, dropdown and overlay panels are hidden until YouTube mode
    /// turns them on.
    /// </summary>
    void InitObjectActive()
    {
        videoListScrollView.SetActive(true);
        toolPanel.SetActive(true);
        titleText.SetActive(true);
        functionButton.SetActive(true);
        countryCodeButton.SetActive(false);
        searchButton.SetActive(false);
        categoryListScrollView.SetActive(false);
        sourcePanel.SetActive(true);
        countryCodePanel.SetActive(false);
        searchPanel.SetActive(false);
    }

    /// <summary>
    /// The int from the UI event is cast straight to SourceType, so each source button's value must
    /// equal the enum's integer.
    /// </summary>
    public void OnClickSourceSelect(int value)
    {
        SwitchToolPanelButton((SourceList.SourceType)value);
    }

    public void OnClickCountryCodeToolButton()
    {
        countryCodePanel.SetActive(true);
    }

    public void OnClickSearchToolButton()
    {
        searchPanel.SetActive(true);
    }

    /// <summary>
    /// Portrait layout for keyboard entry. The reference resolution becomes 1080x1920 and no
    /// element is rotated. Offsets are laid along y: tool, search and country panels at +887 (top),
    /// source bar at -879 (bottom), prompt at -700.
    /// </summary>
    void Portrait2DScreen()
    {
        
        gameObject.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        videoListScrollView.transform.localEulerAngles = new Vector3(0, 0, 0);
        proOnlyPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        toolPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        toolPanel.transform.localPosition = new Vector3(0, +887, 0);
        searchPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        searchPanel.transform.localPosition = new Vector3(0, +887, 0);
        countryCodePanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        countryCodePanel.transform.localPosition = new Vector3(0, +887, 0);
        sourcePanel.transform.localEulerAngles = new Vector3(0, 0, 0);
        sourcePanel.transform.localPosition = new Vector3(0, -879, 0);
        BlockUserInteractive.transform.localEulerAngles = new Vector3(0, 0, 0);
        PromptMessage.transform.localEulerAngles = new Vector3(0, 0, 0);
        PromptMessage.transform.localPosition = new Vector3(0, -700, 0);
    }

    /// <summary>
    /// Landscape-left layout. Every element gets a 90-degree z rotation, and each portrait offset
    /// turns with it. Rotating (0, +887) a quarter turn gives (-887, 0) for the top panels, and (0,
    /// -879) gives (+879, 0) for the source bar, so the arrangement matches portrait turned on its
    /// side.
    /// </summary>
    void LandscapeLeft2DScreen()
    {
        gameObject.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        videoListScrollView.transform.localEulerAngles = new Vector3(0, 0, 90);
        proOnlyPanel.transform.localEulerAngles = new Vector3(0, 0, 90);
        toolPanel.transform.localEulerAngles = new Vector3(0, 0, 90);
        toolPanel.transform.localPosition = new Vector3(-887, 0, 0);
        searchPanel.transform.localEulerAngles = new Vector3(0, 0, 90);
        searchPanel.transform.localPosition = new Vector3(-887, 0, 0);
        countryCodePanel.transform.localEulerAngles = new Vector3(0, 0, 90);
        countryCodePanel.transform.localPosition = new Vector3(-887, 0, 0);
        sourcePanel.transform.localEulerAngles = new Vector3(0, 0, 90);
        sourcePanel.transform.localPosition = new Vector3(879, 0, 0);
        BlockUserInteractive.transform.localEulerAngles = new Vector3(0, 0, 90);
        PromptMessage.transform.localEulerAngles = new Vector3(0, 0, 90);
        PromptMessage.transform.localPosition = new Vector3(700, 0, 0);
    }

    /// <summary>
    /// Unity calls this on pause and on resume. Either way the screen is put back in landscape-left
    /// with the matching layout, which also undoes a portrait switch left over from keyboard entry.
    /// </summary>
    void OnApplicationPause()
    {
        if (Screen.orientation != ScreenOrientation.LandscapeLeft)
        {
            //To Landscape Left
            LandscapeLeft2DScreen();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    /// <summary>
    /// Called when the keyboard is requested; the layout changes only when the orientation actually
    /// changes, so repeated calls do nothing.
    /// </summary>
    public void OnTriggderKeyBoard()
    {
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            //To Portrait
            Portrait2DScreen();
            Screen.orientation = ScreenOrientation.Portrait;
        }
    }

    /// <summary>
    /// Always returns to landscape first, even when the field is empty. Non-empty text clears the
    /// thumbnails, starts a keyword search, and then restarts the search monitor, which registers
    /// the listener and resets the status to IDLE before polling.
    /// </summary>
    public void OnEndEditInputField()//only for youtube search
    {
        if (Screen.orientation != ScreenOrientation.LandscapeLeft)
        {
            //To Landscape Left
            LandscapeLeft2DScreen();
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        if (inputField.GetComponent<InputField>().text.Length != 0)
        {
            videoListScrollView.GetComponent<Elrevan2DThumbnailScrollView>().ClearThumbnail();
            mElrevanYoutubeSearch.KeywordSearch(inputField.GetComponent<InputField>().text);
            startMonitorYouTubeSearch();
            categoryListScrollView.GetComponent<Elrevan2DCategoryScrollView>().RefeshContent();
        }
    }

    /// <summary>
    /// The current sprite decides the action. The back icon returns to the directory list and hides
    /// the button again, since the root directory has no back. The down icon toggles the category
    /// dropdown. Any other sprite does nothing.
    /// </summary>
    public void OnClickFunctionButton()
    {
        if (functionButton.GetComponent<Image>().sprite == icon_back)
        {
            SetToolPanelFunctionBtnEnable(false);
            SetToolPanelTitleText("Directories");
            videoCtrlSys.GetComponent<ElrevanVideoControl>().ClickBackToFolder();
        }
        else if (functionButton.GetComponent<Image>().sprite == icon_down)
        {
            categoryListScrollView.SetActive(!categoryListScrollView.activeSelf);
        }
    }

    /// <summary>
    /// Turning off both Image and Button hides the function button and stops it from taking clicks;
    /// its GameObject stays active.
    /// </summary>
    public void SetToolPanelFunctionBtnEnable(bool on)
    {
        functionButton.GetComponent<Image>().enabled = on;
        functionButton.GetComponent<Button>().enabled = on;
    }

    public void SetToolPanelTitleText(string str)
    {
        titleText.GetComponent<Text>().text = str;
    }

    /// <summary>
    /// Resets all three source buttons to their unselected sprites and then highlights the one
    /// matching type; a type outside the three cases leaves all unselected.
    /// </summary>
    private void UpdateSourceButtonImage(SourceList.SourceType type)
    {
        GameObject localVideoBtn    = sourcePanel.transform.FindChild("LocalVideoButton").gameObject;
        GameObject youTubeBtn       = sourcePanel.transform.FindChild("YouTubeButton").gameObject;
        GameObject localPhotoBtn    = sourcePanel.transform.FindChild("LocalPhotoButton").gameObject;

        localVideoBtn.GetComponent<Image>().sprite = icon_local_video_unselect;
        youTubeBtn.GetComponent<Image>().sprite = icon_youtube_unselect;
        localPhotoBtn.GetComponent<Image>().sprite = icon_local_photo_unselect;

        switch (type)
        {
            case SourceList.SourceType.LOCAL_VIDEO:
                localVideoBtn.GetComponent<Image>().sprite = icon_local_video_select;
                break;
            case SourceList.SourceType.YOUTUBE:
                youTubeBtn.GetComponent<Image>().sprite = icon_youtube_select;
                break;
            case SourceList.SourceType.LOCAL_PHOTO:
                localPhotoBtn.GetComponent<Image>().sprite = icon_local_photo_select;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing when type equals the current source, so repeated clicks neither restart the
    /// search monitor nor re-notify the video control. Otherwise it starts or stops the YouTube
    /// monitor, updates the source buttons, tells ElrevanVideoControl about the new source, and
    /// then configures the toolbar for that mode.
    /// </summary>
    private void SwitchToolPanelButton(SourceList.SourceType type)
    {
        if (localCurrentSrcType == (int)type)
        {
            return;
        }

        if (type == SourceList.SourceType.YOUTUBE)
        {
            startMonitorYouTubeSearch();
        }
        else
        {
            stopMonitorYouTubeSearch();
        }

        UpdateSourceButtonImage(type);

        // Hidden for every source and shown again only in the YouTube branch below.
        proOnlyPanel.SetActive(false);
        localCurrentSrcType = (int)type;
        videoCtrlSys.GetComponent<ElrevanVideoControl>().ClickSourceSelect((int)type);
        switch (type)
        {
            case SourceList.SourceType.LOCAL_VIDEO:
            case SourceList.SourceType.LOCAL_PHOTO:
                countryCodePanel.SetActive(false);
                searchPanel.SetActive(false);
                SetToolPanelTitleText("Directories");
                SetToolPanelFunctionBtnEnable(false);
                functionButton.GetComponent<Image>().sprite = icon_back;
                countryCodeButton.SetActive(false);
                searchButton.SetActive(false);
                break;
            case SourceList.SourceType.YOUTUBE:
                proOnlyPanel.SetActive(true);
                // The YouTube title is the currently selected category's title rather than a fixed
                // string.
                SetToolPanelTitleText(YouTubeCateInfoList.Instance.CurrentData.Title);
                SetToolPanelFunctionBtnEnable(true);
                functionButton.GetComponent<Image>().sprite = icon_down;
                countryCodeButton.SetActive(true);
                searchButton.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns both search fields to their neutral values; used on monitor start, on stop and when
    /// the coroutine exits.
    /// </summary>
    private void resetYouTubeSearchVariable()
    {
        youTubeSearchStatus = YouTubeSearchStatus.IDLE;
        youTubeSearchErrorStatus = ElrevanYoutubeSearch.ErrorStatus.NONE;
    }

    /// <summary>
    /// Restarting by name stops any running monitor before the new one starts, so at most one
    /// search-monitor coroutine exists. StopCoroutine with a string only affects coroutines started
    /// with the same string, which is why both calls use the name.
    /// </summary>
    public void startMonitorYouTubeSearch()
    {
        PrintElrevanDebugTrace("register youtube search status listener " + GetHashCode());
        mElrevanYoutubeSearch.RegisterListener(this);
        StopCoroutine("crYouTubeSearchMonitor");
        resetYouTubeSearchVariable();
        PrintElrevanDebugTrace("start coroutine crYouTubeSearchMonitor");
        StartCoroutine("crYouTubeSearchMonitor");
    }

    /// <summary>
    /// Unregisters first, so no callback can change the status after the reset below.
    /// </summary>
    public void stopMonitorYouTubeSearch()
    {
        PrintElrevanDebugTrace("un-register youtube search status listener " + GetHashCode());
        mElrevanYoutubeSearch.unregisterListener(this);
        PrintElrevanDebugTrace("stop coroutine crYouTubeSearchMonitor");
        StopCoroutine("crYouTubeSearchMonitor");
        resetYouTubeSearchVariable();
    }

    /// <summary>
    /// True for the four end states; IDLE, START and WIP keep the monitor polling.
    /// </summary>
    private bool isYoutubeSearchEnd()
    {
        return (youTubeSearchStatus == YouTubeSearchStatus.DONE
                || youTubeSearchStatus == YouTubeSearchStatus.ERROR_NETWORK
                || youTubeSearchStatus == YouTubeSearchStatus.ERROR_YOUTUBE_SEARCH
                || youTubeSearchStatus == YouTubeSearchStatus.CANCEL);
    }

    /// <summary>
    /// Strictly greater than period, measured against the last prompt time only. The value is
    /// sampled on 0.1 s ticks, so a repeat can arrive up to one tick late.
    /// </summary>
    private bool isTimeElapsed(float period)
    {
        bool     isElapsed = false;
        float     currTime = UnityEngine.Time.realtimeSinceStartup;
        PrintElrevanDebugTrace ("" + currTime + " - " + YouTubeSearchLastMessageSendTime+ " = " + (currTime - YouTubeSearchLastMessageSendTime) + "  (peroid) " + period);
        if (currTime - YouTubeSearchLastMessageSendTime > period)
        {
            isElapsed = true;
        }

        PrintElrevanDebugTrace("isElapsed:" + isElapsed);
        return (isElapsed);

    }

    /// <summary>
    /// START becomes WIP and stamps the time. WIP re-shows the loading prompt each time the
    /// configured period has passed since the last stamp; with a period of 3 s, for example, it
    /// appears about every 3 s while the search runs. Error and cancel states show their message,
    /// and DONE shows nothing.
    /// </summary>
    void YoutubeSearchStatusHandler()
    {
        PrintElrevanDebugTrace("youTubeSearchStatus:" + youTubeSearchStatus);
        switch (youTubeSearchStatus)
        {
            case YouTubeSearchStatus.START:
                youTubeSearchStatus = YouTubeSearchStatus.WIP;
                YouTubeSearchLastMessageSendTime = Time.realtimeSinceStartup;
                break;
            case YouTubeSearchStatus.WIP:
                if (isTimeElapsed(ElrevanDefines.Elrevan2DVideoControl.YOUTUBE_SEARCH_WAITING_MESSAGE_PERIOD))
                {
                    showPromptMessage(YOUTUBE_SEARCH_WIP);
                    YouTubeSearchLastMessageSendTime = Time.realtimeSinceStartup;
                }
                break;
            case YouTubeSearchStatus.ERROR_NETWORK:
                showPromptMessage(YOUTUBE_SEARCH_NETWORK_ERROR);
                break;
            case YouTubeSearchStatus.ERROR_YOUTUBE_SEARCH:
                showPromptMessage(YOUTUBE_SEARCH_DOWNLOAD_ERROR);
                break;
            case YouTubeSearchStatus.CANCEL:
                showPromptMessage(YOUTUBE_SEARCH_CANCEL);
                break;
            case YouTubeSearchStatus.DONE:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The handler runs before the end check, so an end state's message is shown exactly once on
    /// the tick that ends the loop. Afterwards the listener is removed and the status reset, so
    /// later callbacks are ignored until startMonitorYouTubeSearch runs again.
    /// </summary>
    IEnumerator crYouTubeSearchMonitor()
    {
        while (true)
        {
            YoutubeSearchStatusHandler();
            if (isYoutubeSearchEnd())
            {
                PrintElrevanDebugTrace("leave coroutine crYouTubeSearchMonitor");
                break;
            }
            yield return new WaitForSeconds(0.1f);
        }

        PrintElrevanDebugTrace("un-register youtube search status listener " + GetHashCode());
        mElrevanYoutubeSearch.unregisterListener(this);
        resetYouTubeSearchVariable();
    }

    #region implement YoutubeSearchStatusListener
    /// <summary>
    /// Implement YoutubeSearchStatusListener
    /// </summary>
    /// <param name="broadcaster"></param>
    /// <param name="status"></param>
    public void UpdateSearchStatus (YoutubeSearchStatusBroadcaster broadcaster, ElrevanYoutubeSearch.enumSearchStatus status)
    {
        PrintElrevanDebugTrace("youTubeSearchStatus:" + youTubeSearchStatus + " status:" + status);
        if (broadcaster is ElrevanYoutubeSearch)
        {
            if (status == ElrevanYoutubeSearch.enumSearchStatus.WIP)
            {
                youTubeSearchStatus = YouTubeSearchStatus.START;
                YoutubeSearchStatusHandler();
            }
            else if (status == ElrevanYoutubeSearch.enumSearchStatus.IDLE)
            {
                if (youTubeSearchStatus ==  YouTubeSearchStatus.WIP || youTubeSearchStatus == YouTubeSearchStatus.START)
                {
                    youTubeSearchStatus = YouTubeSearchStatus.CANCEL;
                }
            }
        }
    }

    /// <summary>
    /// Reads the error code from the stored search component rather than from the broadcaster. Ping
    /// and reachability failures map to ERROR_NETWORK and the three search/download/parse failures
    /// to ERROR_YOUTUBE_SEARCH; other codes leave the status unchanged.
    /// </summary>
    public void UpdateErrorStatus (YoutubeSearchStatusBroadcaster broadcaster)
    {
        if (broadcaster is ElrevanYoutubeSearch)
        {
            youTubeSearchErrorStatus = mElrevanYoutubeSearch.getErrorStatus();

            if (youTubeSearchErrorStatus == ElrevanYoutubeSearch.ErrorStatus.PING_FAIL || youTubeSearchErrorStatus == ElrevanYoutubeSearch.ErrorStatus.NETWORK_NOT_REACHABLE)
            {
                youTubeSearchStatus = YouTubeSearchStatus.ERROR_NETWORK;
            }
            else if (youTubeSearchErrorStatus == ElrevanYoutubeSearch.ErrorStatus.WWW_SEARCH_CANNOT_DONE
                || youTubeSearchErrorStatus == ElrevanYoutubeSearch.ErrorStatus.SEARCH_DOWNLOAD_IS_EMPTY
                || youTubeSearchErrorStatus == ElrevanYoutubeSearch.ErrorStatus.PARSE_GLOBAL_TOKEN_FAIL)
            {
                youTubeSearchStatus = YouTubeSearchStatus.ERROR_YOUTUBE_SEARCH;
            }

            PrintElrevanDebugTrace("youTubeSearchStatus:" + youTubeSearchStatus + " error:" + youTubeSearchErrorStatus);
         }
    }

    /// <summary>
    /// Marks the search finished; the monitor sees DONE on its next tick and exits without showing
    /// a message.
    /// </summary>
    public void UpdateSearchDone (YoutubeSearchStatusBroadcaster broadcaster)
    {
        if (broadcaster is ElrevanYoutubeSearch)
        {
            youTubeSearchStatus = YouTubeSearchStatus.DONE;
            PrintElrevanDebugTrace("youTubeSearchStatus:" + youTubeSearchStatus);
        }
    }
    #endregion

    /// <summary>
    /// Clears the video status to IDLE; the start time is left as is and is re-set when the
    /// coroutine begins.
    /// </summary>
    private void resetVideoPlayPrepareVariable()
    {
        videoPrepareStatus = VideoPrepareStatus.IDLE;
    }

    /// <summary>
    /// Unlike the search monitor, this does not reset the status before restarting, so a status
    /// already stored by UpdateStatus is handled on the first tick. Restarting the coroutine also
    /// restarts the timeout clock.
    /// </summary>
    public void startMonitorVideoPlayPrepare()
    {
        PrintElrevanDebugTrace("register video play prepare listener " + GetHashCode());
        mElrevanVideoControl.RegisterListener(this);
        StopCoroutine("crVideoPlayPrepareMonitor");
        PrintElrevanDebugTrace("start coroutine crVideoPlayPrepareMonitor");
        StartCoroutine("crVideoPlayPrepareMonitor");
    }

    public void stopMonitorVideoPlayPrepare()
    {
        PrintElrevanDebugTrace("un-register video play prepare listener " + GetHashCode());
        mElrevanVideoControl.unregisterListener(this);
        PrintElrevanDebugTrace("stop coroutine crVideoPlayPrepareMonitor");
        StopCoroutine("crVideoPlayPrepareMonitor");
        resetVideoPlayPrepareVariable();
    }

    /// <summary>
    /// Compares elapsed realtime since the coroutine began against the configured retrieval limit.
    /// </summary>
    private bool isTimeoutVideoPlayPrepare()
    {
        return (UnityEngine.Time.realtimeSinceStartup - VideoPlayPrepareStartTime > ElrevanDefines.ElrevanVideoControl.playVideoInfoRetrivalLimitTime);
    }

    /// <summary>
    /// Each tick first lets the handler act on the current status, then checks for an end state,
    /// then checks the timeout. A timeout forces ERROR_TIMEOUT and runs the handler once more so
    /// its prompt appears before the loop exits. On exit the listener is removed and the status
    /// reset.
    /// </summary>
    IEnumerator crVideoPlayPrepareMonitor()
    {
        VideoPlayPrepareStartTime = UnityEngine.Time.realtimeSinceStartup;
        while (true)
        {
            VideoPrepareMessageHandler();

            if (isVideoPrepareEnd())
            {
                PrintElrevanDebugTrace("leave coroutine crVideoPlayPrepareMonitor due to prepare DONE/ERROR");
                break;
            }

            if (isTimeoutVideoPlayPrepare())
            {
                videoPrepareStatus = VideoPrepareStatus.ERROR_TIMEOUT;
                VideoPrepareMessageHandler();
                PrintElrevanDebugTrace("leave coroutine crVideoPlayPrepareMonitor due to time out");
                break;
            }

            yield return new WaitForSeconds(0.1f);
        }

        PrintElrevanDebugTrace("un-register video play prepare listener " + GetHashCode());
        mElrevanVideoControl.unregisterListener(this);
        resetVideoPlayPrepareVariable();
    }

    /// <summary>
    /// START schedules the overlay on with no delay and moves to WIP, so it is handled only once.
    /// DONE schedules the overlay on with no delay, as START does. Each error schedules the overlay
    /// off after 2 s while its prompt shows.
    /// </summary>
    void VideoPrepareMessageHandler()
    {
        PrintElrevanDebugTrace("videoPrepareStatus:" + videoPrepareStatus);
        switch (videoPrepareStatus)
        {
            case VideoPrepareStatus.START:
                StartCoroutine(crDelayToSetUserInteractive(true, 0.0f));
                videoPrepareStatus = VideoPrepareStatus.WIP;
                break;
            case VideoPrepareStatus.DONE:
                StartCoroutine(crDelayToSetUserInteractive(true, 0.0f));                
                break;
            case VideoPrepareStatus.ERROR_NETWORK_NOT_REACHABLE:
                StartCoroutine(crDelayToSetUserInteractive(false, 2.0f));                
                showPromptMessage(PREPARE_VIDEO_ERROR_NETWORK_NOT_REACHABLE);
                break;
            case VideoPrepareStatus.ERROR_FILE_CANNOT_RESOLVE:
                StartCoroutine(crDelayToSetUserInteractive(false, 2.0f));                
                showPromptMessage(PREPARE_VIDEO_ERROR_FILE_CANNOT_RESOLVE);
                break;
            case VideoPrepareStatus.ERROR_TIMEOUT:
                StartCoroutine(crDelayToSetUserInteractive(false, 2.0f));
                showPromptMessage(PREPARE_VIDEO_ERROR_TIMEOUT);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The overlay change happens after the wait inside this coroutine, not during the caller's
    /// frame, so a later call can override an earlier one whose delay has not yet run out.
    /// </summary>
    private IEnumerator crDelayToSetUserInteractive(bool enable, float second)
    {
        PrintElrevanDebugTrace("block will be " + (enable?"enable":"disable")+ " in " + second + "s");
        yield return new WaitForSeconds(second);

        BlockUserInteractive.SetActive(enable);
        PrintElrevanDebugTrace();
    }

    /// <summary>
    /// End states for the preparation monitor; START, WIP and IDLE keep it running until the
    /// timeout.
    /// </summary>
    private bool isVideoPrepareEnd()
    {
        return (videoPrepareStatus == VideoPrepareStatus.DONE 
                || videoPrepareStatus == VideoPrepareStatus.ERROR_NETWORK_NOT_REACHABLE
                || videoPrepareStatus == VideoPrepareStatus.ERROR_FILE_CANNOT_RESOLVE
                || videoPrepareStatus == VideoPrepareStatus.ERROR_TIMEOUT );
    }

    #region implement VideoPrepareProcessListener
    /// <summary>
    /// The parameter already has the broadcaster type, so the type check only rejects null. Every
    /// status is stored, but only START is acted on at once; the rest wait for the monitor's next
    /// tick.
    /// </summary>
    public void UpdateStatus(VideoPrepareProcessBroadcaster broadcaster, VideoPrepareStatus status)
    {
        if (broadcaster is VideoPrepareProcessBroadcaster)
        {
            videoPrepareStatus = status;
            PrintElrevanDebugTrace("VideoPrepareProcessListener videoPrepareStatus:" + videoPrepareStatus);

            if (status == VideoPrepareStatus.START)
            {
                VideoPrepareMessageHandler();
            }
        }
    }
    #endregion

    /// <summary>
    /// Global message pop
    /// </summary>
    /// <param name="message"></param>
    private void showPromptMessage(String message)
    {
        PrintElrevanDebugTrace("msg:" + message);
        if (PromptMessage.activeSelf)
        {
            PrintElrevanDebugTrace("PromptMessage.activeSelf is true");
            PromptMessage.SetActive(false);
        }

        PromptMessage promptMessage = PromptMessage.GetComponent<PromptMessage>();
        promptMessage.setMessage(message);
        promptMessage.setDuration(ElrevanDefines.Elrevan2DVideoControl.PROMPT_MESSAGE_DURATION);
        PromptMessage.SetActive(true);
    }

    /// <summary>
    /// Frame 0 is GetMethod or GetLineNumber itself, frame 1 is this method, and frame 2 is its
    /// caller, so depth 2 names the code that asked for the trace. File line numbers come back as 0
    /// when debug symbols are unavailable.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + '#' + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    /// <summary>
    /// Logs regardless of both debug flags, with the same caller location as the trace method.
    /// </summary>
    private void PrintElrevanDebugError(string message = "")
    {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + '#' + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Gated like the trace method, but logs only the message with no type, line or method.
    /// </summary>
    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

    /// <summary>
    /// Builds a full stack trace on every call, so it is costly; it is only reached when logging
    /// happens.
    /// </summary>
    private string GetMethod(int depth)
    {
        StackTrace st = new StackTrace(true);
        StackFrame sf = st.GetFrame(depth);

        return sf.GetMethod().Name;
    }

    private string GetTypeName()
    {
        return this.GetType().ToString();
    }

    /// <summary>
    /// Same frame lookup as GetMethod; depth counts frames from this method upward.
    /// </summary>
    private int GetLineNumber(int depth)
    {
        StackTrace st = new StackTrace(true);
        StackFrame sf = st.GetFrame(depth);

        return sf.GetFileLineNumber();
    }
}
