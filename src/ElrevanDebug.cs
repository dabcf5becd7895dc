/*
 * Writes log lines tagged with the calling file name, line number and method, taken from a stack
 * trace that includes file information. Trace is silent when ElrevanDefines.DEBUG_LOG_ENABLE is
 * false, while Error always logs.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Diagnostics;

public class ElrevanDebug : MonoBehaviour {

	public ElrevanDebug() {
	}

	public static void Trace(string msg="") 
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE == false)
		{
			return;
		}

		// Depth 2 skips the helper's own frame and Trace's frame, so the location reported is the
		// code that called Trace.
		UnityEngine.Debug.Log ("elrevan_tag: ["
			+ GetFileName(2)
			+ " | #"+ GetLineNumber(2)
			+ " | " + GetMethod(2)
			+ "] " + msg);
	}
	public static void Error(string msg="") 
	{
		UnityEngine.Debug.Log ("elrevan_tag: ["
			+ GetFileName(2)
			+ " | #"+ GetLineNumber(2)
			+ " | " + GetMethod(2)
			+ "] " + msg);
	}

	static string GetMethod(int depth) 
	{
		StackTrace st = new StackTrace (true);
		StackFrame sf = st.GetFrame (depth);
		MethodBase mb = sf.GetMethod ();

		return mb.Name;
	}
	static string GetFileName(int depth) 
	{
		StackTrace st = new StackTrace (true);
		StackFrame sf = st.GetFrame (depth);
		var file =  sf.GetFileName ();  
		if (file == null)
		{
			return "";
		}

		// For a path ending in \src\Foo.cs this returns Foo.cs. With no backslash, LastIndexOf
		// gives -1, so the whole name is kept.
		return file.Substring (file.LastIndexOf('\\')+1); // 去掉路徑,只返回檔名 '\\'為跳脫字元
	}
	static int GetLineNumber(int depth) 
	{
		StackTrace st = new StackTrace (true);
		StackFrame sf = st.GetFrame (depth);

		var no =  sf.GetFileLineNumber ();
		return no;
	}


}
