/*
 * Keeps a button's sprite and label in step with the resolution now playing. Enabling registers
 * this object as a listener on the current YouTubeStreamInfo and asks that info to prepare its
 * valid resolutions. onResolutionUpdate passes through a Loom thread and then the main thread to
 * updateIcon. updateIcon reads the current ValidResolution and, for the entry in Valids that
 * equals Current, sets the button's image, its highlighted sprite and the label of its child
 * "Text".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

public class VideoTrackIconController2D : MonoBehaviour, YoutubeListener, YouTubeResolutionUpdateListener
{
    /// <summary>
    /// Guards OnEnable: Unity calls it before Start, so the listener is registered only from Start
    /// onward.
    /// </summary>
    private bool initDone = false;
    class IconProperty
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
    /// Labels indexed by enum position, as returned by Enum.GetValues. For example, the value at
    /// position 3 shows "720".
    /// </summary>
    private readonly string[] resolutionText = new string[]
    {
        "Auto", "360", "480", "720", "1080", "1440", "2160"
    };

    /// <summary>
    /// Every IconProperty is built from these two paths, so every position holds the same pair of
    /// sprites.
    /// </summary>
    private static readonly string highlightIcons =
        "icon/2DScreen/btn_160x160_h";

    private static readonly string normalIcons =
            "icon/2DScreen/btn_160x160";
            
    private List<IconProperty> icons;

    private static bool DebugEnable = true;

    void initResolutionIconProperty()
    {
        icons = new List<IconProperty>();
        // Builds one entry per enum value, so icons[index] matches the position used in
        // showCurrentResolutionIcon as long as no entry is skipped.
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
    private IconProperty createResolutionOption(int index)
    {
        try
        {
            Sprite highlight = Resources.Load<Sprite>(highlightIcons);
            Sprite normal = Resources.Load<Sprite>(normalIcons);
            return new IconProperty(highlight, normal);
        }
        catch (Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
            return null;
        }
    }

    // Use this for initialization
    void Start()
    {

        if (!initDone)
        {
            try
            {
                initResolutionIconProperty();
                initDone = true;
                // OnEnable is called by hand here because the call Unity made before Start
                // returned early.
                this.OnEnable();
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }
        }

    }

    private void initYouTubeInfo()
    {
        try
        {
            // Throws if there is no current info or it is not a YouTubeStreamInfo. The catch logs
            // the error, and no update then reaches this button.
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
        initYouTubeInfo();

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only the entry equal to Current is applied, and then the loop stops. If Current is not in
    /// Valids, the button keeps what it showed before. Each entry has its own try, so a failure on
    /// one is logged and the loop continues.
    /// </summary>
    private void showCurrentResolutionIcon(ValidResolution validResolution)
    {
        foreach (StreamResolutionType resolution in validResolution.Valids)
        {
            try
            {
                Array values = Enum.GetValues(typeof(StreamResolutionType));
                int index = Array.IndexOf(values, resolution);
                PrintElrevanDebugTrace("validResolution.Current:" + validResolution.Current + " index:" + resolution + " index:" + index );
                if (resolution == validResolution.Current)
                {
                    PrintElrevanDebugTrace("set current icon to " + resolution);
                    // The default sprite becomes the resting image, and the highlight sprite goes
                    // into the Button's SpriteState for its highlighted transition. SpriteState is
                    // a struct, so it is copied, changed and assigned back.
                    this.gameObject.GetComponent<Image>().sprite = icons[index].defaultIcon;
                    SpriteState spriteState = this.gameObject.GetComponent<Button>().spriteState;
                    spriteState.highlightedSprite = icons[index].highlightIcon;
                    this.gameObject.GetComponent<Button>().spriteState = spriteState;
                    this.gameObject.transform.FindChild("Text").gameObject.GetComponent<Text>().text = resolutionText[index];
                    break;
                }
            }
            catch (Exception e)
            {
                PrintElrevanDebugError(e.StackTrace);
            }

        }
    }

    private void updateIcon()
    {
        PrintElrevanDebugTrace();
        ValidResolution validResolution = ((IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo()).getValdiResolution();
        showCurrentResolutionIcon(validResolution);
    }

    private enum YouTubeCallBackMessage
    {
        onResolutionUpdate
    }

    /// <summary>
    /// Runs on the Loom thread, and the switch has no effect. updateIcon is posted to the main
    /// thread, where Unity UI may be changed.
    /// </summary>
    private void handleMessage(object message)
    {
        PrintElrevanDebugTrace();
        if (!(message is YouTubeCallBackMessage))
        {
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
        PrintElrevanDebugTrace();
        Loom.DispatchToMainThread(() =>
        {
            updateIcon();
        });
    }

    public void onResolutionUpdate(YouTubeInfoUpdateBroadcaster broadcaster)
    {
        PrintElrevanDebugTrace();
        // No UI work happens here; the message goes to a Loom thread, which queues updateIcon on
        // the main thread.
        Loom.StartSingleThread(handleMessage, YouTubeCallBackMessage.onResolutionUpdate);
    }



    /// <summary>
    /// Depth 2 selects the helper's caller, whose method name and line are logged.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " +
            GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Errors are logged whatever the two debug flags hold.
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
