/*
 * Adjusts the stereo render scale held by ElrevanVrSdkCall between 0.6 and 1 in 0.01 steps, using
 * either fixed presets or an automatic loop that compares a smoothed frame rate against
 * AutoFramRate. Update smooths frame time, runs a five-frame sampling phase, and starts the
 * AutoQulityUpdate coroutine when both auto flags are set. The coroutine waits FrameScanTime, then
 * raises, lowers or samples, and sets AutoQulityUpdateStart so Update schedules the next pass.
 * Each scale change calls UpdateStereoValues on a StereoController found in the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ElrevanQualityControl : MonoBehaviour {

	public float AutoFramRate = 45;

	public enum QUALITY_CHANGE
	{
		QUALITY_UP = 0,
		QUALITY_DOWN,
		QUALITY_HIGH,
		QUALITY_STANDARD,
		QUALITY_SPEED,
		QUALITY_AUTO,
		QUALITY_MAX,
	}

	private float deltaTime;

	private float FrameScanTime = 0.3f;
	public float FastScanTime = 0.15f;
	public float SlowScanTime = 60f;

	private bool CountFPSflag = false;
	private float CountFPS =0;
	private int CountNumber =0;
	private bool AutoQulityUpdateFlag = false;


	private bool AutoQulityUpdateStart = false;

	// Use this for initialization
	void Start () 
	{
		FrameScanTime = FastScanTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ElrevanDefines.ELREVAN_DEBUG)
		{
			if (Input.GetKeyDown("-"))
			    ChangeQuality(QUALITY_CHANGE.QUALITY_DOWN);

			if (Input.GetKeyDown("="))
				ChangeQuality(QUALITY_CHANGE.QUALITY_UP);
			if (Input.GetKeyDown("/"))
				ChangeQuality(QUALITY_CHANGE.QUALITY_HIGH);
			if (Input.GetKeyDown("."))   
				ChangeQuality(QUALITY_CHANGE.QUALITY_STANDARD);		
			if (Input.GetKeyDown(","))
				ChangeQuality(QUALITY_CHANGE.QUALITY_SPEED);
		}
		// Exponential average with weight 0.1: starting from 0.020 s, a 0.030 s frame gives 0.021
		// s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

		if(CountFPSflag)
		{
			float checkFPS = 1.0f / deltaTime;
			// Sums how far each frame is from the target; with target 45, five frames at 44 fps
			// total -5, which still picks the slow scan interval.
			CountFPS += checkFPS - AutoFramRate;
			CountNumber++;
			if(CountNumber >= 5)
			{
				if(CountFPS >= -5)
					FrameScanTime = SlowScanTime;
				else
					FrameScanTime = FastScanTime;
				CountFPSflag = false;
				// Requests the next coroutine pass, which Update starts only while auto mode is
				// on.
				AutoQulityUpdateStart = true;
			}
		}

		if (AutoQulityUpdateFlag && AutoQulityUpdateStart)
		{
			StartCoroutine ("AutoQulityUpdate");
			AutoQulityUpdateStart = false;
		}
	}
	
	IEnumerator AutoQulityUpdate() 
	{
		yield return new WaitForSeconds(FrameScanTime);
		if (AutoQulityUpdateFlag)
		{
			float fps = 1.0f / deltaTime;
			// A scale already at 1 cannot rise further, so checks slow down instead of stepping
			// up.
			if (fps > AutoFramRate)
			{
				if(ElrevanVrSdkCall.Instance.StereoScreenScale == 1.0f)
					FrameScanTime = SlowScanTime;
				else
				{
					FrameScanTime = FastScanTime;
					ChangeQuality(QUALITY_CHANGE.QUALITY_UP);
				}
				AutoQulityUpdateStart = true;
			}
			else if(fps >= AutoFramRate - 1.0f)
			{
				CountNumber = 0;
				CountFPS = 0;
				CountFPSflag = true;
			}
			else
			{
				FrameScanTime = FastScanTime;
				ChangeQuality(QUALITY_CHANGE.QUALITY_DOWN);		
				AutoQulityUpdateStart = true;
			}
		}
	}
	
	public void ChangeQuality(QUALITY_CHANGE change){
		if(change == QUALITY_CHANGE.QUALITY_UP)
		{
			ElrevanVrSdkCall.Instance.StereoScreenScale = ElrevanVrSdkCall.Instance.StereoScreenScale +0.01f > 1 ? 1 :ElrevanVrSdkCall.Instance.StereoScreenScale+0.01f;
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if(change == QUALITY_CHANGE.QUALITY_DOWN)
		{
			ElrevanVrSdkCall.Instance.StereoScreenScale = ElrevanVrSdkCall.Instance.StereoScreenScale -0.01f < 0.6? 0.6f :ElrevanVrSdkCall.Instance.StereoScreenScale-0.01f;
			FindObjectOfType<StereoController>().UpdateStereoValues();
			// Auto mode stops once the scale reaches the 0.6 floor, ending the loop there.
			if(ElrevanVrSdkCall.Instance.StereoScreenScale < 0.61f)
			{
				AutoQulityUpdateFlag = false;
			}
		}
		else if(change == QUALITY_CHANGE.QUALITY_HIGH)
		{
			// Choosing a fixed preset turns auto adjustment off.
			AutoQulityUpdateFlag = false;
			ElrevanVrSdkCall.Instance.StereoScreenScale = 1;			
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if(change == QUALITY_CHANGE.QUALITY_STANDARD)
		{
			AutoQulityUpdateFlag = false;
			ElrevanVrSdkCall.Instance.StereoScreenScale = 0.8f;			
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if(change == QUALITY_CHANGE.QUALITY_SPEED)
		{
			AutoQulityUpdateFlag = false;
			ElrevanVrSdkCall.Instance.StereoScreenScale = 0.6f;			
			FindObjectOfType<StereoController>().UpdateStereoValues();
		}
		else if(change == QUALITY_CHANGE.QUALITY_AUTO)
		{
			ElrevanVrSdkCall.Instance.StereoScreenScale = 1.0f;			
			FindObjectOfType<StereoController>().UpdateStereoValues();
			// Auto mode starts from full scale and checks again after 0.6 s.
			FrameScanTime = 0.6f;
			CountFPS = 0;		
			AutoQulityUpdateFlag = true;
			AutoQulityUpdateStart = true;
		}
	}
	
	void OnGUI()
	{
	}
}
