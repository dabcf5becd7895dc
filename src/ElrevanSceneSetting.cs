/*
 * Runs a VR cinema viewer. It chooses one of three theater environments (regular, IMAX with three
 * seats, or home), textures the inward-facing sphere meshes with that panorama, and places the
 * camera rig, screens, exit signs, foot markers, subtitle and each UI canvas using fixed per-scene
 * transforms. Start caches child objects by name and ends in sceneSelectBegin, which resets
 * visibility and lets checkVREnabled pick VR or 2D mode. Scene and seat changes run through the
 * fadeCtrlToCinemaScenes coroutine: fade out, initial_scene plus AdjustScreenOffset,
 * sceneSelectFinish, fade in. Update eases the rig yaw, keeps the recenter panel in front of the
 * gaze and toggles the IMAX foot markers. Scene and Seat are static, so all instances share them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ElrevanSceneSetting : MonoBehaviour {

    /// <summary>
    /// Static, so the chosen theater is shared by every instance and kept across scene loads.
    /// SetCinemaScene(int) compares against it and does nothing when asked for the current value.
    /// </summary>
    public static CinemaScene Scene = CinemaScene.IMAX;

    /// <summary>
    /// Static like Scene. checkVREnabled reloads it from PlayerPrefs in 2D mode, and SetImaxSeat
    /// normalizes any unknown value to CENTER.
    /// </summary>
    public static IMAXSeat Seat = IMAXSeat.CENTER;
    public GameObject elrevanSetting;
    public GameObject sceneSettings;
    /// <summary>
    /// Replaced in sceneSelectBegin by the stored "LightCtrlType" value. GetCurrentSphereLightValue
    /// treats OFF as full sphere emission (1.0) during playback; any other value dims it to the
    /// scene level.
    /// </summary>
    private LightControl LightCtrl = LightControl.AUTO;
    /// <summary>
    /// When true, going back to scene selection (scene NONE in fadeCtrlToCinemaScenes) keeps the
    /// sphere visible with the studio texture.
    /// </summary>
    private bool sceneSelectHaveSphere = true;
    /// <summary>
    /// Local position of the recenter panel, captured after each completed scene fade. Update adds
    /// its sin/cos offsets to this point, so the panel orbits it instead of drifting.
    /// </summary>
    private Vector3 fixRecenterPos;

    /// <summary>
    /// The integer values match what is stored under "LightCtrlType". A missing key reads as 0
    /// (NONE), and sceneSelectBegin maps that to OFF.
    /// </summary>
    public enum LightControl
    {
        NONE = 0,
        OFF = 1,
        AUTO = 2,
        MAX = 3,
    }

    /// <summary>
    /// The integer values are what SetCinemaScene receives and what is stored under "CinemaScene".
    /// NONE is the scene-selection state handled by fadeCtrlToCinemaScenes.
    /// </summary>
    public enum CinemaScene
    {
        NONE = 0,
        REGULAR = 1,
        IMAX = 2,
        HOME = 3,
    }

    /// <summary>
    /// Stored under "IMAXSeat". A missing key reads as 0 (NONE), which checkVREnabled and
    /// SetImaxSeat both turn into CENTER. ChangeImaxSeat steps through FRONT, CENTER and REAR in
    /// order.
    /// </summary>
    public enum IMAXSeat
    {
        NONE = 0,
        FRONT = 1,
        CENTER = 2,
        REAR = 3,
    }

    /// <summary>
    /// Display mode used by fadeCtrlToSceneMode. CINEMA lights the theater sphere, NONE keeps the
    /// sphere but makes its emission black, and SPHERE_360 hides the theater and shows the sphere
    /// screens.
    /// </summary>
    public enum SceneMode
    {
        CINEMA = 0,
        NONE = 1,
        SPHERE_360 = 2,
    }

    /// <summary>
    /// Used as a stride into the flat exitsignVector and footVector arrays. Each object takes three
    /// slots, for position, angle and scale. Example: FRONT_RIGHT's angle sits at index 1*3+1 = 4.
    /// </summary>
    private enum VectorType
    {
        POSITION = 0,
        ANGLE = 1,
        SCALE = 2,
        VECTOR_MAXCNT = 3,
    }

    /// <summary>
    /// The indices follow the child order of the Exit object. EXIT_MAXCNT sizes exitPanel and the
    /// exit part of the transform table, so the Exit object may have at most four children.
    /// </summary>
    private enum ExitSignName
    {
        FRONT_LEFT = 0,
        FRONT_RIGHT = 1,
        REAR_LEFT = 2,
        REAR_RIGHT = 3,
        EXIT_MAXCNT = 4,
    }

    /// <summary>
    /// UP and DOWN follow the child order of the Foots object. NONE is -1 and is never used as an
    /// index. FOOT_MAXCNT sizes footPanel and footVector.
    /// </summary>
    private enum FootDirection
    {
        NONE = -1,
        UP = 0,
        DOWN = 1,
        FOOT_MAXCNT = 2,
    }

    /// <summary>
    /// Picks which screen array changeScreenType turns on: QUAD for regular and home, CURVY for
    /// IMAX, SHPERE for 360 content.
    /// </summary>
    private enum ScreenType
    {
        QUAD = 0,
        CURVY = 1,
        SHPERE = 2,
    }

    private GameObject sphereScene;
    private GameObject projector;
    private GameObject cardboard3d;
    private GameObject cardboardhead;
    private GameObject fadeControl;
    private GameObject fakeScreenObj;
    private GameObject fakeScreenQuad;
    private GameObject fakeScreenCurve;

    /// <summary>
    /// Assigned in the inspector. Start reverses every entry's triangle order, and initial_scene
    /// gives every entry the shared emissive material, so all entries show the same panorama.
    /// </summary>
    public GameObject[] sphere = new GameObject[2];
    private Material sphereMaterial;
    /// <summary>
    /// Parallel copies of the flat screen. Loops set every entry to the same transform and active
    /// state. The fake quad copies the transform of entry 0.
    /// </summary>
    public GameObject[] screenQuad = new GameObject[6];
    /// <summary>
    /// Curved IMAX screen copies. AdjustScreenOffset indexes this array while looping to
    /// screenQuad.Length, so it must hold at least as many entries as screenQuad.
    /// </summary>
    public GameObject[] screenCurvy = new GameObject[6];
    /// <summary>
    /// Screens used for 360 content. temp360Location recenters them, and
    /// SetScreenTextureFor360Photo textures and flips them.
    /// </summary>
    public GameObject[] screenSphere = new GameObject[5];

    private GameObject canvasSceneSelect;
    private GameObject canvasForHelpInfo;
    private GameObject canvasFreeVersion;
    private GameObject canvasForScreenLock;
    private GameObject canvasForMessage;
    private GameObject componentForScene;
    private GameObject panelReCenter;
    private GameObject exitSign;
    /// <summary>
    /// Start fills this from the Exit children, in child order, so the ExitSignName indices line up
    /// with the scene hierarchy.
    /// </summary>
    private GameObject[] exitPanel = new GameObject[(int)ExitSignName.EXIT_MAXCNT];
    private GameObject foots;
    /// <summary>
    /// Start fills this from the Foots children in order. Index UP is child 0 and DOWN is child 1.
    /// </summary>
    private GameObject[] footPanel = new GameObject[(int)FootDirection.FOOT_MAXCNT];
    private GameObject subTitle;
    /// <summary>
    /// initial_scene resizes every entry on each scene load without a null check, so all six slots
    /// must be assigned in the inspector.
    /// </summary>
    public Text[] description = new Text[6] { null, null, null, null, null, null };
    public GameObject videoCtrlSys;
    private GameObject canvasFor2DScreen;
    private GameObject canvasUserGuide;
    private GameObject canvasForVideoPath;
    private GameObject canvasSourceSelect;
    private GameObject canvasTheaterSelect;
    private GameObject canvasLoading;
    private GameObject canvasCountryCode;
    private GameObject canvasKeyboard;
    private GameObject canvasForPhoto;
    private GameObject photoThumbnailCtrlBar;
    private GameObject photoThumbnailMask;
    private GameObject photoSlideCtrlBar;
    private GameObject photoSlideMaskPanel;
    private GameObject photoControl2D;
    private GameObject photoSceneSelect2D;
    private GameObject canvasGamePadConfirm;

    public GameObject videoCtrlBarSys;
    private GameObject canvasForWakeandBack;
    private GameObject canvasForVideoControlBar;
    private GameObject canvasForNoGyroVideoControl;

    /// <summary>
    /// The emission level most recently written by lightCtrlToScene. It is only meaningful while a
    /// ramp is running.
    /// </summary>
    private float lightCtrlValue = 1.0f;
    /// <summary>
    /// True until the first ClickRecenter made while videoCtrlSys is active. While true, Update
    /// keeps blending the rig yaw against the head yaw every frame.
    /// </summary>
    private bool initial_recenter = true;
    /// <summary>
    /// Set by sceneSelectFinish once its one-time setup has run. Cleared by SetCinemaScene(int) so
    /// that setup runs again. Update does nothing beyond the recenter blend until it is true.
    /// </summary>
    private bool initial_already = false;
    /// <summary>
    /// False in SceneMode NONE and SPHERE_360, which stops Update from managing the foot markers.
    /// </summary>
    private bool haveCinemaScene = true;
    /// <summary>
    /// True means no foot-blink coroutine is running. Update clears it before starting one, and the
    /// coroutine sets it back after its one-second cycle, so only one blink runs at a time.
    /// </summary>
    private bool blinkingFootFlag = true;
    private bool blinkingExitFlag = false;
    /// <summary>
    /// Upper yaw bound, in degrees, for showing the IMAX foot markers. initial_scene sets it per
    /// seat: 100 front, 104 center, 90 rear.
    /// </summary>
    private float footsDisappearRotationY;

    /// <summary>
    /// Lets videoControlReady open the source selection only once per run, on its first pass with
    /// vrflag true.
    /// </summary>
    private bool firstTimeSourceSelect = true;
    private Texture VideoTextureOrg;

    /// <summary>
    /// Resources paths for the theater buttons. UpdateTheaterIcon loads the "_2" variant for the
    /// current scene and the plain variant for the other two.
    /// </summary>
    private string THEATER_ICON_REGULAR_SELECT = "icon/button_regular2_2";
    private string THEATER_ICON_REGULAR_UNSELECT = "icon/button_regular2";
    private string THEATER_ICON_IMAX_SELECT = "icon/button_imax2_2";
    private string THEATER_ICON_IMAX_UNSELECT = "icon/button_imax2";
    private string THEATER_ICON_HOME_SELECT = "icon/button_home2_2";
    private string THEATER_ICON_HOME_UNSELECT = "icon/button_home2";

    /// <summary>
    /// Layout saved by temp360Location on entering 360 mode and written back on leaving it.
    /// </summary>
    private Vector3 tmpWakeandBack_position = Vector3.zero;
    private Vector3 tmpWakeandBack_rotation = Vector3.zero;
    private Vector3 tmpCardboard3d_position = Vector3.zero;
    private Vector3 tmpCardboard3d_rotation = Vector3.zero;
    private Vector3 tmpVideoCtrlBarSys_position = Vector3.zero;
    private Vector3 tmpVideoCtrlBarSys_rotation = Vector3.zero;

    /// <summary>
    /// keep360Location blocks a second save while already in 360 mode. recoverLocation allows
    /// exactly one restore. temp360Location sets both together and clears both together.
    /// </summary>
    private bool keep360Location = false;
    private bool recoverLocation = false;
    /// <summary>
    /// True while the screen-lock layout is applied. It makes repeated LOCK or UNLOCK calls to
    /// tempScreenLockLocation no-ops.
    /// </summary>
    private bool lockLocationFlag = false;
    /// <summary>
    /// Set when a scene fade has finished laying out the scene. Cleared when a scene or seat change
    /// starts. Update moves the recenter panel only while it is true.
    /// </summary>
    private bool fadeOutFinish = false;

    /// <summary>
    /// Positions saved by tempScreenLockLocation before it applies the locked layout, restored on
    /// UNLOCK.
    /// </summary>
    private Vector3 lockWakeandBack_position = Vector3.zero;
    private Vector3 lockCanvasSourceSelect_position = Vector3.zero;
    private Vector3 lockPhotoSlideCtrlBar_position = Vector3.zero;
    /// <summary>
    /// Only y is used: the head yaw at which the recenter panel was last placed. It is reset to
    /// zero after each scene fade, so the next frame that passes the pitch test repositions the
    /// panel.
    /// </summary>
    private Vector3 HeadRotation = Vector3.zero;

    /// <summary>
    /// Makes sure the 360 screens get their Y-scale flip only once, since DoFlipY undoes itself
    /// when applied twice.
    /// </summary>
    private bool is360TextureFlip = false;

    void Awake()
    {
        // Stereo rendering on the GvrViewer starts off before any Start runs. This class never
        // sets it again.
        sceneSettings.transform.Find("Cardboard3D").gameObject.GetComponent<GvrViewer>().VRModeEnabled = false;
    }

    void Start()
    {
        // Each lookup goes through Transform.Find by exact child name. A renamed or missing child
        // makes Find return null, and the following .gameObject then throws.
        sphereScene = sceneSettings.transform.Find("SphereScene").gameObject;
        cardboard3d = sceneSettings.transform.Find("Cardboard3D").gameObject;
        cardboardhead = cardboard3d.transform.Find("Head").gameObject;
        fadeControl = sceneSettings.transform.Find("FadeControl").gameObject;

        canvasForHelpInfo = sceneSettings.transform.Find("CanvasForHelpInfo").gameObject;
        canvasSceneSelect = sceneSettings.transform.Find("CanvasSceneSelect").gameObject;
        canvasFreeVersion = sceneSettings.transform.Find("CanvasFreeVersion").gameObject;
        canvasForScreenLock = sceneSettings.transform.Find("CanvasForScreenLock").gameObject;
        canvasForMessage = sceneSettings.transform.Find("CanvasForMessage").gameObject;

        projector = sphereScene.transform.Find("ProjectorGlow").gameObject;

        fakeScreenObj = sceneSettings.transform.Find("FakeScreen").gameObject;
        fakeScreenQuad = fakeScreenObj.transform.Find("ScreenQuad").gameObject;
        fakeScreenCurve = fakeScreenObj.transform.Find("ScreenCurve").gameObject;

        componentForScene = sceneSettings.transform.Find("ComponentForScene").gameObject;
        panelReCenter = componentForScene.transform.Find("PanelRecenter").gameObject;
        exitSign = componentForScene.transform.Find("Exit").gameObject;
        foots = componentForScene.transform.Find("Foots").gameObject;
        subTitle = componentForScene.transform.Find("Subtitle").gameObject;

        // Copies children into the arrays by index, so the child order in the hierarchy decides
        // which sign or marker each enum value refers to.
        for (int i = 0; i < exitSign.transform.childCount; i++)
        {
            exitPanel[i] = exitSign.transform.GetChild(i).gameObject;
        }
        for (int i = 0; i < foots.transform.childCount; i++)
        {
            footPanel[i] = foots.transform.GetChild(i).gameObject;
        }

        canvasFor2DScreen = videoCtrlSys.transform.Find("CanvasFor2DScreen").gameObject;
        canvasUserGuide = videoCtrlSys.transform.Find("CanvasUserGuide").gameObject;
        canvasForVideoPath = videoCtrlSys.transform.Find("CanvasForVideoPath").gameObject;
        canvasSourceSelect = videoCtrlSys.transform.Find("CanvasSourceSelect").gameObject;
        canvasTheaterSelect = videoCtrlSys.transform.Find("CanvasTheaterSelect").gameObject;
        canvasLoading = videoCtrlSys.transform.Find("CanvasLoading").gameObject;
        canvasCountryCode = videoCtrlSys.transform.Find("CanvasCountryCode").gameObject;
        canvasKeyboard = videoCtrlSys.transform.Find("Canvas Keyboard").gameObject;
        canvasForPhoto = videoCtrlSys.transform.Find("CanvasForPhoto").gameObject;
        photoSlideCtrlBar = canvasForPhoto.transform.Find("PhotoSlideShow").gameObject.transform.Find("PhotoControl").gameObject;
        photoSlideMaskPanel = canvasForPhoto.transform.Find("PhotoSlideShow").gameObject.transform.Find("Panel").gameObject;
        photoThumbnailCtrlBar = canvasForPhoto.transform.Find("PhotoThumbnail").gameObject.transform.Find("PhotoControl").gameObject;
        photoThumbnailMask = canvasForPhoto.transform.Find("PhotoThumbnail").gameObject.transform.Find("Mask").gameObject;
        photoControl2D = canvasForPhoto.transform.Find("PhotoControl2D").gameObject;
        photoSceneSelect2D = canvasForPhoto.transform.Find("SceneSelect2D").gameObject;
        canvasGamePadConfirm = videoCtrlSys.transform.Find("CanvasGamePadConfirm").gameObject;

        canvasForWakeandBack = videoCtrlBarSys.transform.Find("CanvasForWakeandBack").gameObject;
        canvasForVideoControlBar = videoCtrlBarSys.transform.Find("CanvasForVideoControlBar").gameObject;
        canvasForNoGyroVideoControl = canvasForVideoControlBar.transform.Find("CanvasForNoGyroVideoControl").gameObject;

        // Reversing the whole index array also reverses the winding of each triangle. For example,
        // [a,b,c,d,e,f] becomes (f,e,d),(c,b,a). Front faces then point into the sphere, so the
        // panorama is visible from the rig placed at its center.
        for (int cnt = 0; cnt < sphere.Length; cnt++)
        {
            Mesh m = sphere[cnt].GetComponent<MeshFilter>().mesh;
            m.triangles = m.triangles.Reverse().ToArray();
        }
        // A single Standard material with emission enabled. initial_scene gives it to every sphere
        // so the emission color can act as the brightness control.
        sphereMaterial = new Material(Shader.Find("Standard"));
        sphereMaterial.EnableKeyword("_EMISSION");

        // Called last because it depends on all the references cached above.
        sceneSelectBegin();
    }

    void Update()
    {
        if (initial_recenter)
        {
            // Keeps blending while head yaw plus rig yaw is not exactly 360. The target yaw is
            // minus the head yaw, reached 3% per frame. Example: head yaw 30 and rig yaw 0 give
            // |30+0-360| = 330, so the rig moves toward yaw -30.
            if (Mathf.Abs(cardboardhead.transform.localEulerAngles.y + cardboard3d.transform.localEulerAngles.y - 360.0f) > 0.0f)
            {
                Quaternion rotation = Quaternion.Euler(cardboard3d.transform.localEulerAngles.x, -cardboardhead.transform.localEulerAngles.y, cardboard3d.transform.localEulerAngles.z);
                cardboard3d.transform.rotation = Quaternion.Lerp(cardboard3d.transform.rotation, rotation, 0.03f);

            }
        }

        if (initial_already)
        {
            if (fadeOutFinish)
            {
                // Unity reports pitch in 0..360, so a downward tilt such as 45 passes this test.
                // The panel is only repositioned while the head is tilted past 20.
                if (cardboardhead.transform.localEulerAngles.x > 20.0f)
                {
                    // A half-degree dead zone, so small jitter in the head yaw does not move the
                    // panel on every frame.
                    if (Mathf.Abs(cardboardhead.transform.localEulerAngles.y - HeadRotation.y) > 0.5)
                    {
                        HeadRotation.y = cardboardhead.transform.localEulerAngles.y;

                        // Lays the panel flat (x 90) and turns it to face the current head yaw.
                        panelReCenter.transform.localEulerAngles = new Vector3(90.0f, cardboardhead.transform.localEulerAngles.y, 0f);
                        // Places the panel 800 units from fixRecenterPos along the head yaw,
                        // converting degrees to radians by /180*π. Example: yaw 90 gives sin 1 and
                        // cos 0, so x moves +800 and z stays at its fixed value.
                        panelReCenter.transform.localPosition = new Vector3(fixRecenterPos.x + Mathf.Sin(cardboardhead.transform.localEulerAngles.y / 180f * 3.1415927f) * 800f, panelReCenter.transform.localPosition.y, fixRecenterPos.z + Mathf.Cos(cardboardhead.transform.localEulerAngles.y / 180f * 3.1415927f) * 800f);

                        // When the rig itself is rotated, the panel is pushed forward in world z
                        // by a fraction of the rig-to-panel height, with the fraction chosen per
                        // theater. IMAX REAR matches no case and keeps ratio 0, so it gets no
                        // push.
                        if (cardboard3d.transform.localEulerAngles != Vector3.zero)
                        {
                            float ratio = 0.0f;
                            if (Scene == CinemaScene.IMAX && Seat == IMAXSeat.CENTER)
                                ratio = 0.19f;
                            if (Scene == CinemaScene.IMAX && Seat == IMAXSeat.FRONT)
                                ratio = 0.226f;
                            if (Scene == CinemaScene.REGULAR)
                                ratio = 0.245f;
                            if (Scene == CinemaScene.HOME)
                                ratio = 0.195f;

                            // The push is |(int)(ratio × height difference)|, truncated to whole
                            // units. Example: ratio 0.19 and a rig 100 units above the panel give
                            // (int)19, so z grows by 19.
                            panelReCenter.transform.position = new Vector3(panelReCenter.transform.position.x, panelReCenter.transform.position.y, panelReCenter.transform.position.z + Mathf.Abs((int)(ratio * (cardboard3d.transform.position.y - panelReCenter.transform.position.y))));
                        }
                    }
                }
            }

            if (haveCinemaScene)
            {
                if (Scene == CinemaScene.IMAX)
                {
                    // Markers show when head yaw is between 30 and the seat's
                    // footsDisappearRotationY, or pitch is between 30 and 90. Example, center
                    // seat: yaw 60 shows them; yaw 120 with pitch 10 hides them.
                    if ((cardboardhead.transform.localEulerAngles.y >= 30.0f && cardboardhead.transform.localEulerAngles.y <= footsDisappearRotationY) ||
                       (cardboardhead.transform.localEulerAngles.x >= 30.0f && cardboardhead.transform.localEulerAngles.x <= 90.0f))
                    {
                        // The activeSelf checks keep Update from calling SetActive again on frames
                        // where nothing changes.
                        if (!foots.activeSelf)
                            foots.SetActive(true);
                    }
                    else
                    {
                        if (foots.activeSelf)
                            foots.SetActive(false);
                    }

                    // Starts the next blink only after the previous one has ended, so the markers
                    // blink continuously while in IMAX.
                    if (blinkingFootFlag)
                    {
                        blinkingFootFlag = false;
                        StartCoroutine(blinkingFootNotify());
                    }
                }
                else
                {
                    // Other theaters hide the markers on every frame.
                    foots.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Swaps the second material's color between gray and a light gray on the UP and DOWN markers
    /// for 0.5 s each, then reopens the gate for Update. Each marker's first child needs a
    /// MeshRenderer with at least two materials.
    /// </summary>
    IEnumerator blinkingFootNotify()
    {
        Material[] mt_up = footPanel[(int)FootDirection.UP].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials;
        Material[] mt_down = footPanel[(int)FootDirection.DOWN].transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials;

        mt_up[1].color = Color.gray;
        mt_down[1].color = new Color32(220, 220, 220, 255);
        yield return new WaitForSeconds(0.5f);
        mt_up[1].color = new Color32(220, 220, 220, 255);
        mt_down[1].color = Color.gray;
        yield return new WaitForSeconds(0.5f);

        blinkingFootFlag = true;
    }

    /// <summary>
    /// Drops the first childCount-2 exit images to half alpha for 0.5 s, then to zero for 0.5 s,
    /// then clears blinkingExitFlag. With four exit children, only the two front signs are
    /// affected.
    /// </summary>
    IEnumerator blinkingExitNotify()
    {
        Color tmpColor;
        for (int i = 0; i < exitSign.transform.childCount - 2; i++)
        {
            tmpColor = exitPanel[i].transform.Find("ExitImage").gameObject.GetComponent<Image>().color;
            tmpColor.a = 0.5f;
            exitPanel[i].transform.Find("ExitImage").gameObject.GetComponent<Image>().color = tmpColor;
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < exitSign.transform.childCount - 2; i++)
        {
            tmpColor = exitPanel[i].transform.Find("ExitImage").gameObject.GetComponent<Image>().color;
            tmpColor.a = 0f;
            exitPanel[i].transform.Find("ExitImage").gameObject.GetComponent<Image>().color = tmpColor;
        }

        yield return new WaitForSeconds(0.5f);

        blinkingExitFlag = false;
    }

    private void changeScreenType(ScreenType type)
    {
        // The fake screens follow the theater: the quad only in REGULAR and the curve only in
        // IMAX. HOME shows neither, even though it uses QUAD.
        fakeScreenObj.transform.Find("ScreenQuad").gameObject.SetActive(Scene == CinemaScene.REGULAR ? true : false);
        fakeScreenObj.transform.Find("ScreenCurve").gameObject.SetActive(Scene == CinemaScene.IMAX ? true : false);

        // All three screen sets are switched off first, so only the type chosen below can stay
        // visible.
        for (int i = 0; i < screenQuad.Length; i++)
        {
            screenQuad[i].SetActive(false);
        }
        for (int i = 0; i < screenCurvy.Length; i++)
        {
            screenCurvy[i].SetActive(false);
        }
        for (int i = 0; i < screenSphere.Length; i++)
        {
            screenSphere[i].SetActive(false);
        }
        bool ssFlag = true;
        // The fake screen root is visible when the control bar is hidden, always visible in IMAX,
        // and hidden whenever ElrevanVideoControlBar.sceneMode is NONE. Example: REGULAR with the
        // bar active gives active = false.
        bool active = !videoCtrlBarSys.activeSelf;
        active = Scene == CinemaScene.IMAX ? true : active;
        // Quad and curve copies only appear in REGULAR. For IMAX and HOME, ssFlag is false, so
        // those arrays stay hidden while the sphere screens still turn on for SHPERE.
        ssFlag = Scene == CinemaScene.IMAX || Scene == CinemaScene.HOME ? false : ssFlag;

        photoSlideMaskPanel.SetActive(Scene == CinemaScene.REGULAR ? true : false);

        active = (ElrevanVideoControlBar.sceneMode == ElrevanSceneSetting.SceneMode.NONE) ? false : active;
        fakeScreenObj.SetActive(active);

        switch (type)
        {
            case ScreenType.QUAD:
                for (int i = 0; i < screenQuad.Length; i++)
                {
                    screenQuad[i].SetActive(ssFlag);
                }
                break;

            case ScreenType.CURVY:
                for (int i = 0; i < screenCurvy.Length; i++)
                {
                    screenCurvy[i].SetActive(ssFlag);
                }
                break;

            case ScreenType.SHPERE:
                for (int i = 0; i < screenSphere.Length; i++)
                {
                    screenSphere[i].SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Sets the transforms of the real screens, the fake screen (copied from entry 0 so the two
    /// overlap), the photo mask, the subtitle, the sphere yaw and the free-version canvas for the
    /// current theater and seat. The non-VR values tilt these for a fixed 2D view. Defaults are
    /// used where a case sets nothing; subtitle scale zero, for example, collapses the subtitle for
    /// Scene NONE.
    /// </summary>
    public void AdjustScreenOffset()
    {
        Vector3 videoControlOffset = Vector3.zero;
        Vector3 videoControlrotation = Vector3.zero;
        Vector3 videoControlscale = Vector3.one;
        Vector3 spherePos = Vector3.zero;
        Vector3 sphereRotation = new Vector3(0f, 180f, 0f);
        Vector3 subtitlePos = Vector3.zero;
        Vector3 subtitleRot = Vector3.zero;
        Vector3 subtitleScale = Vector3.zero;

        switch (Scene)
        {
            case CinemaScene.REGULAR:
                for (int i = 0; i < screenQuad.Length; i++)
                {
                    // In 2D mode the screen is raised and tilted, since the head is not tracked.
                    // In VR it sits level.
                    screenQuad[i].transform.localPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.0f, 1.30f, -0.1f) : new Vector3(0.0f, 0.42f, 0.0f);
                    screenQuad[i].transform.localEulerAngles = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(354.4197f, 0f, 0.0f) : Vector3.zero;
                    screenQuad[i].transform.localScale = new Vector3(14.43256f, 8.11832f, 1.202714f);
                }
                fakeScreenQuad.transform.localPosition = screenQuad[0].transform.localPosition;
                fakeScreenQuad.transform.localEulerAngles = screenQuad[0].transform.localEulerAngles;
                fakeScreenQuad.transform.localScale = screenQuad[0].transform.localScale;

                photoSlideMaskPanel.transform.localPosition = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(0f, 50f, 0f) : Vector3.zero;
                photoSlideMaskPanel.transform.localEulerAngles = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(351.576f, 0f, 0f) : Vector3.zero;

                subtitlePos = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0f, -37f, 1541f) : new Vector3(0f, -194f, 1541f);
                subtitleRot = Vector3.zero;
                subtitleScale = new Vector3(4.38f, 4.38f, 4.38f);
                sphereRotation = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(5f, 180f, 0f) : sphereRotation;

                break;

            case CinemaScene.IMAX:
                subtitlePos = new Vector3(110f, -260, 1306);
                subtitleRot = new Vector3(0, 357.45f, 0);
                subtitleScale = new Vector3(4.38f, 4.38f, 4.38f);

                // The free-version button is visible only with gyro support (see
                // sceneSelectBegin). Without it the canvas sits 0.7 lower: -0.74 + -0.7 = -1.44.
                float bottomPos = (canvasFreeVersion.transform.FindChild("Panel").FindChild("Button")).gameObject.activeSelf ? 0.0f : -0.7f;
                videoControlOffset = new Vector3(0.590332f, -0.74f + bottomPos, -1.459999f);
                videoControlscale = new Vector3(0.0145f, 0.0153f, 0.01f);
                // FRONT and CENTER override the shared IMAX values only in 2D mode. REAR always
                // uses the VR placement and keeps the shared subtitle and sphere values.
                switch (Seat)
                {
                    case IMAXSeat.FRONT:
                        videoControlOffset = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.39f, -1.31f, -1.36f) : videoControlOffset;
                        videoControlrotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(350f, 0f, 0f) : videoControlrotation;
                        for (int i = 0; i < screenQuad.Length; i++)
                        {
                            screenCurvy[i].transform.localPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(7.96f, -5.35f, -2.58f) : new Vector3(8.234457f, -4.710126f, -3.896372f);
                            screenCurvy[i].transform.localEulerAngles = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(82.41801f, 357.9177f, 90.48459f) : new Vector3(87.95234f, 177.4366f, 270f);
                            screenCurvy[i].transform.localScale = new Vector3(0.0005133326f, 0.0005133327f, 0.0005133325f);
                        }
                        fakeScreenCurve.transform.localPosition = screenCurvy[0].transform.localPosition;
                        fakeScreenCurve.transform.localEulerAngles = screenCurvy[0].transform.localEulerAngles;
                        fakeScreenCurve.transform.localScale = screenCurvy[0].transform.localScale;

                        photoSlideMaskPanel.transform.localPosition = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(-27f, 0f, 0f) : Vector3.zero;
                        photoSlideMaskPanel.transform.localEulerAngles = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(345.1551f, 1.27417f, 0f) : Vector3.zero;


                        subtitlePos = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(56f, -246f, 1304f) : subtitlePos;
                        sphereRotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(1f, 180f, 0f) : sphereRotation;
                        break;

                    case IMAXSeat.CENTER:
                        videoControlOffset = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.5903315f, -0.25f, -1.61f) : videoControlOffset;
                        videoControlrotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(352f, 0f, 0f) : videoControlrotation;
                        for (int i = 0; i < screenQuad.Length; i++)
                        {
                            screenCurvy[i].transform.localPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(8.200f, -4.16f, -3.46f) : new Vector3(8.234457f, -4.710126f, -3.896372f);
                            screenCurvy[i].transform.localEulerAngles = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(84.96681f, 1.043786f, 93.60154f) : new Vector3(87.95234f, 177.4366f, 270f);
                            screenCurvy[i].transform.localScale = new Vector3(0.0005133326f, 0.0005133327f, 0.0005133325f);
                        }
                        fakeScreenCurve.transform.localPosition = screenCurvy[0].transform.localPosition;
                        fakeScreenCurve.transform.localEulerAngles = screenCurvy[0].transform.localEulerAngles;
                        fakeScreenCurve.transform.localScale = screenCurvy[0].transform.localScale;

                        photoSlideMaskPanel.transform.localPosition = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(-9f, 46f, -24f) : Vector3.zero;
                        photoSlideMaskPanel.transform.localEulerAngles = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(350f, 0f, 0f) : Vector3.zero;

                        subtitlePos = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(110f, -61f, 1293f) : subtitlePos;
                        sphereRotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(6f, 180f, 0f) : sphereRotation;
                        break;

                    case IMAXSeat.REAR:
                        for (int i = 0; i < screenQuad.Length; i++)
                        {
                            screenCurvy[i].transform.localPosition = new Vector3(8.234457f, -4.710126f, -3.896372f);
                            screenCurvy[i].transform.localEulerAngles = new Vector3(87.95234f, 177.4366f, 270f);
                            screenCurvy[i].transform.localScale = new Vector3(0.0005133326f, 0.0005133327f, 0.0005133325f);
                        }
                        fakeScreenCurve.transform.localPosition = screenCurvy[0].transform.localPosition;
                        fakeScreenCurve.transform.localEulerAngles = screenCurvy[0].transform.localEulerAngles;
                        fakeScreenCurve.transform.localScale = screenCurvy[0].transform.localScale;

                        photoSlideMaskPanel.transform.localPosition = Vector3.zero;
                        photoSlideMaskPanel.transform.localEulerAngles = Vector3.zero;
                        break;
                }
                break;

            case CinemaScene.HOME:
                // Only the position and tilt differ between modes. The scale is the same in both
                // branches.
                videoControlOffset = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.1759334f, -1.39f, -6.97f) : new Vector3(0.1450f, -1.611f, -6.960f);
                videoControlrotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(353.7328f, 0f, 0f) : Vector3.zero;
                videoControlscale = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.003093564f, 0.003905311f, 0.002342188f) : new Vector3(0.003093564f, 0.003905311f, 0.002342188f);

                for (int i = 0; i < screenQuad.Length; i++)
                {
                    screenQuad[i].transform.localPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.177f, -0.72f, -6.73f) : new Vector3(0.146f, -1.09f, -6.690f);
                    screenQuad[i].transform.localEulerAngles = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(354.6873f, 0f, 0f) : Vector3.zero;
                    screenQuad[i].transform.localScale = new Vector3(3.44f, 1.935f, 0.2750074f);
                }
                fakeScreenQuad.transform.localPosition = screenQuad[0].transform.localPosition;
                fakeScreenQuad.transform.localEulerAngles = screenQuad[0].transform.localEulerAngles;
                fakeScreenQuad.transform.localScale = screenQuad[0].transform.localScale;

                photoSlideMaskPanel.transform.localPosition = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(11f, 93f, -17f) : Vector3.zero;
                photoSlideMaskPanel.transform.localEulerAngles = ElrevanVrSdkCall.Instance.VREnable == false ? new Vector3(350f, 0f, 0f) : Vector3.zero;

                subtitlePos = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(10f, -57f, 182f) : new Vector3(10f, -116f, 182f);
                subtitleRot = Vector3.zero;
                subtitleScale = new Vector3(0.9930733f, 1.151389f, 1.151389f);
                sphereRotation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(6f, 180f, 0f) : sphereRotation;
                break;

        }

        // Spheres always sit at the local origin. Only their rotation changes per theater, staying
        // at the default yaw of 180 unless a 2D case tilts it.
        for (int i = 0; i < sphere.Length; i++)
        {
            sphere[i].transform.localPosition = spherePos;
            sphere[i].transform.localEulerAngles = sphereRotation;
        }


        subTitle.transform.localPosition = subtitlePos;
        subTitle.transform.localEulerAngles = subtitleRot;
        subTitle.transform.localScale = subtitleScale;

        // Places the free-version canvas with the video-control values worked out above. In
        // REGULAR these stay at zero offset, zero rotation and unit scale.
        canvasFreeVersion.transform.localPosition = videoControlOffset;
        canvasFreeVersion.transform.localEulerAngles = videoControlrotation;
        canvasFreeVersion.transform.localScale = videoControlscale;

    }

    //  GetCurrentSphereLightValue
    // ============================================================================
    private float GetCurrentSphereLightValue()
    {
        // Returns full brightness (1) unless the photo canvas is open or a video is playing in the
        // control bar. In those cases, OFF keeps 1.0 and other settings give 0.35 in HOME or 0.8
        // elsewhere, and sceneMode NONE forces 0. Example: IMAX, AUTO, playing gives 0.8.
        float lightvalue = 1f;
        float sceneLightLevel = Scene == CinemaScene.HOME ? 0.35f : 0.8f;

        if (canvasForPhoto.activeSelf || (videoCtrlBarSys.activeSelf && ElrevanVrSdkCall.Instance.Head.videoStates.IsPlaying()))
        {
            lightvalue = LightCtrl == LightControl.OFF ? 1.0f : sceneLightLevel;

            //if different video source, turn off white sphere when play movie
            if (ElrevanVideoControlBar.sceneMode == SceneMode.NONE)
                lightvalue = 0f;
        }
        return lightvalue;
    }

    //  initial_scene
    // ============================================================================
    private void initial_scene()
    {
        // Gathers every transform for the new theater into locals, then applies them all after the
        // switch. A value a case does not set keeps its zero or one default. For example, REGULAR
        // leaves the rear exit signs at zero scale, and they are disabled below anyway.
        Texture2D sphereTexture = null;
        Color color;
        Vector3 CardboardPosition = Vector3.zero, CardboardRotation = Vector3.zero;
        Vector3 ProjectPosition = Vector3.zero, ProjectRotation = Vector3.zero;
        Vector3 videoControlOffset = Vector3.zero, videoControlrotation = Vector3.zero, videoControlscale = Vector3.zero;
        Vector3 useWakeandBackPosition = Vector3.zero, useWakeandBackRotatation = Vector3.zero, useWakeandBackScale = Vector3.zero;
        Vector3 useVideoControlBarSysPosition = Vector3.zero, useVideoControlBarSysScale = Vector3.zero;
        Vector3 userGuidePosition = Vector3.zero, userGuideScale = Vector3.one;
        Vector3 videoPathPosition = Vector3.zero, videoPathScale = Vector3.one;
        Vector3 userLoadingPosiotion = Vector3.zero, userLoadingScale = Vector3.one;
        Vector3 useCountryCodePosition = Vector3.zero, useCountryCodeRotatation = Vector3.zero, useCountryCodeScale = Vector3.one;
        Vector3 usekeyboardPosition = Vector3.zero, usekeyboardRotatation = Vector3.zero, usekeyboardScale = Vector3.one;
        Vector3 PhotoCanvasPosition = Vector3.zero, PhotoCanvasScale = Vector3.one;
        Vector3 photoControl2DPosition = Vector3.zero, photoControl2DRotatation = Vector3.zero, photoControl2DScale = Vector3.one;
        Vector3 photoSceneSelectPosition = Vector3.zero, photoSceneSelectRotatation = Vector3.zero, photoSceneSelectScale = Vector3.one;
        Vector3 canvasGamePadPosition = Vector3.zero, canvasGamePadScale = Vector3.one;
        Vector3 recenterPosition = Vector3.zero, recenterRotatation = Vector3.zero, recenterScale = Vector3.zero;
        Vector3 useCanvasForWakeandBackPosition = Vector3.zero, useCanvasForWakeandBackRotatation = Vector3.zero, useCanvasForWakeandBackScale = Vector3.zero;
        Vector3 useSourceSelectPosition = Vector3.zero, useSourceSelectRotatation = Vector3.zero, useSourceSelectScale = Vector3.zero;
        Vector3 useTheaterSelectPosition = Vector3.zero, useTheaterSelectRotatation = Vector3.zero, useTheaterSelectScale = Vector3.zero;
        Vector3 photoSlideCtrlBarPosition = Vector3.zero, photoSlideCtrlBarRotatation = Vector3.zero, photoSlideCtrlBarScale = Vector3.zero;
        Vector3 photoThumbnailCtrlBarPosition = Vector3.zero, photoThumbnailCtrlBarRotatation = Vector3.zero, photoThumbnailCtrlBarScale = Vector3.one;
        Vector3 photoThumbnailMaskPosition = Vector3.zero;
        Vector3 ScreenScreenLockPosition = Vector3.zero, ScreenScreenLockScale = Vector3.zero;
        Vector3 ScreenMessagePosition = Vector3.zero, ScreenMessageScale = Vector3.zero;
        Vector3[] exitsignVector = new Vector3[(int)VectorType.VECTOR_MAXCNT * (int)ExitSignName.EXIT_MAXCNT];
        Vector3[] footVector = new Vector3[(int)VectorType.VECTOR_MAXCNT * (int)FootDirection.FOOT_MAXCNT];

        // Resets every scene description label to 240×30 at size 24. The HOME case enlarges them
        // again below.
        foreach (Text scenesDescription in description)
        {
            var getTextScale = scenesDescription;

            getTextScale.GetComponent<RectTransform>().sizeDelta = new Vector2(240f, 30f);
            getTextScale.fontSize = 24;
        }

        photoThumbnailCtrlBarPosition = new Vector3(0f, -186f, 0f);
        photoThumbnailCtrlBarRotatation = Vector3.zero;
        photoThumbnailCtrlBarScale = Vector3.one;
        photoThumbnailMaskPosition = new Vector3(0f, 35f, 0f);

        // Read before the switch so the sphere emission matches the current playback state when
        // the new material is applied.
        float lightvalue = GetCurrentSphereLightValue();

        switch (Scene)
        {
            case CinemaScene.REGULAR:

                // A missing resource leaves sphereTexture null, and the spheres are then drawn
                // without a panorama.
                sphereTexture = (Texture2D)Resources.Load("scenes/regular", typeof(Texture2D));
                CardboardPosition = new Vector3(0.146f, -1.948f, -10.164f);
                CardboardRotation = new Vector3(-9f, 0f, 0f);
                projector.SetActive(true);
                ProjectPosition = new Vector3(-0.001427689f, 0.02139749f, -0.05988594f);
                ProjectRotation = new Vector3(270f, 0f, 0f);

                // The video control stays at the origin with unit scale only in 2D mode with no
                // photo canvas open. Otherwise it takes the offset and scale for the 3D theater.
                videoControlOffset = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(-5.26f, 4.16f, 2.4f);
                videoControlrotation = Vector3.zero;
                videoControlscale = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.one : new Vector3(0.01376554f, 0.01706686f, 0.01143739f);

                useCountryCodePosition = Vector3.zero;
                useCountryCodeRotatation = Vector3.zero;
                usekeyboardPosition = Vector3.zero;
                usekeyboardRotatation = Vector3.zero;

                photoControl2DPosition = new Vector3(15.96f, -33.56f, -104f);
                photoControl2DRotatation = new Vector3(346.79f, 0f, 0f);
                photoControl2DScale = new Vector3(1.27f, 1.32f, 0.9573224f);

                photoSceneSelectPosition = new Vector3(3, -46, -206);
                photoSceneSelectRotatation = new Vector3(346.2178f, 4.762006f, 0);

                // The useWakeandBack* values are applied to videoCtrlBarSys at the end. The
                // useCanvasForWakeandBack* values go to canvasForWakeandBack.
                useWakeandBackPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(-5.1f, 3.4f, -0.49f) : new Vector3(-5.26f, 4.16f, +2.4f);
                useWakeandBackRotatation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(351f, 0f, 0f) : Vector3.zero;
                useWakeandBackScale = new Vector3(0.01376554f, 0.01706686f, 0.01143739f);

                useVideoControlBarSysPosition = new Vector3(0f, 0f, 0f);
                useVideoControlBarSysScale = new Vector3(1f, 1f, 1f);

                recenterPosition = new Vector3(-47.6f, -2719f, 73f);
                recenterRotatation = new Vector3(90f, 0f, 0f);
                recenterScale = new Vector3(9f, 9f, 9f);

                useCanvasForWakeandBackPosition = new Vector3(13f, -151.4f, -710f);
                useCanvasForWakeandBackRotatation = new Vector3(35f, 0f, 0f);
                useCanvasForWakeandBackScale = new Vector3(0.2f, 0.2f, 0.2f);

                useSourceSelectPosition = new Vector3(13f, -144.1f, -710f);
                useSourceSelectScale = new Vector3(1.8f, 1.8f, 1.8f);
                useTheaterSelectPosition = new Vector3(13f, -158.6f, -710f);
                useTheaterSelectScale = new Vector3(1.8f, 1.8f, 1.8f);

                photoSlideCtrlBarPosition = new Vector3(13f, -149.5f, -712f);
                photoSlideCtrlBarRotatation = new Vector3(35f, 0f, 0f);
                photoSlideCtrlBarScale = new Vector3(0.2f, 0.2f, 0.2f);

                ScreenScreenLockPosition = new Vector3(-0.11f, -4.470f, -0.33f);
                ScreenScreenLockScale = new Vector3(0.04f, 0.04f, 0.04f);

                ScreenMessagePosition = new Vector3(0.17f, -1.05f, -2.54f);
                ScreenMessageScale = new Vector3(0.0063f, 0.0024f, 0.0063f);

                // The index is sign × 3 + slot. Example: FRONT_RIGHT's scale is 1*3+2 = 5. REGULAR
                // fills only the two front signs.
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(-0.6451576f, -0.417f, -1.063f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0f, 270f, 270f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.006926892f, 0.006926892f, 0.006926892f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(0.6120739f, -0.406f, -1.076f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0f, 90f, 90f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.007555402f, 0.005019229f, 0.004263081f);

                // The screen type is chosen before the transforms are applied, so changeScreenType
                // reads the new Scene value.
                changeScreenType(ScreenType.QUAD);
                break;

            case CinemaScene.IMAX:
                // Values shared by all IMAX seats come first. The seat switch below adds or
                // overrides positions, for example the two front exit signs for REAR.
                recenterScale = new Vector3(9f, 9f, 9f);
                projector.SetActive(true);
                ProjectRotation = new Vector3(272.7044f, -7.075800f, 7.019f);

                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(-0.6316500f, -0.4572600f, -1.3400f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0.0f, 268.0140f, 269.241f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.00399f, 0.00251f, 0.00242f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(0.7397f, -0.4467f, -1.2509f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0.0f, 88.931f, 92.0f);
                exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.00444f, 0.002796f, 0.002695f);
                exitsignVector[(int)ExitSignName.REAR_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(-0.6f, 0.042f, -2.3616f);
                exitsignVector[(int)ExitSignName.REAR_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(358.986f, 267.814f, 267.59f);
                exitsignVector[(int)ExitSignName.REAR_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.00332f, 0.00209f, 0.00201f);
                exitsignVector[(int)ExitSignName.REAR_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(0.771f, 0.0127f, -2.269f);
                exitsignVector[(int)ExitSignName.REAR_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0.0858f, 87.934f, 270.732f);
                exitsignVector[(int)ExitSignName.REAR_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.00332f, 0.00209f, 0.00201f);

                // The baseline rotation and scale for VR or the photo view. Each seat may reset
                // them to identity in 2D mode without photos.
                videoControlrotation = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(2.007f, 357.521f, 359.928f);
                videoControlscale = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.one : new Vector3(0.0145f, 0.0153f, 0.01f);

                useWakeandBackPosition = new Vector3(-4.63f, 3.52f, 1.31f);
                useWakeandBackRotatation = new Vector3(2.007f, 357.521f, 359.928f);
                useWakeandBackScale = new Vector3(0.01376554f, 0.01706686f, 0.01143739f);

                useSourceSelectRotatation = new Vector3(8.56f, 2.47f, 0.0f);
                useTheaterSelectRotatation = useSourceSelectRotatation;
                useTheaterSelectScale = new Vector3(0.7f, 0.7f, 0.7f);
                useSourceSelectScale = new Vector3(0.65f, 0.65f, 0.65f);
                useCanvasForWakeandBackScale = new Vector3(0.08f, 0.08f, 0.08f);
                useCanvasForWakeandBackRotatation = new Vector3(44.83123f, 2.150774f, 359.8327f);
                // The DOWN marker is the UP marker turned 180 degrees in yaw. Positions are set
                // per seat, so a marker a seat leaves unset stays at the origin.
                footVector[(int)FootDirection.UP * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(90f, 0f, 0f);
                footVector[(int)FootDirection.DOWN * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(90f, 180f, 0f);

                PhotoCanvasPosition = new Vector3(3f, 1f, -3f);
                photoSlideCtrlBarRotatation = new Vector3(0f, 6f, 0f);
                photoSlideCtrlBarScale = new Vector3(0.08f, 0.08f, 0.08f);
                ScreenScreenLockPosition = new Vector3(0.62f, -5f, -0.38f);
                ScreenScreenLockScale = new Vector3(0.05f, 0.05f, 0.05f);
                ScreenMessagePosition = new Vector3(0.17f, -1.05f, -2.54f);
                ScreenMessageScale = new Vector3(0.008f, 0.003f, 0.008f);

                changeScreenType(ScreenType.CURVY);

                switch (Seat)
                {
                    // The front seat shows only the UP marker and hides the markers past 100
                    // degrees of yaw.
                    case IMAXSeat.FRONT:
                        sphereTexture = (Texture2D)Resources.Load("scenes/imax_seat4", typeof(Texture2D));

                        CardboardPosition = new Vector3(0.0708f, -2.463f, -8.878f);
                        CardboardRotation = new Vector3(-10f, 0f, 0f);

                        recenterPosition = new Vector3(-23f, -2719f, 312f);
                        recenterRotatation = new Vector3(90f, 0f, 0f);

                        videoControlOffset = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(-4.63f, 3.48f, 1.31f);
                        videoControlrotation = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : videoControlrotation;
                        videoControlscale = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.one : videoControlscale;

                        photoControl2DPosition = new Vector3(-36.97f, -43.8f, -104f);
                        photoControl2DRotatation = new Vector3(342.9f, 3.3f, 0.300f);
                        photoControl2DScale = new Vector3(0.893f, 1.087f, 0.6556439f);

                        photoSceneSelectPosition = new Vector3(-23f, -24f, -70f);
                        photoSceneSelectRotatation = new Vector3(346.2178f, 4.762006f, 0);

                        useWakeandBackPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(-5.180f, 3.13f, 0.38f) : useWakeandBackPosition;
                        useWakeandBackRotatation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(350f, 0f, 0f) : useWakeandBackRotatation;
                        useWakeandBackScale = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0.01242061f, 0.01539938f, 0.01031992f) : useWakeandBackScale;

                        useVideoControlBarSysPosition = new Vector3(0.3f, -12.5f, 0f);
                        useVideoControlBarSysScale = new Vector3(1.05f, 1.05f, 1f);

                        useCountryCodePosition = Vector3.zero;
                        useCountryCodeRotatation = Vector3.zero;
                        useCountryCodeScale = Vector3.one;
                        usekeyboardPosition = Vector3.zero;
                        usekeyboardRotatation = Vector3.zero;
                        usekeyboardScale = Vector3.one;

                        useCanvasForWakeandBackPosition = new Vector3(-59f, -137f, -600f);
                        useSourceSelectPosition = new Vector3(-58f, -145.88f, -682.75f);
                        useTheaterSelectPosition = new Vector3(-58f, -151.26f, -683.6f);

                        photoSlideCtrlBarPosition = new Vector3(-59.06f, -147.9f, -652.24f);

                        ProjectPosition = new Vector3(0.00342f, 0.01868f, -0.02840f);
                        // Only the UP marker gets a position here. DOWN stays at the origin but is
                        // deactivated just below.
                        footVector[(int)FootDirection.UP * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(3421, -5148, 5100);

                        footPanel[(int)FootDirection.DOWN].SetActive(false);
                        footPanel[(int)FootDirection.UP].SetActive(true);
                        footsDisappearRotationY = 100.0f;
                        break;

                    // The center seat shows both markers, up to 104 degrees of yaw.
                    case IMAXSeat.CENTER:
                        sphereTexture = (Texture2D)Resources.Load("scenes/imax_seat7", typeof(Texture2D));
                        CardboardPosition = new Vector3(0.1572f, -1.6559f, -10.7947f);
                        CardboardRotation = new Vector3(-8f, 0f, 0f);
                        recenterPosition = new Vector3(-5f, -2719f, -20f);
                        recenterRotatation = new Vector3(90f, 0f, 0f);

                        videoControlOffset = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(-4.61f, 3.67f, 0.95f);
                        videoControlscale = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.one : videoControlscale;

                        photoControl2DPosition = new Vector3(-29.53f, -4.4f, -104f);
                        photoControl2DRotatation = new Vector3(345.9f, 3.3f, 0.400f);
                        photoControl2DScale = new Vector3(1.11f, 1.347f, 1f);

                        photoSceneSelectPosition = new Vector3(-34f, -23f, -161f);
                        photoSceneSelectRotatation = new Vector3(348.25f, 3f, 0);

                        useWakeandBackPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(-5.070f, 3.52f, -0.81f) : useWakeandBackPosition;
                        useWakeandBackRotatation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(352f, 0f, 0f) : useWakeandBackRotatation;

                        useVideoControlBarSysPosition = new Vector3(-0.8f, 5.5f, 0f);
                        useVideoControlBarSysScale = new Vector3(1.04f, 1.04f, 1f);

                        useCountryCodePosition = Vector3.zero;
                        useCountryCodeRotatation = Vector3.zero;
                        useCountryCodeScale = Vector3.one;
                        usekeyboardPosition = Vector3.zero;
                        usekeyboardRotatation = Vector3.zero;
                        usekeyboardScale = Vector3.one;

                        useCanvasForWakeandBackPosition = new Vector3(-60.21f, -93.88f, -770.1f);
                        useSourceSelectPosition = new Vector3(-57.95f, -110.86f, -841.47f);
                        useTheaterSelectPosition = new Vector3(-58f, -116.21f, -842.2f);

                        photoSlideCtrlBarPosition = new Vector3(-59.06f, -111.52f, -810.8f);

                        ProjectPosition = new Vector3(0.00337f, 0.01465f, -0.018860f);
                        footVector[(int)FootDirection.DOWN * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(3758, -5340, 4863);
                        footVector[(int)FootDirection.UP * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(4197, -4349, 1039);

                        footPanel[(int)FootDirection.UP].SetActive(true);
                        footPanel[(int)FootDirection.DOWN].SetActive(true);
                        footsDisappearRotationY = 104.0f;
                        break;

                    // The rear seat shows only the DOWN marker and hides the markers past 90
                    // degrees of yaw.
                    case IMAXSeat.REAR:
                        sphereTexture = (Texture2D)Resources.Load("scenes/imax_seat11", typeof(Texture2D));
                        CardboardPosition = new Vector3(0.2706f, -0.5714f, -13.387f);
                        CardboardRotation = new Vector3(0f, 0f, 0f);
                        // The front exit signs move slightly for the rear view. Their angle and
                        // scale stay at the shared IMAX values.
                        exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(-0.6316500f, -0.4610800f, -1.3174f);
                        exitsignVector[(int)ExitSignName.FRONT_RIGHT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(0.7397f, -0.4570f, -1.2407f);

                        recenterPosition = new Vector3(+14f, -2719f, -621f);
                        recenterRotatation = new Vector3(89.98f, 0.0193f, 0f);

                        // REAR sets only the offset. Rotation and scale keep the IMAX baseline
                        // chosen above.
                        videoControlOffset = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(-4.62f, 3.83f, 0.97f);

                        photoControl2DPosition = new Vector3(-21.55f, -18.65f, -104f);
                        photoControl2DRotatation = new Vector3(357.74f, 3.3f, 0.0f);
                        photoControl2DScale = new Vector3(1.46f, 1.75f, 1.25f);

                        photoSceneSelectPosition = new Vector3(-31f, -29f, -391f);
                        photoSceneSelectRotatation = new Vector3(0f, 3f, 0);

                        useWakeandBackPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(-5f, 3.52f, -3.42f) : useWakeandBackPosition;
                        useWakeandBackRotatation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(0, 0, 0) : useWakeandBackRotatation;

                        useVideoControlBarSysPosition = new Vector3(2.5f, 10f, 0f);
                        useVideoControlBarSysScale = new Vector3(1.03f, 1.03f, 1f);

                        useCountryCodePosition = Vector3.zero;
                        useCountryCodeRotatation = Vector3.zero;
                        useCountryCodeScale = Vector3.one;
                        usekeyboardPosition = Vector3.zero;
                        usekeyboardRotatation = Vector3.zero;
                        usekeyboardScale = Vector3.one;

                        useCanvasForWakeandBackPosition = new Vector3(-60f, -34.86f, -1000f);
                        useSourceSelectPosition = new Vector3(-58f, -54.96f, -1106.5f);
                        useTheaterSelectPosition = new Vector3(-58f, -60.24f, -1107.3f);

                        photoSlideCtrlBarPosition = new Vector3(-59.7f, -56.25f, -1075.28f);

                        ProjectPosition = new Vector3(0.00272f, 0.00883f, -0.005600f);
                        footVector[(int)FootDirection.DOWN * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(3836f, -5568f, 4800f);
                        footPanel[(int)FootDirection.DOWN].SetActive(true);
                        footPanel[(int)FootDirection.UP].SetActive(false);
                        footsDisappearRotationY = 90.0f;
                        break;
                }
                break;

            case CinemaScene.HOME:
                // The home theater uses larger description labels: 240×50 at size 30.
                foreach (Text scenesDescription in description)
                {
                    var getTextScale = scenesDescription;

                    getTextScale.GetComponent<RectTransform>().sizeDelta = new Vector2(240f, 50f);
                    getTextScale.fontSize = 30;
                }
                sphereTexture = (Texture2D)Resources.Load("scenes/home", typeof(Texture2D));
                CardboardPosition = new Vector3(0.146f, -1.948f, -10.164f);
                CardboardRotation = new Vector3(-7f, 0f, 0f);
                // HOME has no projector glow. It is re-enabled only by REGULAR or IMAX.
                projector.SetActive(false);

                videoControlOffset = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.zero : new Vector3(-5.160f, 2.96f, -3.945f);
                videoControlrotation = Vector3.zero;
                videoControlscale = !canvasForPhoto.activeSelf && !ElrevanVrSdkCall.Instance.VREnable ? Vector3.one : new Vector3(0.005426762f, 0.006174519f, 0.004137867f);

                photoControl2DPosition = new Vector3(8f, 10.5f, -104f);
                photoControl2DRotatation = new Vector3(350.2f, 0f, 0.1f);
                photoControl2DScale = new Vector3(2f, 2.24f, 1.517515f);

                photoSceneSelectPosition = new Vector3(4f, -25f, -691f);
                photoSceneSelectRotatation = new Vector3(353f, 0f, 0f);

                useWakeandBackPosition = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(-5.079f, 2.54f, -5.800f) : new Vector3(-5.079f, 2.54f, -4.046f);
                useWakeandBackRotatation = (ElrevanVrSdkCall.Instance.VREnable == false) ? new Vector3(353f, 0f, 0f) : Vector3.zero;
                useWakeandBackScale = new Vector3(0.003193623f, 0.003959534f, 0.00265349f);

                useVideoControlBarSysPosition = new Vector3(0f, -17.92f, 0f);
                useVideoControlBarSysScale = new Vector3(0.994f, 1.000f, 1.000f);

                userGuidePosition = new Vector3(15f, -42f, 0f);
                userGuideScale = new Vector3(0.660146f, 0.660146f, 0.660146f);

                videoPathPosition = new Vector3(15f, -53f, 0f);
                videoPathScale = new Vector3(0.660146f, 0.660146f, 0.660146f);

                userLoadingPosiotion = new Vector3(15f, -42f, 0f);
                userLoadingScale = new Vector3(0.660146f, 0.660146f, 0.660146f);

                useCountryCodePosition = new Vector3(15f, -57f, 0f);
                useCountryCodeRotatation = Vector3.zero;
                useCountryCodeScale = new Vector3(0.660146f, 0.660146f, 0.660146f);

                usekeyboardPosition = new Vector3(15f, -57f, 0f);
                usekeyboardRotatation = Vector3.zero;
                usekeyboardScale = new Vector3(0.65f, 0.71f, 0.65f);

                PhotoCanvasPosition = new Vector3(15f, -57f, 0f);
                PhotoCanvasScale = new Vector3(0.5965851f, 0.5965851f, 0.5965851f);

                canvasGamePadPosition = new Vector3(15f, -57f, 0f);
                canvasGamePadScale = new Vector3(0.660146f, 0.660146f, 0.660146f);

                recenterPosition = new Vector3(-47.6f, -2719f, 73f);
                recenterRotatation = new Vector3(90f, 0f, 0f);
                recenterScale = new Vector3(9f, 9f, 9f);

                useCanvasForWakeandBackPosition = new Vector3(4f, -295f, -75f);
                useCanvasForWakeandBackRotatation = new Vector3(35f, 0f, 0f);
                useCanvasForWakeandBackScale = new Vector3(1.2f, 1.2f, 1.2f);

                useSourceSelectPosition = new Vector3(20f, -211f, -384f);
                useSourceSelectScale = new Vector3(5f, 5f, 5f);

                useTheaterSelectPosition = new Vector3(20f, -251f, -384f);
                useTheaterSelectScale = new Vector3(5f, 5f, 5f);

                photoSlideCtrlBarPosition = new Vector3(5f, -301.1f, -92.8f);
                photoSlideCtrlBarRotatation = new Vector3(35f, 0f, 0f);
                photoSlideCtrlBarScale = new Vector3(1.2f, 1.2f, 1.2f);

                ScreenScreenLockPosition = new Vector3(-0.11f, -4.470f, -0.33f);
                ScreenScreenLockScale = new Vector3(0.04f, 0.04f, 0.04f);
                ScreenMessagePosition = new Vector3(0.17f, -1.47f, -6.8f);
                ScreenMessageScale = new Vector3(0.002805738f, 0.0009226440f, 0.002805738f);
                // Only the front-left exit sign is defined. The loop below hides every other sign
                // in HOME.
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION] = new Vector3(-1.0630000f, -0.0900000f, -2.54f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE] = new Vector3(0.0f, 270.0f, 270f);
                exitsignVector[(int)ExitSignName.FRONT_LEFT * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE] = new Vector3(0.03270936f, 0.008051546f, 0.008051546f);

                changeScreenType(ScreenType.QUAD);
                break;
        }

        for (int i = 0; i < sphere.Length; i++)
        {
            // Every sphere gets the shared emissive material with the panorama as both albedo and
            // emission map. The emission color, a gray level of lightvalue, then controls
            // brightness.
            sphere[i].GetComponent<MeshRenderer>().material = sphereMaterial;
            sphere[i].GetComponent<MeshRenderer>().material.mainTexture = sphereTexture;
            sphere[i].GetComponent<MeshRenderer>().material.SetTexture("_EmissionMap", sphereTexture);
            sphere[i].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(lightvalue, lightvalue, lightvalue));
        }
        // Run after the spheres are set up. It finishes the screen, subtitle and sphere-rotation
        // layout for the same Scene and Seat.
        AdjustScreenOffset();

        cardboard3d.transform.localPosition = CardboardPosition;
        cardboard3d.transform.localEulerAngles = CardboardRotation;
        // The sphere follows the rig position, so the viewer stays at the center of the panorama.
        sphereScene.transform.localPosition = cardboard3d.transform.localPosition;

        projector.transform.localPosition = ProjectPosition;
        projector.transform.localEulerAngles = ProjectRotation;

        panelReCenter.transform.localPosition = recenterPosition;
        panelReCenter.transform.localEulerAngles = recenterRotatation;
        panelReCenter.transform.localScale = recenterScale;

        // Applies the stride-3 table to each sign. REGULAR keeps signs 0–1, HOME keeps only sign
        // 0, and IMAX keeps all four. Example: HOME with i = 1 hides that sign.
        for (int i = 0; i < exitSign.transform.childCount; i++)
        {
            exitPanel[i].transform.localPosition = exitsignVector[i * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION];
            exitPanel[i].transform.localEulerAngles = exitsignVector[i * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE];
            exitPanel[i].transform.localScale = exitsignVector[i * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.SCALE];
            if (i > 1 && Scene == CinemaScene.REGULAR)
                exitPanel[i].SetActive(false);
            else if (i > 0 && Scene == CinemaScene.HOME)
                exitPanel[i].SetActive(false);
            else
                exitPanel[i].SetActive(true);
        }

        // Reset to unit scale before the per-marker positions and angles are copied from
        // footVector.
        foots.transform.localScale = Vector3.one;
        for (int i = 0; i < foots.transform.childCount; i++)
        {
            footPanel[i].transform.localPosition = footVector[i * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.POSITION];
            footPanel[i].transform.localEulerAngles = footVector[i * (int)VectorType.VECTOR_MAXCNT + (int)VectorType.ANGLE];
        }

        // The lock message is child 0 of the screen-lock canvas.
        Transform ScreenMessage = canvasForScreenLock.transform.GetChild(0);
        ScreenMessage.gameObject.transform.localPosition = ScreenScreenLockPosition;
        ScreenMessage.gameObject.transform.localScale = ScreenScreenLockScale;
        canvasForMessage.transform.localPosition = ScreenMessagePosition;
        canvasForMessage.transform.localScale = ScreenMessageScale;

        videoCtrlSys.transform.localPosition = videoControlOffset;
        videoCtrlSys.transform.localEulerAngles = videoControlrotation;
        videoCtrlSys.transform.localScale = videoControlscale;
        // sceneSelectFinish may have destroyed the user guide. Unity's overloaded null test is
        // false for a destroyed object, so the guide is skipped.
        if (canvasUserGuide != null)
        {
            canvasUserGuide.transform.localPosition = userGuidePosition;
            canvasUserGuide.transform.localScale = userGuideScale;
        }

        canvasForVideoPath.transform.localPosition = videoPathPosition;
        canvasForVideoPath.transform.localScale = videoPathScale;
        canvasSourceSelect.transform.localPosition = useSourceSelectPosition;
        canvasSourceSelect.transform.localEulerAngles = useSourceSelectRotatation;
        canvasSourceSelect.transform.localScale = useSourceSelectScale;
        canvasTheaterSelect.transform.localPosition = useTheaterSelectPosition;
        canvasTheaterSelect.transform.localEulerAngles = useTheaterSelectRotatation;
        canvasTheaterSelect.transform.localScale = useTheaterSelectScale;

        canvasLoading.transform.localPosition = userLoadingPosiotion;
        canvasLoading.transform.localScale = userLoadingScale;

        canvasCountryCode.transform.localPosition = useCountryCodePosition;
        canvasCountryCode.transform.localEulerAngles = useCountryCodeRotatation;
        canvasCountryCode.transform.localScale = useCountryCodeScale;
        // The country-code and keyboard panel backgrounds are made fully transparent on every
        // scene load, keeping their RGB.
        color = canvasCountryCode.transform.FindChild("Panel").GetComponent<Image>().color;
        color.a = 0f;
        canvasCountryCode.transform.FindChild("Panel").GetComponent<Image>().color = color;

        canvasKeyboard.transform.localPosition = usekeyboardPosition;
        canvasKeyboard.transform.localEulerAngles = usekeyboardRotatation;
        canvasKeyboard.transform.localScale = usekeyboardScale;
        color = canvasKeyboard.transform.FindChild("KeyBoardPanel").GetComponent<Image>().color;
        color.a = 0f;
        canvasKeyboard.transform.FindChild("KeyBoardPanel").GetComponent<Image>().color = color;

        #region PhotoCanvas
        canvasForPhoto.transform.localPosition = PhotoCanvasPosition;
        canvasForPhoto.transform.localScale = PhotoCanvasScale;
        photoThumbnailMask.transform.localPosition = photoThumbnailMaskPosition;
        photoThumbnailCtrlBar.transform.localPosition = photoThumbnailCtrlBarPosition;
        photoThumbnailCtrlBar.transform.localEulerAngles = photoThumbnailCtrlBarRotatation;
        photoThumbnailCtrlBar.transform.localScale = photoThumbnailCtrlBarScale;
        photoSlideCtrlBar.transform.localPosition = photoSlideCtrlBarPosition;
        photoSlideCtrlBar.transform.localEulerAngles = photoSlideCtrlBarRotatation;
        photoSlideCtrlBar.transform.localScale = photoSlideCtrlBarScale;
        photoControl2D.transform.localPosition = photoControl2DPosition;
        photoControl2D.transform.localEulerAngles = photoControl2DRotatation;
        photoControl2D.transform.localScale = photoControl2DScale;
        photoSceneSelect2D.transform.localPosition = photoSceneSelectPosition;
        photoSceneSelect2D.transform.localEulerAngles = photoSceneSelectRotatation;
        photoSceneSelect2D.transform.localScale = photoSceneSelectScale;
        canvasGamePadConfirm.transform.localPosition = canvasGamePadPosition;
        canvasGamePadConfirm.transform.localScale = canvasGamePadScale;
        #endregion

        // The control bar system gets the useWakeandBack* values, while its no-gyro child gets the
        // useVideoControlBarSys* values.
        videoCtrlBarSys.transform.localPosition = useWakeandBackPosition;
        videoCtrlBarSys.transform.localEulerAngles = useWakeandBackRotatation;
        videoCtrlBarSys.transform.localScale = useWakeandBackScale;

        canvasForNoGyroVideoControl.transform.localPosition = useVideoControlBarSysPosition;
        canvasForNoGyroVideoControl.transform.localScale = useVideoControlBarSysScale;

        canvasForWakeandBack.transform.localPosition = useCanvasForWakeandBackPosition;
        canvasForWakeandBack.transform.localEulerAngles = useCanvasForWakeandBackRotatation;
        canvasForWakeandBack.transform.localScale = useCanvasForWakeandBackScale;
    }

    //  checkVREnabled
    // ============================================================================
    private void checkVREnabled()
    {
        // Treated as a gyro error when gyro detection is off or the device reports no gyroscope.
        // Outside the editor that, or VRMode being false, switches to 2D mode.
        bool gyroError = ElrevanStartControl.GyroDetect ? !SystemInfo.supportsGyroscope : true;

        if ((!Application.isEditor && gyroError) || ElrevanStartControl.VRMode == false)
        {
            // 2D mode restores the saved seat (NONE becomes CENTER), forces the regular theater
            // without saving it, hides VR-only panels, stops head rotation tracking and switches
            // to standalone input.
            Seat = (IMAXSeat)PlayerPrefs.GetInt("IMAXSeat");
            if (Seat == IMAXSeat.NONE)
                Seat = IMAXSeat.CENTER;

            Scene = CinemaScene.REGULAR;
            panelReCenter.SetActive(false);
            canvasForHelpInfo.SetActive(false);
            canvasForWakeandBack.SetActive(false);
            ElrevanVrSdkCall.Instance.Head.trackRotation = false;
            ElrevanVrSdkCall.Instance.VREnable = false;
            elrevanSetting.GetComponent<ElrevanShowGazePointControl>().switchInputControl(ElrevanShowGazePointControl.InputMode.STANDALONE);
            // videoCtrlSys was just activated by sceneSelectBegin and initial_recenter is still
            // true, so this call starts the first scene fade. The VR branch starts none here.
            ClickRecenter();
        }
        else
        {
            ElrevanVrSdkCall.Instance.VREnable = true;
        }
    }

    //  sceneSelectBegin
    // ============================================================================
    private void sceneSelectBegin()
    {
        // Frees assets left over from the previous scene before the new layout loads.
        Resources.UnloadUnusedAssets();
        LightCtrl = (LightControl)(PlayerPrefs.GetInt("LightCtrlType"));
        // A missing or zero "LightCtrlType" becomes OFF.
        LightCtrl = ((int)LightCtrl == (int)LightControl.NONE ? LightControl.OFF : LightCtrl);

        //open components
        sceneSettings.SetActive(true);
        fadeControl.SetActive(true);
        componentForScene.SetActive(true);

        //close others components
        sphereScene.SetActive(false);
        exitSign.SetActive(false);
        panelReCenter.SetActive(true);
        projector.SetActive(false);
        fakeScreenObj.SetActive(false);
        canvasForMessage.SetActive(false);
        canvasForScreenLock.SetActive(false);

        //Free Msg
        canvasFreeVersion.SetActive(false);
        // The free-version button is shown only with gyro support. AdjustScreenOffset later reads
        // this state to choose the IMAX canvas height.
        canvasFreeVersion.transform.FindChild("Panel").FindChild("Button").gameObject.SetActive(ElrevanShowGazePointControl.GyroSupport());

        for (int i = 0; i < exitSign.transform.childCount; i++)
        {
            exitPanel[i].SetActive(false);
        }

        videoCtrlSys.SetActive(true);
        canvasFor2DScreen.SetActive(false);
        canvasForHelpInfo.SetActive(true);
        canvasSceneSelect.SetActive(false);
        canvasSourceSelect.SetActive(false);
        canvasTheaterSelect.SetActive(false);
        canvasLoading.SetActive(false);
        canvasCountryCode.SetActive(false);
        canvasKeyboard.SetActive(false);
        canvasGamePadConfirm.SetActive(false);
        videoCtrlBarSys.SetActive(false);

        // Runs last because the 2D branch may start the scene fade, which expects the visibility
        // set above.
        checkVREnabled();
    }

    public void videoControlReady()
    {
        // In VR, IMAX and HOME show the free-version canvas, give its button focus and hide the
        // first child of the path, source, loading, country-code and keyboard canvases. REGULAR
        // hides the free canvas and shows those children.
        bool vrflag = true;
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            if (Scene == CinemaScene.IMAX || Scene == CinemaScene.HOME)
            {
                vrflag = false;
                canvasFreeVersion.SetActive(true);
                EventSystem.current.SetSelectedGameObject(canvasFreeVersion.transform.FindChild("Panel").FindChild("Button").gameObject);
            }
            else
            {
                vrflag = true;
                canvasFreeVersion.SetActive(false);
            }

            canvasForVideoPath.SetActive(vrflag);
            canvasSourceSelect.transform.GetChild(0).gameObject.SetActive(vrflag);
            canvasLoading.transform.GetChild(1).gameObject.SetActive(vrflag);
            canvasCountryCode.transform.GetChild(0).gameObject.SetActive(vrflag);
            canvasKeyboard.transform.GetChild(0).gameObject.SetActive(vrflag);
        }

        // The first call with vrflag true uses up firstTimeSourceSelect. Only in VR does it also
        // open source selection with the stored "MediaSource". Example: a first call in 2D mode
        // clears the flag without opening anything.
        if (vrflag)
        {
            if (firstTimeSourceSelect)
            {
                firstTimeSourceSelect = false;
                if (ElrevanVrSdkCall.Instance.VREnable)
                {
                    canvasForVideoPath.SetActive(vrflag);
                    canvasSourceSelect.SetActive(vrflag);
                    videoCtrlSys.GetComponent<ElrevanVideoControl>().ClickSourceSelect(PlayerPrefs.GetInt("MediaSource"));
                }
            }
        }
    }

    //  sceneSelectFinish
    // ============================================================================
    private void sceneSelectFinish()
    {
        // The one-time setup after a scene fade. It runs again only after SetCinemaScene(int)
        // clears initial_already.
        if (initial_already == false)
        {
            sphereScene.SetActive(true);

            if (ElrevanVrSdkCall.Instance.VREnable)
            {
                UpdateTheaterIcon();
                panelReCenter.SetActive(true);
                exitSign.SetActive(true);
                fakeScreenObj.SetActive(true);
                canvasForMessage.SetActive(true);
            }

            // These != null tests use Unity's overloaded equality, so they are false once the
            // canvases were destroyed at the end of an earlier pass.
            if (canvasForHelpInfo != null)
            {
                //Remove Help Info Panel
                canvasForHelpInfo.SetActive(false);
            }

            if (canvasSceneSelect != null)
            {
                //Remove Scene Select Panel
                canvasSceneSelect.SetActive(false);
            }

            // The user guide appears in VR unless "toggleNoShowAgain" is 1. Otherwise it is
            // destroyed for good.
            if (PlayerPrefs.GetInt("toggleNoShowAgain") != 1 && ElrevanVrSdkCall.Instance.VREnable)
            {
                if (canvasUserGuide)
                {
                    canvasUserGuide.SetActive(true);
                }
            }
            else
            {
                //Remove User Guide Panel
                Destroy(canvasUserGuide);
            }

            // The video controls are set up right away only when no guide is showing.
            if (canvasUserGuide == null || !canvasUserGuide.activeSelf)
                videoControlReady();

            if (ElrevanVrSdkCall.Instance.VREnable)
            {
                canvasTheaterSelect.SetActive(true);
                canvasForScreenLock.SetActive(true);
            }
            else
            {
                canvasFor2DScreen.SetActive(true);
            }
            // Marked done before the help and scene-select canvases are destroyed, so later passes
            // skip this block.
            initial_already = true;

            Destroy(canvasForHelpInfo);
            Destroy(canvasSceneSelect);
        }
        // Without gyro support this runs on every call. The free-version canvas shows in IMAX and
        // HOME, and the subtitle only in REGULAR.
        if (!ElrevanShowGazePointControl.GyroSupport())
        {
            canvasFreeVersion.SetActive(Scene == CinemaScene.IMAX || Scene == CinemaScene.HOME ? true : false);
            subTitle.SetActive(Scene == CinemaScene.REGULAR ? true : false);
        }
        Resources.UnloadUnusedAssets();
    }

    private IEnumerator fadeCtrlToCinemaScenes(CinemaScene scene)
    {
        bool checkScreenLock = false;
        // Gaze and clicks stay disabled for the whole transition and are re-enabled just before
        // the fade in.
        ElrevanShowGazePointControl.showGaze = false;
        ElrevanVrSdkCall.Instance.SetClickable(false);
        StartCoroutine(elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeOut());

        // Polls the fade component once per frame until it reports that the fade out has ended.
        while (true)
        {
            if (elrevanSetting.GetComponent<ElrevanFadeControl>().GetFadeEndFlag())
                break;
            yield return null;
        }

        //fade out done
        if (scene == CinemaScene.NONE)
        {
            // Scene NONE goes back to scene selection. The selection canvas opens, focus is
            // cleared, and the sphere can show the studio texture.
            panelReCenter.SetActive(false);
            canvasForHelpInfo.SetActive(false);
            canvasSceneSelect.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);
            if (sceneSelectHaveSphere)
            {
                sphereScene.SetActive(true);
                for (int i = 0; i < sphere.Length; i++)
                {
                    sphere[i].GetComponent<MeshRenderer>().material.mainTexture = (Texture2D)Resources.Load("scenes/VirtualStudio", typeof(Texture2D));
                }
            }
        }
        else
        {
            /// ADJUST POSITION EVEN LOCKING
            if (ElrevanScreenLock.GetLockStatus() == ElrevanScreenLock.ScreenLockStatus.LOCK)
            {
                // A locked layout is first unlocked, which restores the saved positions and clears
                // lockLocationFlag. initial_scene then lays out the scene, and re-locking saves
                // the new positions and applies the locked offsets.
                tempScreenLockLocation(ElrevanScreenLock.ScreenLockStatus.UNLOCK);
                checkScreenLock = true;
            }
            initial_scene();
            if (checkScreenLock)
                tempScreenLockLocation(ElrevanScreenLock.ScreenLockStatus.LOCK);

            // Zeroing HeadRotation and setting fadeOutFinish lets Update reposition the recenter
            // panel on the next frame with enough pitch.
            HeadRotation = Vector3.zero;
            fadeOutFinish = true;
            // Aligns the panel's world z with the rig, then stores its local position as the
            // origin for Update's orbit offsets.
            panelReCenter.transform.position = new Vector3(panelReCenter.transform.position.x, panelReCenter.transform.position.y, cardboard3d.transform.position.z);
            fixRecenterPos = panelReCenter.transform.localPosition;

            sceneSelectFinish();
        }

        ElrevanVrSdkCall.Instance.SetClickable(true);
        // Clicks come back before the fade in starts, in both the NONE and theater branches.
        StartCoroutine(elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeIn());
    }

    private void UpdateTheaterIcon()
    {
        // All three buttons are looked up under the first child of the theater-select canvas.
        var regular = canvasTheaterSelect.transform.GetChild(0).gameObject.transform.Find("BtTheaterREGULAR").gameObject;
        var imax = canvasTheaterSelect.transform.GetChild(0).gameObject.transform.Find("BtTheaterIMAX").gameObject;
        var home = canvasTheaterSelect.transform.GetChild(0).gameObject.transform.Find("BtTheaterHome").gameObject;

        // Every button is reset to its unselected icon first, so only the current theater ends up
        // highlighted. Scene NONE leaves all three unselected.
        regular.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_REGULAR_UNSELECT);
        imax.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_IMAX_UNSELECT);
        home.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_HOME_UNSELECT);

        switch (Scene)
        {
            case CinemaScene.REGULAR:
                regular.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_REGULAR_SELECT);
                break;
            case CinemaScene.IMAX:
                imax.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_IMAX_SELECT);
                break;
            case CinemaScene.HOME:
                home.GetComponent<Image>().sprite = Resources.Load<Sprite>(THEATER_ICON_HOME_SELECT);
                break;
        }
    }

    public void SetCinemaScene(int scene)
    {
        // A request for the theater already active is ignored, with no fade or save.
        if (scene != (int)Scene)
        {
            // Clearing initial_already makes sceneSelectFinish redo its one-time setup after the
            // fade.
            initial_already = false;
            Scene = (CinemaScene)scene;
            fadeOutFinish = false;
            switch (Scene)
            {
                case CinemaScene.REGULAR:
                case CinemaScene.HOME:
                    StartCoroutine("fadeCtrlToCinemaScenes", Scene);
                    break;
                // IMAX fades through SetImaxSeat with the stored seat, which normalizes it first.
                // Any other value, such as NONE, updates Scene but starts no fade.
                case CinemaScene.IMAX:
                    int seatPos = PlayerPrefs.GetInt("IMAXSeat");
                    SetImaxSeat(seatPos);
                    break;
            }
            PlayerPrefs.SetInt("CinemaScene", scene);
            Debug.Log("Cinema Scene : " + Scene);
        }
    }

    /// <summary>
    /// Applies the theater and seat with no same-value check. It leaves initial_already unchanged,
    /// so sceneSelectFinish skips its one-time setup if that setup already ran.
    /// </summary>
    public void SetCinemaScene(int scene, int seatPos)
    {
        Scene = (CinemaScene)scene;
        Seat = (IMAXSeat)seatPos;
        fadeOutFinish = false;
        switch (Scene)
        {
            case CinemaScene.REGULAR:
            case CinemaScene.HOME:
                StartCoroutine("fadeCtrlToCinemaScenes", Scene);
                break;
            case CinemaScene.IMAX:
                SetImaxSeat(seatPos);
                break;
        }

        PlayerPrefs.SetInt("CinemaScene", scene);
    }

    public CinemaScene GetCinemaScene()
    {
        return Scene;
    }

    public void ChangeImaxSeat(int direction)
    {
        // Direction 1 steps FRONT→CENTER→REAR and -1 steps REAR→CENTER→FRONT. Requests past either
        // end, or any other direction value, change nothing. Example: REAR with 1 stays REAR.
        switch (direction)
        {
            case 1://turn front
                if (Seat == IMAXSeat.FRONT)
                {
                    SetImaxSeat((int)IMAXSeat.CENTER);
                }
                else if (Seat == IMAXSeat.CENTER)
                {
                    SetImaxSeat((int)IMAXSeat.REAR);
                }
                break;
            case -1://turn rear
                if (Seat == IMAXSeat.CENTER)
                {
                    SetImaxSeat((int)IMAXSeat.FRONT);
                }
                else if (Seat == IMAXSeat.REAR)
                {
                    SetImaxSeat((int)IMAXSeat.CENTER);
                }
                break;
        }
    }

    public void SetImaxSeat(int seat)
    {
        // Unknown values fall back to CENTER.
        switch (seat)
        {
            case (int)IMAXSeat.FRONT:
                Seat = IMAXSeat.FRONT;
                break;
            case (int)IMAXSeat.CENTER:
                Seat = IMAXSeat.CENTER;
                break;
            case (int)IMAXSeat.REAR:
                Seat = IMAXSeat.REAR;
                break;
            default:
                Seat = IMAXSeat.CENTER;
                break;
        }
        fadeOutFinish = false;
        // The raw argument is stored, not the normalized Seat. The fade then runs for whatever
        // Scene is current.
        PlayerPrefs.SetInt("IMAXSeat", seat);
        StartCoroutine("fadeCtrlToCinemaScenes", Scene);
        Debug.Log("IMAX Seat : " + Seat);
    }

    public IMAXSeat GetImaxSeat()
    {
        return Seat;
    }

    public void WakeandBackControl(bool value)
    {
        // Same dark RGB in both cases. true gives alpha 100 of 255, false makes it transparent.
        Color32 opacity = value ? new Color32(19, 19, 19, 100) : new Color32(19, 19, 19, 0);
        if (videoCtrlBarSys.activeSelf)
        {
            // Tints the first child of the wake-and-back canvas while the bar system is active,
            // and child 2 of the photo canvas while the video control is active.
            canvasForWakeandBack.transform.GetChild(0).gameObject.GetComponent<Image>().color = opacity;
        }
        if (videoCtrlSys.activeSelf)
        {
            canvasForPhoto.transform.GetChild(2).gameObject.GetComponent<Image>().color = opacity;
        }
    }

    public void tempScreenLockLocation(ElrevanScreenLock.ScreenLockStatus status)
    {
        // LOCK applies only when not already locked. It saves three positions, then moves them to
        // the locked layout for the theater and seat. REGULAR moves two of them and HOME moves
        // none, but all three are still saved and restored.
        if (!lockLocationFlag && status == ElrevanScreenLock.ScreenLockStatus.LOCK)
        {
            lockWakeandBack_position = canvasForWakeandBack.transform.localPosition;
            lockCanvasSourceSelect_position = canvasSourceSelect.transform.localPosition;
            lockPhotoSlideCtrlBar_position = photoSlideCtrlBar.transform.localPosition;

            if (Scene == CinemaScene.REGULAR)
            {
                canvasForWakeandBack.transform.localPosition = new Vector3(13f, -144.8f, -710f);
                photoSlideCtrlBar.transform.localPosition = new Vector3(13f, -146f, -696f);
            }
            else if (Scene == CinemaScene.IMAX)
            {
                switch (Seat)
                {
                    case IMAXSeat.FRONT:
                        canvasSourceSelect.transform.localPosition = new Vector3(-57.84f, -141.03f, -677.9f);
                        canvasForWakeandBack.transform.localPosition = new Vector3(-58.07f, -130.31f, -583.85f);
                        photoSlideCtrlBar.transform.localPosition = new Vector3(-58.81f, -141.64f, -636.9f);
                        break;
                    case IMAXSeat.CENTER:
                        canvasSourceSelect.transform.localPosition = new Vector3(-57.9f, -105.9f, -832.5f);
                        canvasForWakeandBack.transform.localPosition = new Vector3(-58.03f, -89.17f, -749.81f);
                        photoSlideCtrlBar.transform.localPosition = new Vector3(-58.8f, -105.3f, -797.8f);

                        break;
                    case IMAXSeat.REAR:
                        canvasSourceSelect.transform.localPosition = new Vector3(-57.9f, -54.9f, -1102.6f);
                        canvasForWakeandBack.transform.localPosition = new Vector3(-57.9f, -32.3f, -984.3f);
                        photoSlideCtrlBar.transform.localPosition = new Vector3(-59.5f, -54.1f, -1068.4f);
                        break;
                }
            }

            // The theater selection panel is hidden while locked, so the theater cannot change
            // under a locked layout.
            canvasTheaterSelect.transform.GetChild(0).gameObject.SetActive(false);

            lockLocationFlag = true;
        }
        else if (lockLocationFlag && status == ElrevanScreenLock.ScreenLockStatus.UNLOCK)
        {
            canvasForWakeandBack.transform.localPosition = lockWakeandBack_position;
            canvasSourceSelect.transform.localPosition = lockCanvasSourceSelect_position;
            photoSlideCtrlBar.transform.localPosition = lockPhotoSlideCtrlBar_position;

            canvasTheaterSelect.transform.GetChild(0).gameObject.SetActive(true);

            lockLocationFlag = false;
        }
    }

    private void temp360Location(SceneMode mode)
    {
        // Entering 360 mode saves the rig, bar and wake-canvas layout once. It then puts the rig
        // at the origin with no rotation, centers the sphere screens and places the bar and wake
        // canvas for the panorama.
        if (mode == SceneMode.SPHERE_360)
        {
            if (!keep360Location)
            {
                tmpWakeandBack_position = canvasForWakeandBack.transform.localPosition;
                tmpWakeandBack_rotation = canvasForWakeandBack.transform.localEulerAngles;
                tmpCardboard3d_position = cardboard3d.transform.localPosition;
                tmpCardboard3d_rotation = cardboard3d.transform.localEulerAngles;

                tmpVideoCtrlBarSys_position = videoCtrlBarSys.transform.localPosition;
                tmpVideoCtrlBarSys_rotation = videoCtrlBarSys.transform.localEulerAngles;

                cardboard3d.transform.localPosition = Vector3.zero;
                cardboard3d.transform.localEulerAngles = Vector3.zero;

                for (int i = 0; i < screenSphere.Length; i++)
                {
                    screenSphere[i].transform.localPosition = Vector3.zero;
                }

                videoCtrlBarSys.transform.localPosition = new Vector3(-5f, 5f, 13f);
                videoCtrlBarSys.transform.localEulerAngles = Vector3.zero;

                canvasForWakeandBack.transform.localPosition = new Vector3(-8f, -350f, -435f);
                canvasForWakeandBack.transform.localEulerAngles = new Vector3(45f, 0, 0f);

                keep360Location = true;
                recoverLocation = true;
            }
        }
        else
        {
            // Any other mode restores the saved layout, but only if a 360 save is still pending.
            if (recoverLocation)
            {
                canvasForWakeandBack.transform.localPosition = tmpWakeandBack_position;
                canvasForWakeandBack.transform.localEulerAngles = tmpWakeandBack_rotation;
                cardboard3d.transform.localPosition = tmpCardboard3d_position;
                cardboard3d.transform.localEulerAngles = tmpCardboard3d_rotation;

                videoCtrlBarSys.transform.localPosition = tmpVideoCtrlBarSys_position;
                videoCtrlBarSys.transform.localEulerAngles = tmpVideoCtrlBarSys_rotation;

                recoverLocation = false;
                keep360Location = false;
            }
        }
    }

    /// <summary>
    /// Fading out is optional. Layout and visibility change while the screen is dark. With
    /// fadeInEnable false, clicks disabled by the fade out are not turned back on here.
    /// </summary>
    private IEnumerator fadeCtrlToSceneMode(SceneMode mode, bool fadeOutEnable, bool fadeInEnable)
    {
        if (fadeOutEnable)
        {
            canvasForWakeandBack.SetActive(false);
            ElrevanShowGazePointControl.showGaze = false;
            ElrevanVrSdkCall.Instance.SetClickable(false);
            StartCoroutine(elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeOut());

            while (true)
            {
                if (elrevanSetting.GetComponent<ElrevanFadeControl>().GetFadeEndFlag())
                    break;
                yield return null;
            }
        }

        // Runs for every mode, so leaving 360 restores the layout before the new visibility is
        // applied.
        temp360Location(mode);

        switch (mode)
        {
            case SceneMode.CINEMA:
                {
                    // Open Sphere
                    sphereScene.SetActive(true);
                    // The theater sphere is relit at the current playback brightness.
                    float lightvalue = GetCurrentSphereLightValue();
                    for (int i = 0; i < sphere.Length; i++)
                    {
                        sphere[i].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(lightvalue, lightvalue, lightvalue));
                    }
                    panelReCenter.SetActive(true);
                    exitSign.SetActive(true);
                    haveCinemaScene = true;
                    changeScreenType(Scene == CinemaScene.IMAX ? ScreenType.CURVY : ScreenType.QUAD);
                }
                break;
            case SceneMode.NONE:
                {
                    sphereScene.SetActive(true);
                    for (int i = 0; i < sphere.Length; i++)
                    {
                        // The sphere stays visible but with black emission, so the theater is
                        // dark.
                        sphere[i].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
                    }
                    panelReCenter.SetActive(true);
                    exitSign.SetActive(false);
                    haveCinemaScene = false;
                    changeScreenType(Scene == CinemaScene.IMAX ? ScreenType.CURVY : ScreenType.QUAD);
                }
                break;
            case SceneMode.SPHERE_360:  //360 panorama
                // The theater sphere and its props are hidden, leaving only the sphere screens
                // chosen by changeScreenType.
                sphereScene.SetActive(false);
                panelReCenter.SetActive(false);
                exitSign.SetActive(false);
                haveCinemaScene = false;
                changeScreenType(ScreenType.SHPERE);

                break;
        }

        if (fadeInEnable)
        {
            ElrevanVrSdkCall.Instance.SetClickable(true);
            StartCoroutine(elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeIn());
        }
        // The wake-and-back canvas is shown again whether or not a fade in was requested.
        canvasForWakeandBack.SetActive(true);
    }

    public void ChangeSceneMode(SceneMode mode, bool fadeOutEnable = true, bool fadeInEnable = true)
    {
        StartCoroutine(fadeCtrlToSceneMode(mode, fadeOutEnable, fadeInEnable));

        Debug.Log("SceneMode : " + mode + " fadeOutEnable: " + fadeOutEnable + " fadeIntEnable: " + fadeInEnable);
    }

    /// <summary>
    /// True while lightCtrlToScene is running. ChangeSceneLight uses it so that only one ramp runs
    /// at a time.
    /// </summary>
    private bool lightCtrlFlag = false;

    private void lightCtrlEndFunction()
    {

    }

    /// <summary>
    /// Every interval, reads the target from GetCurrentSphereLightValue and the current level from
    /// the red channel of sphere 0's emission. It then steps all spheres by 0.025 toward the
    /// target. Example: AUTO from 1.0 to 0.8 takes about eight 0.1 s steps.
    /// </summary>
    private IEnumerator lightCtrlToScene(float interval)
    {
        while (true)
        {
            float targetValue = GetCurrentSphereLightValue();

            Color currentColor = sphere[0].GetComponent<MeshRenderer>().material.GetColor("_EmissionColor");
            float currentValue = currentColor.r;

            // The direction comes from the mode. OFF only raises and AUTO only lowers, so a level
            // already past the target in that direction ends the ramp at once.
            if (LightCtrl == LightControl.OFF)
            {
                if (currentValue >= targetValue)
                    break;
                lightCtrlValue = currentValue + 0.025f;
            }
            else if (LightCtrl == LightControl.AUTO)
            {
                if (currentValue <= targetValue)
                    break;
                lightCtrlValue = currentValue - 0.025f;
            }

            for (int i = 0; i < sphere.Length; i++)
            {
                sphere[i].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", new Color(lightCtrlValue, lightCtrlValue, lightCtrlValue));
            }

            // The target is read again on each step, so a ramp that is running follows playback
            // starting or stopping.
            yield return new WaitForSeconds(interval);
        }

        lightCtrlFlag = false;
        lightCtrlEndFunction();
    }

    public void ChangeSceneLight(int value)
    {
        // 1 selects OFF and any other value selects AUTO. If a ramp is already running, only the
        // mode changes, and the loop uses the new direction on its next step.
        LightCtrl = value == 1 ? LightControl.OFF : LightControl.AUTO;

        if (!lightCtrlFlag)
        {
            lightCtrlFlag = true;
            StartCoroutine(lightCtrlToScene(0.1f));
        }
    }

    public void ClickRecenter()
    {
        // The VR SDK recenters first. When LanguageTest is set, the stored country code is also
        // deleted.
        ElrevanVrSdkCall.Instance.Recenter();
        if (ElrevanDefines.CountryCodeDefine.LanguageTest)
            PlayerPrefs.DeleteKey(ElrevanDefines.CountryCodeDefine.PrefabsKeyCountryCode);

        // Only the first recenter with the video control active ends Update's yaw blending, levels
        // the rig and fades into the current scene to lay it out.
        if (videoCtrlSys.activeSelf && initial_recenter)
        {
            initial_recenter = false;
            cardboard3d.transform.localEulerAngles = Vector3.zero;

            // adjust the sceneplayer component position
            StartCoroutine("fadeCtrlToCinemaScenes", Scene);
        }
    }

    /// <summary>
    /// Negates the Y scale, which mirrors the object vertically. Applying it twice restores the
    /// original.
    /// </summary>
    private void DoFlipY(GameObject obj)
    {
        Vector3 currentScale = obj.transform.localScale;
        currentScale = new Vector3(currentScale.x, currentScale.y * -1, currentScale.z);
        obj.transform.localScale = currentScale;
    }

    /// <summary>
    /// A null texture only logs. Otherwise every sphere screen gets the texture, and each is
    /// flipped the first time only. Later photos replace the texture without flipping again,
    /// because this class never clears is360TextureFlip.
    /// </summary>
    public void SetScreenTextureFor360Photo(Texture2D texture)
    {
        if (texture == null)
        {
            Debug.Log("SetScreenTextureFor360Photo");
        }
        else
        {
            for (int i = 0; i < screenSphere.Length; i++)
            {
                screenSphere[i].GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);

                if (!is360TextureFlip)
                {
                    DoFlipY(screenSphere[i]);
                }
            }
            is360TextureFlip = true;
        }
    }

    void OnGUI()
    {
    }
}
