/*
 * Draws or hides the gaze cursor's mesh each frame, and switches the EventSystem between a gaze
 * input module and a standalone gamepad/keyboard input module. Start caches UI objects by their
 * child paths and picks the input module and configuration from gyro support. Update then watches
 * joystick buttons and axes to fire re-center and a source-cycling hot key. It also starts a
 * coroutine that drops to gamepad mode, puts focus on a default button in whichever panel is open,
 * and returns to gaze after the GazeInput timer runs out. An input configuration saved as XML in
 * PlayerPrefs is loaded once, or is created first through a confirm dialog and a setup wizard.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TeamUtility.IO;
using System.Text;
using System.IO;
using System.Collections.Generic;

// funcionality: show visible gaze point.
public class ElrevanShowGazePointControl : MonoBehaviour
{
    /// <summary>
    /// Its MeshRenderer is what gets toggled; the object itself stays active.
    /// </summary>
    public GameObject gazePointObj = null;
    public GameObject ScreenLockObj;
    /// <summary>
    /// Static and filled only while still null, so the first instance to run Start supplies the
    /// renderer that every instance shows and hides.
    /// </summary>
    private static MeshRenderer gazePointObjMeshRendere = null;
    /// <summary>
    /// Recomputed at the end of every Update from the VR SDK gaze state, the VR flag and the input
    /// mode.
    /// </summary>
    public static bool showGaze;

    /// <summary>
    /// GAZE enables GazeInputModule on the event system; STANDALONE enables the TeamUtility
    /// StandaloneInputModule instead.
    /// </summary>
    public enum InputMode{STANDALONE, GAZE}    
    /// <summary>
    /// Kept in step by switchInputControl; Update hides the gaze cursor whenever this is
    /// STANDALONE.
    /// </summary>
    private InputMode inputMode = InputMode.GAZE;
    /// <summary>
    /// Static; set by loadInputConfiguration. Once true, the main screen focuses its first item
    /// instead of running the saved-config check again.
    /// </summary>
    public static bool isInputConfigLoad;
    /// <summary>
    /// Configuration name used for player one when GyroSupport is false; "Customization" is used
    /// otherwise.
    /// </summary>
    public const string inpConfigNoGyro = "CustomizationNoGyro";
    /// <summary>
    /// Set after an empty config was found, so the next check re-reads PlayerPrefs, which save or
    /// the wizard may have filled in the meantime. Cleared once a config has loaded.
    /// </summary>
    private bool checkInputXml;
    private GazeInputModule gazeInputModuleControl;
    private TeamUtility.IO.StandaloneInputModule  standaloneInputModule;
    private GameObject activeGameObject;
    private GameObject tempGameObject;
    private ElrevanSceneSetting mElrevanSceneSetting;
    public GameObject eventSystem, sceneSet, timer;
    private GameObject gbCanvasForHelpInfo, gbCanvasSceneSelect;
    public GameObject videoCtrlSys;
    private GameObject canvasUserGuide;
    private GameObject gbCanvasForVideoPath;
    private GameObject gbCanvasSourceSelect;
    private GameObject gbCanvasCountryCode;
    private GameObject gbCanvasKeyboard;
    private GameObject gbPhotoControlPanel;
    private GameObject gbPhotoSlideShowPanel;
    public GameObject videoCtrlBarSys;
    private GameObject canvasResolutionController;
    /// <summary>
    /// Child "GazeInput" of the timer object; crGazeEnableDisable polls it to decide when gaze
    /// comes back.
    /// </summary>
    private Timer timerForGazeEnable;
    public GameObject gamepadSetting;
    /// <summary>
    /// Cached XML text of the saved input configuration. GetString gives an empty string when
    /// nothing is stored, and that is what checkInputConfigLoaded tests.
    /// </summary>
    private string inputXml;
    private ElrevanGampadSetting elrevanGamepadSetting;
    private ElrevanVideoButton elrevanVideoButton;
    public GameObject canvasGamePadConfirm;
    /// <summary>
    /// Static; when true, a first run with gyro support skips the gamepad confirm dialog and saves
    /// the current configuration directly.
    /// </summary>
    public static bool isVideoCtrlBarExecuted=false;
    private bool isCountryCodeKeyboardNavModify;
    /// <summary>
    /// True for 0.7 seconds after a source hot key, so a held SourceSelect button does not cycle
    /// sources every frame.
    /// </summary>
    private bool blockSourceSelect;

    void Awake()
    {
    }

    /// <summary>
    /// Gyro support gives the GAZE module and the "Customization" configuration; otherwise the
    /// STANDALONE module and the no-gyro configuration. Both input modules must already be fetched,
    /// since switchInputControl writes to their enabled flags.
    /// </summary>
    private void setInputConfiguration()
    {
        if(GyroSupport()){
            switchInputControl(InputMode.GAZE);
            InputManager.SetInputConfiguration("Customization", PlayerID.One);
        }else{
            switchInputControl(InputMode.STANDALONE);
            InputManager.SetInputConfiguration (inpConfigNoGyro, PlayerID.One);
        }
    }

    void Start()
    {       
        if (gazePointObj != null && gazePointObjMeshRendere == null)
        {
            gazePointObjMeshRendere = gazePointObj.GetComponent<MeshRenderer>();
        }
        //default input control is gaze except other OS

        standaloneInputModule = eventSystem.GetComponent<TeamUtility.IO.StandaloneInputModule>();
        // Disabled up front; setInputConfiguration below enables exactly one of the two modules.
        standaloneInputModule.enabled = false;

        mElrevanSceneSetting = gameObject.GetComponent<ElrevanSceneSetting>();
        gazeInputModuleControl = eventSystem.GetComponent<GazeInputModule>();
        // Every lookup here goes by child name, so a renamed child makes FindChild return null and
        // the following .gameObject or GetComponent throw.
        timerForGazeEnable = timer.transform.FindChild("GazeInput").GetComponent<Timer>();
        canvasUserGuide = videoCtrlSys.transform.Find("CanvasUserGuide").gameObject;
        gbCanvasForVideoPath = videoCtrlSys.transform.FindChild("CanvasForVideoPath").FindChild("Panel").gameObject;
        gbCanvasSourceSelect = videoCtrlSys.transform.FindChild("CanvasSourceSelect").gameObject;
        gbCanvasCountryCode = videoCtrlSys.transform.FindChild("CanvasCountryCode").gameObject;
        gbCanvasKeyboard = videoCtrlSys.transform.FindChild("Canvas Keyboard").gameObject;
        gbPhotoControlPanel = videoCtrlSys.transform.FindChild("CanvasForPhoto")
                                              .FindChild("PhotoThumbnail")
                                              .FindChild("PhotoControl")
                                              .FindChild("Panel").gameObject;
        gbPhotoSlideShowPanel = videoCtrlSys.transform.FindChild("CanvasForPhoto")
                                              .FindChild("PhotoSlideShow")
                                              .FindChild("PhotoControl")
                                              .FindChild("Panel").gameObject;
        gbCanvasForHelpInfo = sceneSet.transform.FindChild("CanvasForHelpInfo").gameObject;
        gbCanvasSceneSelect = sceneSet.transform.FindChild("CanvasSceneSelect").gameObject; ;
        canvasResolutionController = videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar")
                                                              .FindChild("CanvasResolutionController").gameObject;
        // Must come after both input modules are fetched above.
        setInputConfiguration();
        inputXml = PlayerPrefs.GetString("VUCinema.InputConfig");
        elrevanGamepadSetting = videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar")
                                                .FindChild("SETTING")
                                                .FindChild("GamePadSettingPanel").GetComponent<ElrevanGampadSetting>();
    }

    //gyro detection in VR mode or debug mode in editor
    public static bool GyroSupport()
    {
        // In the editor only VRMode counts. On a device, a gyroscope counts only while GyroDetect
        // is on; for example, a phone with a gyro but GyroDetect false gives false, which selects
        // standalone input.
        if (Application.isEditor){
            return ElrevanStartControl.VRMode;
        }else{
            return ElrevanStartControl.GyroDetect ? SystemInfo.supportsGyroscope : false;
        }
    }

    /// <summary>
    /// True when any joystick-1 button is held. Otherwise it checks the Horizontal/Vertical axes in
    /// gyro mode, or the Volume/Seek axes without gyro, and any nonzero value counts. Held buttons
    /// use GetKey, so they report on every frame.
    /// </summary>
    bool DetectInput()
    {
        // The loop relies on Joystick1Button0 through Joystick1Button19 being consecutive KeyCode
        // values.
        for (KeyCode kc = KeyCode.Joystick1Button0; kc <= KeyCode.Joystick1Button19; kc++)
        {
            if (Input.GetKey(kc))
                return true;
        }
        //check if any input caused changes
        if(GyroSupport())
        {
            if (InputManager.GetAxis("Horizontal", PlayerID.One) != 0 || InputManager.GetAxis("Vertical", PlayerID.One) != 0)
            {
                return true;
            }
        }else{
            if(InputManager.GetAxis("Volume", PlayerID.One) != 0 || InputManager.GetAxis("Seek", PlayerID.One) != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the block, waits 0.7 seconds of scaled time, then lifts it.
    /// </summary>
    IEnumerator crStartBlockSourceSelectTimer()
    {
        blockSourceSelect = true;
        yield return new WaitForSeconds(0.7f);
        blockSourceSelect = false;
    }

    //for joystick control
    void Update()
    {
        //hot-key-event for Button
        if(GyroSupport()){
            // Acts only on joystick input while the gamepad setting panel is closed and no
            // left-click or tap began this frame. ReCenter takes priority over SourceSelect. Every
            // such frame also starts a new gaze-disable coroutine, so gaze stays off while input
            // keeps coming.
            if (DetectInput() && !(gamepadSetting.activeInHierarchy) && !InputManager.GetMouseButtonDown(0))
            {
                //for additional button mapping control
                //1.re-center
                if (InputManager.GetButton("ReCenter", PlayerID.One))
                {
                    mElrevanSceneSetting.ClickRecenter();
                }else if (InputManager.GetButton("SourceSelect", PlayerID.One) && !blockSourceSelect)
                {   //start source change when it is not blocked
                    // StartCoroutine runs up to the first yield at once, so blockSourceSelect is
                    // already true before sourceHotKeySwitch runs.
                    StartCoroutine("crStartBlockSourceSelectTimer");
                    sourceHotKeySwitch();
                }
                //when gaze is disabled, enable it by pressing key
                startGazeInputDisableTimer();
            }
        }else{
            // Without gyro there is no hot-key handling; input only re-runs the main-screen focus
            // and config check.
            if(DetectInput() && !(gamepadSetting.activeInHierarchy)){
                NoGyroInputLoadCondition();
            }
        }

         // Hidden only when the SDK reports gaze mode exit and the gazed tag is "Untagged"; any
         // other combination shows the cursor.
         if (ElrevanVrSdkCall.Instance.gazeModeStatic == ElrevanVrSdkCall.GazeMode.exit
              && ElrevanVrSdkCall.Instance.gazeTagStatic == "Untagged")
        {
            showGaze = false;
        }
        else
        {
            showGaze = true;
        }
        // Runs every frame whatever the gaze state is.
        ScreenLockObj.transform.GetComponent<ElrevanScreenLock>().CheckGazePosOutScreen();

        // Overrides the SDK-based decision: VR off or standalone input always hides the cursor.
        if(!ElrevanVrSdkCall.Instance.VREnable || inputMode==InputMode.STANDALONE)
            showGaze = false;    

        if (showGaze)
            gazePointObjShow();
        else
            gazePointObjHide();
    }

    private void gazePointObjHide()
    {
        // Needs the shared renderer cached in Start; nothing else assigns it.
        gazePointObjMeshRendere.enabled = false;
    }
    
    private void gazePointObjShow()
    {
        gazePointObjMeshRendere.enabled = true;
    }

    public void gazePointObjEnable(bool value)
    {
        showGaze = value;
    }
    /// <summary>
    /// Configures, fills and shows the gaze/gamepad message bar. The same MsgType must be passed to
    /// all three calls so that they target one bar.
    /// </summary>
    private void ShowGazeGamePadMode(bool show,string str = "" )
    {
        gameObject.transform.GetComponent<ElrevanMessageControl>().SetConfig(true, 1.0f, ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
        gameObject.transform.GetComponent<ElrevanMessageControl>().SetMessage(str, ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
        gameObject.transform.GetComponent<ElrevanMessageControl>().ShowMessageBar(show, ElrevanMessageControl.MsgType.MSG_GAZE_GAMEPAD);
    }
    private void startGazeInputDisableTimer()
    {
        // Started by name, so a StopCoroutine with the same name can stop it. Each call starts a
        // separate instance.
        StartCoroutine("crGazeEnableDisable");
    }

    /// <summary>
    /// Exactly one of the two modules is left enabled, and inputMode records which one.
    /// </summary>
    public void switchInputControl(InputMode mode)
    {
        inputMode = mode;
        if (mode == InputMode.GAZE)
        {
            standaloneInputModule.enabled = false;
            gazeInputModuleControl.enabled = true;
        }
        else
        {
            gazeInputModuleControl.enabled = false;
            standaloneInputModule.enabled = true;
        }
    }
    // to resolve timing problem of "start" mode
    public IEnumerator crSetSelectedGameObject(GameObject obj)
    {
        // Waits until obj is active in the hierarchy and records that frame. It then polls every
        // 0.02 seconds until Time.frameCount has moved on before selecting it. For example, obj is
        // active at frame 100, the next poll sees frame 101, and obj is selected. If obj never
        // becomes active, the loop keeps waiting.
        bool setFlag = true;
        int lastFrameCount = -1;
        while(true)
        {
            if(obj.activeInHierarchy && setFlag)
            {
                lastFrameCount = Time.frameCount;
                setFlag = false;
            }
            yield return new WaitForSeconds(0.02f);
            if (!setFlag && lastFrameCount != Time.frameCount)// frame changed
            {
                EventSystem.current.SetSelectedGameObject(obj);
                break;
            }
        }
    }
    IEnumerator crGazeEnableDisable()
    {
        // disable gaze here to let default item is selected
        gazeInputDisable();
        // Started after focus is placed, so the timer counts from the moment gamepad mode began.
        timerForGazeEnable.StartTimer();
        while(true)
        {
            // Polls every 3 seconds, so gaze returns up to 3 seconds after the timer reports
            // timeout.
            yield return new WaitForSeconds(3);
            if(isTimeOut(timerForGazeEnable))
            {
                switchInputControl(InputMode.GAZE);
                // The message goes out after the switch, so the bar matches the module that is now
                // active.
                ShowGazeGamePadMode(true, "Gaze Mode");
                break;
            }
        }
    }
    private bool isTimeOut(Timer timer)
    {
        // Both must hold: the timer has timed out and has also stopped.
        return timer.IsTimeOut() && timer.IsTimerStopped();
    }
    private void gazeInputDisable()
    {
        // Switches and shows the message only while gaze is active, so repeated input in gamepad
        // mode does not re-show the bar.
        if(gazeInputModuleControl.enabled)
        {
            switchInputControl(InputMode.STANDALONE);
            ShowGazeGamePadMode(true, "GamePad Mode");
        }
        
        Debug.Log ("Current Selected GameObject: " + EventSystem.current.currentSelectedGameObject);
        //only set one time before default item existed
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            //for keyboard
            checkSceneKeyboard();
            // Each check selects its button when its panel is open, and a later check replaces an
            // earlier selection. For example, with both the keyboard and the scene-select canvas
            // open, the scene-select button ends up selected.
            checkSceneCountryCode();
            checkCanvasForVideoControlBar();
            checkScenePlayDimensionController();
            checkSceneGamePadConfirm();
            checkSceneVideoControlSys();
            checkSceneSceneSetting();
        }
    }
    private void checkSceneKeyboard()
    {
        // Focus goes to the keyboard panel's Search key.
        if (gbCanvasKeyboard.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(gbCanvasKeyboard.transform.FindChild("KeyBoardPanel").FindChild("Search").gameObject);
        }
    }
    private void checkCanvasForVideoControlBar()
    {
        // Selects PlayPause only while the resolution sub-menu is closed, so an open resolution
        // list keeps its own focus.
        if (videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar").gameObject.activeInHierarchy && !canvasResolutionController.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar")
                                                                               .FindChild("PlayPanel")
                                                                               .FindChild("PlayPause").gameObject);
        }
    }
    private void checkScenePlayDimensionController()
    {
        // Focus goes to the "2D" option when the play-dimension chooser is open.
        if (videoCtrlBarSys.transform.FindChild("CanvasPlayDimensionController").gameObject.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(videoCtrlBarSys.transform.FindChild("CanvasPlayDimensionController")
                                                                                .FindChild("OptionList")
                                                                                .FindChild("2D").gameObject);
        }
    }
    private void checkSceneCountryCode()
    {
        // Uses activeSelf, so this fires even when a parent of the country-code canvas is
        // inactive.
        if (gbCanvasCountryCode.activeSelf)
        {
            EventSystem.current.SetSelectedGameObject(gbCanvasCountryCode.transform.FindChild("Panel")
                                                                        .FindChild("CodeList")
                                                                        .FindChild("CountryCodeList 0")
                                                                        .FindChild("ButtonCountryCode").gameObject);
        }
    }
    private void checkSceneGamePadConfirm()
    {
        // Focus goes to the confirm dialog's Yes option.
        if (canvasGamePadConfirm.activeInHierarchy)
        {
            EventSystem.current.SetSelectedGameObject(canvasGamePadConfirm.transform.FindChild("Panel")
                                                                    .FindChild("Option")
                                                                    .FindChild("Yes").gameObject);
        }
    }
    private GameObject selectTheFristItemInMainScreen()
    {
        // Tries, in order: the first video's play button, page left, page right, previous
        // category, next category, the keyboard tool and the country-code tool. It returns the
        // first one active in the hierarchy, or null when none is, and selecting null clears
        // focus.
        GameObject tmpObjRet = gbCanvasForVideoPath.transform.FindChild("VideoList")
                           .FindChild("V0")
                           .FindChild("PlayButton").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }

        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("PageGroup")
                                    .FindChild("LEFT").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("PageGroup")
                            .FindChild("RIGHT").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("Category")
                .FindChild("Previous").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("Category")
                .FindChild("Next").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("Tool")
                .FindChild("Keyboard").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        tmpObjRet = gbCanvasForVideoPath.transform.FindChild("Tool")
                .FindChild("CountryCode").gameObject;
        if(tmpObjRet.activeInHierarchy)
        {
            return tmpObjRet;
        }
        return null;

    }
    private void checkSceneVideoControlSys()
    {
        // in free version mode, there is only one button to show
        if (sceneSet.transform.FindChild("CanvasFreeVersion").gameObject.activeInHierarchy)
        {
            // With the free-version canvas open, its single button wins over every other panel.
            EventSystem.current.SetSelectedGameObject(sceneSet.transform.FindChild("CanvasFreeVersion")
                                                                        .FindChild("Panel")
                                                                        .FindChild("Button").gameObject);
        }
        else if (!videoCtrlBarSys.activeSelf) // no video playing
        {
            // first check user guide is canceled
            if (canvasUserGuide != null)
            {
                // Unity's == makes a destroyed object compare equal to null, so this branch
                // applies only until the user guide object is destroyed.
                EventSystem.current.SetSelectedGameObject(canvasUserGuide.transform.FindChild("ControlPanel")
                                                            .FindChild("ReturnButton").gameObject);
            }
            else
                //start after user guide removed
            {
                // The slideshow panel is checked before the photo control panel, so it wins when
                // both are open.
                if (gbPhotoSlideShowPanel.activeInHierarchy)
                {
                    EventSystem.current.SetSelectedGameObject(gbPhotoSlideShowPanel.transform.FindChild("Back").gameObject);
                }
                else if (gbPhotoControlPanel.activeInHierarchy)
                {
                    EventSystem.current.SetSelectedGameObject(gbPhotoControlPanel.transform.FindChild("SlideMode").gameObject);
                }
                else if (gbCanvasForVideoPath.gameObject.activeSelf)
                {
                    // A YouTube source always focuses the country-code tool, whether or not the
                    // config has loaded.
                    if ((SourceList.Instance.CurrentData.sourceType) == (SourceList.SourceType.YOUTUBE))
                    {
                        //for Youtube restart and needed to select the first item and auto show CountryCode
                        EventSystem.current.SetSelectedGameObject(gbCanvasForVideoPath.transform.FindChild("Tool")
                                                                    .FindChild("CountryCode").gameObject);
                    }
                    else if (isInputConfigLoad) // check can pass to next step
                    {
                        Debug.Log("Input Configuration loaded focus on playbutton");
                        //select play button as selected item
                        activeGameObject = selectTheFristItemInMainScreen();
                        EventSystem.current.SetSelectedGameObject(activeGameObject);
                    }
                    else
                    {
                        // Keeps running the config check on each pass until a configuration loads.
                        checkInputConfigLoaded();
                    }
                }   
            }
        }
    }
    /// <summary>
    /// Follows the same panel order as checkSceneVideoControlSys but selects nothing on the main
    /// screen. It returns early for the user guide, the photo panels and an already-loaded config,
    /// and acts only on a YouTube source or an unloaded config.
    /// </summary>
    private void NoGyroInputLoadCondition()
    {
        if (!videoCtrlBarSys.activeSelf)
        {
            // first check user guide is canceled
            if (canvasUserGuide != null)
            {
                return;
            }
            //start after user guide removed            
            else
            {
                if (gbPhotoSlideShowPanel.activeInHierarchy)
                {
                    return;
                }
                else if (gbPhotoControlPanel.activeInHierarchy)
                {
                    return;
                }
                else if (gbCanvasForVideoPath.gameObject.activeSelf)
                {
                    if ((SourceList.Instance.CurrentData.sourceType) == (SourceList.SourceType.YOUTUBE))
                    {
                        EventSystem.current.SetSelectedGameObject(gbCanvasForVideoPath.transform.FindChild("Tool")
                                                                    .FindChild("CountryCode").gameObject);
                    }
                    else if (isInputConfigLoad) // check can pass to next step
                    {
                        return;
                    }
                    else
                    {
                        checkInputConfigLoaded();
                    }
                }   
            }
        }
    }

    private void checkInputConfigLoaded()
    {
        // Re-reads the stored XML only after an earlier pass found it empty.
        if (checkInputXml)
        {
            inputXml = PlayerPrefs.GetString("VUCinema.InputConfig");
        }
        //1.first time init
        //use the flag to show input setting guide
        if (inputXml == string.Empty)
        {
            if(GyroSupport() && !isVideoCtrlBarExecuted){   // on gyro support device 
                gamePadSettingConfirmCanvasSwitch(true);
            }else{                                          //if platform doesn't support gyro (ex pc) skip
                saveInputConfiguration();
            }
            checkInputXml = true;
        }
        //reload inputXml
        else
        {
            // Loading sets isInputConfigLoad, which the callers test before calling here again.
            loadInputConfiguration();
            checkInputXml = false; // only load one time
        }
    }
    private void checkSceneSceneSetting()
    {
        // re-center check
        if (gbCanvasForHelpInfo != null)
        {
            // With help info open and scene select closed, focus goes to the re-center button,
            // which is found through the "SceneSettings" object by name. When scene select is
            // open, its IMAX board button gets focus instead.
            if (gbCanvasForHelpInfo.activeInHierarchy && !gbCanvasSceneSelect.activeInHierarchy)
            {
                EventSystem.current.SetSelectedGameObject(GameObject.Find("SceneSettings").transform.FindChild("ComponentForScene")
                                                                    .FindChild("PanelRecenter")
                                                                    .FindChild("BtReCenter").gameObject);
            }
            else if (gbCanvasSceneSelect.activeInHierarchy)
            {
                EventSystem.current.SetSelectedGameObject(gbCanvasSceneSelect.transform.FindChild("BoardIMAX").gameObject
                                                                            .transform.FindChild("Button").gameObject);
            }
        }
    }

    private void loadInputConfiguration()
    {
        Debug.Log("To load input configuration from playerPrefs");
        // Parses the cached XML into InputManager; the using block closes the reader once loading
        // is done.
        using (TextReader tr = new StringReader(inputXml))
        {
            InputLoaderXML loader = new InputLoaderXML(tr);
            InputManager.Load(loader);
        }
        isInputConfigLoad = true;// done load flag
        // Applied again after loading, so player one uses the configuration that matches gyro
        // support.
        setInputConfiguration();
    }
    private void saveInputConfiguration()
    {
        // use string bulder to create xml because xmlavailabe on windows platform
        StringBuilder strBuilder = new StringBuilder();
        // Writes every current InputManager configuration as XML into the builder. The result is
        // stored under the same key that Start and the config check read.
        InputSaverXML saver = new InputSaverXML(strBuilder);
        InputManager.Save(saver);
        PlayerPrefs.SetString("VUCinema.InputConfig", strBuilder.ToString());
    }
    public void gamePadSettingConfirmCanvasSwitch(bool bShow)
    {
        if (bShow)
        {
            // Showing the dialog hides the video list and source select and places focus on Yes.
            videoCtrlSys.transform.FindChild("CanvasForVideoPath").FindChild("Panel").gameObject.SetActive(false);
            videoCtrlSys.transform.FindChild("CanvasSourceSelect").gameObject.SetActive(false);
            canvasGamePadConfirm.SetActive(true);
            // reset to Yes position
            EventSystem.current.SetSelectedGameObject(canvasGamePadConfirm.transform.FindChild("Panel")
                                                    .FindChild("Option")
                                                    .FindChild("Yes").gameObject);
        }
        else
        {
            // Saving first means the next config check finds stored XML and loads it.
            saveInputConfiguration();
            canvasGamePadConfirm.SetActive(false);
            videoCtrlSys.transform.FindChild("CanvasSourceSelect").gameObject.SetActive(true);
            videoCtrlSys.transform.FindChild("CanvasForVideoPath").FindChild("Panel").gameObject.SetActive(true);
            // Clearing focus lets the next gaze-disable pass pick a default button, because it
            // only selects when nothing is selected.
            EventSystem.current.SetSelectedGameObject(null);
            
        }
    }
    public void startInputConfigWizard()
    {
        Debug.Log("start input config wizard");
        // Turns the gaze module off directly rather than through switchInputControl, so inputMode
        // keeps its previous value.
        gazeInputModuleControl.enabled = false;
        elrevanGamepadSetting.setWizardFlag(true);
        gamePadWizardCanvasChange(true);
    }
    public void gamePadWizardCanvasChange(bool bWizardEnable)
    {
        if (bWizardEnable)
        {
            // Opens the wizard by hiding the main panels and the confirm dialog, then showing the
            // control bar with its SETTING panel.
            videoCtrlSys.transform.FindChild("CanvasForVideoPath").FindChild("Panel").gameObject.SetActive(false);
            videoCtrlSys.transform.FindChild("CanvasSourceSelect").gameObject.SetActive(false);
            canvasGamePadConfirm.SetActive(false);
            videoCtrlBarSys.SetActive(true);
            videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar").gameObject.SetActive(true);
            videoCtrlBarSys.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").gameObject.SetActive(true);
        }
        else
        {
            videoCtrlBarSys.SetActive(false);
            videoCtrlSys.transform.FindChild("CanvasSourceSelect").gameObject.SetActive(true);
            videoCtrlSys.transform.FindChild("CanvasForVideoPath").FindChild("Panel").gameObject.SetActive(true);
            // Re-reads PlayerPrefs before loading, so the XML cached at Start is replaced with
            // whatever was last saved.
            inputXml = PlayerPrefs.GetString("VUCinema.InputConfig");
            loadInputConfiguration();
            //resume gazeinput if support gyro and vr mode
            if(GyroSupport() && ElrevanStartControl.VRMode)
            {
                // Gaze comes back only with gyro support and VRMode both on; otherwise the gaze
                // module stays off.
                gazeInputModuleControl.enabled = true;
            }
        }
    }
    private void sourceHotKeySwitch()
    {
        SourceList.SourceType currentSourceType = SourceList.Instance.CurrentData.sourceType;
        // Works only while the source-select canvas is active. It cycles LOCAL_VIDEO → YOUTUBE →
        // LOCAL_PHOTO → LOCAL_VIDEO by clicking the current source's button with the next type.
        if (gbCanvasSourceSelect.activeSelf)
        {
            switch(currentSourceType)
            {
                case SourceList.SourceType.LOCAL_VIDEO:
                // Any other source type is handled as local video.
                default:
                    elrevanVideoButton = gbCanvasSourceSelect.transform.FindChild("Panel").FindChild("SourceLocalVideo").GetComponent<ElrevanVideoButton>();
                    elrevanVideoButton.ClickSourceSelect((int)SourceList.SourceType.YOUTUBE);
                    break;
                case SourceList.SourceType.YOUTUBE:
                    elrevanVideoButton = gbCanvasSourceSelect.transform.FindChild("Panel").FindChild("SourceYouTube").GetComponent<ElrevanVideoButton>();
                    elrevanVideoButton.ClickSourceSelect((int)SourceList.SourceType.LOCAL_PHOTO);
                    break;
                case SourceList.SourceType.LOCAL_PHOTO:
                    elrevanVideoButton = gbCanvasSourceSelect.transform.FindChild("Panel").FindChild("SourceLocalPhoto").GetComponent<ElrevanVideoButton>();
                    elrevanVideoButton.ClickSourceSelect((int)SourceList.SourceType.LOCAL_VIDEO);
                    break;
            }
        }
    }
}
