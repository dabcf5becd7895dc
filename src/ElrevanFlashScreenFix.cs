/*
 * Waits a few frames after start, then switches distortion correction to Unity's method, refreshes
 * the stereo cameras, sets standard quality, and destroys its own GameObject.
 */
using UnityEngine;

public class ElrevanFlashScreenFix : MonoBehaviour {

	int frameCount;
	public GameObject elrevanSetting;
	// Use this for initialization
	void Start () {
		frameCount = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// frameCount is still 5 at the sixth Update, because it is incremented after this check.
		if (frameCount == 5) {
			ElrevanVrSdkCall.Instance.DistortionCorrection = GvrViewer.DistortionCorrectionMethod.Unity;
			FindObjectOfType<StereoController> ().UpdateStereoValues ();
			Debug.Log ("UpdateStereoValues");
			elrevanSetting.GetComponent<ElrevanQualityControl>().ChangeQuality(ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);
			Debug.Log ("Qulity : " + ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);

			DestroyObject (this.gameObject);
		}

		if (frameCount >= 0 && frameCount < 10) {
			frameCount++;
		}

	}
}
