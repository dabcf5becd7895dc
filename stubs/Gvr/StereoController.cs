// Stand-in for Google VR's StereoController (on the mono camera): nothing is drawn, so updating the
// eyes' values from the viewer is only counted.
using UnityEngine;

public class StereoController : MonoBehaviour
{
    public int stereoValueUpdates { get; private set; }
    public void UpdateStereoValues() { stereoValueUpdates++; }
}
