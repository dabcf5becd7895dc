/*
 * Wraps the Google VR SDK for the rest of the program. The first instance to reach Start becomes
 * the singleton and caches the GvrEye components on the two camera objects and the GvrHead on its
 * own object. Most members only forward to GvrViewer.Instance or to static members of
 * GazeInputModule. The head orientation subtracts the yaw drift kept by ElrevanGyroCalibration.
 */
using UnityEngine;

public class ElrevanVrSdkCall : MonoBehaviour
{
    public enum GazeMode { start, stay, exit };

    /// <summary>
    /// Static, so the cached eyes and head, and the setters below, are shared by every instance.
    /// </summary>
    static GvrEye leftEye;
    static GvrEye rightEye;
    static GvrHead head;
    public GameObject CameraLeft;
    public GameObject CameraRight;
    static ElrevanVrSdkCall instance = null;

    void Awake()
    {

    }

    /// <summary>
    /// Instance stays null until this runs, so code that reads Instance earlier gets null. Later
    /// instances leave the singleton and the cached components unchanged.
    /// </summary>
    void Start()
    {
        if (instance == null)
        {
            instance = this;
            if (leftEye == null)
            {
                leftEye = CameraLeft.GetComponent<GvrEye>();
            }
            if (rightEye == null)
            {
                rightEye = CameraRight.GetComponent<GvrEye>();
            }
            if (head == null)
            {
                head = this.gameObject.GetComponent<GvrHead>();
            }
        }
    }

    /**
	 * Singleton.
	 */
    public static ElrevanVrSdkCall Instance
    {
        get
        {
            return instance;
        }
    }

    #region CardboardEye

    public GvrEye LeftEye
    {
        get
        {
            return leftEye;
        }
        set
        {
            leftEye = value;
        }
    }

    public GvrEye RightEye
    {
        get
        {
            return rightEye;
        }
        set
        {
            rightEye = value;
        }
    }

    #endregion CardboardEye

    #region CardboardHead

    public GvrHead Head
    {
        get
        {
            return head;
        }
        set
        {
            head = value;
        }
    }

    #endregion CardboardHead

    #region CardboardViewer

    /// <summary>
    /// DriftAngle is zeroed first so HeadPosQrientation stops subtracting the old drift once the
    /// view is recentered.
    /// </summary>
    public void Recenter()
    {
        // After calling Recenter(), Google's SDK
        // focuses directly at the horizon and we want a more "natural"
        // transition to that.
        ElrevanGyroCalibration.DriftAngle = 0.0f;
        GvrViewer.Instance.Recenter();
    }

    public void UpdateState()
    {
        GvrViewer.Instance.UpdateState();
    }

    public GvrViewer.DistortionCorrectionMethod DistortionCorrection
    {
        set
        {
            GvrViewer.Instance.DistortionCorrection = value;
        }
        get
        {
            return GvrViewer.Instance.DistortionCorrection;
        }
    }

    public float StereoScreenScale
    {
        get
        {
            return GvrViewer.Instance.StereoScreenScale;
        }
        set
        {
            GvrViewer.Instance.StereoScreenScale = value;
        }
    }

    /// <summary>
    /// Removes the calibrated drift from the yaw only: with eulerAngles of (10, 90, 0) and
    /// DriftAngle 15, it returns Quaternion.Euler(10, 75, 0).
    /// </summary>
    public Quaternion HeadPosQrientation
    {
        get
        {
            Vector3 orgRot = GvrViewer.Instance.HeadPose.Orientation.eulerAngles -
                new Vector3(0, ElrevanGyroCalibration.DriftAngle, 0);
            return Quaternion.Euler(orgRot);
        }
    }

    #endregion CardboardViewer

    #region GazeInputModule

    public float gazeFraction
    {
        get
        {
            return GazeInputModule.gazeFraction;
        }
    }

    public string gazeTagStatic
    {
        get
        {
            return GazeInputModule.gazeTagStatic;
        }
    }

    public string touchTagStatic
    {
        get
        {
            return TeamUtility.IO.StandaloneInputModule.touchTagStatic;
        }
    }

    public Vector3 raycastPosition
    {
        get
        {
            return GazeInputModule.raycastPosition;
        }
    }

    public GazeMode gazeModeStatic
    {
        get
        {
            // The cast goes by underlying value, so the order start, stay, exit in GazeMode
            // decides the result.
            return (GazeMode)GazeInputModule.gazeModeStatic;
        }
    }

    // video background setting will call video menu's UnityEngine.GameObject disable method by this method
    public void SetClickable(bool enable)
    {
        GazeInputModule.SetClickable(enable);
    }

    public void SetPointerPos(float rotation_x, float rotation_y)
    {
        GazeInputModule.SetPointerPos(rotation_x, rotation_y);
    }

    #endregion GazeInputModule

    #region GvrViewer
    /// <summary>
    /// Reads and writes GvrViewer's VR mode directly; the settings page checks it to choose between
    /// outline navigation and the no-gyro canvas.
    /// </summary>
    public bool VREnable
    {
        set
        {
            GvrViewer.Instance.VRModeEnabled = value;
        }
        get
        {
            return GvrViewer.Instance.VRModeEnabled;
        }
    }

    public bool BackButtonPressed
    {
        get
        {
            return GvrViewer.Instance.BackButtonPressed;
        }
    }
    #endregion GvrViewer
}
