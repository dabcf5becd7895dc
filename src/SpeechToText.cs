/*
 * Wraps a Java speech-recognition object, reached through JNI, behind a lazily created singleton.
 * Every public call first checks for Android; anywhere else it logs an error and returns nothing,
 * IDLE or null. On Android it forwards to one Java instance, fetched once through the class's
 * static getInstance and kept in a static field. setUnityParameter tells the Java side which
 * GameObject and method should receive status strings, and callers turn those strings back into
 * the enum with toSpeechRecognitionStatus. getSpeechRecognitionStatus reads the same state as an
 * int.
 */
using UnityEngine;
using System.Diagnostics;
using System.Reflection;



/// <summary>
/// Description:
/// 1. Defines APIs for the android speech recognition plugin
/// </summary>
public class SpeechToText
{
    /////////////////////////////////////////////////////////////////////////////
    /// Enums
    /////////////////////////////////////////////////////////////////////////////
    public enum SpeechRecognitionStatus
    {
        /// <summary>
        /// getSpeechRecognitionStatus casts an int from Java to this enum, so the values are
        /// positional: IDLE is 0, RECOGNITION_DONE is 7 and UNKNOWN is 8. Inserting or reordering
        /// members changes what each int means.
        /// </summary>
        IDLE,
        WAIT_READY_FOR_SPEECH,
        READY_FOR_SPEECH,
        BEGINNING_OF_SPEECH,
        WAITING_RECOGNITION_RESULT,
        ERROR,
        RECOGNITION_NO_MATCH,
        RECOGNITION_DONE,
        UNKNOWN,
    };
    /////////////////////////////////////////////////////////////////////////////
    /// Public Methods
    /////////////////////////////////////////////////////////////////////////////

    public static SpeechRecognitionStatus toSpeechRecognitionStatus(string s)
    {
        // The match is exact and case-sensitive on the member name. "RECOGNITION_DONE" maps to
        // that member, while "recognition_done", null or any other string falls through to
        // UNKNOWN.
        SpeechRecognitionStatus SRS = SpeechRecognitionStatus.UNKNOWN;
        foreach (SpeechRecognitionStatus value in System.Enum.GetValues(typeof(SpeechRecognitionStatus)))
        {
            if (value.ToString().Equals(s))
            {
                SRS = value;
                break;
            }
        }
        return SRS;
    }
    public static SpeechToText Instance
    {
        get
        {
            // Created on first access, without locking. The constructor is private, so this is the
            // only way to get an instance.
            if (instance == null)
                instance = new SpeechToText();
            return instance;
        }
    }

    public void setUnityParameter(string objectName, string methodName)
    {
        if (!checkPlatform())
            return;
        PrintElrevanDebugTrace("objectName:" + objectName + " methodName:" + methodName + " mCompleteSilenceLength:" + mCompleteSilenceLength);
        // The third argument is mCompleteSilenceLength, fixed at 1000, and it is sent with every
        // registration.
        getSpeechToTextObject().Call("setUnityParameter", objectName, methodName, mCompleteSilenceLength);
    }
    public void startListening()
    {
        if (!checkPlatform())
            return;
        PrintElrevanDebugTrace();
        if (!checkPlatform())
            return;

        // The cached activity is passed to the Java object; it is null if the activity lookup
        // failed.
        AndroidJavaObject curActivity = AndroidJavaHandler.getCurrentActivity();
        getSpeechToTextObject().Call("startListening", curActivity);
    }
    public void startListenWithAndroidDialog()
    {
        if (!checkPlatform())
            return;
        AndroidJavaObject curActivity = AndroidJavaHandler.getCurrentActivity();
        // Uses the same Java object as startListening, but calls its startVoiceDialog method
        // instead.
        getSpeechToTextObject().Call("startVoiceDialog", curActivity);
    }
    public void stopListening()
    {
        if (!checkPlatform())
            return;
        PrintElrevanDebugTrace();
        if (!checkPlatform())
            return;
        getSpeechToTextObject().Call("stopListening");
    }
    public void cancelListening()
    {
        if (!checkPlatform())
            return;
        PrintElrevanDebugTrace();
        if (!checkPlatform())
            return;
        getSpeechToTextObject().Call("cancelListening");
    }

    public SpeechRecognitionStatus getSpeechRecognitionStatus()
    {
        if (!checkPlatform())
            return SpeechRecognitionStatus.IDLE;
        // An int outside 0 to 8 becomes an unnamed enum value that matches no named member.
        SpeechRecognitionStatus status = (SpeechRecognitionStatus)getSpeechToTextObject().Call<int>("getSpeechRecognitionStatus");
        PrintElrevanDebugTrace("status:" + status);
        return status;
    }
    public string[] getRecognitionString()
    {
        if (!checkPlatform())
            return null;
        PrintElrevanDebugTrace();
        string[] strings = getSpeechToTextObject().Call<string[]>("getRecognitionResult");
        return strings;
    }


    /////////////////////////////////////////////////////////////////////////////
    /// Private
    /////////////////////////////////////////////////////////////////////////////
    private static AndroidJavaObject mSpeechToText;
    /// <summary>
    /// The same kind of logging switch as in AndroidJavaHandler, but kept separately for this
    /// class. Errors print regardless of it.
    /// </summary>
    private static bool DebugEnable = false;
    //desired silence time after complete speech
    private readonly int mCompleteSilenceLength = 1000;
    private SpeechToText()
    {
        PrintElrevanDebugTrace();
    }

    private static SpeechToText instance = null;
    private bool checkPlatform()
    {
        bool Result = true;
        if (Application.platform != RuntimePlatform.Android)
        {
            PrintElrevanDebugError("This is not an Android device");
            Result = false;
        }
        return Result;
    }
    private AndroidJavaObject getSpeechToTextObject()
    {
        if (!checkPlatform())
            return null;

        // The Java instance is fetched once and shared by every caller through the static field.
        // The class reference is disposed right after the fetch.
        if (mSpeechToText == null)
        {
            using (AndroidJavaClass tClass = new AndroidJavaClass("com.mirera.androidplugin.SpeechToText"))
            {
                mSpeechToText = tClass.CallStatic<AndroidJavaObject>("getInstance");
            }
        }

        PrintElrevanDebugTrace();
        return mSpeechToText;
    }

    /////////////////////////////////////////////////////////////////////////////
    /// Utility
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Print trace
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        // Depth 2 reaches past the helper and this method to the method that asked for the trace.
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Print error
    /// </summary>
    private void PrintElrevanDebugError(string message = "")
    {
        UnityEngine.Debug.Log("elrevan_tag " + "ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }


    /// <summary>
    /// Print general debug message
    /// </summary>
    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + message);
    }

    /// <summary>
    /// Get the name of specific method
    /// ex. 1. Use GetMethod(0) to get the current method's name
    /// 2. Use GetMethod(1) to get the caller's name
    /// </summary>
    private string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    /// <summary>
    /// Get the current class name
    /// </summary>
    private string GetTypeName()
    {
        // Uses the runtime type, so the tag shows SpeechToText.
        return this.GetType().ToString();
    }
    /// <summary>
    /// Get the line number of code
    /// </summary>
    private int GetLineNumber(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
