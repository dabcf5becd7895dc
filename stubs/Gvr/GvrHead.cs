// Stand-in for Google VR's GvrHead (turns its object with the head pose), as the project's copy has it:
// with the player whose state the screen-lock code reads (videoStates), which the scene sets. A phone's
// pose has no position, so trackPosition is only held.
using UnityEngine;

public class GvrHead : MonoBehaviour
{
    public bool trackRotation = true;
    public bool trackPosition = true;
    public monoflow.MPMP videoStates;

    // As the SDK, after the other scripts' Update: the head takes the viewer's pose while rotation is tracked.
    void LateUpdate() { if (trackRotation) transform.localRotation = GvrViewer.Instance.HeadPose.Orientation; }
}
