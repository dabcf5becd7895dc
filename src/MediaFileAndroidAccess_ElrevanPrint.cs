/*
 * Provides logging helpers for MediaFileAndroidAccess. Trace output needs both DEBUG_LOG_ENABLE
 * and this class's DebugEnable to be true. Error output is never suppressed. Tags combine the
 * runtime type name with the caller's method and line, taken from frame 2 of a new stack trace.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using UnityEngine;

public partial class MediaFileAndroidAccess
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
	/// Frame 2 is used because frame 0 is this helper and frame 1 is the print method that called
	/// it.
	/// </summary>
	private int GetLineNumber(int depth) {
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetFileLineNumber();
	}
}
