/*
 * Shows either a looping loading animation or an error panel with a countdown, chosen by
 * messageType when the component is enabled. Before enabling, callers set messageType; for ERROR
 * they also set errorMessage and the timer through AnimationTimer. OnDisable resets messageType to
 * IDEL, so each showing needs the mode set again. Start loads the sprites and calls OnEnable
 * itself, because Unity's first OnEnable comes before Start. Every enable first hides the image
 * and blanks the three texts, then starts at most one of the two named coroutines; every disable
 * stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class AnimationLoadingErrorMessage : MonoBehaviour {



    public enum MessageType { IDEL=0,LOADING=1, ERROR=2 };
    public Image MainWaitingImage = null;
    public Text  MainMessage = null;
    public Text  CountDownMessage = null;
    public Text ErrorCodeMessage = null;

    public MessageType messageType = MessageType.IDEL;
    public ErrorMessage errorMessage = null;

    Sprite[] MainWaitingImageMaterial=null;
    Timer animationTimer = null;

    private readonly string[] DotString = new string[] { "", ".", ". .", ". . ." };

    /// <summary>
    /// Joined with spaces around the timer's remaining time; for example, "close the message after
    /// 5 seconds" when RemainingTime prints as 5.
    /// </summary>
    private readonly string msgCountDownPrefix = "close the message after";
    private readonly string msgCountDownPostfix = "seconds";

    private readonly string msgErrorCodePrefix = "Error Code ";

    /// <summary>
    /// Set only at the end of Start; until then OnEnable returns before touching the sprites or
    /// texts.
    /// </summary>
    private bool DataMemberInitDone = false;


    static bool DebugEnable = false;

    public Timer AnimationTimer
    {
        set { animationTimer = value; }
    }


    // Use this for initialization
    void Start()
    {

        PrintElrevanDebugTrace("");

        MainWaitingImageMaterial = new Sprite[]{
            (Sprite) Resources.Load("icon/VideoInfo/01-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/02-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/03-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/04-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/05-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/06-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/07-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/08-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/09-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/10-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/11-01", typeof(Sprite)),
            (Sprite) Resources.Load("icon/VideoInfo/12-01", typeof(Sprite))
        };

        MainWaitingImage.gameObject.SetActive(true);
        MainMessage.gameObject.SetActive(true);
        CountDownMessage.gameObject.SetActive(true);
        ErrorCodeMessage.gameObject.SetActive(true);

        DataMemberInitDone = true;
        // Runs the mode selection that the first enable skipped, since that enable came before the
        // sprites and texts were ready.
        OnEnable();
	}

	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        if (!DataMemberInitDone)
            return;

        // Clearing first removes whatever the previous showing left on screen before the new mode
        // starts.
        cleanLoadingImageErrorMessage();

        if (messageType == MessageType.LOADING)
        {
            StartLoadingAnimation();
        }else if (messageType == MessageType.ERROR)
        {
            startErrorMessageAnimation();
        }
            
    }

    void OnDisable()
    {
        // Reset so that a later enable shows only a blank panel unless the caller picks a mode
        // again.
        messageType = MessageType.IDEL;
        StopLoadingAnimation();
        stopErrorMessageAnimation();
    }

    void StartLoadingAnimation()
    {
        if (!isLoadingImageReady())
        {
            PrintElrevanDebugError("loading image is not ready");
            return;
        }
        StartCoroutine("crRunLoadingAnimation");
    }

    bool isLoadingImageReady()
    {
        return MainWaitingImage != null;
    }

    void hideLoadingImage()
    {
        MainWaitingImage.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
    }

    void showLoadingImage()
    {
        MainWaitingImage.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    void StopLoadingAnimation()
    {
        hideLoadingImage();
        
        StopCoroutine("crRunLoadingAnimation");
    }

    /// <summary>
    /// Format "0" prints the integer with no decimals, and the trailing space separates it from the
    /// next field, so 7 becomes "7 ".
    /// </summary>
    string errorNumberToString(int number)
    {
        return number.ToString("0")+" ";
    }


    IEnumerator crRunLoadingAnimation()
    {
        int index = 0;

        showLoadingImage();

        while (true)
        {
            MainWaitingImage.GetComponent<Image>().sprite = MainWaitingImageMaterial[index];
            index++;
            index %= MainWaitingImageMaterial.Length;
            yield return new WaitForSeconds(0.10f);
        }
    }


    void startErrorMessageAnimation()
    {
        PrintElrevanDebugTrace();
        StartCoroutine("crRunErrorMessageAnimation");
    }

    void stopErrorMessageAnimation()
    {
        PrintElrevanDebugTrace();

        StopCoroutine("crRunErrorMessageAnimation");
    }

    void cleanMessage()
    {
        PrintElrevanDebugTrace();

        MainMessage.GetComponent<Text>().text = "";
        CountDownMessage.GetComponent<Text>().text = "";
        ErrorCodeMessage.GetComponent<Text>().text = "";
    }

    void cleanLoadingImageErrorMessage()
    {
        hideLoadingImage();

        cleanMessage();
    }

    /// <summary>
    /// Example: if errorType casts to 2 and errorCode is 7, the text is "Error Code 2 7 ".
    /// </summary>
    string getPingTestErrorCode()
    {
        return msgErrorCodePrefix +
            errorNumberToString((int)errorMessage.errorType) +
            errorNumberToString(errorMessage.errorCode);
    }

    /// <summary>
    /// Adds the source type, search API and category as three more space-separated numbers after
    /// the type and the code.
    /// </summary>
    string getYouTubeSearchErrorCode()
    {
        return msgErrorCodePrefix +
            errorNumberToString((int)errorMessage.errorType) +
            errorNumberToString(errorMessage.errorCode) +
            errorNumberToString((int)errorMessage.VideoSourceType) +
            errorNumberToString(errorMessage.searchApi) +
            errorNumberToString(errorMessage.categoryID);
    }

    /// <summary>
    /// Ends with videoID as raw text, with no trailing space; an empty videoID leaves the string
    /// ending in the source type's space.
    /// </summary>
    string getVideoPlayErrorCode()
    {
        return msgErrorCodePrefix +
            errorNumberToString((int)errorMessage.errorType) +
            errorNumberToString(errorMessage.errorCode) +
            errorNumberToString((int)errorMessage.VideoSourceType) +
            errorMessage.videoID;
    }

    /// <summary>
    /// Only the ping, search and play error types write a code line. Any other type leaves the code
    /// text as OnEnable cleaned it, which is empty, because this coroutine is only started after
    /// that cleaning.
    /// </summary>
    private void setErrorMessage()
    {
        MainMessage.GetComponent<Text>().text = errorMessage.mainMessage;
        Text ErrorCode = ErrorCodeMessage.GetComponent<Text>();
        switch (this.errorMessage.errorType)
        {

            case VideoProcessStatusHandler.ErrorType.PING_ERROR:
                ErrorCode.text=getPingTestErrorCode();
                break;

            case VideoProcessStatusHandler.ErrorType.YouTubeSearch:
                ErrorCode.text=getYouTubeSearchErrorCode();
                break;

            case VideoProcessStatusHandler.ErrorType.VideoPlay:
                ErrorCode.text=getVideoPlayErrorCode();
                break;

            
        }
    }

    /// <summary>
    /// First polls every 0.1 s until the timer is running, so the panel stays blank until the timer
    /// is started. Then it fills the message and the code once. After that it rewrites the
    /// countdown line every 0.1 s until OnDisable stops the coroutine.
    /// </summary>
    IEnumerator crRunErrorMessageAnimation()
    {
        Text MessageCountDown = CountDownMessage.GetComponent<Text>();

        while (animationTimer.IsTimerStopped())
        {
            yield return new WaitForSeconds(0.10f);
        }

        // Placed after the wait, so errorMessage is read when the timer starts running, not when
        // the panel was enabled.
        setErrorMessage();

        while (true)
        {
            MessageCountDown.text = msgCountDownPrefix + " " + animationTimer.RemainingTime.ToString() + " " + msgCountDownPostfix;
            yield return new WaitForSeconds(0.10f);
        }

    }



    #region elrevan_function

    void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            // Depth 2 skips GetLineNumber or GetMethod and this method, so the log names the
            // method that called the trace.
            UnityEngine.Debug.Log("elrevan_tag " +
                this.GetTypeName() + "#" + GetLineNumber(2)+" "+GetMethod(2)+ " " + message);
        }
    }

    void PrintElrevanDebugError(string message = "")
    {
        // Errors are logged whatever the debug flags are set to.
        UnityEngine.Debug.Log("elrevan_tag ERROR " +
                this.GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    void PrintElrevanDebug( string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

   
    string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    

    string GetTypeName()
    {
        return this.GetType().ToString();
    }
    
    int GetLineNumber(int depth)
    {

        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
#endregion



    /// <summary>
    /// Plain data for one error. Which fields appear on screen depends on errorType, as the three
    /// code builders above show.
    /// </summary>
    public class ErrorMessage
    {
        public string mainMessage;
        public VideoProcessStatusHandler.ErrorType errorType;
        public int errorCode=0;
        public SourceList.SourceType VideoSourceType;
        public int searchApi=0;
        public int categoryID=0;
        public string videoID;



        /// <summary>
        /// The strings start empty rather than null, so a caller that fills nothing still gives an
        /// empty main message.
        /// </summary>
        public ErrorMessage()
        {
            mainMessage = "";
            videoID = "";

        }

        /// <summary>
        /// True for null as well as for an empty string.
        /// </summary>
        public bool isVideoIDempty()
        {
            return videoID == null || videoID.Length == 0;
        }
    }
}
