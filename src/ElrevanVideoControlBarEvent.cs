/*
 * Forwards control-bar UI events to one static IElrevanVideoControlBar callback that every
 * instance of this component shares. Each public handler does nothing while that callback is null.
 * Otherwise almost every handler first calls KeepControlBar and then the matching action, so any
 * click, gaze or slider change also keeps the bar alive. The overload view2d3d(int) is the only
 * handler that skips KeepControlBar. The private helpers build debug log lines from the stack
 * trace of whichever method called them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanVideoControlBarEvent : MonoBehaviour
{
    private GameObject focus = null;
    private static bool DebugEnable = false;

	/// <summary>
	/// Static, so whichever object assigns it receives events from every control-bar element in the
	/// scene. Nothing here assigns it, and every handler checks it for null before using it.
	/// </summary>
	public static IElrevanVideoControlBar videobarcallback = null;
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void KeepControlBar()
    {
        if(videobarcallback != null)
            videobarcallback.KeepControlBar();
    }

	public void ClickTrigger()
    {
		if(videobarcallback != null) {
			videobarcallback.KeepControlBar();
			videobarcallback.Trigger ();
		}
    }

	public void ClickPlayPause()
	{
		if(videobarcallback != null) {
			videobarcallback.KeepControlBar();
			// Passes the pressed element's own GameObject to the callback, unlike Trigger, which
			// gets no sender.
			videobarcallback.PlayPause(this.gameObject);
		}
	}

	public void ClickLock()
	{
		if(videobarcallback != null) {
			videobarcallback.KeepControlBar();
			videobarcallback.Lock(this.gameObject);
		}
	}

	public void GazeSliderBar(bool b) 
	{
		if (videobarcallback != null) {
			videobarcallback.KeepControlBar ();
			videobarcallback.GazeSliderBar (b);
		}
	}
	public void SliderBarSeek()
	{
        if (videobarcallback != null) 
		{
			videobarcallback.KeepControlBar();
			videobarcallback.SeekTo();
		}
	}

    public void SliderBarVolAdj()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.volAdjOfSlider();
        }
    }
    //ChangeView
    public void changeView()
    {
        if (videobarcallback != null) 
		{
            videobarcallback.KeepControlBar();
            videobarcallback.ChangeView();
		}
    }

	public void SceneOnOff()
	{
		if (videobarcallback != null) 
		{
			videobarcallback.KeepControlBar();
			videobarcallback.SceneOnOff();
		}
	}

    public void volup()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            // Raises the volume by a fixed step of 0.05 per click. voldown uses the same step
            // negated, so one up and one down cancel out.
            videobarcallback.VolChange(0.05f);
        }
    }
    //volDown
    public void voldown()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.VolChange(-0.05f);
        }
    }
	//2D3D
	public void view2d3d()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.Change2D3D();
        }
    }

    /// <summary>
    /// Forwards the requested mode without calling KeepControlBar first, unlike the parameterless
    /// overload. Both branches pass the same value, so any int reaches Change2D3D.
    /// </summary>
    public void view2d3d(int mode2D3D)
    {

        PrintElrevanDebugTrace("mode:" + mode2D3D);
        if (videobarcallback != null)
        {
            if (mode2D3D == 0)
            {
                videobarcallback.Change2D3D(mode2D3D);
            }
            else {
                videobarcallback.Change2D3D(mode2D3D);
            }
        }
    }
    public void ClickSettingQuality(int quality)
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.ClickSettingQuality(quality);
        }
    }

    public void ClickSettingCC(int type)
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.ClickSettingCC(type);
        }
    }

    public void ClickSettingLight(int type)
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.ClickSettingLight(type);
        }
    }

    public void ClickMute()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.ClickMute();
        }
    }

    public void ClickExit()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.ClickExit();
        }
    }
    public void ClickAudioTrack()
    {
        if (videobarcallback != null)
        {
            videobarcallback.KeepControlBar();
            videobarcallback.SetAudioTrack();
        }
    }
    /// <summary>
    /// Logs only when both the global ElrevanDefines.DEBUG_LOG_ENABLE and this class's DebugEnable
    /// are set. Each line gives the type name, the caller's source line and the caller's method
    /// name, then the message.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Unlike the trace helper, this one logs regardless of either debug switch.
    /// </summary>
    private void PrintElrevanDebugError(string message = "")
    {
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + message);
    }

    /// <summary>
    /// Depth 2 skips this method (frame 0) and the print helper (frame 1), so the name returned
    /// belongs to the handler that called the print helper.
    /// </summary>
    private string GetMethod(int depth)
    {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        return st.GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return this.GetType().ToString();
    }

    private int GetLineNumber(int depth)
    {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        // The line number comes from debug symbols, and GetFileLineNumber returns 0 when they are
        // not available.
        return st.GetFrame(depth).GetFileLineNumber();
    }

}
