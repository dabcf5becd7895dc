/*
 * Runs a gamepad-mapping settings page. It shows which joystick axis or button each action uses,
 * lets the user rebind one through a TeamUtility InputManager scan, and stores the result. Scan
 * callbacks only write into two pending dictionaries and raise isInputConfigUpdate, and Update
 * then refreshes the label text from those dictionaries, falling back to the live
 * AxisConfiguration. Nothing reaches InputManager's bindings until saveInputConfiguration copies
 * the pending values in, writes them as XML to PlayerPrefs and empties the dictionaries. When the
 * static wizard flag is set, OnEnable starts a chain that clicks each binding button in turn, with
 * a shorter media-control sequence when ElrevanShowGazePointControl.GyroSupport reports false.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TeamUtility.IO;

public class ElrevanGampadSetting : MonoBehaviour
{
    /// <summary>
    /// Root of the settings page; OnEnable caches its "Col0" child Text as the title that the
    /// wizard rewrites with each prompt.
    /// </summary>
    public GameObject GamePadSettings;
    private Text GamepadSettingPageTitle; // For wizard mode
    /// <summary>
    /// Holds the ElrevanShowGazePointControl component that gamepadWizardFinish calls to leave the
    /// wizard canvas.
    /// </summary>
    public GameObject elrevanSetting;
    private ElrevanShowGazePointControl elrevanShowGazePointControl;
    /// <summary>
    /// Static, so one value is shared by every instance and survives disable/enable; OnEnable reads
    /// it to decide between starting the wizard and just showing the current bindings.
    /// </summary>
    public static bool isWizardOn = false; // Wizard mode flag

    /// <summary>
    /// Each panel below is paired with a Text that OnEnable finds under SelectPanel/s0/Text; the
    /// two horizontal panels show the same axis number with opposite polarity signs, and so do the
    /// two vertical ones.
    /// </summary>
    public GameObject HorizontalAxis0;
    private Text H0Setting;

    public GameObject HorizontalAxis1;
    private Text H1Setting;

    public GameObject VerticalAxis0;
    private Text V0Setting;

    public GameObject VerticalAxis1;
    private Text V1Setting;

    public GameObject SubmitPanel;
    private Text SubmitSetting;

    public GameObject CancelPanel;
    private Text CancelSetting;

    public GameObject ReCenterPanel;
    private Text ReCenterSetting;

    public GameObject SourceSelectPanel;
    private Text SourceSelectSetting;

    /// <summary>
    /// Scratch field written by each Get...SettingText method with the configuration it just read;
    /// the scan callbacks declare their own local of the same name instead.
    /// </summary>
    private AxisConfiguration axisConfig;

    /// <summary>
    /// Set by scan callbacks and cleared by Update once the labels are refreshed; while it is true,
    /// SetKeyToInputConfiguration and SetAxisToInputConfiguration return without starting a new
    /// scan.
    /// </summary>
    private bool isInputConfigUpdate = false;

    /// <summary>
    /// Wizard-only companion of isInputConfigUpdate; Update advances the wizard only when both are
    /// set and the one-second delay has passed.
    /// </summary>
    private bool isHaveValue = false;
    /// <summary>
    /// Real-time stamp taken when an axis scan detects an axis; Update measures the one-second
    /// wizard delay from it.
    /// </summary>
    private float wizardCtrlTime = 0f;

    /// <summary>
    /// Carries the Timer component that crSaveCompleteNotify polls; canvasForSaveComplete is what
    /// is shown while it runs.
    /// </summary>
    public GameObject showSaveCompleteNotify;
    private Timer timerForSaveNotify;
    public GameObject canvasForSaveComplete;

    /// <summary>
    /// Wizard state whose binding is currently being captured; Update passes it first to refresh
    /// that row's text and then to gamepadWizardStateHdlr to request the next binding.
    /// </summary>
    private gamepadWizardState inputConfigTextUpdate;
    /// <summary>
    /// Direction the user is expected to press, set through setDirection; axisRawPolarityCheck
    /// compares the raw axis sign against it.
    /// </summary>
    private gamePadDirection directionBeSet;

    /// <summary>
    /// Index order matches clearTextField and the int arguments of the Set...ToInputConfiguration
    /// methods: 0 Horizontal, 1 Vertical, 2 Submit, 3 Cancel, 4 ReCenter, 5 SourceSelect. The same
    /// strings are the InputManager configuration names and part of the highlight keys.
    /// </summary>
    private string[] inputConfigurationName = {"Horizontal", "Vertical", "Submit", "Cancel", "ReCenter", "SourceSelect"};
    /// <summary>
    /// Replacements used without gyro support, by the same index: Seek for 0, Volume for 1,
    /// PlayPause for 2, Stop for 3. Only four entries exist, so indices 4 and 5 have no counterpart
    /// here.
    /// </summary>
    private string[] inputConfigurationNoGyroName = { "Seek", "Volume", "PlayPause", "Stop" };
    /// <summary>
    /// Pending button bindings keyed by configuration name; UITextUpdate reads them for display and
    /// applyInputConfiguration copies them into InputManager on save.
    /// </summary>
    private Dictionary<string, KeyCode> tempDicForScanInputKey = new Dictionary<string, KeyCode>();
    /// <summary>
    /// Pending axis numbers keyed by configuration name, used the same way as the key dictionary
    /// above.
    /// </summary>
    private Dictionary<string, int> tempDicForScanInputAxis = new Dictionary<string, int>();
    /// <summary>
    /// Sign suffixes appended to the "Axis n" labels; axisRawPolarityCheck swaps a pair when the
    /// measured direction disagrees, and as instance fields the swap lasts for the life of this
    /// component.
    /// </summary>
    private string upPolarity = "+";
    private string downPolarity = "-";
    private string leftPolarity = "-";
    private string rightPolarity = "+";

    /// <summary>
    /// Underlying ints are what setDirection receives: up 0, down 1, left 2, right 3.
    /// </summary>
    private enum gamePadDirection
    {
        up,
        down,
        left,
        right
    };

    /// <summary>
    /// Each value names the binding just requested. With gyro the chain is init, vertical,
    /// horizontal, submit, cancel, reCenter, sourceSelect, then save; without it, NoGyroInit,
    /// Volume, Seek, PlayPause, Stop, then save.
    /// </summary>
    private enum gamepadWizardState {
        init,
        NoGyroInit,
        vertical,
        horizontal,
        submit,
        cancel,
        reCenter,
        sourceSelect,
        Volume,
        Seek,
        PlayPause,
        Stop,
    };

	// Use this for initialization
	void Start ()
    {
        // Starts with no pending bindings and all eight binding buttons untagged.
        clearTempInputDic();
        SetTagUntagged();
    }
	
	// Update is called once per frame
	void Update () {
        // Scan callbacks only raise flags, so the label work happens here on the next frame.
        // Example: an axis captured at 10.2 s of real time lets the wizard advance on the first
        // frame after 11.2 s.
        if (isInputConfigUpdate)
        {
            if (isWizardOn) // Wizard mode
            {
                if (isHaveValue == true && (Time.realtimeSinceStartup - wizardCtrlTime) > 1)
                {
                    // Both flags are cleared before the handler runs, because the handler clicks
                    // the next binding button, and the Set...ToInputConfiguration methods return
                    // early while isInputConfigUpdate is still true.
                    isHaveValue = false;
                    isInputConfigUpdate = false;

                    wizardInputConfigTextUpdate(inputConfigTextUpdate);
                    gamepadWizardStateHdlr(inputConfigTextUpdate);
                }
            }
            else
            {
                // Outside the wizard every row is refreshed, since the flag does not record which
                // binding changed.
                GetGamePadSettings(); // Update gamepad text
                isInputConfigUpdate = false;
            }
        }
	}

    void OnDisable()
    {
        // Hides any save notice left showing and turns off the StandaloneInputModule on the object
        // named "EventSystem"; OnEnable turns it back on, so that object has to exist when either
        // runs.
        canvasForSaveComplete.SetActive(false);
        GameObject.Find("EventSystem").GetComponent<StandaloneInputModule>().enabled = false;
    }

    void OnEnable()
    {
        GameObject.Find("EventSystem").GetComponent<StandaloneInputModule>().enabled = true;

        // The Text references are looked up only on the first enable and reused afterwards, so the
        // SelectPanel/s0/Text hierarchy has to be in place by then.
        if (H0Setting == null)
        {
            H0Setting = HorizontalAxis0.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }
        if (H1Setting == null)
        {
            H1Setting = HorizontalAxis1.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (V0Setting == null)
        {
            V0Setting = VerticalAxis0.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }
        if (V1Setting == null)
        {
            V1Setting = VerticalAxis1.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (SubmitSetting == null)
        {
            SubmitSetting = SubmitPanel.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (CancelSetting == null)
        {
            CancelSetting = CancelPanel.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (ReCenterSetting == null)
        {
            ReCenterSetting = ReCenterPanel.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (SourceSelectSetting == null)
        {
            SourceSelectSetting = SourceSelectPanel.transform.FindChild("SelectPanel").FindChild("s0").FindChild("Text").GetComponent<Text>();
        }

        if (GamepadSettingPageTitle == null)
        {
            GamepadSettingPageTitle = GamePadSettings.transform.FindChild("Col0").GetComponent<Text>();
        }

        // Without gyro support the ReCenter and SourceSelect rows are hidden, and the remaining
        // rows are relabelled for media control: the horizontal pair becomes Backward/Forward for
        // Seek, the vertical pair Vol Up/Vol Down for Volume, and Submit/Cancel become Play/Pause
        // and Stop.
        if (!ElrevanShowGazePointControl.GyroSupport())
        {
            if (ReCenterPanel != null)
            {
                ReCenterPanel.SetActive(false);
            }
            if (SourceSelectPanel != null)
            {
                SourceSelectPanel.SetActive(false);
            }
            HorizontalAxis0.transform.FindChild("HAxis0Text").GetComponent<Text>().text = "Backward";
            HorizontalAxis1.transform.FindChild("HAxis1Text").GetComponent<Text>().text = "Forward";
            VerticalAxis0.transform.FindChild("VAxis0Text").GetComponent<Text>().text = "Vol Up";
            VerticalAxis1.transform.FindChild("VAxis1Text").GetComponent<Text>().text = "Vol Down";
            SubmitPanel.transform.FindChild("SubmitText").GetComponent<Text>().text = "Play/Pause";
            CancelPanel.transform.FindChild("CancelText").GetComponent<Text>().text = "Stop";
        }

        // The wizard starts by clicking the first binding button; otherwise the current bindings
        // are only displayed.
        if (isWizardOn)
        {
            if (ElrevanShowGazePointControl.GyroSupport())
            {
                gamepadWizardStateHdlr(gamepadWizardState.init);
            }
            else
            {
                gamepadWizardStateHdlr(gamepadWizardState.NoGyroInit);
            }
        }
        else
        {
            GetGamePadSettings(); // Update gamepad text
        }

        // The Timer is fetched again on every enable and is then used by crSaveCompleteNotify.
        timerForSaveNotify = showSaveCompleteNotify.transform.GetComponent<Timer>();
    }

    /// <summary>
    /// Returns the pending value for a configuration name as display text, an axis number for the
    /// four axis names and a KeyCode name for the rest. Returns null when nothing is pending, and
    /// callers then show InputManager's current setting instead. Example: a pending "Volume" entry
    /// of 4 gives "4".
    /// </summary>
    private string UITextUpdate(string input)
    {
        if (input.Equals("Horizontal") ||  input.Equals("Vertical") || input.Equals("Seek") || input.Equals("Volume"))
        {
            int inputValue;
            if (tempDicForScanInputAxis.TryGetValue(input, out inputValue))
            {
                return inputValue.ToString();
            }
        }
        else
        {
            KeyCode inputValue;
            if (tempDicForScanInputKey.TryGetValue(input, out inputValue))
            {
                return inputValue.ToString();
            }
        }

        return null;
    }

    /// <summary>
    /// Fills both horizontal labels as "Axis " + number + polarity. Example: pending axis 3 with
    /// default polarities gives "Axis 3-" for the first and "Axis 3+" for the second; after a
    /// left/right swap they read "Axis 3+" and "Axis 3-". It then turns off the highlight on both
    /// cells through the ElrevanVideoSetupPage found in a parent.
    /// </summary>
    void GetHorizontalSettingText()
    {
        string axisValue = null;

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Horizontal");
            axisValue = UITextUpdate("Horizontal");
        }
        else
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Seek");
            axisValue = UITextUpdate("Seek");
        }

        if (axisValue != null)
        {
            H0Setting.text = "Axis " + axisValue + leftPolarity;
            H1Setting.text = "Axis " + axisValue + rightPolarity;
        }
        else
        {
            // No pending value, so the axis currently configured in InputManager is shown.
            H0Setting.text = "Axis " + axisConfig.axis.ToString() + leftPolarity;
            H1Setting.text = "Axis " + axisConfig.axis.ToString() + rightPolarity;
        }

        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", "HorizontalAxis0", false);
        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", "HorizontalAxis1", false);
    }

    /// <summary>
    /// Same as the horizontal row, but using the up/down signs, which default to "+" for the first
    /// label and "-" for the second.
    /// </summary>
    void GetVerticalSettingText()
    {
        string axisValue = null;

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Vertical");
            axisValue = UITextUpdate("Vertical");
        }
        else
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Volume");
            axisValue = UITextUpdate("Volume");
        }

        if (axisValue != null)
        {
            V0Setting.text = "Axis " + axisValue + upPolarity;
            V1Setting.text = "Axis " + axisValue + downPolarity;
        }
        else
        {
            V0Setting.text = "Axis " + axisConfig.axis.ToString() + upPolarity;
            V1Setting.text = "Axis " + axisConfig.axis.ToString() + downPolarity;
        }

        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", "VerticalAxis0", false);
        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", "VerticalAxis1", false);
    }

    /// <summary>
    /// Shows the Submit binding, or PlayPause without gyro, taken from the pending key when one
    /// exists and otherwise from the configuration's positive button.
    /// </summary>
    void GetSubmitSettingText()
    {
        string keyValue = null;

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Submit");
            keyValue = UITextUpdate("Submit");
        }
        else
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "PlayPause");
            keyValue = UITextUpdate("PlayPause");
        }

        if (keyValue != null)
        {
            // Remove(0, 8) cuts the first eight characters of the KeyCode name, for example
            // "JoystickButton0" becomes "Button0"; the fallback below trims the configured key the
            // same way.
            SubmitSetting.text = keyValue.Remove(0, 8);
        }
        else
        {
            SubmitSetting.text = axisConfig.positive.ToString().Remove(0, 8);
        }

        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", "Submit", false);
    }

    /// <summary>
    /// Shows the Cancel binding, or Stop without gyro, with the same pending-then-configured lookup
    /// and eight-character trim as the submit row.
    /// </summary>
    void GetCancelSettingText()
    {
        string keyValue = null;

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Cancel");
            keyValue = UITextUpdate("Cancel");
        }
        else
        {
            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "Stop");
            keyValue = UITextUpdate("Stop");
        }

        if (keyValue != null)
        {
            CancelSetting.text = keyValue.Remove(0, 8);
        }
        else
        {
            CancelSetting.text = axisConfig.positive.ToString().Remove(0, 8);
        }

        gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", "Cancel", false);
    }

    /// <summary>
    /// Only acts with gyro support; without it the ReCenter panel is hidden by OnEnable, so its
    /// label is left untouched.
    /// </summary>
    void GetReCenterSettingText()
    {
        if (ElrevanShowGazePointControl.GyroSupport())
        {
            string keyValue = null;

            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "ReCenter");
            keyValue = UITextUpdate("ReCenter");

            if (keyValue != null)
            {
                ReCenterSetting.text = keyValue.Remove(0, 8);
            }
            else
            {
                ReCenterSetting.text = axisConfig.positive.ToString().Remove(0, 8);
            }

            gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", "ReCenter", false);
        }
    }

    /// <summary>
    /// Same pattern as ReCenter, for the SourceSelect row, which also exists only with gyro
    /// support.
    /// </summary>
    void GetSourceSelectSettingText()
    {
        if (ElrevanShowGazePointControl.GyroSupport())
        {
            string keyValue = null;

            axisConfig = InputManager.GetAxisConfiguration(PlayerID.One, "SourceSelect");
            keyValue = UITextUpdate("SourceSelect");

            if (keyValue != null)
            {
                SourceSelectSetting.text = keyValue.Remove(0, 8);
            }
            else
            {
                SourceSelectSetting.text = axisConfig.positive.ToString().Remove(0, 8);
            }

            gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", "SourceSelect", false);
        }
    }

    /// <summary>
    /// Refreshes every row; the ReCenter and SourceSelect steps do nothing when there is no gyro
    /// support.
    /// </summary>
    void GetGamePadSettings()
    {
        GetHorizontalSettingText();
        GetVerticalSettingText();
        GetSubmitSettingText();
        GetCancelSettingText();
        GetReCenterSettingText();
        GetSourceSelectSettingText();
    }

    /// <summary>
    /// Walks child 1 of this object as two rows of four cells and tags the object at child 1, child
    /// 0 of each cell, so the hierarchy must keep those positions. The tag is set while a scan is
    /// waiting for input, and SetTagUntagged restores it.
    /// </summary>
    void SetTagNoGaze()
    {
        for (int row = 0; row < 2; ++row)
        {
            for (int cell = 0; cell < 4; ++cell)
            {
                gameObject.transform.GetChild(1).GetChild(row).GetChild(cell).GetChild(1).GetChild(0).gameObject.tag = "NoGaze";
            }
        }
    }

    /// <summary>
    /// Inverse of SetTagNoGaze over the same eight objects; it runs at Start, when a scan callback
    /// finishes and when a scan is cancelled.
    /// </summary>
    void SetTagUntagged()
    {
        for (int row = 0; row < 2; ++row)
        {
            for (int cell = 0; cell < 4; ++cell)
            {
                gameObject.transform.GetChild(1).GetChild(row).GetChild(cell).GetChild(1).GetChild(0).gameObject.tag = "Untagged";
            }
        }
    }

    /// <summary>
    /// Rebinds the button action at keyConfigIndex. Any running scan is cancelled first, and the
    /// call is ignored while a previous result is still waiting for Update. It clears the row's
    /// label, highlights the cell, tags the buttons and then starts a joystick button scan whose
    /// callback fills the pending key dictionary.
    /// </summary>
    public void SetKeyToInputConfiguration(int keyConfigIndex)
    {
        cancelScanInput();

        if (isInputConfigUpdate)
        {
            return;
        }

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            if (inputConfigurationName[keyConfigIndex]  != null)
            {
                clearTextField(keyConfigIndex);
                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", inputConfigurationName[keyConfigIndex], true);
                
                SetTagNoGaze();

                // The callback captures keyConfigIndex, so the name it writes belongs to the
                // button that started this scan.
                InputManager.StartJoystickButtonScan(delegate(KeyCode key, object[] arg)
                {
                    AxisConfiguration axisConfig = TeamUtility.IO.InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationName[keyConfigIndex]);
                    Debug.Log("JoystickButtonScan get the key: " + key);

                    if (tempDicForScanInputKey.ContainsKey(inputConfigurationName[keyConfigIndex]))
                    {
                        tempDicForScanInputKey.Remove(inputConfigurationName[keyConfigIndex]);
                    }

                    // The configured positive button is stored first, so a callback that runs with
                    // KeyCode.None still leaves a pending entry, and the label then shows the
                    // existing binding.
                    tempDicForScanInputKey.Add(inputConfigurationName[keyConfigIndex], axisConfig.positive);

                    if (key != KeyCode.None)
                    {
                        tempDicForScanInputKey.Remove(inputConfigurationName[keyConfigIndex]);
                        tempDicForScanInputKey.Add(inputConfigurationName[keyConfigIndex], key);
                    }

                    if (isWizardOn) // Wizard mode
                    {
                        isHaveValue = true;
                    }

                    isInputConfigUpdate = true;

                    SetTagUntagged();
                    // Both this callback and the one below end the scan after a single call,
                    // whether or not a key was received.
                    return true;	// return false to keep scanning
                }, null, 30f, null, null);
            }
        }
        else
        {
            // Mirrors the gyro branch, but looks up and stores under the no-gyro name for the same
            // index.
            if (inputConfigurationNoGyroName[keyConfigIndex] != null)
            {
                clearTextField(keyConfigIndex);
                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row1", inputConfigurationName[keyConfigIndex], true);

                SetTagNoGaze();

                InputManager.StartJoystickButtonScan(delegate(KeyCode key, object[] arg)
                {
                    AxisConfiguration axisConfig = TeamUtility.IO.InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationNoGyroName[keyConfigIndex]);
                    Debug.Log("JoystickButtonScan get the key: " + key);

                    if (tempDicForScanInputKey.ContainsKey(inputConfigurationNoGyroName[keyConfigIndex]))
                    {
                        tempDicForScanInputKey.Remove(inputConfigurationNoGyroName[keyConfigIndex]);
                    }

                    tempDicForScanInputKey.Add(inputConfigurationNoGyroName[keyConfigIndex], axisConfig.positive);

                    if (key != KeyCode.None)
                    {
                        tempDicForScanInputKey.Remove(inputConfigurationNoGyroName[keyConfigIndex]);
                        tempDicForScanInputKey.Add(inputConfigurationNoGyroName[keyConfigIndex], key);
                    }

                    if (isWizardOn) // Wizard mode
                    {
                        isHaveValue = true;
                    }

                    isInputConfigUpdate = true;

                    SetTagUntagged();
                    return true;	// return false to keep scanning
                }, null, 30f, null, null);
            }
        }
    }

    /// <summary>
    /// Rebinds the axis action at axisConfigIndex, with the same cancel-first and busy check as the
    /// key version. The callback first records the configured axis as the pending value and
    /// overwrites it only when a non-negative axis is reported.
    /// </summary>
    public void SetAxisToInputConfiguration(int axisConfigIndex)
    {
        cancelScanInput();

        if (isInputConfigUpdate)
        {
            return;
        }

        if (ElrevanShowGazePointControl.GyroSupport())
        {
            if (inputConfigurationName[axisConfigIndex] != null)
            {
                clearTextField(axisConfigIndex);

                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", inputConfigurationName[axisConfigIndex] + "Axis0", true);
                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", inputConfigurationName[axisConfigIndex] + "Axis1", true);
                
                SetTagNoGaze();
                
                InputManager.StartJoystickAxisScan(delegate(int axis, object[] arg)
                {
                    AxisConfiguration axisConfig = TeamUtility.IO.InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationName[axisConfigIndex]);
                    Debug.Log("Current input configuration name: " + axisConfig.name);

                    if (tempDicForScanInputAxis.ContainsKey(inputConfigurationName[axisConfigIndex]))
                    {
                        tempDicForScanInputAxis.Remove(inputConfigurationName[axisConfigIndex]);
                    }
                    tempDicForScanInputAxis.Add(inputConfigurationName[axisConfigIndex], axisConfig.axis);

                    if (axis >= 0)	// axis != -1 means detected something!
                    {
                        tempDicForScanInputAxis.Remove(inputConfigurationName[axisConfigIndex]);
                        tempDicForScanInputAxis.Add(inputConfigurationName[axisConfigIndex], axis);

                        // Has to run after the detected axis is stored, because
                        // axisRawPolarityCheck reads it back from tempDicForScanInputAxis.
                        axisRawPolarityCheck(inputConfigurationName[axisConfigIndex]);

                        if (isWizardOn) // Wizard mode
                        {
                            isHaveValue = true;
                        }

                        isInputConfigUpdate = true;

                        // Only a real detection stamps wizardCtrlTime, so Update's one-second
                        // wizard delay counts from the capture.
                        wizardCtrlTime = Time.realtimeSinceStartup;

                        SetTagUntagged();
                        return true;	// stop scanning
                    }

                    // When no axis is reported the pending value keeps the configured axis, the
                    // flags are still raised so Update redraws the labels, and the callback
                    // returns false.
                    if (isWizardOn) // Wizard mode
                    {
                        isHaveValue = true;
                    }

                    isInputConfigUpdate = true;

                    SetTagUntagged();
                    return false;
                }, null, 30f, null, null);
            }
        }
        else
        {
            if (inputConfigurationNoGyroName[axisConfigIndex] != null)
            {
                clearTextField(axisConfigIndex);

                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", inputConfigurationName[axisConfigIndex] + "Axis0", true);
                gameObject.transform.GetComponentInParent<ElrevanVideoSetupPage>().setGamePadSettingHighlight("Row0", inputConfigurationName[axisConfigIndex] + "Axis1", true);

                SetTagNoGaze();

                // Same flow as the gyro branch, but keyed by the no-gyro name, and without the
                // debug log.
                InputManager.StartJoystickAxisScan(delegate(int axis, object[] arg)
                {
                    AxisConfiguration axisConfig = TeamUtility.IO.InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationNoGyroName[axisConfigIndex]);

                    if (tempDicForScanInputAxis.ContainsKey(inputConfigurationNoGyroName[axisConfigIndex]))
                    {
                        tempDicForScanInputAxis.Remove(inputConfigurationNoGyroName[axisConfigIndex]);
                    }
                    tempDicForScanInputAxis.Add(inputConfigurationNoGyroName[axisConfigIndex], axisConfig.axis);

                    if (axis >= 0)	// axis != -1 means detected something!
                    {
                        tempDicForScanInputAxis.Remove(inputConfigurationNoGyroName[axisConfigIndex]);
                        tempDicForScanInputAxis.Add(inputConfigurationNoGyroName[axisConfigIndex], axis);

                        axisRawPolarityCheck(inputConfigurationNoGyroName[axisConfigIndex]);

                        if (isWizardOn) // Wizard mode
                        {
                            isHaveValue = true;
                        }

                        isInputConfigUpdate = true;

                        wizardCtrlTime = Time.realtimeSinceStartup;

                        SetTagUntagged();
                        return true;	// stop scanning
                    }

                    if (isWizardOn) // Wizard mode
                    {
                        isHaveValue = true;
                    }

                    isInputConfigUpdate = true;

                    SetTagUntagged();
                    return false;
                }, null, 30f, null, null);
            }
        }
    }

    /// <summary>
    /// Maps an int from the UI to the expected direction, for example 2 gives left; any value
    /// outside 0..3 falls back to up.
    /// </summary>
    public void setDirection(int direction)
    {
        switch (direction)
        {
            case (int)gamePadDirection.up:
                directionBeSet = gamePadDirection.up;
                break;
            case (int)gamePadDirection.down:
                directionBeSet = gamePadDirection.down;
                break;
            case (int)gamePadDirection.left:
                directionBeSet = gamePadDirection.left;
                break;
            case (int)gamePadDirection.right:
                directionBeSet = gamePadDirection.right;
                break;
            default:
                directionBeSet = gamePadDirection.up;
                break;
        }
    }
    /// <summary>
    /// Points the configuration at the scanned axis just long enough to read its raw value, then
    /// restores the configured axis, so the axis number itself changes only in
    /// applyInputConfiguration. Up and right expect a positive reading, down and left a negative
    /// one.
    /// </summary>
    private void axisRawPolarityCheck(string inputName)
    {
        AxisConfiguration axisInput = InputManager.GetAxisConfiguration(PlayerID.One, inputName);
        int configuredAxis = axisInput.axis;
        axisInput.SetAnalogAxis(axisInput.joystick, tempDicForScanInputAxis[inputName]);
        float axisRaw = InputManager.GetAxisRaw(inputName, PlayerID.One);
        axisInput.SetAnalogAxis(axisInput.joystick, configuredAxis);
        switch (directionBeSet)
        {
            case gamePadDirection.up:
            default:
                // Example: with up expected and a raw reading of -1, the up/down signs swap to
                // "-"/"+" and invert is toggled on the live configuration. A reading of exactly 0
                // changes nothing.
                if (axisRaw < 0)
                {
                    upPolarity = "-";
                    downPolarity = "+";
                    // Invert is toggled relative to its current value, so two mismatches in a row
                    // bring it back to where it started.
                    axisInput.invert = !(axisInput.invert);
                }
                break;
            case gamePadDirection.down:
                if (axisRaw > 0)
                {
                    upPolarity = "-";
                    downPolarity = "+";
                    axisInput.invert = !(axisInput.invert);
                }
                break;
            case gamePadDirection.left:
                if (axisRaw > 0)
                {
                    leftPolarity = "+";
                    rightPolarity = "-";
                    axisInput.invert = !(axisInput.invert);
                }
                break;
            case gamePadDirection.right:
                if (axisRaw < 0)
                {
                    leftPolarity = "+";
                    rightPolarity = "-";
                    axisInput.invert = !(axisInput.invert);
                }
                break;
        }
    }

    /// <summary>
    /// Copies the pending values into InputManager's configurations: buttons become the positive
    /// key, axes go through SetAnalogAxis with joystick 0. The outer loop runs over the six gyro
    /// names, and each dictionary entry is checked against the name at that index.
    /// </summary>
    private void applyInputConfiguration()
    {
        AxisConfiguration tmpAxisInput;
        for (int i = 0; i < inputConfigurationName.Length; ++i)
        {
            foreach (KeyValuePair<string, KeyCode> entry in tempDicForScanInputKey)
            {
                if (ElrevanShowGazePointControl.GyroSupport())
                {
                    if (inputConfigurationName[i] == entry.Key)
                    {
                        tmpAxisInput = InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationName[i]);
                        tmpAxisInput.positive = entry.Value;
                    }
                }
                else
                {
                    // The length check stops at the four no-gyro names, so i values 4 and 5 are
                    // skipped rather than indexing past the array.
                    if ((i < inputConfigurationNoGyroName.Length) && (inputConfigurationNoGyroName[i] == entry.Key))
                    {
                        tmpAxisInput = InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationNoGyroName[i]);
                        tmpAxisInput.positive = entry.Value;
                    }
                }
            }

            foreach (KeyValuePair<string, int> entry in tempDicForScanInputAxis)
            {
                if (ElrevanShowGazePointControl.GyroSupport())
                {
                    if (inputConfigurationName[i] == entry.Key)
                    {
                        tmpAxisInput = InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationName[i]);
                        tmpAxisInput.SetAnalogAxis(0, entry.Value);
                    }
                }
                else
                {
                    if ((i < inputConfigurationNoGyroName.Length) && (inputConfigurationNoGyroName[i] == entry.Key))
                    {
                        tmpAxisInput = InputManager.GetAxisConfiguration(PlayerID.One, inputConfigurationNoGyroName[i]);
                        tmpAxisInput.SetAnalogAxis(0, entry.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the pending bindings, writes all of InputManager's configuration as XML into a
    /// StringBuilder and stores that string in PlayerPrefs under "VUCinema.InputConfig".
    /// </summary>
    public void saveInputConfiguration()
    {
        applyInputConfiguration();

        StringBuilder stb = new StringBuilder();
        InputSaverXML saver = new InputSaverXML(stb);
        InputManager.Save(saver);
        PlayerPrefs.SetString("VUCinema.InputConfig", stb.ToString());
        
        if (!isWizardOn)
        {
            // The wizard saves at its last step and closes the canvas itself, so the completion
            // notice is shown only outside it.
            StartCoroutine("crSaveCompleteNotify");
        }

        // Once the pending values are in InputManager they are dropped, and later label refreshes
        // read the live configuration.
        clearTempInputDic();
    }

    /// <summary>
    /// Shows the notice, starts the timer and checks it once a second, hiding the notice on the
    /// first check where isTimeOut holds. It is started by name, so renaming the method would stop
    /// StartCoroutine from finding it.
    /// </summary>
    IEnumerator crSaveCompleteNotify()
    {
        canvasForSaveComplete.SetActive(true);
        timerForSaveNotify.StartTimer();
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (isTimeOut(timerForSaveNotify))
            {
                canvasForSaveComplete.SetActive(false);
                break;
            }
        }
    }

    private bool isTimeOut(Timer timer)
    {
        // Both conditions have to hold before the notice is hidden.
        return timer.IsTimeOut() && timer.IsTimerStopped();
    }

    public void setWizardFlag(bool isWizard)
    {
        // Takes effect at the next OnEnable, which is where the flag is read to start the wizard.
        isWizardOn = isWizard;
    }

    /// <summary>
    /// Receives the state whose binding was just captured, writes the next prompt into the title,
    /// invokes the onClick listeners of the next row's s0 button as if it were clicked, and records
    /// the state now being captured. Example: init clicks VerticalAxis0's button and stores
    /// vertical; after that capture Update calls back with vertical, which moves on to
    /// HorizontalAxis0.
    /// </summary>
    private void gamepadWizardStateHdlr(gamepadWizardState state)
    {
        print("gamepadWizardStateHdlr state: " + state);

        switch (state)
        {
            case gamepadWizardState.init:
                GamepadSettingPageTitle.text = "GamePad setting: Determine up key";
                Button verticalAxis0Btn = VerticalAxis0.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                verticalAxis0Btn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.vertical;
                break;
            // The no-gyro chain clicks the same panels as the gyro chain; OnEnable has already
            // relabelled them for Volume, Seek, Play/Pause and Stop.
            case gamepadWizardState.NoGyroInit:
                GamepadSettingPageTitle.text = "GamePad setting: Determine Volume up/down key";
                Button volumeAxis0Btn = VerticalAxis0.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                volumeAxis0Btn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.Volume;
                break;
            case gamepadWizardState.vertical:
                GamepadSettingPageTitle.text = "GamePad setting: Determine left key";
                Button horizontalAxis0Btn = HorizontalAxis0.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                horizontalAxis0Btn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.horizontal;
                break;
            case gamepadWizardState.Volume:
                GamepadSettingPageTitle.text = "GamePad setting: Determine Seek key";
                Button seekAxis0Btn = HorizontalAxis0.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                seekAxis0Btn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.Seek;
                break;
            case gamepadWizardState.horizontal:
                GamepadSettingPageTitle.text = "GamePad setting: Determine ok key";
                Button submitBtn = SubmitPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                submitBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.submit;
                break;
            case gamepadWizardState.Seek:
                GamepadSettingPageTitle.text = "GamePad setting: Determine Play/Pause key";
                Button playPauseBtn = SubmitPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                playPauseBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.PlayPause;
                break;
            case gamepadWizardState.submit:
                GamepadSettingPageTitle.text = "GamePad setting: Determine cancel key";
                Button cancelBtn = CancelPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                cancelBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.cancel;
                break;
            case gamepadWizardState.PlayPause:
                GamepadSettingPageTitle.text = "GamePad setting: Determine Stop key";
                Button stopBtn = CancelPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                stopBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.Stop;
                break;
            case gamepadWizardState.cancel:
                GamepadSettingPageTitle.text = "GamePad setting: Determine recenter key";
                Button reCenterBtn = ReCenterPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                reCenterBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.reCenter;
                break;
            // Stop ends the no-gyro chain and sourceSelect ends the gyro chain; both save before
            // leaving the wizard.
            case gamepadWizardState.Stop:
                saveInputConfiguration();
                gamepadWizardFinish();
                break;
            case gamepadWizardState.reCenter:
                GamepadSettingPageTitle.text = "GamePad setting: Determine source select key";
                Button sourceSelectBtn = SourceSelectPanel.transform.FindChild("SelectPanel").FindChild("s0").GetComponent<Button>();
                sourceSelectBtn.onClick.Invoke();
                inputConfigTextUpdate = gamepadWizardState.sourceSelect;
                break;
            case gamepadWizardState.sourceSelect:
                saveInputConfiguration();
                gamepadWizardFinish();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both chains share rows, so gyro and no-gyro states that use the same panel refresh the same
    /// label.
    /// </summary>
    private void wizardInputConfigTextUpdate(gamepadWizardState textUpdate)
    {
        switch (textUpdate)
        {
            case gamepadWizardState.vertical:
            case gamepadWizardState.Volume:
                GetVerticalSettingText();
                break;
            case gamepadWizardState.horizontal:
            case gamepadWizardState.Seek:
                GetHorizontalSettingText();
                break;
            case gamepadWizardState.submit:
            case gamepadWizardState.PlayPause:
                GetSubmitSettingText();
                break;
            case gamepadWizardState.cancel:
            case gamepadWizardState.Stop:
                GetCancelSettingText();
                break;
            case gamepadWizardState.reCenter:
                GetReCenterSettingText();
                break;
            case gamepadWizardState.sourceSelect:
                GetSourceSelectSettingText();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the static flag, so the next OnEnable shows bindings instead of restarting the
    /// wizard, and tells the ElrevanShowGazePointControl on elrevanSetting to switch the wizard
    /// canvas off.
    /// </summary>
    public void gamepadWizardFinish()
    {
        setWizardFlag(false);
        elrevanShowGazePointControl = elrevanSetting.transform.GetComponent<ElrevanShowGazePointControl>();
        elrevanShowGazePointControl.gamePadWizardCanvasChange(false);
    }

    /// <summary>
    /// Empties the label for a binding index while its scan runs. The default label sits with case
    /// 0, so any index outside 0..5 clears the horizontal pair.
    /// </summary>
    public void clearTextField(int inputIndex)
    {
        switch (inputIndex)
        {
            case 0: // Horizontal
            default:
                H0Setting.text = string.Empty;
                H1Setting.text = string.Empty;
                break;
            case 1: // Vertical
                V0Setting.text = string.Empty;
                V1Setting.text = string.Empty;
                break;
            case 2: // Submit
                SubmitSetting.text = string.Empty;
                break;
            case 3: // Cancel
                CancelSetting.text = string.Empty;
                break;
            case 4: // ReCenter
                ReCenterSetting.text = string.Empty;
                break;
            case 5: // Source Select
                SourceSelectSetting.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Copies a named input configuration onto another axis by axis, pairing them by list position
    /// rather than by name, so the destination needs at least as many axes as the source. A null
    /// name on either side returns without changes.
    /// </summary>
    public void copyInputConfiguration(string src, string dst)
    {
        if (src == null || dst == null)
        {
            return;
        }

        InputConfiguration srcConfig = InputManager.GetInputConfiguration(src);
        InputConfiguration dstConfig = InputManager.GetInputConfiguration(dst);

        int length = srcConfig.axes.Count;

        for (int i = 0; i < length; ++i)
        {
            AxisConfiguration axisIn = srcConfig.axes[i];
            AxisConfiguration axisOut = dstConfig.axes[i];
            axisOut.Copy(axisIn);
        }
    }


    /// <summary>
    /// Drops every pending binding, so the labels fall back to InputManager's own values.
    /// </summary>
    public void clearTempInputDic()
    {
        tempDicForScanInputKey.Clear();
        tempDicForScanInputAxis.Clear();
    }

    /// <summary>
    /// Called at the start of each rebind so that only one scan runs at a time; it untags the
    /// buttons before asking InputManager to cancel.
    /// </summary>
    public void cancelScanInput()
    {
        SetTagUntagged();
        InputManager.CancelScan();
    }
}
