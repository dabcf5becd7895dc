/*
 * Provides logging helpers for this class. Trace output appears only when both the global
 * DEBUG_LOG_ENABLE flag and the class-level DebugEnable flag are true, while error output is
 * always written. Trace and error lines are tagged with the type name, plus the caller's source
 * line and method, read from a stack trace.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public partial class LocalFileInfoList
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
	/// Depth 2 skips this helper's own frame (0) and the print method's frame (1), so the caller of
	/// the print method is reported.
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
