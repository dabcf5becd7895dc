/*
 * Forwards UI calls to speech-to-text handler components on the parent object. It also carries
 * logging helpers that tag each line with the type name and with the caller's method and line,
 * read from a stack trace.
 */
using UnityEngine;

public class SpeechToTextTrigger : MonoBehaviour {
	/// <summary>
	/// Works together with ElrevanDefines.DEBUG_LOG_ENABLE to gate the trace and plain debug
	/// helpers. The error helper logs regardless of both.
	/// </summary>
	private static bool DebugEnable = true;
	
	private void Start() {
	}

	private void Update(){
			

	}

	public void startListen(){
		// If the parent has no such component, GetComponent gives null and nothing happens.
		SpeechToTextHandler myThisEventHandler = gameObject.transform.parent.GetComponent<SpeechToTextHandler>();
		if(myThisEventHandler != null){
			PrintElrevanDebugTrace(string.Empty);
			myThisEventHandler.startListen ();
		}
	}

	public void startListenWithAndroidDialog(){
		SpeechToTextAndroidUIHandler myThisEventHandler = gameObject.transform.parent.GetComponent<SpeechToTextAndroidUIHandler>();
		if(myThisEventHandler != null){
			myThisEventHandler.startListen ();
		}
	}


	//
	//	Private Functions
	//

	private void PrintElrevanDebugTrace(string message=""){
		if( ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable ){
			Debug.Log ("elrevan_tag "
				+ GetTypeName () + "#"
				+ GetLineNumber (2) + " "
				+ GetMethod (2) + " "
				+ message
			);
		}
	}
	
	private void PrintElrevanDebugError(string message=""){
		Debug.Log ("elrevan_tag ERROR "
			+ GetTypeName () + "#"
			+ GetLineNumber (2) + " "
			+ GetMethod (2) + " "
			+ message
		);
	}

	private void PrintElrevanDebug(string message=""){
		if( ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable ){
			Debug.Log ("elrevan_tag " + message);
		}
	}

	/// <summary>
	/// Depth 2 skips this method (frame 0) and the print helper (frame 1). For example, startListen
	/// calls PrintElrevanDebugTrace, which calls GetMethod, so depth 2 names startListen.
	/// </summary>
	private string GetMethod(int depth){
		return new System.Diagnostics.StackTrace( true ).GetFrame(depth).GetMethod().Name;
	}
	
	private string GetTypeName(){
		return GetType().ToString();
	}
	
	/// <summary>
	/// Builds a new stack trace on every call. The line number is 0 when no file info is available.
	/// </summary>
	private int GetLineNumber(int depth){
		return new System.Diagnostics.StackTrace( true ).GetFrame(depth).GetFileLineNumber();
	}

}
