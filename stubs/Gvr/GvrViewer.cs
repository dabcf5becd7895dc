// Stand-in for Google VR's GvrViewer (the VR viewer singleton): VR mode, distortion and screen-scale values
// held, the back button (Escape), and the head pose read from the stand-in Input's gyro attitude, taken as
// the head's orientation in Unity's frame; Recenter makes the current heading the new forward.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
    public enum DistortionCorrectionMethod { None, Native, Unity }

    static GvrViewer instance;
    readonly Pose3D headPose = new Pose3D();
    Quaternion recenter = Quaternion.identity;
    float stereoScreenScale = 1f;

    // The scene's GvrViewer, or a new "GvrViewerMain" when the scene has none, as the SDK does.
    public static GvrViewer Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<GvrViewer>();
            if (!instance) instance = new GameObject("GvrViewerMain").AddComponent<GvrViewer>();
            return instance;
        }
    }

    void Awake() { if (!instance) instance = this; }

    public bool VRModeEnabled { get; set; } = true;
    public DistortionCorrectionMethod DistortionCorrection { get; set; } = DistortionCorrectionMethod.Native;
    public float StereoScreenScale { get { return stereoScreenScale; } set { stereoScreenScale = System.Math.Min(10f, System.Math.Max(0.1f, value)); } }
    public bool BackButtonPressed { get { return Input.GetKeyDown(KeyCode.Escape); } }

    public Pose3D HeadPose { get { UpdateState(); return headPose; } }

    // The pose follows the sensor on every read; this brings it up to date, as the SDK's per-frame update does.
    public void UpdateState() { headPose.Orientation = recenter * Input.gyro.attitude; }

    // The current heading (yaw) becomes forward; pitch and roll stay as the phone holds them.
    public void Recenter() { recenter = Quaternion.Euler(0f, -Input.gyro.attitude.eulerAngles.y, 0f); UpdateState(); }
}

// Stand-in for Google VR's Pose3D: the head's rotation (a phone's pose has no position).
public class Pose3D
{
    public Quaternion Orientation { get; internal set; } = Quaternion.identity;
}
