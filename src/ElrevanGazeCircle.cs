/*
 * Keeps a gaze reticle at the pointer's depth: each frame it reads _DistanceInMeters from this
 * object's material, moves the first image under the CanvasReticle child to that depth, scales it,
 * and sets its fill from ElrevanVrSdkCall's gaze fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanGazeCircle : MonoBehaviour 
{

    GameObject canvasReticle;

    Material materialComp;

    float DistanceInMeters;


    // Use this for initialization
    void Start ()
    {
        canvasReticle = this.gameObject.transform.Find("CanvasReticle").gameObject;
        materialComp = this.gameObject.GetComponent<Renderer>().material;
    }
	
	// Update is called once per frame
	void Update () {
        DistanceInMeters = materialComp.GetFloat("_DistanceInMeters");

        canvasReticle.transform.GetChild(0).GetComponent<Image>().transform.localPosition = new Vector3(0, 0, DistanceInMeters);
        // Scale is proportional to depth, so at 2 m each axis is 0.28 and the reticle keeps the
        // same angular size.
        canvasReticle.transform.GetChild(0).GetComponent<Image>().transform.localScale = new Vector3(0.14f * DistanceInMeters, 0.14f * DistanceInMeters, 0.14f * DistanceInMeters);

        canvasReticle.transform.GetChild(0).GetComponent<Image>().fillAmount = ElrevanVrSdkCall.Instance.gazeFraction;

    }

    void OnGUI()
    {
    }
    
}
