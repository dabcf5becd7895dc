/*
 * Keeps a button's icon in step with the resolution currently chosen for the playing stream. Start
 * loads a default and a highlighted sprite for each StreamResolutionType into icons, sets
 * initDone, and then runs OnEnable. OnEnable registers this object with the current stream info
 * and asks that info to prepare its valid resolutions. A later onResolutionUpdate callback is
 * passed to a Loom worker thread as a YouTubeCallBackMessage, and handleMessage sends updateIcon
 * back through Loom.DispatchToMainThread. updateIcon reads the valid resolutions and sets the
 * Image sprite and the Button's highlighted sprite for the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

public class VideoTrackIconController : MonoBehaviour, YoutubeListener, YouTubeResolutionUpdateListener {

    /// <summary>
    /// Keeps OnEnable idle until Start has filled icons. Unity calls OnEnable before Start, so the
    /// first call returns early and Start then invokes OnEnable itself.
    /// </summary>
    private bool initDone = false;

    /// <summary>
    /// Holds one entry per StreamResolutionType, looked up by position. showCurrentResolutionIcon
    /// uses the enum value's position as the index, so entry order must match the enum and the two
    /// path arrays.
    /// </summary>
    private List<IconProperty> icons;

    // NOTE icons in the array are sorted in order, do not shuffle
    // StreamResolutionType auto, _360p, _480p, _720p, _1080p, _1440p, _2160p
    private enum YouTubeCallBackMessage 
    {
        /// <summary>
        /// This is the only message handleMessage acts on. onResolutionUpdate boxes it as the
        /// worker thread's argument.
        /// </summary>
        onResolutionUpdate
    }
    /// <summary>
    /// Resource paths for the sprite shown while the button is highlighted. Entry i pairs with
    /// normalIcons[i] and with the i-th enum value.
    /// </summary>
    private static readonly string[] highlightIcons = 
    { 
        "icon/VideoInfo/icon_auto_f-01",
        "icon/VideoInfo/icon_360p_f-01",
        "icon/VideoInfo/icon_480p_f-01",
        "icon/VideoInfo/icon_720p_f-01",
        "icon/VideoInfo/icon_1080p_f-01",
        "icon/VideoInfo/icon_1440p_f-01",
        "icon/VideoInfo/icon_2160p_f-01"
    };

    private static readonly string[] normalIcons = 
    { 
        "icon/VideoInfo/icon_auto-01",
        "icon/VideoInfo/icon_360p-01",
        "icon/VideoInfo/icon_480p-01",
        "icon/VideoInfo/icon_720p-01",
        "icon/VideoInfo/icon_1080p-01",
        "icon/VideoInfo/icon_1440p-01",
        "icon/VideoInfo/icon_2160p-01"
    };

    /// <summary>
    /// helper class for in initResolutionIconProperty 
    /// </summary>
    private class IconProperty
    {
        public Sprite defaultIcon;
        public Sprite highlightIcon;
        
        public IconProperty(Sprite highlightIcon, Sprite defaultIcon)
        {
            this.highlightIcon = highlightIcon;
            this.defaultIcon = defaultIcon;
        }
    }

    /// <summary>
    /// Walks every StreamResolutionType position and loads that position's pair of sprites. A null
    /// option is only logged and is not added to icons.
    /// </summary>
    private void initResolutionIconProperty() {
        icons = new List<IconProperty>();
        for (int i = 0; i < Enum.GetValues(typeof(StreamResolutionType)).Length; i++)
        {
            IconProperty property = createResolutionOption(i);
            if (property != null)
            {
                icons.Add(property);
            }
            else
            {
                PrintElrevanDebugTrace("option is null");
            }
        }
    }

    /// <summary>
    /// create a property redering the behavior of resoluton icon when the cursor
    /// is highlighting it and it's default icon
    /// </summary>
    /// <param name="index">index corresponding to the icons in the arrays</param>
    /// <returns>the IconProperty created</returns>
    private IconProperty createResolutionOption(int index) {
        // Loads both sprites for one position from Resources. An index past either array throws;
        // the exception is logged and becomes null, which the caller skips.
        try
        {
            Sprite highlightIcon = Resources.Load<Sprite>(highlightIcons[index]);
            Sprite normalIcon    = Resources.Load<Sprite>(normalIcons[index]);

            return new IconProperty(highlightIcon, normalIcon);
        }
        catch (Exception ee)
        {
            PrintElrevanDebugError(ee.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Runs the one-time setup. If it throws, initDone stays false and OnEnable keeps returning
    /// early.
    /// </summary>
    void Start () {
        if (!initDone)
        {
            try
            {
                initResolutionIconProperty();

                initDone = true;

                // OnEnable already ran before Start while initDone was false, so it is called here
                // to do the registration it skipped.
                OnEnable();
            }
            catch (Exception ee)
            {
                PrintElrevanDebugError(ee.StackTrace);
            }
        }
    }

    /// <summary>
    /// Registers as a listener before asking for the valid resolutions, so an update raised by the
    /// preparation can reach onResolutionUpdate. Any exception, such as an invalid cast when the
    /// current info is not a YouTubeStreamInfo, is logged and swallowed.
    /// </summary>
    private void initYouTubeInfo()
    {
        try
        {
            YouTubeStreamInfo info = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
            info.registerListener(this);
            info.prepareValdiResolution();
        }
        catch (Exception ee)
        {
            PrintElrevanDebugError(ee.StackTrace);
        }
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Looks through Valids for the entry equal to Current, swaps both the resting Image sprite and
    /// the Button's highlighted sprite for it, then stops. The enum position gives the icons index:
    /// with the order noted above the enum, _720p is at position 3 and gets the 720p sprites. If
    /// Current is not among Valids, the icon is left unchanged.
    /// </summary>
    private void showCurrentResolutionIcon(ValidResolution validResolution)
    {
        foreach (StreamResolutionType option in validResolution.Valids)
        {
            try
            {
                Array values = Enum.GetValues(typeof(StreamResolutionType));
                int index = Array.IndexOf(values, option);
                PrintElrevanDebugTrace("validResolution.Current:" + validResolution.Current + " index:" + option + " index:" + index);


                if (option == validResolution.Current)
                {
                    PrintElrevanDebugTrace("set current icon to " + option);
                    gameObject.GetComponent<Image>().sprite = icons[index].defaultIcon;

                    // also change button highlight sprite
                    SpriteState ss = gameObject.GetComponent<Button>().spriteState;
                    ss.highlightedSprite = icons[index].highlightIcon;
                    gameObject.GetComponent<Button>().spriteState = ss;
                    break;
                }
            }
            catch (Exception ex)
            {
                PrintElrevanDebugError(ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Reads the resolution state from whichever stream info is current when the main thread runs
    /// this, not from the broadcaster that raised the update.
    /// </summary>
    private void updateIcon()
    {
        PrintElrevanDebugTrace();
        IYouTubeInfo info = (IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
        ValidResolution validResolution = info.getValdiResolution();
        showCurrentResolutionIcon(validResolution);
    }


    /// <summary>
    /// Runs on the Loom worker thread. updateIcon touches the Image and Button components, so it is
    /// dispatched rather than run here. Any argument that is not a YouTubeCallBackMessage is logged
    /// as an error.
    /// </summary>
    private void handleMessage(object message)
    {
        PrintElrevanDebugTrace();
        if (message is YouTubeCallBackMessage)
        {
            YouTubeCallBackMessage msg = (YouTubeCallBackMessage)message;
            switch (msg)
            {
                case YouTubeCallBackMessage.onResolutionUpdate:
                        Loom.DispatchToMainThread(() => {
                            updateIcon();
                        }, false, true);
                    break;
            }
            PrintElrevanDebugTrace();
        }
        else
        {
            PrintElrevanDebugError("message format is wrong");
        }
    }

    /// <summary>
    /// Returns at once. The broadcaster is ignored, and the work is started on a separate thread
    /// with the onResolutionUpdate message as its argument.
    /// </summary>
    public void onResolutionUpdate(YouTubeInfoUpdateBroadcaster broadcaster)
    {
        PrintElrevanDebugTrace();
        Loom.StartSingleThread(handleMessage, YouTubeCallBackMessage.onResolutionUpdate, System.Threading.ThreadPriority.Normal, true);
    }

    /// <summary>
    /// Per-class switch for trace output. Trace output also needs ElrevanDefines.DEBUG_LOG_ENABLE,
    /// while error output always logs.
    /// </summary>
    private static bool DebugEnable = false;

    void OnEnable()
    {
        if (!initDone)
        {
            return;
        }
        initYouTubeInfo();
    }

    void OnDisable()
    {
        YouTubeStreamInfo info = YouTubeStreamInfoList.Instance.getCurrentInfo() as YouTubeStreamInfo;
        if (info != null)
        {
            info.removeListener(this);
        }
    }

    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    private void PrintElrevanDebugError(string message = "")
    {
        // always on
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

    /// <summary>
    /// Depth 2 skips this frame and the Print helper's frame, giving the method that called the
    /// Print helper.
    /// </summary>
    private string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return GetType().ToString();
    }
    /// <summary>
    /// Uses the same depth rule as GetMethod. The line number comes from debug symbols and is 0
    /// when none are available.
    /// </summary>
    private int GetLineNumber(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
