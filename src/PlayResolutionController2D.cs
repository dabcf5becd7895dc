/*
 * Presents one button per StreamResolutionType value and lets the user switch the stream
 * resolution. Enabling registers this object as a listener on the current YouTubeStreamInfo and
 * asks it to prepare its valid resolutions. The onResolutionUpdate callback goes through Loom to a
 * worker thread and back to the main thread, where updateIcon hides every button, shows the valid
 * ones, highlights the current one and then shows the panel. A click hands the new resolution to
 * the static videoPlayController and deactivates this object, whose OnDisable unregisters the
 * listener and restores the sibling control canvas.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayResolutionController2D : MonoBehaviour, YoutubeListener, YouTubeResolutionUpdateListener
{
    /// <summary>
    /// Wraps one resolution button with its two sprites. hide deactivates the button and makes it
    /// unclickable, show and highlight reactivate it with the normal or highlight sprite, and style
    /// records which of the three was applied last.
    /// </summary>
    public class IconProperty
    {
        private static Color32 iconDefaultColor = new Color32(255, 255, 255, 255);
        private static Color32 iconHidedColor = new Color32(50, 50, 50, 255);
        public enum Style
        {
            HIDE,
            DEFAULT,
            HIGHLIGHT
        };

        private GameObject displayItem;
        private Sprite defaultIcon;
        private Sprite highlightIcon;
        private Style _style;
        public Style style {
            get { return _style; }
            set { _style = value; }
        }

        private static bool DebugEnable = true;

        public IconProperty(GameObject displayItem, Sprite highlightIcon, Sprite defaultIcon)
        {
            this.displayItem = displayItem;
            this.highlightIcon = highlightIcon;
            this.defaultIcon = defaultIcon;

            // A new option starts active and untinted; updateIcon later hides it unless its
            // resolution is among the valid ones.
            displayItem.SetActive(true);
            displayItem.GetComponent<Image>().color = iconDefaultColor;
        }

        public GameObject getDisPlayItem()
        {
            return displayItem;
        }

        public void highlight()
        {
            enableInterActive(true);
            displayHighlightStyle();
        }

        public void show()
        {
            enableInterActive(true);
            displayDefaultStyle();
        }

        public void hide()
        {
            enableInterActive(false);
            displayHidedStyle();
        }

        /// <summary>
        /// The display methods log and swallow their exceptions. enableInterActive runs outside
        /// these try blocks, so a failure there still reaches the caller of hide, show or
        /// highlight.
        /// </summary>
        private void displayHidedStyle()
        {
            try
            {
                style = Style.HIDE;
                displayItem.SetActive(false);
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }
        }

        private void displayDefaultStyle()
        {
            try
            {
                style = Style.DEFAULT;
                displayItem.SetActive(true);
                displayItem.GetComponent<Image>().sprite = defaultIcon;
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }
        }

        private void displayHighlightStyle()
        {
            try
            {
                style = Style.HIGHLIGHT;
                displayItem.SetActive(true);
                displayItem.GetComponent<Image>().sprite = highlightIcon;
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }
        }

        /// <summary>
        /// Turning off both the raycast target and the Button keeps a hidden icon from receiving
        /// clicks.
        /// </summary>
        private void enableInterActive(bool enabled)
        {
            displayItem.GetComponent<Image>().raycastTarget = enabled;
            displayItem.GetComponent<Button>().interactable = enabled;
        }

        /// <summary>
        /// Frame 0 of the new stack trace is GetMethod or GetLineNumber and frame 1 is this helper,
        /// so depth 2 names the method that called the helper, along with its line.
        /// </summary>
        private void PrintElrevanDebugTrace(string message = "")
        {
            if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
                Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " +
                GetMethod(2) + " " + message);
        }

        /// <summary>
        /// Unlike the trace helper, this logs whatever values DEBUG_LOG_ENABLE and DebugEnable
        /// hold.
        /// </summary>
        private void PrintElrevanDebugError(string message = "")
        {
            Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " +
                GetMethod(2) + " " + message);
        }

        private void PrintElrevanDebug(string message = "")
        {
            if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
                Debug.Log("elrevan_tag " + message);
        }

        private string GetMethod(int depth)
        {
            return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
        }

        private string GetTypeName()
        {
            return this.GetType().ToString();
        }

        private int GetLineNumber(int depth)
        {
            return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
        }
    }

    private enum YouTubeCallBackMessage {
        onResolutionUpdate
    }

    /// <summary>
    /// Sprite paths indexed by resolution position. Every entry is the same path, so all buttons
    /// share one highlight sprite and one normal sprite.
    /// </summary>
    private static readonly string[] highlightIcons = new string[]
    {
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f",
        "icon/2DScreen/btn_160x160_f"
    };

    private static readonly string[] normalIcons = new string[]
    {
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160",
        "icon/2DScreen/btn_160x160"
    };

    private List<PlayResolutionControllerListener> infoUpdateListeners;
    public GameObject panel;
    public GameObject[] iconObjects;
    /// <summary>
    /// Static, so all instances share this one list, and each instance's Start replaces it.
    /// </summary>
    private static List<IconProperty> icons;
    /// <summary>
    /// Set once Start has built the icons. OnEnable does nothing before then, because Unity calls
    /// OnEnable ahead of the first Start.
    /// </summary>
    private bool initDone = false;

    /// <summary>
    /// Set and cleared through registerVideoPlayController and removeVideoPlayController;
    /// onClickResolution sends resolution changes here.
    /// </summary>
    public static IVideoPlayController videoPlayController;

    /// <summary>
    /// Returns the list built by the latest updateIcon, with one entry per valid resolution in the
    /// order of Valids. The list is empty before the first update.
    /// </summary>
    public List<GameObject> getEnabledIcons()
    {
        foreach (GameObject icon in enabledIcons)
        {
            PrintElrevanDebugTrace("icon:" + icon.GetHashCode());
        }
        return enabledIcons;
    }
    private List<GameObject> enabledIcons = new List<GameObject>();

    /// <summary>
    /// Returns the button of the resolution that was current at the last updateIcon. It is null if
    /// that resolution was not among the valid ones or if no update has arrived yet.
    /// </summary>
    public GameObject getPlayingIcon()
    {
        PrintElrevanDebugTrace("playingIcon:" + (playingIcon == null ? 0 : playingIcon.GetHashCode()));
        return playingIcon;
    }
    private GameObject playingIcon;
    private GameObject canvasCtrlBar;

    private static bool DebugEnable = true;

    /// <summary>
    /// resolution is the integer value of a StreamResolutionType. The change is sent only when it
    /// differs from the current resolution; in either case the selection is cleared and this object
    /// is deactivated, which runs OnDisable. Any exception, including one from a null
    /// videoPlayController, is logged and skips the remaining steps, so the object stays active.
    /// </summary>
    public void onClickResolution(int resolution)
    {
        PrintElrevanDebugTrace("resolution:" + resolution);
        try
        {
            Debug.Log("PlayResolutionController2D onClickResolution stage1");
            StreamResolutionType newResolution = (StreamResolutionType)resolution;
            ValidResolution validResolutions = ((IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo()).getValdiResolution();
            Debug.Log("PlayResolutionController2D onClickResolution stage2");
            if (validResolutions.Current != newResolution)
            {
                videoPlayController.onResolutionChange(newResolution);
                Debug.Log("PlayResolutionController2D onClickResolution stage3");
            }
            // Clearing the EventSystem selection keeps the clicked button from staying in its
            // selected state.
            EventSystem.current.SetSelectedGameObject(null);
            this.gameObject.SetActive(false);
        }
        catch (Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    public static void registerVideoPlayController(IVideoPlayController controller)
    {
        Debug.Log("registerVideoPlayController "+controller.GetHashCode());
        videoPlayController = controller;
    }

    /// <summary>
    /// Clears the slot only if it still holds this controller, so removing an older controller
    /// after a newer one has registered does not drop the newer one.
    /// </summary>
    public static void removeVideoPlayController(IVideoPlayController controller)
    {
        Debug.Log("removeVideoPlayController " + controller.GetHashCode());
        if(videoPlayController == controller)
        {
            videoPlayController = null;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Setup runs once here, and then OnEnable is called by hand, because the OnEnable Unity
        // called before Start returned early while initDone was false.
        if (!initDone)
        {
            try
            {
                panel.SetActive(false);
                // The parent is kept because it owns the CanvasForNoGyroVideoControl child that
                // OnEnable and OnDisable toggle.
                canvasCtrlBar = transform.parent.gameObject;
                initResolutionIconProperty();
                initDone = true;
                this.OnEnable();
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void initYouTubeInfo()
    {
        try
        {
            Debug.Log("Res2DInitYoutubeInfo: " + GetHashCode());
            // The cast throws if the current info is not a YouTubeStreamInfo, and the calls throw
            // if it is null. The catch logs the error, and the panel stays hidden.
            YouTubeStreamInfo info = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
            info.registerListener(this);
            info.prepareValdiResolution();
        }
        catch (Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    void OnEnable()
    {
        if (!initDone)
            return;
        // The panel stays hidden until a resolution update arrives and updateIcon shows it.
        panel.SetActive(false);
        initYouTubeInfo();
        // The sibling control canvas is hidden while this panel is open; OnDisable turns it back
        // on.
        canvasCtrlBar.transform.FindChild("CanvasForNoGyroVideoControl").gameObject.SetActive(false);
    }

    private void testInitMpdResolution()
    {
        MpmpAndroidMethodAccess.Instance.getMpdResolutionList();
    }

    void OnDisable()
    {
        PrintElrevanDebugTrace();
        // Removes the listener registered in OnEnable, so updates stop reaching this object while
        // it is inactive.
        YouTubeStreamInfo info = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
        if (info != null)
        {
            info.removeListener(this);
        }
        canvasCtrlBar.transform.FindChild("CanvasForNoGyroVideoControl").gameObject.SetActive(true);
    }

    private IconProperty createResolutionOption(int index)
    {
        try
        {
            // An index past the end of iconObjects, or a button without an Image, throws here. The
            // error is logged and null is returned.
            GameObject icon = iconObjects[index];
            Sprite highlight = Resources.Load<Sprite>(highlightIcons[index]);
            Sprite normal = Resources.Load<Sprite>(normalIcons[index]);
            return new IconProperty(icon, highlight, normal);
        }
        catch (Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
            return null;
        }
    }

    void initResolutionIconProperty()
    {
        icons = new List<IconProperty>();
        // Builds one option per enum value, in the order of the values. showIcon looks options up
        // by enum position, so iconObjects needs a usable button for every value, or the positions
        // stop lining up.
        for (int i = 0; i < Enum.GetValues(typeof(StreamResolutionType)).Length; i++)
        {
            IconProperty option = createResolutionOption(i);
            if (option != null)
            {
                icons.Add(option);
            }
            else
            {
                PrintElrevanDebugTrace("option is null");
            }
        }
    }

    private void setAllIconToHidedStyle()
    {
        foreach (IconProperty icon in icons)
        {
            icon.hide();
        }
    }

    /// <summary>
    /// Array.IndexOf over Enum.GetValues, which is ordered by numeric value, gives the position of
    /// current. For example, the value at position 2 selects icons[2].
    /// </summary>
    private void showIcon(StreamResolutionType current, ValidResolution validResolution)
    {
        try
        {
            Array values = Enum.GetValues(typeof(StreamResolutionType));
            int index = Array.IndexOf(values, current);
            if (current == validResolution.Current)
            {
                icons[index].highlight();
                playingIcon = icons[index].getDisPlayItem();
            }
            else
            {
                icons[index].show();
            }
            // Every valid resolution is recorded here, whether it was highlighted or not.
            enabledIcons.Add(icons[index].getDisPlayItem());
        }
        catch (Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    private void enableValidIcon(ValidResolution validResolution)
    {
        // A fresh list and a null playingIcon on each update keep buttons from an earlier set of
        // valid resolutions from carrying over.
        enabledIcons = new List<GameObject>();
        playingIcon = null;
        foreach (StreamResolutionType enabled in validResolution.Valids)
        {
            showIcon(enabled, validResolution);
        }
    }

    private void updatePanel()
    {
        panel.SetActive(true);
    }
    private void updateIcon()
    {
        // Every button is hidden first; enableValidIcon then reactivates only the valid ones.
        setAllIconToHidedStyle();
        ValidResolution validResolution = ((IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo()).getValdiResolution();
        enableValidIcon(validResolution);
        updatePanel();
    }

    /// <summary>
    /// Runs on the thread Loom started. The switch has no effect for any value. All UI work is
    /// posted back to the main thread, because Unity objects should be touched only there.
    /// </summary>
    private void handleMessage(object message)
    {
        if (!(message is YouTubeCallBackMessage)) {
            PrintElrevanDebugError("message format is wrong");
            return;
        }
        YouTubeCallBackMessage status = (YouTubeCallBackMessage)message;
        switch (status)
        {
            case YouTubeCallBackMessage.onResolutionUpdate:
                break;
            default:
                break;
        }
        Loom.DispatchToMainThread(() => {
            updateIcon();
        });
    }


    public void onResolutionUpdate(YouTubeInfoUpdateBroadcaster broadcaster)
    {
        PrintElrevanDebugTrace();
        // No UI work happens in the callback itself; the message goes to a Loom thread, which
        // queues updateIcon on the main thread.
        Loom.StartSingleThread(handleMessage, YouTubeCallBackMessage.onResolutionUpdate);
    }

    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " +
            GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebugError(string message = "")
    {
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " +
            GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + message);
    }

    private string GetMethod(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return this.GetType().ToString();
    }

    private int GetLineNumber(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
