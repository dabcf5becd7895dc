// Stand-in for Google VR's GvrEye (one eye's camera): the layers it toggles out of the mono camera's mask.
using UnityEngine;

public class GvrEye : MonoBehaviour
{
    public LayerMask toggleCullingMask = 0;
}
