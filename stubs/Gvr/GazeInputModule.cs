// Stand-in for Google VR's GazeInputModule as the project's copy has it (on "EventSystem"). Nothing is
// raycast: what the user looks at is input, set by the host (LookAt: an object and the point along it, or
// nothing). Each frame that it is the current module, it sends pointer exit to the object left and pointer
// enter to the new one, and keeps the gaze state the scripts read in statics: the gazed object's tag, the
// enter/stay/exit mode 0/1/2 ("Untagged" and exit for nothing), the dwell fraction rising from 0 to 1 over
// DwellSeconds while the gaze stays (0 when it leaves), and the hit position, whose x / y is the point
// along the object. The scripts' SetClickable and SetPointerPos are recorded.
using UnityEngine;
using UnityEngine.EventSystems;

public class GazeInputModule : BaseInputModule
{
    public const float DwellSeconds = 1.5f;

    public static string gazeTagStatic = "Untagged";
    public static int gazeModeStatic = 2;
    public static float gazeFraction;
    public static Vector3 raycastPosition;
    public static bool clickable = true;
    public static Vector2 pointerPosition;
    static GameObject lookedAt;
    static float point;

    public static void SetClickable(bool enable) { clickable = enable; }
    public static void SetPointerPos(float x, float y) { pointerPosition = new Vector2(x, y); }
    // What the user looks at from now on (null: nothing), and the point along it (0 its start, 1 its end).
    public static void LookAt(GameObject target, float along) { lookedAt = target; point = along; }

    // Back to gazing at nothing (a new run of the program).
    public static void ResetGaze() { gazeTagStatic = "Untagged"; gazeModeStatic = 2; gazeFraction = 0f; raycastPosition = Vector3.zero; clickable = true; pointerPosition = new Vector2(0f, 0f); lookedAt = null; }

    GameObject current;
    float enterTime;

    // Only an active object is hit.
    public override void Process() { Gaze(lookedAt != null && lookedAt.activeInHierarchy ? lookedAt : null); }
    public override void DeactivateModule() { Gaze(null); }

    void Gaze(GameObject hit)
    {
        if (!ReferenceEquals(hit, current))
        {
            var data = new PointerEventData(eventSystem);
            ExecuteEvents.Execute(current, data, ExecuteEvents.pointerExitHandler);
            ExecuteEvents.Execute(hit, data, ExecuteEvents.pointerEnterHandler);
            current = hit;
            enterTime = Time.unscaledTime;
            gazeModeStatic = hit == null ? 2 : 0;
            gazeTagStatic = hit == null ? "Untagged" : hit.tag;
            gazeFraction = 0f;
        }
        else if (hit != null)
        {
            gazeModeStatic = 1;
            gazeFraction = Mathf.Clamp01((Time.unscaledTime - enterTime) / DwellSeconds);
        }
        if (hit != null) raycastPosition = new Vector3(point, 1f, 0f);
    }
}
