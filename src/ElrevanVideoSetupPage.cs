/*
 * Drives a two-page settings panel for a video player: a settings page with quality, caption and
 * light choices, and a gamepad page, above a row of Exit, Prev, Next and Save buttons. Enabling it
 * caches child objects found by name and picks the gamepad page when the gamepad wizard flag is
 * on. It then sets which buttons show and how they link left and right, and marks the stored
 * choices from PlayerPrefs. In VR mode, Update moves an Outline marker to whatever the EventSystem
 * selects. Choice clicks go to ElrevanVideoControlBarEvent on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using TeamUtility.IO;
using UnityEngine.EventSystems;

public class ElrevanVideoSetupPage : MonoBehaviour
{
    /// <summary>
    /// Indexes into CtrlButtons; MAX gives the array length, one slot per button.
    /// </summary>
    private enum BUTTON_E
    {
        EXIT = 0,
        PREV,
        NEXT,
        SAVE,
        MAX = 4
    }

    /// <summary>
    /// Page indices into Pages; MAX sizes that array and is the bound the Prev and Next handlers
    /// clamp against.
    /// </summary>
    enum PAGE_E
    {
        SETTINGS = 0,
        GAMEPAD,
        MAX = 2
    }

    /// <summary>
    /// Parent of this panel; its PlayPanel and VolPanel children are hidden while this panel is
    /// enabled.
    /// </summary>
    private GameObject canvasCtrlBar;
    private GameObject[] Pages = new GameObject[(int)PAGE_E.MAX];
    private GameObject[] CtrlButtons = new GameObject[(int)BUTTON_E.MAX];
    /// <summary>
    /// Indexed by the stored quality value, so only slots 2 to 5 (HQ, ST, SP, AT) are filled and
    /// the lower slots stay null.
    /// </summary>
    private GameObject[] qualityItem = new GameObject[6];
    /// <summary>
    /// Indexed by caption value: slots 1 to 4 hold Off, Small, Middle and Large.
    /// </summary>
    private GameObject[] ccItem = new GameObject[5];
    /// <summary>
    /// Indexed by light value: slot 1 is Off and slot 2 is Auto.
    /// </summary>
    private GameObject[] lightItem = new GameObject[3];
    private PAGE_E pageIndex;
    GameObject PageControlPanel, QualityPanel, QualitySelectPanel, CCPanel, CCSelectPanel, LightPanel, LightSelectPanel;
    /// <summary>
    /// Selected object whose first child currently has its Outline turned on; that outline is
    /// switched off before the marker moves to another object.
    /// </summary>
    GameObject focusObject;
    /// <summary>
    /// Cleared whenever the EventSystem loses its selection, so the next key or stick input selects
    /// the HQ item again.
    /// </summary>
    bool firstSelectFlag;
    /// <summary>
    /// Background colors for a gamepad setting entry, applied by setGamePadSettingHighlight.
    /// </summary>
    Color32 normalGamepadSettingColor = new Color32(30, 30, 30, 128);
    Color32 highlightGamepadSettingColor = new Color32(80, 80, 80, 128);
    /// <summary>
    /// Hidden while this panel is enabled outside VR mode, and shown again when it is disabled.
    /// </summary>
    public GameObject canvasVideoControlNoGyro;

    void Start()
    {

    }

    /// <summary>
    /// Looks up each child by name only while its field is null, so later enables reuse the cached
    /// objects. The order matters: the settings page must be found before its Quality, CC and Light
    /// panels, and PageControlPanel before its buttons. The Exit and Save labels are reset to
    /// "Exit" and "Save" on every call, undoing the "Cancel" and "Done" labels that
    /// PageButtonActive sets in wizard mode.
    /// </summary>
    void InitialPrivateObject()
    {

        if (canvasCtrlBar == null)
        {
            canvasCtrlBar = gameObject.transform.parent.gameObject;
        }
        if (Pages[(int)PAGE_E.SETTINGS] == null)
        {
            Pages[(int)PAGE_E.SETTINGS] = gameObject.transform.FindChild("SettingGroupPanel").gameObject;
        }
        if (QualityPanel == null)
        {
            QualityPanel = Pages[(int)PAGE_E.SETTINGS].transform.FindChild("QualityPanel").gameObject;
        }
        if (QualitySelectPanel == null)
        {
            QualitySelectPanel = QualityPanel.transform.FindChild("SelectPanel").gameObject;
        }
        if (CCPanel == null)
        {
            CCPanel = Pages[(int)PAGE_E.SETTINGS].transform.FindChild("CCPanel").gameObject;
        }
        if (CCSelectPanel == null)
        {
            CCSelectPanel = CCPanel.transform.FindChild("SelectPanel").gameObject;
        }
        if (LightPanel == null)
        {
            LightPanel = Pages[(int)PAGE_E.SETTINGS].transform.FindChild("LightPanel").gameObject;
        }
        if (LightSelectPanel == null)
        {
            LightSelectPanel = LightPanel.transform.FindChild("SelectPanel").gameObject;
        }
        if (Pages[(int)PAGE_E.GAMEPAD] == null)
        {
            Pages[(int)PAGE_E.GAMEPAD] = gameObject.transform.FindChild("GamePadSettingPanel").gameObject;
        }

        if (PageControlPanel == null)
        {
            PageControlPanel = gameObject.transform.FindChild("PageControlPanel").gameObject;
        }

        if (CtrlButtons[(int)BUTTON_E.EXIT] == null)
        {
            CtrlButtons[(int)BUTTON_E.EXIT] = PageControlPanel.transform.FindChild("ExitButton").gameObject;
        }
        if (CtrlButtons[(int)BUTTON_E.PREV] == null)
        {
            CtrlButtons[(int)BUTTON_E.PREV] = PageControlPanel.transform.FindChild("PrevButton").gameObject;
        }
        if (CtrlButtons[(int)BUTTON_E.NEXT] == null)
        {
            CtrlButtons[(int)BUTTON_E.NEXT] = PageControlPanel.transform.FindChild("NextButton").gameObject;
        }
        if (CtrlButtons[(int)BUTTON_E.SAVE] == null)
        {
            CtrlButtons[(int)BUTTON_E.SAVE] = PageControlPanel.transform.FindChild("SaveButton").gameObject;
        }

        CtrlButtons[(int)BUTTON_E.EXIT].GetComponentInChildren<Text>().text = "Exit";
        CtrlButtons[(int)BUTTON_E.EXIT].GetComponentInChildren<Text>().gameObject.transform.localPosition = new Vector3(23.4f, 0, 0);
        CtrlButtons[(int)BUTTON_E.SAVE].GetComponentInChildren<Text>().text = "Save";

        // Shown so that the buttons' activeInHierarchy checks in PageButtonActive can be true.
        PageControlPanel.SetActive(true);
    }

    void Update()
    {
        // produce error when double press the button.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            // The outline is cleared when the selection is lost so no item stays marked.
            if (focusObject)
            {
                focusObject.transform.GetChild(0).GetComponent<Outline>().enabled = false;
            }
            // With no selection there is nothing for the outline to follow, so the next input
            // reselects HQ through SetFirstSelectObject.
            firstSelectFlag = false;
        }

        // gameobject active and gamepad page off and VR mode on
        if (this.isActiveAndEnabled && Pages[(int)PAGE_E.GAMEPAD].activeSelf == false && ElrevanVrSdkCall.Instance.VREnable)
        {
            // Any key, or a nonzero Horizontal or Vertical axis for player one, counts as
            // navigation input.
            if (InputManager.anyKeyDown || InputManager.GetAxis("Horizontal", PlayerID.One) != 0 || InputManager.GetAxis("Vertical", PlayerID.One) != 0)
            {
                // On the first input after the selection was lost this selects HQ and sets
                // focusObject to it, so the comparison below is equal and nothing moves on that
                // frame.
                SetFirstSelectObject();

                // When navigation has moved the selection, the outline follows: off on the old
                // object, on for the first child of the new one.
                if (EventSystem.current.currentSelectedGameObject != focusObject)
                {
                    if (focusObject)
                    {
                        focusObject.transform.GetChild(0).GetComponent<Outline>().enabled = false;
                    }
                    EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Outline>().enabled = true;
                    focusObject = EventSystem.current.currentSelectedGameObject;
                }
            }
        }
    }

    /// <summary>
    /// Sets which control buttons show for the current page and rewires their explicit left and
    /// right Navigation so the gamepad can reach each visible button, then shows only the current
    /// page. Navigation is a struct returned by a property, so each change copies it, edits the
    /// copy and assigns it back.
    /// </summary>
    void PageButtonActive()
    {
        // select too fast will cause bug! After UI system have assigned focus object then run PageButtonActive()
        if (ElrevanGampadSetting.isWizardOn)
        {
            // In wizard mode only Exit and Save show, labeled "Cancel" and "Done", whatever page
            // is current.
            CtrlButtons[(int)BUTTON_E.SAVE].SetActive(true);
            CtrlButtons[(int)BUTTON_E.EXIT].SetActive(true);
            CtrlButtons[(int)BUTTON_E.PREV].SetActive(false);
            CtrlButtons[(int)BUTTON_E.NEXT].SetActive(false);
            CtrlButtons[(int)BUTTON_E.EXIT].GetComponentInChildren<Text>().text = "Cancel";
            CtrlButtons[(int)BUTTON_E.EXIT].GetComponentInChildren<Text>().gameObject.transform.localPosition = new Vector3(30.4f, 0, 0);
            CtrlButtons[(int)BUTTON_E.SAVE].GetComponentInChildren<Text>().text = "Done";
        }
        else
        {
            // First page: Exit links right to Next and Next links left to Exit; Prev and Save are
            // hidden.
            if (pageIndex == PAGE_E.SETTINGS)
            {
                CtrlButtons[(int)BUTTON_E.SAVE].SetActive(false);
                CtrlButtons[(int)BUTTON_E.PREV].SetActive(false);
                CtrlButtons[(int)BUTTON_E.NEXT].SetActive(true);
                Navigation tempNavigation = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation;
                tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation = tempNavigation;
                tempNavigation = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation;
                tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation = tempNavigation;
            }
            // Pages between the first and the last: Exit, Prev and Next are chained left to right.
            if (pageIndex != PAGE_E.SETTINGS && pageIndex + 1 != PAGE_E.MAX)
            {
                CtrlButtons[(int)BUTTON_E.PREV].SetActive(true);
                CtrlButtons[(int)BUTTON_E.NEXT].SetActive(true);
                Navigation tempNavigation = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation;
                tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation = tempNavigation;
                tempNavigation = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation;
                tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>();
                tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation = tempNavigation;
                tempNavigation = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation;
                tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation = tempNavigation;
            }
            // Last page: Next is hidden and Exit links to Prev.
            if (pageIndex + 1 == PAGE_E.MAX)
            {
                CtrlButtons[(int)BUTTON_E.PREV].SetActive(true);
                CtrlButtons[(int)BUTTON_E.NEXT].SetActive(false);
                Navigation tempNavigation = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation;
                tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>().navigation = tempNavigation;
                tempNavigation = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation;
                tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.EXIT].GetComponent<Button>();
                CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation = tempNavigation;
            }
            // Save shows on the gamepad page; on the settings page it was hidden above.
            if (pageIndex == PAGE_E.GAMEPAD)
            {
                CtrlButtons[(int)BUTTON_E.SAVE].SetActive(true);
            }
            // Save joins the right end of the chain, after Next when Next is visible and otherwise
            // after Prev. On the gamepad page, which is last, this gives Exit, Prev, Save.
            if (CtrlButtons[(int)BUTTON_E.SAVE].activeInHierarchy)
            {
                if (CtrlButtons[(int)BUTTON_E.NEXT].activeInHierarchy)
                {
                    Navigation tempNavigation = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation;
                    tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>();
                    CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>().navigation = tempNavigation;
                    tempNavigation = CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>().navigation;
                    tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.NEXT].GetComponent<Button>();
                    CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>().navigation = tempNavigation;
                }
                else
                {
                    Navigation tempNavigation = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation;
                    tempNavigation.selectOnRight = CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>();
                    CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>().navigation = tempNavigation;
                    tempNavigation = CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>().navigation;
                    tempNavigation.selectOnLeft = CtrlButtons[(int)BUTTON_E.PREV].GetComponent<Button>();
                    CtrlButtons[(int)BUTTON_E.SAVE].GetComponent<Button>().navigation = tempNavigation;
                }
            }
        }

        // Activates only the page matching pageIndex. Whenever that is the gamepad page, the Next
        // label outline is switched off, the Col0 heading is reset, any pending input scan is
        // cancelled and temporary input is cleared.
        for (int i = 0; i < (int)PAGE_E.MAX; i++)
        {
            if (pageIndex == PAGE_E.GAMEPAD)
            {   // clear desc text every time meet gamepad setting page
                CtrlButtons[(int)BUTTON_E.NEXT].transform.FindChild("Text").GetComponent<Outline>().enabled = false;
                Pages[(int)pageIndex].transform.FindChild("Col0").GetComponent<Text>().text = "GamePad Setting";
                Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().cancelScanInput();
                Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().clearTempInputDic();
            }
            Pages[i].SetActive((pageIndex == (PAGE_E)i) ? true : false);
        }
    }

    /// <summary>
    /// InitialPrivateObject runs first because every later step uses the cached objects, and
    /// GetSettingObjects must run before the Set…ItemText calls that index its arrays.
    /// PlayerPrefs.GetInt returns 0 for a missing key, which matches no item, so every choice is
    /// then drawn gray and clickable.
    /// </summary>
    void OnEnable()
    {
        InitialPrivateObject();
        pageIndex = ElrevanGampadSetting.isWizardOn ? PAGE_E.GAMEPAD : PAGE_E.SETTINGS;
        PageButtonActive();

        GetSettingObjects();
        SetQualityItemText(PlayerPrefs.GetInt("Setting_Qulity"));
        SetCCItemText(PlayerPrefs.GetInt("CC_DisplayType"));
        SetLightItemText(PlayerPrefs.GetInt("LightCtrlType"));
        firstSelectFlag = false;

        // PlayPanel and VolPanel stay hidden while settings are open; OnDisable shows them again
        // only in VR mode.
        canvasCtrlBar.transform.FindChild("PlayPanel").gameObject.SetActive(false);
        canvasCtrlBar.transform.FindChild("VolPanel").gameObject.SetActive(false);

        if (!ElrevanVrSdkCall.Instance.VREnable)
        {
            canvasVideoControlNoGyro.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the selection and the outline so the next enable starts with no focus. Outside VR
    /// mode only the no-gyro canvas is shown again.
    /// </summary>
    void OnDisable()
    {
        EventSystem.current.SetSelectedGameObject(null);
        if (focusObject)
        {
            focusObject.transform.GetChild(0).GetComponent<Outline>().enabled = false;
        }

        if (!ElrevanVrSdkCall.Instance.VREnable)
        {
            canvasVideoControlNoGyro.SetActive(true);
        }
        else
        {
            canvasCtrlBar.transform.FindChild("PlayPanel").gameObject.SetActive(true);
            canvasCtrlBar.transform.FindChild("VolPanel").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selects and outlines the HQ quality item once per flag reset; Update and OnEnable clear the
    /// flag.
    /// </summary>
    void SetFirstSelectObject()
    {
        if (!firstSelectFlag)
        {
            firstSelectFlag = true;
            EventSystem.current.SetSelectedGameObject(QualitySelectPanel.transform.FindChild("HQ").gameObject);
            focusObject = QualitySelectPanel.transform.FindChild("HQ").gameObject;
            focusObject.transform.GetChild(0).GetComponent<Outline>().enabled = true;
        }
    }

    /// <summary>
    /// Fills the choice arrays at indices equal to the stored setting values, and only where a slot
    /// is still null.
    /// </summary>
    void GetSettingObjects()
    {
        if (qualityItem[2] == null)
        {
            qualityItem[2] = QualitySelectPanel.transform.Find("HQ").gameObject;
        }
        if (qualityItem[3] == null)
        {
            qualityItem[3] = QualitySelectPanel.transform.Find("ST").gameObject;
        }
        if (qualityItem[4] == null)
        {
            qualityItem[4] = QualitySelectPanel.transform.Find("SP").gameObject;
        }
        if (qualityItem[5] == null)
        {
            qualityItem[5] = QualitySelectPanel.transform.Find("AT").gameObject;
        }

        if (ccItem[1] == null)
        {
            ccItem[1] = CCSelectPanel.transform.Find("Off").gameObject;
        }
        if (ccItem[2] == null)
        {
            ccItem[2] = CCSelectPanel.transform.Find("Small").gameObject;
        }
        if (ccItem[3] == null)
        {
            ccItem[3] = CCSelectPanel.transform.Find("Middle").gameObject;
        }
        if (ccItem[4] == null)
        {
            ccItem[4] = CCSelectPanel.transform.Find("Large").gameObject;
        }

        if (lightItem[1] == null)
        {
            lightItem[1] = LightSelectPanel.transform.Find("Off").gameObject;
        }
        if (lightItem[2] == null)
        {
            lightItem[2] = LightSelectPanel.transform.Find("Auto").gameObject;
        }
    }

    /// <summary>
    /// ElrevanVideoControlBarEvent must sit on this same object; after it applies the value, the
    /// marks are refreshed to match.
    /// </summary>
    public void SetQualityItemValue(int value)
    {
        // setting gameobject have to as parament to tell shader change which condition
        this.transform.GetComponent<ElrevanVideoControlBarEvent>().ClickSettingQuality(value);
        SetQualityItemText(value);
    }

    /// <summary>
    /// Marks the current quality: the matching item gets white text and stops being a raycast
    /// target, so it can't be picked again, while the others turn gray and clickable. For example,
    /// 3 makes ST white and leaves HQ, SP and AT gray; a value outside 2 to 5 leaves all four gray.
    /// </summary>
    void SetQualityItemText(int qualityValue)
    {
        for (int i = 2; i < 6; i++)
        {
            if (qualityValue == i)
            {
                qualityItem[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
                qualityItem[i].GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                qualityItem[i].transform.GetChild(0).GetComponent<Text>().color = new Color32(80, 80, 80, 255);
                qualityItem[i].GetComponent<Image>().raycastTarget = true;
            }
        }
    }

    public void SetCCItemValue(int value)
    {
        // setting gameobject have to as parament to tell SubtitlesManager change which condition
        this.transform.GetComponent<ElrevanVideoControlBarEvent>().ClickSettingCC(value);
        SetCCItemText(value);
    }

    /// <summary>
    /// Same marking for captions over values 1 to 4; for example, 1 highlights Off.
    /// </summary>
    void SetCCItemText(int ccValue)
    {
        for (int i = 1; i < 5; i++)
        {
            if (ccValue == i)
            {
                ccItem[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
                ccItem[i].GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                ccItem[i].transform.GetChild(0).GetComponent<Text>().color = new Color32(80, 80, 80, 255);
                ccItem[i].GetComponent<Image>().raycastTarget = true;
            }
        }
    }

    public void SetLightItemValue(int value)
    {
        // setting gameobject have to as parament to tell shader change which condition
        this.transform.GetComponent<ElrevanVideoControlBarEvent>().ClickSettingLight(value);
        SetLightItemText(value);
    }

    /// <summary>
    /// Same marking for light over values 1 and 2; for example, 2 highlights Auto.
    /// </summary>
    void SetLightItemText(int lightValue)
    {
        for (int i = 1; i < 3; i++)
        {
            if (lightValue == i)
            {
                lightItem[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
                lightItem[i].GetComponent<Image>().raycastTarget = false;
            }
            else
            {
                lightItem[i].transform.GetChild(0).GetComponent<Text>().color = new Color32(80, 80, 80, 255);
                lightItem[i].GetComponent<Image>().raycastTarget = true;
            }
        }
    }

    /// <summary>
    /// Turns off the gaze pointer flag, asks the control bar to stay, then deactivates this object,
    /// which runs OnDisable at once while the rest of the method still runs. On the gamepad page it
    /// cancels any scan and clears temporary input, and in wizard mode it also saves the
    /// configuration and finishes the wizard.
    /// </summary>
    public void exitButtonOnClick()
    {
        ElrevanShowGazePointControl.showGaze = false;
        this.transform.GetComponent<ElrevanVideoControlBarEvent>().KeepControlBar();
        gameObject.SetActive(false);
        if (pageIndex == PAGE_E.GAMEPAD)
        {
            Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().cancelScanInput();
            Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().clearTempInputDic();
            if (ElrevanGampadSetting.isWizardOn)
            {
                Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().saveInputConfiguration();
                Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().gamepadWizardFinish();
            }
        }
    }

    /// <summary>
    /// Steps back one page and clamps at SETTINGS: from GAMEPAD (1) it goes to 0, and from SETTINGS
    /// (0) it reaches -1 and is reset to 0, then buttons and pages are refreshed.
    /// </summary>
    public void prevButtonOnClick()
    {
        if ((int)(pageIndex -= 1) <= (int)PAGE_E.SETTINGS)
        {
            pageIndex = PAGE_E.SETTINGS;
        }
        Debug.Log("page: " + pageIndex);
        PageButtonActive();
    }

    /// <summary>
    /// Steps forward one page and clamps at the last: from SETTINGS (0) it goes to 1; from GAMEPAD
    /// (1) it reaches 2, equals MAX, and drops back to 1.
    /// </summary>
    public void nextButtonOnClick()
    {
        if ((int)(pageIndex += 1) >= (int)PAGE_E.MAX)
        {
            pageIndex = pageIndex - 1;
        }
        Debug.Log("page: " + pageIndex);
        PageButtonActive();
    }

    /// <summary>
    /// Acts only on the gamepad page: stops any running scan before saving, finishes the wizard if
    /// it is on, and clears the temporary input last.
    /// </summary>
    public void SaveButtonOnClick()
    {
        if (pageIndex == PAGE_E.GAMEPAD)
        {
            Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().cancelScanInput();
            Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().saveInputConfiguration();
            if (ElrevanGampadSetting.isWizardOn)
            {
                Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().gamepadWizardFinish();
            }
            Pages[(int)pageIndex].transform.GetComponent<ElrevanGampadSetting>().clearTempInputDic();
        }
    }

    /// <summary>
    /// Colors the background Image of one gamepad setting entry, found as child 0 of child 1 under
    /// Col1, then row, then name on the gamepad page; true uses the highlight color and false the
    /// normal one.
    /// </summary>
    public void setGamePadSettingHighlight(string row, string name, bool isHighlight)
    {
        if (Pages[(int)PAGE_E.GAMEPAD].transform.FindChild("Col1").FindChild(row).FindChild(name).GetChild(1).GetChild(0).GetComponent<Image>() != null)
        {
            if (isHighlight)
            {
                Pages[(int)PAGE_E.GAMEPAD].transform.FindChild("Col1").FindChild(row).FindChild(name).GetChild(1).GetChild(0).GetComponent<Image>().color = highlightGamepadSettingColor;
            }
            else
            {
                Pages[(int)PAGE_E.GAMEPAD].transform.FindChild("Col1").FindChild(row).FindChild(name).GetChild(1).GetChild(0).GetComponent<Image>().color = normalGamepadSettingColor;
            }
        }
    }
}
