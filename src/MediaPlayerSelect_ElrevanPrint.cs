/*
 * Provides logging helpers for MediaPlayerSelect. Trace lines appear only when DEBUG_LOG_ENABLE
 * and DebugEnable are both true, whereas error lines are always logged. Every line is tagged with
 * the caller's method name and source line, read two frames up a stack trace.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public partial class MediaPlayerSelect
{
	private static bool DebugEnable = false;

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
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetMethod().Name;
	}
	
	private string GetTypeName()
	{
		return this.GetType().ToString();
	}

	/// <summary>
	/// Depth 2 passes over this helper (frame 0) and the print method (frame 1) to reach the code
	/// that logged.
	/// </summary>
	private int GetLineNumber(int depth) {
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetFileLineNumber();
	}

}
