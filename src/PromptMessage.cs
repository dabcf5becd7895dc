/*
 * Shows a timed prompt. Each time the object is enabled, a coroutine puts the stored message into
 * the Text on msgTextGameObject, sizes the box to fit that text, waits duration seconds and then
 * deactivates the object. Disabling restores the default message and the large box size. For that
 * reason setMessage must be called before every activation, while a duration set by setDuration is
 * kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

public class PromptMessage : MonoBehaviour
{
    public GameObject msgTextGameObject;

    private static readonly string DEFAULT_MESSAGE = "Prompt Message";
    private string message = DEFAULT_MESSAGE;
    private float duration = ElrevanDefines.Elrevan2DVideoControl.PROMPT_MESSAGE_DURATION;
    private Text msgtext;

    private static bool DebugEnable = true;

    public void setMessage(string message)
    {
        this.message = message;
    }

    public void setDuration(float duration)
    {
        this.duration = duration;
    }

    private void OnEnable()
    {
        msgtext = msgTextGameObject.GetComponent<Text>();
        // Started by name. Deactivating the object stops the coroutine, so a prompt closed early
        // simply ends without its timed step.
        StartCoroutine("crPromptMessageProcess");
    }

    private void OnDisable()
    {
        message = DEFAULT_MESSAGE;
        resetDialogSize();
    }

    /// <summary>
    /// The box size is the text's preferred size plus fixed margins. For example, a preferred width
    /// of 400 with a width margin of 40 gives 440.
    /// </summary>
    Vector2 getNewDialogSize(Text msgtext)
    {
        return new Vector2(
            msgtext.preferredWidth + ElrevanDefines.Elrevan2DVideoControl.PROMPT_MESSAGE_BOX_MARGIN_WIDTH,
            msgtext.preferredHeight + ElrevanDefines.Elrevan2DVideoControl.PROMPT_MESSAGE_BOX_MARGIN_HEIGHT
            );
    }

    /// <summary>
    /// Restoring 1080 by 1920 means the next message is measured in this large area rather than in
    /// the previous, shrunken box.
    /// </summary>
    void resetDialogSize()
    {
        setDialogSize(new Vector2(1080, 1920));
    }

    void setDialogSize(Vector2 size)
    {
        this.gameObject.GetComponent<RectTransform>().sizeDelta = size;
        // The text rect gets the same size as the box, so the two stay the same size.
        msgTextGameObject.GetComponent<RectTransform>().sizeDelta = size;
    }

    private IEnumerator crPromptMessageProcess()
    {
        msgtext.text = message;
        setDialogSize(getNewDialogSize(msgtext));
        yield return new WaitForSeconds(duration);
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Depth 2 skips GetMethod or GetLineNumber and this helper, so each log names the calling
    /// method and its line.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " +
            GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Errors are logged even when DEBUG_LOG_ENABLE or DebugEnable is off.
    /// </summary>
    private void PrintElrevanDebugError(string message = "")
    {
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " +
            GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + message);
    }

    private string GetMethod(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return this.GetType().ToString();
    }

    private int GetLineNumber(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
