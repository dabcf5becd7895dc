/*
 * Switches the viewer between a flat screen and two stereo screen layouts, either from code
 * through Changeto3D or from number keys polled in Update when ElrevanDefines.ELREVAN_DEBUG is on.
 * Each switch deactivates the two unused screen objects, sets both eye cameras' toggle culling
 * masks, activates the chosen screen, and records in the shared static ElrevanDefines.ELREVAN_3D
 * whether 3D is on. It then asks the scene's StereoController to refresh.
 */
using UnityEngine;

public class Elrevan2D3DCoontrol : MonoBehaviour
{
	public GameObject screen2D;
	public GameObject screen3DLR;
	public GameObject screen3DTB;
	public GameObject leftEye;
	public GameObject rightEye;

	/// <summary>
	/// MAX has no branch in Changeto3D, so passing it changes nothing.
	/// </summary>
	public enum MODE3D
	{
		NONE,
		LR,
		TB,
		MAX
	}

	void Start()
	{
	}

	/// <summary>
	/// Deactivates all three screens but leaves the eye masks and the 3D flag untouched.
	/// </summary>
	public void HideAll()
	{
		screen2D.SetActive(false);
		screen3DLR.SetActive(false);
		screen3DTB.SetActive(false);
	}

	void Update()
	{
		if (ElrevanDefines.ELREVAN_DEBUG)
		{
			if (Input.GetKeyDown("3"))
			{
				Changeto3D(MODE3D.LR);
			}

			if (Input.GetKeyDown("2"))
			{
				Changeto3D(MODE3D.NONE);

			}

			if (Input.GetKeyDown("4"))
			{
				Changeto3D(MODE3D.TB);
			}

			if (Input.GetKeyDown("5"))
			{
			}
			if (Input.GetKeyDown("6"))
			{
				// Reapplies the same eye masks that every Changeto3D branch sets, without touching
				// the screens or the flag.
				ElrevanVrSdkCall.Instance.LeftEye.toggleCullingMask = LayerMask.GetMask("RightScreen") | LayerMask.GetMask("RightPanorama");
				ElrevanVrSdkCall.Instance.RightEye.toggleCullingMask = LayerMask.GetMask("LeftScreen") | LayerMask.GetMask("LeftPanorama");
			}
		}
	}

	public void Changeto3D(MODE3D mode)
	{
		if (mode == MODE3D.LR)
		{
			screen2D.SetActive(false);
			screen3DTB.SetActive(false);
			// Each mask is built by OR-ing two layer bitmasks. The left eye gets the Right layers
			// and the right eye gets the Left layers, the same in all three modes.
			ElrevanVrSdkCall.Instance.LeftEye.toggleCullingMask = LayerMask.GetMask("RightScreen") | LayerMask.GetMask("RightPanorama");
			ElrevanVrSdkCall.Instance.RightEye.toggleCullingMask = LayerMask.GetMask("LeftScreen") | LayerMask.GetMask("LeftPanorama");

			screen3DLR.SetActive(true);
			ElrevanDefines.ELREVAN_3D = true;
			// Runs last in each branch, after the screens and the flag are set; FindObjectOfType
			// searches the scene on every call.
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if (mode == MODE3D.NONE)
		{
			screen3DLR.SetActive(false);
			screen3DTB.SetActive(false);
			ElrevanVrSdkCall.Instance.LeftEye.toggleCullingMask = LayerMask.GetMask("RightScreen") | LayerMask.GetMask("RightPanorama");
			ElrevanVrSdkCall.Instance.RightEye.toggleCullingMask = LayerMask.GetMask("LeftScreen") | LayerMask.GetMask("LeftPanorama");

			screen2D.SetActive(true);
			ElrevanDefines.ELREVAN_3D = false;
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if (mode == MODE3D.TB)
		{
			screen2D.SetActive(false);
			screen3DLR.SetActive(false);
			ElrevanVrSdkCall.Instance.LeftEye.toggleCullingMask = LayerMask.GetMask("RightScreen") | LayerMask.GetMask("RightPanorama");
			ElrevanVrSdkCall.Instance.RightEye.toggleCullingMask = LayerMask.GetMask("LeftScreen") | LayerMask.GetMask("LeftPanorama");

			screen3DTB.SetActive(true);
			ElrevanDefines.ELREVAN_3D = true;
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
	}
}
