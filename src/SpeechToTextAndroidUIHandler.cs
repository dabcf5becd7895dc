/*
 * Runs voice input through the Android system dialog and keeps the recognized strings. Start
 * registers this GameObject's name and monitorRecognitionStatus with SpeechToText so the Java side
 * can message it. startListen opens the dialog only when the plugin reports IDLE. Incoming status
 * strings record ERROR or RECOGNITION_DONE in SRstatus, and RECOGNITION_DONE also copies the
 * plugin's strings into RecognitionStringList, which getRecognizedResult returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;


/// <summary>
/// Description:
/// 1. Defines APIs for interacting with android ui
/// </summary>
public class SpeechToTextAndroidUIHandler : MonoBehaviour {

    /////////////////////////////////////////////////////////////////////////////
    /// Public Methods
    /////////////////////////////////////////////////////////////////////////////

    public List<string> getRecognizedResult()
    {
        // Null before the first RECOGNITION_DONE, and null again after each startListen until the
        // next one arrives.
        return RecognitionStringList;
    }



    //android callback this function
    private void monitorRecognitionStatus(string status)
    {
        // Strings that name no member become UNKNOWN and fall to the default branch, which changes
        // nothing.
        SpeechToText.SpeechRecognitionStatus newState = SpeechToText.toSpeechRecognitionStatus(status);
        PrintElrevanDebugTrace("msg newState:" + newState);
        switch (newState)
        {
            case SpeechToText.SpeechRecognitionStatus.IDLE:
                break;
            case SpeechToText.SpeechRecognitionStatus.BEGINNING_OF_SPEECH:
                //do nothing
                break;
            case SpeechToText.SpeechRecognitionStatus.ERROR:
                updateSRstatus(newState);
                break;
            case SpeechToText.SpeechRecognitionStatus.RECOGNITION_DONE:
                updateSRstatus(newState);
                parseRecognitionResult();
                break;
            case SpeechToText.SpeechRecognitionStatus.UNKNOWN:
            default:
                break;
        }
    }

    private void parseRecognitionResult()
    {
        string[] strArray = SpeechToText.Instance.getRecognitionString();
        // getRecognitionString returns null off Android, and the List constructor throws
        // ArgumentNullException when given null.
        RecognitionStringList = new List<string>(strArray);
        foreach (var str in RecognitionStringList)
        {
            PrintElrevanDebugTrace("recognize result:" + str);
        }
    }

    public void startListen()
    {
        // Reads the live status from the plugin, overwriting the local one, and drops any earlier
        // result before the IDLE check. A refused start therefore also clears getRecognizedResult.
        SRstatus = SpeechToText.Instance.getSpeechRecognitionStatus();
        RecognitionStringList = null;
        if (SRstatus != SpeechToText.SpeechRecognitionStatus.IDLE)
        {
            PrintElrevanDebugError("state is not at IDLE");
            return;
        }
        //for ui update
        updateSRstatus(SpeechToText.SpeechRecognitionStatus.BEGINNING_OF_SPEECH);
        // The line above changes only the local status. This call is what starts the plugin, and
        // it goes through the dialog rather than the background listener used by startListening.
        SpeechToText.Instance.startListenWithAndroidDialog();
    }

    /// <summary>
    /// Sent to the Java side as the method to call on this GameObject, so it must stay equal to the
    /// name of monitorRecognitionStatus.
    /// </summary>
    private readonly string mAndroidMessageReceiver = "monitorRecognitionStatus";
    void Start () {
        // The receiver is identified by gameObject.name, so renaming the GameObject after Start
        // leaves the plugin messaging the old name.
        SpeechToText.Instance.setUnityParameter(gameObject.name, mAndroidMessageReceiver);
        
    }

    // Update is called once per frame
    void Update () {
	
	}


    /////////////////////////////////////////////////////////////////////////////
    /// Private Members
    /////////////////////////////////////////////////////////////////////////////
    
    //variable for message callback
    private SpeechToText.SpeechRecognitionStatus SRstatus;
    
    //variable for recognition result 
    private List<string> RecognitionStringList;

    /// <summary>
    /// On here, so trace output depends only on ElrevanDefines.DEBUG_LOG_ENABLE.
    /// </summary>
    private static bool DebugEnable = true;

    private void updateSRstatus(SpeechToText.SpeechRecognitionStatus newState)
    {
        SRstatus = newState;
    }

    /////////////////////////////////////////////////////////////////////////////
    /// Utility
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Print trace
    /// </summary>

    private void PrintElrevanDebugTrace(string message = "")
    {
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
