/*
 * Shows three display-mode options (normal 2D, side-by-side, top-bottom), highlights the one
 * stored in PlayerPrefs, and applies a clicked choice through
 * ElrevanVideoControlBarEvent.view2d3d. Unity calls OnEnable before Start, so the first OnEnable
 * returns early on initDone; Start then finds the components, registers as the Timer's listener,
 * builds the icon list and calls OnEnable itself. OnEnable starts a 5-second countdown and the
 * crUpdateUI coroutine, which polls the timeout flag set by UpdateTimeout and deactivates the
 * GameObject. While the canvas is active, any input in Update stops the countdown, moves the focus
 * outline and restarts it at 3 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utils.CoroutineStateMachine;
using UnityEngine.UI;
using System.Diagnostics;
public class PlayDimensionController : MonoBehaviour, TimerListener {
    public GameObject optionNormal2D;
    public GameObject optionSideBySide;
    public GameObject optionTopButtom;
    public GameObject canvasPlayDimensionControler;
    private Timer DisplayCountdownTimer;
    private bool isDisplayTimeout = false;
    public GameObject CountDownTextObject;
    private Text CountDownText;
    private const string DIMENSION_OPTION_NORMAL_FOCUS_ICON = "icon/icon_2D2_f";
    private const string DIMENSION_OPTION_SBS_FOCUS_ICON = "icon/icon_SBS_f";
    private const string DIMENSION_OPTION_TAB_FOCUS_ICON = "icon/icon_TAB_f";
    /// <summary>
    /// Set only at the end of Start; until then OnEnable does nothing, so it cannot run before the
    /// components and icons exist.
    /// </summary>
    private bool initDone = false;
    /// [ Local Fields ]
    private ElrevanVideoControlBarEvent videoControlBarEvent;
    private bool isIconInit = false;
    /// <summary>
    /// Stays unassigned if any option object or highlight sprite is missing; otherwise it holds
    /// normal 2D, side-by-side and top-bottom at indexes 0, 1 and 2.
    /// </summary>
    private List<DimensionOptionProperty> DimensionOption;
    /// <summary>
    /// The option whose Outline is currently on; reset to the normal 2D option on every enable.
    /// </summary>
    private GameObject focusObject = null;
    /// <summary>
    /// The list is built only when all three option objects and all three highlight sprites loaded
    /// from Resources are present.
    /// </summary>
    private void initOptionIcon(){
        Sprite iconNormal2DHighlight = 
            Resources.Load<Sprite>(DIMENSION_OPTION_NORMAL_FOCUS_ICON);
        Sprite iconSideBySideHighlight = 
            Resources.Load<Sprite>(DIMENSION_OPTION_SBS_FOCUS_ICON);
        Sprite iconTopButtomHighlight =
            Resources.Load<Sprite>(DIMENSION_OPTION_TAB_FOCUS_ICON);
        if(  optionNormal2D != null && 
        optionSideBySide != null &&
        optionTopButtom != null && 
        iconNormal2DHighlight != null &&
        iconSideBySideHighlight != null &&
        iconTopButtomHighlight != null){
            PrintElrevanDebugTrace("isIconInit = true");
            isIconInit = true;
            DimensionOption = new List<DimensionOptionProperty>();
            // The order of these Add calls is the index order that setSelectedIconToHighlight
            // reads from PlayerPrefs, so reordering them changes which mode each stored value
            // highlights.
            DimensionOption.Add(
                new DimensionOptionProperty(
                    optionNormal2D, 
                    iconNormal2DHighlight
                    ));
            DimensionOption.Add(
                new DimensionOptionProperty(
                    optionSideBySide, 
                    iconSideBySideHighlight
                    ));
            DimensionOption.Add(
                new DimensionOptionProperty(
                    optionTopButtom, 
                    iconTopButtomHighlight));
        }else{
            isIconInit = false;
        }
    }

    void Start () {
        if(initDone == false){
            if(CountDownTextObject != null){
                CountDownText = CountDownTextObject.GetComponent<Text>();
            }
            // The Timer is taken from this same GameObject; if there is none, every countdown step
            // is skipped and the selector never times out.
            DisplayCountdownTimer = gameObject.GetComponent<Timer>();
            if(isExistDisplayCountdownTimer()){
                DisplayCountdownTimer.RegisterListener(this);
            }
            videoControlBarEvent = gameObject.GetComponent<ElrevanVideoControlBarEvent>();
            initOptionIcon();
            initDone = true;
            // Calls OnEnable here because the engine's own first OnEnable ran before Start and
            // returned early on initDone.
            OnEnable ();
        }
    }
    private void ClickOutLine(Outline outline,bool value){
        if (outline != null) {
            outline.enabled = value;
        }
    }

    private static bool DebugEnable = false;
    void Update(){
        // Input only restarts the countdown while the selector canvas is active in the hierarchy.
        if(canvasPlayDimensionControler.activeInHierarchy){
            if (TeamUtility.IO.InputManager.anyKeyDown ||
                TeamUtility.IO.InputManager.GetAxis("Horizontal", TeamUtility.IO.PlayerID.One) != 0f ||
                TeamUtility.IO.InputManager.GetAxis("Vertical", TeamUtility.IO.PlayerID.One) != 0f) {
                // Stopping and then restarting the countdown means any key or axis input gives the
                // user a fresh 3 seconds.
                onPauseUpdateUI();
                // The outline moves only when gyro support is reported and the event system's
                // selection differs from the current focus object.
                if(
                   ElrevanShowGazePointControl.GyroSupport() &&
                   UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null &&
                   UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject
                   != focusObject
                   ){
                    ClickOutLine(focusObject.transform.GetComponent<Outline>(),false);
                    ClickOutLine(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.GetComponent<Outline>(),true);
                    focusObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                }
                onResumeUpdateUI();
            }
        }
    }

    void OnEnable () {
        if(!initDone)return;
        // Clears any leftover selection so the user starts from the normal 2D option.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        focusObject = optionNormal2D;
        startCountdownTimerUpdateUI();
    }

    void OnDisable () {
        PrintElrevanDebugTrace ();
        clearCountdownTimerUpdateUI ();
    }

    /// <summary>
    /// Defaults to 5 seconds on enable; after input onResumeUpdateUI passes 3 seconds.
    /// </summary>
    void startCountdownTimerUpdateUI(float duration = 5f) {
        if(isExistDisplayCountdownTimer ()){
            DisplayCountdownTimer.StartTimer (duration);
            // Started by name so that StopCoroutine("crUpdateUI") in clearCountdownTimerUpdateUI
            // can stop it.
            StartCoroutine ("crUpdateUI");
        }
    }

    void clearCountdownTimerUpdateUI(){
        if(isExistDisplayCountdownTimer ()){
            // Clears a timeout left from an earlier run, so a restarted countdown does not hide
            // the selector at once.
            isDisplayTimeout = false;
            StopCoroutine ("crUpdateUI");
            DisplayCountdownTimer.StopTimer ();
            clearCountDownText ();
        }
    }
    void checkTimeOutTakeAction(){
        if (isDisplayTimeout) {
            // Deactivating the object triggers OnDisable, which stops the timer and the coroutine.
            gameObject.SetActive (false);
        }
    }

    //[ Local Function]
    IEnumerator crUpdateUI(){
        // Highlights the stored mode once each time the countdown starts, then loops until
        // stopped.
        setSelectedIconToHighlight ();
        while (true) {
            updateCountDownText ();
            checkTimeOutTakeAction ();
            // Timeout is checked every 0.2 seconds, so hiding can lag the timer's timeout by up to
            // 0.2 seconds.
            yield return new WaitForSeconds (0.2f);
        }
    }

    /// <summary>
    /// Called through TimerListener; it only raises the flag, and crUpdateUI does the hiding on its
    /// next tick.
    /// </summary>
    public void UpdateTimeout(TimerBroadcaster broadcaster){
        PrintElrevanDebugTrace ();
        if (broadcaster is Timer) {
            PrintElrevanDebugTrace ();
            isDisplayTimeout = true;
        }
    }

    public void onButtonClick(int button){
        // The index is saved first because both setSelectedIconToHighlight and applyViewMode read
        // it back from PlayerPrefs.
        saveDimensionIndex (button);
        setSelectedIconToHighlight ();
        applyViewMode ();
    }
    /// [Apply to UI]
    private void setAllIconToDefaultStyle(){
        foreach (DimensionOptionProperty item in DimensionOption) {
            item.displayDefaultIcon ();
        }
    }

    private void setSelectedIconToHighlight(){
        int selectedIndex = PlayerPrefs.GetInt (ElrevanDefines.PrefabVideoPlayDimensionMode);
        // A stored value at or above MODE3D.MAX falls back to index 0, the normal 2D option.
        selectedIndex = selectedIndex < (int)Elrevan2D3DCoontrol.MODE3D.MAX ? selectedIndex : 0;
        setAllIconToDefaultStyle ();
        DimensionOptionProperty selectedIcon = DimensionOption [selectedIndex];
        selectedIcon.displayHighlightIcon ();
    }

    /// <summary>
    /// Pairs an option object with two sprites: the default one, read from its Image when
    /// constructed, and the highlight one.
    /// </summary>
    private class DimensionOptionProperty {
        private GameObject displayItem;
        private Sprite defaultIcon;
        private Sprite HighlightIcon;
        public DimensionOptionProperty(GameObject displayItem, Sprite HighlightIcon) {
            UnityEngine.Debug.Log("DimensionOptionProperty.construtor()"
                +"displayItem is null?"+(displayItem == null)
                +"highlightIcon is null?"+(HighlightIcon == null));
            this.displayItem = displayItem;
            // The default sprite is whatever the Image shows at construction, so this must run
            // before any highlight is applied.
            this.defaultIcon = displayItem.GetComponent<Image> ().sprite;
            this.HighlightIcon = HighlightIcon;
        }

        public void displayDefaultIcon(){
              UnityEngine.Debug.Log ("DimensionOptionProperty.displayDefaultIcon()");
              displayItem.GetComponent<Image> ().sprite = defaultIcon;
        }
        public void displayHighlightIcon(){
            UnityEngine.Debug.Log ("DimensionOptionProperty.displayHighlightIcon()");
            displayItem.GetComponent<Image> ().sprite = HighlightIcon;
        }
    }

    /// <summary>
    /// Reads the mode from PlayerPrefs, not from the clicked index; it is skipped when the control
    /// bar component is absent.
    /// </summary>
    private void applyViewMode () {
        if (videoControlBarEvent != null) {
            videoControlBarEvent.view2d3d (
                PlayerPrefs.GetInt (ElrevanDefines.PrefabVideoPlayDimensionMode)
            );
        }
    }

    private void saveDimensionIndex (int index) {
        PlayerPrefs.SetInt (ElrevanDefines.PrefabVideoPlayDimensionMode, index);
    }

    private bool isExistDisplayCountdownTimer(){
        return DisplayCountdownTimer != null;
    }
    public void onPauseUpdateUI(){
        PrintElrevanDebugTrace ();
        clearCountdownTimerUpdateUI ();
    }

    public void onResumeUpdateUI(){
        PrintElrevanDebugTrace ();
        startCountdownTimerUpdateUI (3f);
    }

    private bool isExistCountDownText () {
        return CountDownText != null;
    }

    private void updateCountDownText () {
        // The remaining time is shown only while the timer runs; once it stops, the last text
        // stays until clearCountDownText.
        if(isExistCountDownText () && DisplayCountdownTimer.IsTimerStopped() == false)

        CountDownText.text = DisplayCountdownTimer.RemainingTime.ToString ();
    }

    private void clearCountDownText () {
        if(isExistCountDownText ())
        CountDownText.text = string.Empty;
    }
    /// <summary>
    /// Logs only when both the global and the class flag are on; frame depth 2 is the caller of
    /// this helper.
    /// </summary>
    private void PrintElrevanDebugTrace (string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log ("elrevan_tag " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
        }
    }

    private void PrintElrevanDebugError (string message = "") {
        UnityEngine.Debug.Log ("elrevan_tag ERROR " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
    }

    private void PrintElrevanDebug (string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log ("elrevan_tag " + message);
        }
    }

    /// <summary>
    /// A depth of 2 skips this method and the Print helper, naming the method that called the Print
    /// helper.
    /// </summary>
    private string GetMethod (int depth) {
        return new StackTrace (true).GetFrame (depth).GetMethod ().Name;
    }

    private string GetTypeName () {
        return this.GetType ().ToString ();
    }
    private int GetLineNumber(int depth){
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
