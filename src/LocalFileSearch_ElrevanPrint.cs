/*
 * Provides logging helpers for LocalFileSearch. Trace lines are written only when both
 * DEBUG_LOG_ENABLE and the class flag DebugEnable are true, whereas error lines are written
 * unconditionally. Each tagged line includes the calling method and its source line, found by
 * walking two frames up a stack trace.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public partial class LocalFileSearch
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
	/// Frame 2 is the caller of the print method, because frames 0 and 1 are this helper and the
	/// print method.
	/// </summary>
	private int GetLineNumber(int depth) {
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetFileLineNumber();
	}

}
