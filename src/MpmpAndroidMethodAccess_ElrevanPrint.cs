/*
 * Provides logging helpers for MpmpAndroidMethodAccess. Trace lines are written only when both
 * DEBUG_LOG_ENABLE and the class flag DebugEnable are true. Error lines are always written. Each
 * line carries the type name and the calling method and line, taken from frame 2 of a fresh stack
 * trace.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public partial class MpmpAndroidMethodAccess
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
	
	/// <summary>
	/// Depth 2 skips this helper's frame and the print method's frame, naming the code that asked
	/// to log.
	/// </summary>
	private string GetMethod(int depth)
	{
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetMethod().Name;
	}
	
	private string GetTypeName()
	{
		return this.GetType().ToString();
	}

	private int GetLineNumber(int depth) {
		StackTrace st = new StackTrace(true);
		return st.GetFrame(depth).GetFileLineNumber();
	}

}
