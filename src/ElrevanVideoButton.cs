/*
 * Forwards UI events from video buttons to a video controller held in a static field, so every
 * button instance reports to the same IElrevanVideoControl, which must be assigned before the
 * handlers that use it fire. Country-code selection and paging go to a separate static
 * ICountryCodeControl. Gaze highlighting is handled locally by toggling the button's second child.
 * The debug helpers prefix messages with the type name, plus the caller's line and method read
 * from a stack trace.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using YoutubeExtractor;

public class ElrevanVideoButton : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Most handlers dereference this without a null check, so it must be set first; only ClickExit
	/// tolerates null.
	/// </summary>
	public static IElrevanVideoControl videocallback = null;
	public static ICountryCodeControl iCountryCodeControl;

	private static bool DebugEnable = false;

	#endregion

	private ElrevanVideoButton()
	{
	}

	#region Time
	void Start ()
	{
	}

	#endregion

	#region Folder Event

	// Back to folder level
	public void ClickBackToFolder()
	{
		videocallback.ClickBackToFolder();
	}

	#endregion

	#region Video Event

	// Click on video
	public void OnClickVideo(int IndexOfThisPage)
	{
		videocallback.StartVideoProcess(IndexOfThisPage);
	}

	// Click page button
	public void OnClickPage(int i)
	{
		videocallback.PageButton(i);
	}

	// Hightlight video button
	public void GazeVideo(bool b)
	{
		gameObject.transform.GetChild(1).gameObject.SetActive(b);
	}

	// Gaze video button
	public void GazeFocusAtIn(int i)
	{
		videocallback.GazeFocus(i, true, gameObject);    
	}

	// Gaze video button
	public void GazeFocusAtOut(int i)
	{
		videocallback.GazeFocus(i, false, gameObject);    
	}

	// Click 2d3d easy mode
	public void Click2d3dSetting(int i)
	{
		videocallback.Click2d3dSetting(i);
	}

	#endregion

	#region Bottom Bar Event

	// Anaglyph taggle
	public void ClickTaggle()
	{
		// Reads this object's own Toggle, so the button must carry a Toggle component.
		videocallback.ClickToggle(gameObject.GetComponent<Toggle>().isOn);
	}

	// Exit (Remove all video process)
	public void ClickExit()
	{
		if (videocallback != null) {
			videocallback.ClickExit ();
		}

	}

	// Back to main page (Just free the video button)
	public void ClickBack()
	{
		videocallback.ClickBack();
	}

	// Click source selection
	public void ClickSourceSelect(int index)
	{
		videocallback.ClickSourceSelect(index);
	}

	#endregion

	#region YouTube Feature

	public void ClickChangeYouTubeCategory(int i)
	{
		videocallback.ChangeYouTubeCategory(i);
	}
	
	public void GazeVideoName(bool gazeIn)
	{
	}

	public void CountryCodeCanvasEnter()
	{   
		videocallback.CountryCodeCanvasEnter();
	}

	public void CountryCodeCanvasExit()
	{
		videocallback.CountryCodeCanvasExit();
	}

	public void AccessCanvasKeyboard(bool enable)
	{
		videocallback.AccessCanvasKeyboard(enable);
	}

	public void YouTubeKeywordSearch()
	{
		videocallback.YouTubeKeywordSearch(); 
	}

	public void CountryCodeSelect()
	{       
		iCountryCodeControl.CodeSelect(this.gameObject);
	}

	public void CountryCodePageMove(int page)
	{
        // Page 0 moves to the next page; any other value, for example 1 or -1, moves to the
        // previous one.
        PageDirection direction = (page == 0 ? PageDirection.NEXT : PageDirection.PREV);
        iCountryCodeControl.PageMove(direction);
	}

    #endregion

    #region DebugLog

    private void PrintElrevanDebugTrace(string message = "")
    {
        // Trace output needs both the global define and this class's flag, which is false here.
        if (ElrevanDefines.DEBUG_LOG_ENABLE == true && DebugEnable == true)
        {
            // Depth 2 skips the GetLineNumber or GetMethod frame and this method's frame, so the
            // caller of this method is reported.
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    private void PrintElrevanDebugError(string message = "")
    {
        // Errors are logged regardless of the debug flags.
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE == true && DebugEnable == true)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

    private string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    private string GetTypeName()
    {
        return this.GetType().ToString();
    }
    private int GetLineNumber(int depth)
    {
        // StackTrace(true) captures file information, without which the line number is not
        // available.
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }

    #endregion
}
