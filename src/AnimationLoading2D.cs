/*
 * Plays a looping frame animation on a UI Image while the component is enabled. Start loads twelve
 * sprites from Resources, marks initialisation as done and then calls OnEnable itself. It does so
 * because Unity runs the first OnEnable before Start, and that call returns early while the
 * sprites are not yet loaded. Each later enable starts the frame coroutine, and each disable hides
 * the image and stops it. Both use the coroutine's name, so StopCoroutine finds the coroutine that
 * StartCoroutine began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class AnimationLoading2D : MonoBehaviour {

    public Image MainWaitingImage = null;
    Sprite[] MainWaitingImageMaterial=null;
    Timer animationTimer = null;
    /// <summary>
    /// Stays false until Start has filled the sprite array; OnEnable checks it so the coroutine is
    /// not started against a null array.
    /// </summary>
    private bool DataMemberInitDone = false;

    static bool DebugEnable = false;

    public enum MessageType { IDEL = 0, LOADING = 1, ERROR = 2 };


    public Timer AnimationTimer
    {
        set { animationTimer = value; }
    }


    // Use this for initialization
    void Start () {

        PrintElrevanDebugTrace("");

        MainWaitingImageMaterial = new Sprite[] {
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

        DataMemberInitDone = true;
        // Needed once here because the first enable, which comes before Start, skipped starting
        // the animation.
        OnEnable();
    }

    // Update is called once per frame
    void Update ()
    {

	}

    void OnEnable()
    {
        if (!DataMemberInitDone)
            return;
        StartLoadingAnimation();
    }

    void OnDisable()
    {
        StopLoadingAnimation();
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
        // Alpha 0 makes the image invisible while its GameObject stays active; showLoadingImage
        // brings it back with alpha 255.
        MainWaitingImage.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
    }

    void showLoadingImage()
    {
        MainWaitingImage.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    void StopLoadingAnimation()
    {
        hideLoadingImage();
        
        // Stopping by the same string used in StartCoroutine is what lets Unity find this
        // coroutine.
        StopCoroutine("crRunLoadingAnimation");
    }


    /// <summary>
    /// Shows the image, then swaps its sprite every 0.1 s in an endless loop. With 12 sprites,
    /// index runs 0 to 11, and 11 + 1 = 12 wraps to 0 by the modulo, so one full cycle takes 1.2 s.
    /// It ends only through StopCoroutine, and each restart begins again at frame 0.
    /// </summary>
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


    #region elrevan_function

    void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            // GetLineNumber and GetMethod build their own stack trace: frame 0 is that helper,
            // frame 1 is this method, so depth 2 names the method that called the trace.
            UnityEngine.Debug.Log("elrevan_tag " +
                this.GetTypeName() + "#" + GetLineNumber(2)+" "+GetMethod(2)+ " " + message);
        }
    }

    void PrintElrevanDebugError(string message = "")
    {
        // Unlike the trace helpers, errors are logged whatever the debug flags are set to.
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

        // Returns 0 when no debug symbols are available for the frame.
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
#endregion

}
