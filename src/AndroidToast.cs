/*
 * Shows Android toast messages through a Java-side toast object, using a single shared instance.
 * SendMessage and SendErrorMessage choose the position, size and style presets, and showToast
 * passes them to the Java object, which is fetched once and then kept. On any platform other than
 * Android the calls do nothing, and Java exceptions are caught so that a failed toast never
 * reaches the caller.
 */
using UnityEngine;
using System;

public class AndroidToast {
    private static bool DebugEnable = false;
    
    public enum MessagePosition { CENTER,CENTER_BOTTOM,CENTER_TOP,CENTER_LEFT,CENTER_RIGHT,
            LEFT_TOP,RIGHT_TOP,LEFT_BOTTOM,RIGHT_BOTTOM};
    public enum MessageSize { SMALL,MEDIUM,LARGE};
    public enum MessageStyle { INFO,ERROR, DEBUG};

    AndroidJavaObject mAndroidToast;

    // Generate Toast instance
    private static AndroidToast instance = null;

    /// <summary>
    /// Created on first access and shared by all callers afterwards.
    /// </summary>
    public static AndroidToast Instance {
        get {
            if (instance == null) {
                instance = new AndroidToast();
            }
            return instance;
        }
    }

    public void SendMessage(string msg) {
        PrintElrevanDebugTrace("msg:" + msg);
        showToast(msg, MessagePosition.CENTER_BOTTOM, MessageSize.MEDIUM, MessageStyle.INFO);
    }

    public void SendErrorMessage(string msg) {
        PrintElrevanDebugTrace("ERROR " + msg);
        showToast(msg, MessagePosition.CENTER, MessageSize.LARGE, MessageStyle.ERROR );
    }

    /// <summary>
    /// Stops early when not on Android, so no Java object is created there.
    /// </summary>
    private void showToast( string msg,
                                    MessagePosition pos,
                                    MessageSize size,
                                    MessageStyle style) 
    {

        if (AndroidJavaHandler.isAndroidPlatform() == false) {
            return;
        }

        try {
            AndroidJavaObject activity = AndroidJavaHandler.getCurrentActivity();
            int duration = 0; // duration

            // The enum values are sent as their integer positions, so changing the order of the
            // enum members changes what the Java side receives.
            getAndroidToastObject().Call("showToast", activity, msg, (int)pos, (int)size, (int)style, duration, 300);

        }
        catch (Exception e) {
            // The exception is only logged when tracing is enabled, so a failed toast is otherwise
            // silent.
            PrintElrevanDebugTrace(e.StackTrace);
        }
    }

    /// <summary>
    /// Looks up the Java instance through its static getInstance once and keeps it; the class
    /// handle is disposed after the call.
    /// </summary>
    AndroidJavaObject getAndroidToastObject() {

        if (checkPlatform() == false) {
            return null;
        }

        if (mAndroidToast == null) {
            using (AndroidJavaClass mToast = new AndroidJavaClass("com.mirera.tool.ElrevanToast")) {
                //this object created through static getInstance function
                mAndroidToast = mToast.CallStatic<AndroidJavaObject>("getInstance");
            }
        }
        return mAndroidToast;
    }

    /// <summary>
    /// Logs an error and returns false on any platform other than Android.
    /// </summary>
    private bool checkPlatform() {
        bool isPlatformValid = true;
        if (Application.platform != RuntimePlatform.Android) {
            PrintElrevanDebugError("This is not an Android device");
            isPlatformValid = false;
        }
        return isPlatformValid;
    }

    #region debug method
    private void PrintElrevanDebugTrace(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    private void PrintElrevanDebugError(string message = "") {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

    private string GetMethod(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return GetType().ToString();
    }

    private int GetLineNumber(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }

    #endregion debug method
}
