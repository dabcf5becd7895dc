/*
 * Runs the startup screen. It loads the main cinema scene in the background with activation held
 * back, picks the logo sprite from the VR and gyro flags, and shows a note page, a start image or
 * an icon image. Once the start image is hidden, by skip, by turning the device landscape-left or
 * by finding no gyroscope, a timestamp is taken. One second later, Update activates the preloaded
 * scene and destroys the startup images. GyroSupport reads the static VRMode and GyroDetect flags
 * to decide gaze support.
 */
using UnityEngine;
using UnityEngine.UI;



public class ElrevanStartControl : MonoBehaviour
{
    // Footmark for device posture.
    public static bool VRMode = true;
    /// <summary>
    /// When false, gyroscope hardware is ignored: checkLogoByVRMode and GyroSupport treat the
    /// device as having none.
    /// </summary>
    public static bool GyroDetect = true;

    public void setVREnable(bool b)
    {
        VRMode = b;
    }
    public void setGyroDetectEnable(bool b)
    {
        // The logo choice depends on GyroDetect, so it is redone at once.
        GyroDetect = b;
        checkLogoByVRMode();
    }

    public GameObject startImage;
    public GameObject iconImage;
    public GameObject iconImageForHead;
    public GameObject notePage;
    private bool landScapeLeft = false;
    private bool startImageShow = true;
    private float timeStartImageHide;
    
    private bool notePageShow = false;


    // loadlevel
    private AsyncOperation asyncOp;
    private float timeStartLoadLevel;
    private bool startLoadLevel = false;
    /// <summary>
    /// Static; when true, Start shows the head icon and returns before the version text and the
    /// note page.
    /// </summary>
    public static bool PhoneForHead;
  
    private void checkLogoByVRMode()
    {
        // True when detection is off or the device lacks a gyroscope. The 2D logo is shown on a
        // device in that state, or whenever VRMode is off; in the editor only VRMode decides.
        bool GyrnOff = GyroDetect ? !SystemInfo.supportsGyroscope : true;
        if ((!Application.isEditor &&  GyrnOff ) || !VRMode)
        {
            iconImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/2DScreen/FENVONEX full screen_s");
        }
        else
        {
            iconImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/FENVONEX full screen-01");
        }
    }

    void Start()
    {
        checkLogoByVRMode();
        // Starts before anything else, and holds at about 0.9 progress until LoadLevelLastPart
        // allows activation.
        StartLoadLevel();
        if (ElrevanDefines.LocalFileSearch.useNativeCsearch)
        {
            MediaFileAndroidAccess.Instance.startDiscoverService();
        }
        //buy & try check
        PlayerPrefs.DeleteKey("LicenseAllowed");

        if (PhoneForHead)
        {
            iconImageForHead.SetActive(true);
            return;
        }

        string strVersion = Application.version.ToString();

        //compare version
        if (PlayerPrefs.GetString("Version") != strVersion)
        { 
            // The current version string is stored so that later launches can compare against it.
            PlayerPrefs.SetString("Version", strVersion);
            notePageShow = true;
        }

        //get screen version
        startImage.transform.Find("Version").gameObject.transform.GetComponent<Text>().text = "Ver  "+ strVersion;

        //show note page
        notePageShow = true;
        if (notePageShow)
        {
            notePage.SetActive(true);
        }
        else
        {
            if (Input.deviceOrientation != DeviceOrientation.LandscapeLeft && SystemInfo.supportsGyroscope)
            {
                startImage.SetActive(true);
                landScapeLeft = false;
                startImageShow = true;
            }
            else
            {
                iconImage.SetActive(true);
                startImage.SetActive(false);
                landScapeLeft = true;
                startImageShow = false;
                timeStartImageHide = Time.realtimeSinceStartup;
            }
        }
    }
    
    void Update()
    {
        // goto next scene when click skip button or pass 1 sec, otheriwse skip button
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && !notePageShow)
        {
            if (!landScapeLeft)
            {
                landScapeLeft = true;
                if (startImage != null)
                {
                    startImageShow = false;
                    timeStartImageHide = Time.realtimeSinceStartup;

                    //show new gyro icon image
                    iconImage.SetActive(true);
                    startImage.SetActive(false);
                }
            }
        }

        // Measured from timeStartImageHide, which every path that hides the start image sets.
        if (!startImageShow && (Time.realtimeSinceStartup - timeStartImageHide) > 1.0f)   
        {
            LoadLevelLastPart();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits only while the start image is still showing.
            if(startImageShow)
                Application.Quit();
        }
    }

    public void ClickSkip()
    {
        landScapeLeft = true;
        startImageShow = false;
        timeStartImageHide = Time.realtimeSinceStartup;

        //show new gyro icon image
        iconImage.SetActive(true);
        startImage.SetActive(false);
    }

    void StartLoadLevel()
    {
        asyncOp = Application.LoadLevelAsync("cinema_imax_with3dvideo_big");
        asyncOp.allowSceneActivation = false;
        startLoadLevel = true;
        timeStartLoadLevel = Time.realtimeSinceStartup;


    }
    public void LoadLevelLastPart()
    {
        Debug.Log("---------- LoadLevelLastPart");
        // Activation is released before the startup objects are destroyed and unused assets are
        // unloaded.
        asyncOp.allowSceneActivation = true;
        //destroy all assets not used for release memory
        Destroy(startImage);
        Destroy(iconImage);
        Destroy(iconImageForHead);
        Destroy(notePage);
        Resources.UnloadUnusedAssets();
    }


    public void ClickNotePageSkip()
    {
        notePage.SetActive(false);
        notePageShow = false;

        // With a gyroscope, the start image waits for landscape-left or skip; without one, the
        // icon shows and the one-second countdown starts at once.
        if (SystemInfo.supportsGyroscope)
        {
            startImage.SetActive(true);
        }
        else
        {
            iconImage.SetActive(true);
            startImage.SetActive(false);
            landScapeLeft = true;
            startImageShow = false;
            timeStartImageHide = Time.realtimeSinceStartup;
        }
    }

    public void ClickAppIcon(int index)
    {
        // Indexes 1 to 4 each open a store page; any other value does nothing.
        if (index == 1)
        {
            Application.OpenURL("market://details?id=com.example.vr.cinemapro");
        }
        else if (index == 2)
        {
            Application.OpenURL("market://details?id=com.example.vr.cinemafree");
        }
        else if (index == 3)
        {
            Application.OpenURL("market://details?id=com.example.vr.viewer360");
        }
        else if (index == 4)
        {
		Application.OpenURL("market://details?id=com.example.vr.gallery");


        }
    }


}
