/*
 * Runs one speech-recognition session with the plugin's background listener, three watchdog timers
 * and an animated recording indicator. startListen checks that the plugin is IDLE and all timers
 * are assigned; crWaitReadyForSpeech then starts listening and cancels if READY_FOR_SPEECH never
 * arrives. monitorRecognitionStatus receives the Java side's status strings, stores SRstatus and
 * hands off between watchdogs. READY_FOR_SPEECH starts crUpdateUI and crWaitSpeechEnd,
 * WAITING_RECOGNITION_RESULT starts crWaitRecognitionFinish, and NO_MATCH or DONE ends it; ERROR
 * ends every watchdog.
 * crUpdateUI polls SRstatus while clicks are off, then shows the first result or an error.
 * Coroutines are named by string, so the strings must match the method names.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Button = UnityEngine.UI.Button;

public class SpeechToTextHandler : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////////
    /// Public Members
    /////////////////////////////////////////////////////////////////////////////
    public Timer TWaitReadyForSpeech;
    /// <summary>
    /// Each timer is started by its watchdog coroutine and stopped by the status that ends that
    /// phase. All three must be assigned, or startListen refuses to begin.
    /// </summary>
    public Timer TWaitSpeechEnd;
    public Timer TWaitingRecognition;
    /// <summary>
    /// Must carry a Text or an InputField. The result and error texts are written to whichever of
    /// the two is found first.
    /// </summary>
    public GameObject SpeechText;
    public GameObject RecordingIndicator;
    public Image Indicator;
    /// <summary>
    /// Seconds between indicator frames while crUpdateUI is looping.
    /// </summary>
    public float IndicatorUpdatePeroid;

    /////////////////////////////////////////////////////////////////////////////
    /// Private Members
    /////////////////////////////////////////////////////////////////////////////
    private Color32 OrgIndicatorColor;
    private GazeInputModule gazeInputModule;
    /// <summary>
    /// Cycled in RECORDING mode. It needs at least one color, since it is indexed and its Length is
    /// used as the modulus.
    /// </summary>
    public Color32[] recordingColorMember; //for recording animation
    /// <summary>
    /// Shared by both indicator modes and never reset, so each session's animation resumes where
    /// the last one stopped.
    /// </summary>
    private int recordingIndex; //for recording animation
    private List<string> RecognitionStringList; //variable for recognition result 
    private SpeechToText.SpeechRecognitionStatus SRstatus; //variable for message callback
    /// <summary>
    /// Filled only outside RECORDING mode. Its last entry is the resting sprite that
    /// IndicatorRecover puts back.
    /// </summary>
    private Sprite[] IndicatorTimeSlideIcon;
    /// <summary>
    /// The Java side calls this method name on this GameObject, so the string must match
    /// monitorRecognitionStatus exactly.
    /// </summary>
    private readonly string mAndroidMessageReceiver = "monitorRecognitionStatus"; //for monitorRecognitionStatus

    private static bool DebugEnable = true;

    /////////////////////////////////////////////////////////////////////////////
    /// Public Methods
    /////////////////////////////////////////////////////////////////////////////

    public List<string> getRecognizedResult()
    {
        return RecognitionStringList;
    }

    private void setResultTextString(string s)
    {
        // Null is ignored and leaves the current text. Text is tried before InputField, and a
        // container with neither only logs an error.
        if (s == null) return;

        if (SpeechText.GetComponent<Text>())
        {
            PrintElrevanDebugTrace("is Text");
            SpeechText.GetComponent<Text>().text = s;
        }
        else if (SpeechText.GetComponent<InputField>())
        {
            PrintElrevanDebugTrace("is InputField");
            SpeechText.GetComponent<InputField>().text = s;
        }
        else
        {
            PrintElrevanDebugError("Text container type is invalid");
        }
    }
    private string getResultTextString()
    {
        if (SpeechText.GetComponent<Text>())
        {
            PrintElrevanDebugTrace("is Text");
            return SpeechText.GetComponent<Text>().text;
        }
        else if (SpeechText.GetComponent<InputField>())
        {
            PrintElrevanDebugTrace("is InputField");
            return SpeechText.GetComponent<InputField>().text;
        }
        else
        {
            PrintElrevanDebugError("Text container type is invalid");
            return null;
        }
    }
    private void OnEnable()
    {
        // Clears the text each time the object is enabled, so an old result is not shown again.
        setResultTextString(string.Empty);
    }
    void Start()
    {
        IndicatorInit();
        // Needs an active GameObject named EventSystem. Without one, GameObject.Find returns null
        // and GetComponent then throws NullReferenceException.
        gazeInputModule = GameObject.Find("EventSystem").GetComponent<GazeInputModule>();
        SpeechToText.Instance.setUnityParameter(gameObject.name, mAndroidMessageReceiver);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void updateSRstatus(SpeechToText.SpeechRecognitionStatus newState)
    {
        SRstatus = newState;
    }

    //android callback this function
    private void monitorRecognitionStatus(string status)
    {
        SpeechToText.SpeechRecognitionStatus newState = SpeechToText.toSpeechRecognitionStatus(status);
        PrintElrevanDebugTrace("msg newState:" + newState);
        switch (newState)
        {
            case SpeechToText.SpeechRecognitionStatus.IDLE:
                break;
            // Ignored here because startListen has already set this status locally.
            case SpeechToText.SpeechRecognitionStatus.WAIT_READY_FOR_SPEECH:
                break;
            case SpeechToText.SpeechRecognitionStatus.READY_FOR_SPEECH:
                // The status is stored first because crUpdateUI tests it once at its start and
                // skips its animation loop unless it is READY_FOR_SPEECH.
                updateSRstatus(newState);
                // Stopping the ready watchdog and halting its timer keeps it from cancelling a
                // session that has already begun.
                StopCoroutine("crWaitReadyForSpeech");
                TWaitReadyForSpeech.StopTimer();
                StartCoroutine("crUpdateUI");
                StartCoroutine("crWaitSpeechEnd");
                break;
            case SpeechToText.SpeechRecognitionStatus.BEGINNING_OF_SPEECH:
                //do nothing
                break;
            // The session is over: every watchdog is retired with its timer, so none acts on the
            // next session; crUpdateUI sees the status at its next poll and shows the error text.
            case SpeechToText.SpeechRecognitionStatus.ERROR:
                updateSRstatus(newState);
                StopCoroutine("crWaitReadyForSpeech");
                TWaitReadyForSpeech.StopTimer();
                StopCoroutine("crWaitSpeechEnd");
                TWaitSpeechEnd.StopTimer();
                StopCoroutine("crWaitRecognitionFinish");
                TWaitingRecognition.StopTimer();
                break;
            case SpeechToText.SpeechRecognitionStatus.WAITING_RECOGNITION_RESULT:
                updateSRstatus(newState);
                // Speech has ended, so the speech-end watchdog is retired and the recognition
                // watchdog takes over.
                StopCoroutine("crWaitSpeechEnd");
                TWaitSpeechEnd.StopTimer();
                StartCoroutine("crWaitRecognitionFinish");
                break;
            case SpeechToText.SpeechRecognitionStatus.RECOGNITION_NO_MATCH:
                // crUpdateUI leaves its loop on this status and shows "No match".
                updateSRstatus(newState);
                StopCoroutine("crWaitRecognitionFinish");
                TWaitingRecognition.StopTimer();
                break;
            case SpeechToText.SpeechRecognitionStatus.RECOGNITION_DONE:
                updateSRstatus(newState);
                StopCoroutine("crWaitRecognitionFinish");
                TWaitingRecognition.StopTimer();
                // Runs after the status is stored but before any coroutine resumes, so crUpdateUI
                // finds RecognitionStringList filled when it next checks for RECOGNITION_DONE.
                parseRecognitionResult();
                break;
            case SpeechToText.SpeechRecognitionStatus.UNKNOWN:
            default:
                break;
        }
    }

    private IEnumerator crWaitReadyForSpeech()
    {
        PrintElrevanDebugTrace("crWaitReadyForSpeech");
        // Listening starts before the timer is armed. The loop ends only on timeout; otherwise
        // READY_FOR_SPEECH stops this coroutine by name.
        SpeechToText.Instance.startListening();
        TWaitReadyForSpeech.StartTimer();
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            // Checked every 0.2 s, so a timeout is noticed up to 0.2 s late. isTimeOut needs the
            // timer to be both stopped and timed out.
            if (isTimeOut(TWaitReadyForSpeech))
            {
                PrintElrevanDebugTrace("TWaitReadyForSpeech time out");
                SpeechToText.Instance.cancelListening();
                break;
            }
        }
    }
    private IEnumerator crWaitSpeechEnd()
    {
        PrintElrevanDebugTrace("crWaitSpeechEnd");
        TWaitSpeechEnd.StartTimer();
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (isTimeOut(TWaitSpeechEnd))
            {
                PrintElrevanDebugTrace("TWaitSpeechEnd time out");
                // Unlike the other two watchdogs, this one calls stopListening rather than
                // cancelListening.
                SpeechToText.Instance.stopListening();
                break;
            }
        }
    }
    private IEnumerator crWaitRecognitionFinish()
    {
        PrintElrevanDebugTrace("crWaitRecognitionFinish");
        TWaitingRecognition.StartTimer();
        while (true)
        {
            // Polls once a second, so this timeout is noticed up to a second late.
            yield return new WaitForSeconds(1);
            //if time is out, cancel SpeechToText
            if (isTimeOut(TWaitingRecognition))
            {

                PrintElrevanDebugTrace("TWaitingRecognition time out");
                SpeechToText.Instance.cancelListening();
                // The local status is set to RECOGNITION_NO_MATCH so that crUpdateUI leaves its
                // loop and shows "No match".
                updateSRstatus(SpeechToText.SpeechRecognitionStatus.RECOGNITION_NO_MATCH);
                break;
            }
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

    private IEnumerator crUpdateUI()
    {
        // Clicks stay disabled and the indicator stays visible for the whole session; both are
        // restored at the end of this coroutine.
        ElrevanVrSdkCall.Instance.SetClickable(false);
        RecordingIndicator.SetActive(true);

        PrintElrevanDebugTrace("crUpdateUI, SRstatus:" + SRstatus);
        // If the status is not READY_FOR_SPEECH when this starts, the loop is skipped and the tail
        // runs at once.
        if (SRstatus == SpeechToText.SpeechRecognitionStatus.READY_FOR_SPEECH)
        {
            while (true)
            {
                // Drawing before the exit test means at least one indicator frame is shown, even
                // when the session has already ended.
                IndicatorUpdate();
                if (SRstatus == SpeechToText.SpeechRecognitionStatus.ERROR || SRstatus == SpeechToText.SpeechRecognitionStatus.RECOGNITION_NO_MATCH
                    || SRstatus == SpeechToText.SpeechRecognitionStatus.RECOGNITION_DONE)
                {
                    break;
                }
                yield return new WaitForSeconds(IndicatorUpdatePeroid);
            }
        }

        //跑完之後有3種可能
        if (SRstatus == SpeechToText.SpeechRecognitionStatus.ERROR || SRstatus == SpeechToText.SpeechRecognitionStatus.RECOGNITION_NO_MATCH)
        {
            // The error text runs in its own coroutine for two seconds, so the indicator and
            // clicks are restored below without waiting for it.
            StartCoroutine("crShowErrorMessage");
        }
        else if (SRstatus == SpeechToText.SpeechRecognitionStatus.RECOGNITION_DONE && RecognitionStringList.Count > 0)
        {
            // Only the first candidate is shown. RECOGNITION_DONE with an empty list leaves the
            // text as it was.
            setResultTextString(RecognitionStringList[0]);
        }
        IndicatorRecover();
        ElrevanVrSdkCall.Instance.SetClickable(true);
        RecordingIndicator.SetActive(false);
    }
    private void IndicatorInit()
    {
        // The mode comes from ElrevanDefines. RECORDING animates Indicator's color and remembers
        // the color of the first child Image of RecordingIndicator; any other mode animates
        // sprites loaded from Resources.
        if (ElrevanDefines.SpeechToText.mUpdateUItype == ElrevanDefines.SpeechToText.UpdateUItype.RD)
        {
            OrgIndicatorColor = RecordingIndicator.transform.GetChild(0).GetComponent<Image>().color;
        }
        else
        {
            // Four frames are loaded by path, and a missing resource gives a null entry.
            // recording_bg is both the fourth animation frame and the resting sprite.
            IndicatorTimeSlideIcon = new Sprite[]
            {
                 (Sprite)Resources.Load("icon/recording_wave1", typeof(Sprite)),
                 (Sprite)Resources.Load("icon/recording_wave2", typeof(Sprite)),
                 (Sprite)Resources.Load("icon/recording_wave3", typeof(Sprite)),
                 (Sprite) Resources.Load("icon/recording_bg", typeof(Sprite)),
            };
        }
    }
    private void IndicatorUpdate()
    {
        if (ElrevanDefines.SpeechToText.mUpdateUItype == ElrevanDefines.SpeechToText.UpdateUItype.RD)
            IndicatorUpdateRD();
        else
            IndicatorUpdateID();
    }
    private void IndicatorRecover()
    {
        if (ElrevanDefines.SpeechToText.mUpdateUItype == ElrevanDefines.SpeechToText.UpdateUItype.RD)
        {
            Indicator.color = OrgIndicatorColor;
        }
        else
        {
            Indicator.GetComponent<Image>().sprite =
                IndicatorTimeSlideIcon[IndicatorTimeSlideIcon.Length - 1];
        }

    }
    private void IndicatorUpdateRD()
    {
        // With three colors and recordingIndex 2, color 2 is shown and the index becomes 3 % 3 =
        // 0.
        Color32 tColor = recordingColorMember[recordingIndex];
        Indicator.color = tColor;
        PrintElrevanDebugTrace("crUpdateUI, recordingIndex:" + recordingIndex + " color" + tColor);
        //update recording indicator
        recordingIndex++;
        recordingIndex %= recordingColorMember.Length;
    }
    private void IndicatorUpdateID()
    {
        // Cycles through indices 0, 1, 2 and 3, so recording_bg appears as the fourth frame before
        // wave1 comes back.
        Indicator.GetComponent<Image>().sprite =
                           IndicatorTimeSlideIcon[recordingIndex];
        //update recording indicator
        recordingIndex++;
        recordingIndex %= IndicatorTimeSlideIcon.Length;
    }

    private IEnumerator crShowErrorMessage()
    {
        // The error text stays for 2 s and is then replaced by an empty string.
        string errString = getErrorText(SRstatus);
        setResultTextString(errString);
        yield return new WaitForSeconds(2.0f);
        setResultTextString(string.Empty);
    }

    private bool isStaffReadyForRecognition()
    {
        bool Result = true;
        // Replaces the local status with the plugin's, so the check depends only on what the
        // plugin reports. Off Android it reads IDLE.
        SRstatus = SpeechToText.Instance.getSpeechRecognitionStatus();
        if (SRstatus != SpeechToText.SpeechRecognitionStatus.IDLE)
        {
            PrintElrevanDebugError("start FAIL, SRstatus " + SRstatus + " is not IDEL");
            Result = false;
        }
        // Every check runs even after one fails, so all problems are logged in one pass.
        if (TWaitSpeechEnd == null)
        {
            PrintElrevanDebugError("TWaitSpeechEnd is null");
            Result = false;
        }
        if (TWaitingRecognition == null)
        {
            PrintElrevanDebugError("TWaitingRecognition is null");
            Result = false;
        }
        if (TWaitReadyForSpeech == null)
        {
            PrintElrevanDebugError("TWaitingTListeningReady is null");
            Result = false;
        }
        PrintElrevanDebugTrace("return:" + Result);
        return Result;
    }

    private bool isTimeOut(Timer t)
    {
        // True only when the timer reports that it is both stopped and timed out.
        return (t.IsTimerStopped() && t.IsTimeOut());
    }


    public void startListen()
    {
        PrintElrevanDebugTrace();
        RecognitionStringList = null;
        // Test mode drives crUpdateUI without the plugin, so the indicator can be checked away
        // from the device.
        if (ElrevanDefines.SpeechToText.TestSpeechUIOnPC)
        {
            StartCoroutine("crTestUpdateUI");
            return;
        }

        if (isStaffReadyForRecognition())
        {
            // StartCoroutine runs crWaitReadyForSpeech up to its first yield, so startListening
            // has already been called when the status is set to WAIT_READY_FOR_SPEECH.
            StartCoroutine("crWaitReadyForSpeech");
            updateSRstatus(SpeechToText.SpeechRecognitionStatus.WAIT_READY_FOR_SPEECH);
        }
    }
    public void stopListening()
    {
        PrintElrevanDebugTrace();
        // Forwards directly to the plugin and leaves the watchdogs and timers running.
        SpeechToText.Instance.stopListening();
    }

    public void getResult()
    {
        PrintElrevanDebugTrace();
        // The returned strings are only logged and then dropped.
        getRecognitionString();
    }

    private string[] getRecognitionString()
    {
        PrintElrevanDebugTrace();
        string[] strings = SpeechToText.Instance.getRecognitionString();
        // Off Android the array is null, and foreach over it throws NullReferenceException.
        foreach (string s in strings)
        {
            PrintElrevanDebugTrace(s);
        }
        return strings;
    }

    private string getErrorText(SpeechToText.SpeechRecognitionStatus e)
    {
        string errString;
        // Only RECOGNITION_NO_MATCH has its own text; ERROR and every other status get "try
        // again.".
        switch (e)
        {
            case (SpeechToText.SpeechRecognitionStatus.RECOGNITION_NO_MATCH):
                errString = "No match";
                break;
            default:
                errString = "try again.";
                break;
        }
        return errString;
    }

    private IEnumerator crTestUpdateUI()
    {
        // Fakes a session: the indicator animates for 10 s, then ERROR makes crUpdateUI stop and
        // show "try again.".
        SRstatus = SpeechToText.SpeechRecognitionStatus.READY_FOR_SPEECH;
        StartCoroutine("crUpdateUI");
        yield return new WaitForSeconds(10);
        SRstatus = SpeechToText.SpeechRecognitionStatus.ERROR;

    }

    /////////////////////////////////////////////////////////////////////////////
    /// Utility
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Print trace
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        // Depth 2 skips the line and name helpers and this method, so it reaches the caller of the
        // print.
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
