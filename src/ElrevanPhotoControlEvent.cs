/*
 * Forwards button and selection events from the photo viewer UI to whatever IElrevanPhotoControl
 * is stored in the static photocontrolcallback. These events include photo selection, left and
 * right paging, rotation, back, slideshow, and view and 2D/3D mode changes. Every handler does
 * nothing while no callback is set. Trace output goes through private helpers that read the
 * calling method and line from the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ElrevanPhotoControlEvent : MonoBehaviour {
	private static bool DebugEnable = false;

	/// <summary>
	/// Static, so one registered handler is shared by every instance of this component until
	/// something overwrites it.
	/// </summary>
	public static IElrevanPhotoControl photocontrolcallback = null;

	// Use this for initialization
	void Start () {
		PrintElrevanDebugTrace ("##### ElrevanPhotoControlEvent Start ##############");
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The page index is passed straight through to StartPhoto.
	/// </summary>
	public void onClickPhoto(int IndexOfThisPage){
		PrintElrevanDebugTrace ("##### onClickPhoto ##############");
		if (photocontrolcallback != null) {
			photocontrolcallback.StartPhoto(IndexOfThisPage);
		}	
	}

	public void ClickPhotoShowR(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickPhotoShowR();
		}
	}

	public void ClickPhotoShowL(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickPhotoShowL();
		}
	}

	public void ClickRotation(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickRotation();
		}
	}

	public void ClickButtBack(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickButtBack();
		}
	}

	public void ClickSlideShow(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickSlideShow();
		}
	}
	
	public void ClickSlideShowPlayPause(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickSlideShowPlayPause();
		}
	}

	public void ClickViewMode(int mode){
		if (photocontrolcallback != null) {
			photocontrolcallback.ClickViewMode(mode);
		}
	}

	public void Click2d3dMode(int mode){
		if (photocontrolcallback != null) {
			photocontrolcallback.Click2d3dMode(mode);
		}
	}
	public void KeepMenu(){
		if (photocontrolcallback != null) {
			photocontrolcallback.keepMenu();
		}
	}	
	public void ChangeCinemaMode(){
		if (photocontrolcallback != null) {
			photocontrolcallback.ChangeCinemaMode();
		}
	}	

    /// <summary>
    /// Logs only when both the global switch and this class's DebugEnable are true, and DebugEnable
    /// starts false, so trace lines stay silent unless it is changed.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "") {
		if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2)
            + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Unlike the trace helper, this writes regardless of both switches.
    /// </summary>
    private void PrintElrevanDebugError(string message = "") {
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2)
            + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "") {
		if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        Debug.Log("elrevan_tag " + message);
    }

    /// <summary>
    /// Depth 2 skips this helper's own frame and the logging helper's frame, landing on the method
    /// that called the logger.
    /// </summary>
    private string GetMethod(int depth) {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        StackFrame sf = st.GetFrame(depth);

        return sf.GetMethod().Name;
    }

    private string GetTypeName() {
        return this.GetType().ToString();
    }

    /// <summary>
    /// When the stack frame carries no file and line information, this yields 0.
    /// </summary>
    private int GetLineNumber(int depth) {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        StackFrame sf = st.GetFrame(depth);

        return sf.GetFileLineNumber();
    }

}
