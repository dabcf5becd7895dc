/*
 * Gives static access to the Android activity through Unity's JNI bridge. getCurrentActivity reads
 * UnityPlayer.currentActivity once and keeps it in a static field for every later call. The
 * private helpers write log lines tagged "elrevan_tag" with the class name and the caller's line
 * number and method name, taken from a stack trace.
 */
using UnityEngine;
using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Description:
/// 1. Defines APIs for invoking android java methods.
/// </summary>
public class AndroidJavaHandler
{

    /////////////////////////////////////////////////////////////////////////////
    /// Private Members
    /////////////////////////////////////////////////////////////////////////////

    //use this static variable for reduce overhead of android system UnityPlayer and JNI.
    private static AndroidJavaObject mCurrentActivity = null;

    /// <summary>
    /// Trace and general messages print only when both this flag and
    /// ElrevanDefines.DEBUG_LOG_ENABLE are true. Error messages always print.
    /// </summary>
    private static bool DebugEnable = false;

    /////////////////////////////////////////////////////////////////////////////
    /// Public Methods
    /////////////////////////////////////////////////////////////////////////////

    public static bool isAndroidPlatform()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>
    /// Return the current instance of UnityPlayerActivity. 
    /// </summary>
    /// <returns>instance of UnityPlayer.
    /// If being called while not on Android platform, null will be returned.</returns>
    public static AndroidJavaObject getCurrentActivity()
    {
        PrintElrevanDebugTrace();
        if (!isAndroidPlatform())
        {
            PrintElrevanDebug("this is not an Android platform, do nothing and return");
            return null;
        }
        if (mCurrentActivity != null)
        {
            return mCurrentActivity;
        }
        // If the lookup throws, the stack trace is logged and the field stays null. Null is then
        // returned, and the next call tries again.
        try
        {
            // cannot call unity method at child thread. for getCurrentActivity
            // need to get activity object first to avoid crashing.
            using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The using block releases only the UnityPlayer class reference; the activity
                // object is kept in the static field.
                mCurrentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
        catch (System.Exception e)
        {
            PrintElrevanDebugError(e.StackTrace);
        }
        PrintElrevanDebugTrace();
        return mCurrentActivity;
    }

    /// <summary>
    /// Print trace
    /// </summary>
    private static void PrintElrevanDebugTrace(string message = "")
    {
        // Depth 2 skips GetLineNumber or GetMethod (frame 0) and this print method (frame 1), so
        // the line and name are those of the method that called the print.
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + " #" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Print error
    /// </summary>
    private static void PrintElrevanDebugError(string message = "")
    {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + " #" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }


    /// <summary>
    /// Print general debug message
    /// </summary>
    private static void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + message);
    }

    /// <summary>
    /// Get the name of specific method
    /// ex. 1. Use GetMethod(0) to get the current method's name
    /// 2. Use GetMethod(1) to get the caller's name
    /// </summary>
    private static string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    /// <summary>
    /// Get the current class name
    /// </summary>
    private static string GetTypeName()
    {
        // Reads the declaring type of this method, so the result is always AndroidJavaHandler.
        return MethodBase.GetCurrentMethod().DeclaringType.ToString();
    }
    /// <summary>
    /// Get the line number of code
    /// </summary>
    private static int GetLineNumber(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
