// Stand-in for Google VR's GazeInputModule as the project's copy has it (on "EventSystem"): nothing is
// raycast, so the gaze state the scripts read is held in statics that the host or a test sets (the
// gazed object's tag, the enter/stay/exit mode 0/1/2, the dwell fraction 0..1, the hit position), and
// the scripts' SetClickable and SetPointerPos are recorded.
using UnityEngine;
using UnityEngine.EventSystems;

public class GazeInputModule : BaseInputModule
{
    public static string gazeTagStatic = "Untagged";
    public static int gazeModeStatic = 2;
    public static float gazeFraction;
    public static Vector3 raycastPosition;
    public static bool clickable = true;
    public static Vector2 pointerPosition;

    public static void SetClickable(bool enable) { clickable = enable; }
    public static void SetPointerPos(float x, float y) { pointerPosition = new Vector2(x, y); }

    // Back to gazing at nothing (a new run of the program).
    public static void ResetGaze() { gazeTagStatic = "Untagged"; gazeModeStatic = 2; gazeFraction = 0f; raycastPosition = Vector3.zero; clickable = true; pointerPosition = new Vector2(0f, 0f); }

    public override void Process() { }
}
