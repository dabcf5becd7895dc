/*
 * Toggles a screen lock from the head pose and, while locked, turns head motion into an on-screen
 * pointer. Update starts checkScreenLock whenever checkScreenLockFlag is set, and the coroutine
 * sets the flag again only when it finishes. Each check tests for a level pitch with a sideways
 * roll and counts down while that pose is held, then calls screenLock or screenUnLock. While
 * locked, Update measures head rotation relative to cacheHeadPos, clamps it to the boundary
 * angles, and drives both the reticle and SetPointerPos. LockStatus is static, so every instance
 * and caller shares it.
 */
using UnityEngine;
using System.Collections;

public class ElrevanScreenLock : MonoBehaviour
{
	public GameObject sphereScene;
	public GameObject elrevanSetting;
	public GameObject cardboard3D;

	/// <summary>
	/// Orientation taken when the screen locks; while locked, Update measures gaze as the offset
	/// from this value, and checkOutOfBoundary shifts it once that offset passes the boundary.
	/// </summary>
	Vector3 cacheHeadPos = new Vector3 ();

	private bool checkScreenLockFlag = true;
	/// <summary>
	/// With 4, the first matching check shows 3 and the lock flips on the fourth consecutive match,
	/// about three seconds later, because checks then run one second apart.
	/// </summary>
	private int lockCheckTimes = 4;
	private int countTimes;

	public enum ScreenLockStatus
	{
		UNLOCK,
		LOCK
	}

	private static ScreenLockStatus LockStatus;
	public static bool ScreenlockDetecting = false;

	Vector3 pointPos = new Vector3 ();
	private float headUpBound = 275f;
	private float headDownBound = 85f;

	//FOV of game view
	private Vector3 boundary = new Vector3 (30f, 55f, 0f);
	float outofBoundaryX;
	float outofBoundaryY;


	void OnEnable ()
	{
		checkScreenLockFlag = true;
		countTimes = lockCheckTimes;
	}

	void OnDisable ()
	{
		checkScreenLockFlag = false;
	}

	GameObject screenLockString;
	/// <summary>
	/// Also acts as a state flag: ScreenLockMesssage does nothing while this is exactly 0.1, which
	/// is the value between countdowns.
	/// </summary>
	float detectInterval = 0.1f;

	void Start ()
	{
		screenLockString = gameObject.transform.GetChild (0).gameObject;
	}


	void Update ()
	{
		// Clearing the flag before the coroutine starts lets Update run at most one check at a
		// time.
		if (checkScreenLockFlag) {
			checkScreenLockFlag = false;
			StartCoroutine (checkScreenLock ());
		}


		if (LockStatus == ScreenLockStatus.LOCK) {
			// Euler subtraction can give negative angles, so the two lines below add 360 to bring
			// them into 0..360.
			pointPos = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles - cacheHeadPos;
			HeadOffsetX = 360f - cardboard3D.transform.localEulerAngles.x;

			pointPos.y = (pointPos.y < 0) ? pointPos.y + 360f : pointPos.y;
			pointPos.x = (pointPos.x < 0) ? pointPos.x + 360f : pointPos.x;


			//FOR Y AXIS
			float gazePosY;
			// Yaw offsets from 55 to 180 clamp to the right edge (110), and offsets from 180 to
			// 305 clamp to the left edge (0). Other offsets give offset+55, wrapped, so 10 maps to
			// 65 and 350 maps to 45.
			if (pointPos.y > boundary.y && pointPos.y < 180f) {
				pointPos.y = boundary.y;
				gazePosY = 2 * boundary.y;
				outofBoundaryY = -boundary.y;
			} else if (pointPos.y < 360 - boundary.y && pointPos.y >= 180f) {
				pointPos.y = 360 - boundary.y;
				gazePosY = 0;
				outofBoundaryY = boundary.y;
			} else {
				gazePosY = pointPos.y + boundary.y > 360 ? pointPos.y + boundary.y - 360f : pointPos.y + boundary.y;
				outofBoundaryY = 0;
			}



			//For X AXIS
			float gazePosX;
			// Pitch uses the same scheme with 30, which gives gazePosX a range of 0..60.
			if (pointPos.x > boundary.x && pointPos.x < 180f) {
				pointPos.x = boundary.x;
				gazePosX = 2 * boundary.x;
				outofBoundaryX = -boundary.x;
			} else if (pointPos.x < 360 - boundary.x && pointPos.x >= 180f) {
				pointPos.x = 360 - boundary.x;
				gazePosX = 0;
				outofBoundaryX = boundary.x;
			} else {
				gazePosX = pointPos.x + boundary.x > 360 ? pointPos.x + boundary.x - 360f : pointPos.x + boundary.x;
				outofBoundaryX = 0;
			}

			// Must run after both axes have set their outofBoundary values.
			checkOutOfBoundary ();

			pointPos.z = 0;
			pointPos.x -= HeadOffsetX;
			ElrevanVrSdkCall.Instance.Head.transform.Find ("CardboardReticle").transform.rotation = Quaternion.Lerp (ElrevanVrSdkCall.Instance.Head.transform.Find ("CardboardReticle").transform.rotation, Quaternion.Euler (pointPos), 0.35f);

			// Yaw 0..110 maps across the width, and pitch is inverted, so gazePosX 0 is the full
			// height and 60 is zero. For example, 55 and 30 give the screen centre.
			ElrevanVrSdkCall.Instance.SetPointerPos (gazePosY / (2 * boundary.y) * Screen.width, (2 * boundary.x - gazePosX) / (2 * boundary.x) * Screen.height);
			

		}

	}

	void checkOutOfBoundary ()
	{
		// For a yaw offset of 70, outofBoundaryY is -55, so cache.y becomes current.y-55 and the
		// next frame's offset is exactly 55.
		Vector3 currentEular = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
		if (outofBoundaryX != 0)
			cacheHeadPos = new Vector3 (currentEular.x + outofBoundaryX, cacheHeadPos.y, currentEular.z);

		if (outofBoundaryY != 0)
			cacheHeadPos = new Vector3 (cacheHeadPos.x, currentEular.y + outofBoundaryY, currentEular.z);

	}



	//Check the rotation of Z for preventing the phone roll.
	private float rotation_buffer = 0;
	/// <summary>
	/// In LandscapeLeft, roll must be 25..80 or 280..335. During a countdown rotation_buffer is 5,
	/// which widens the inner bounds to 20 and 340 so small wobble doesn't cancel it. Other
	/// orientations always return false.
	/// </summary>
	bool checkDetectRange (Vector3 rotation)
	{
		bool isTrue = false;
		switch (Input.deviceOrientation) {
		case DeviceOrientation.Unknown:
		case DeviceOrientation.LandscapeLeft:
			if ((rotation.z >= 25f - rotation_buffer && rotation.z <= 80f) || (rotation.z >= 280f && rotation.z <= 335f + rotation_buffer))
				isTrue = true;
			break;
		case DeviceOrientation.LandscapeRight:
			if ((rotation.z >= 205f - rotation_buffer && rotation.z <= 260f) || (rotation.z >= 100f && rotation.z <= 155f + rotation_buffer))
				isTrue = true;
			break;
		}
		return isTrue;
	}



	//Show message on the top of Screen to show the status of Screenlock.
	void ScreenLockMesssage (bool show, string str = "")
	{
		// The message bar changes only while a countdown is running or as it ends.
		if (detectInterval != 0.1f) {
			ScreenlockDetecting = show;
			elrevanSetting.GetComponent<ElrevanMessageControl> ().SetConfig (show ? false : true, 2, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
			elrevanSetting.GetComponent<ElrevanMessageControl> ().SetMessage (str, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
			elrevanSetting.GetComponent<ElrevanMessageControl> ().ShowMessageBar (show, ElrevanMessageControl.MsgType.MSG_SCREEN_LOCK);
		}
	}

	IEnumerator checkScreenLock ()
	{
		Vector3 HeadRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
		string lockstr = string.Empty;

		//for Detectint Interval
		if ((HeadRotation.x <= 20f || HeadRotation.x >= 340f) && checkDetectRange (HeadRotation)) {
			detectInterval = 1f;
			rotation_buffer = 5f;
			countTimes--;
			lockstr = LockStatus == ScreenLockStatus.LOCK ? "Unlock" : "Lock";
			ScreenLockMesssage (true, "Screen " + lockstr + " in " + countTimes + " seconds");


			//for Doing
			if (countTimes == 0) {
				countTimes = lockCheckTimes;
				if (LockStatus == ScreenLockStatus.LOCK)
					screenUnLock ();
				else
					screenLock ();
				
				
				// LockStatus has already been flipped, so the new state is passed on.
				elrevanSetting.GetComponent<ElrevanSceneSetting> ().tempScreenLockLocation (LockStatus);
				ScreenLockMesssage (true, lockstr + "ed");
				yield return new WaitForSeconds (2f);
				ScreenLockMesssage (false);
			}

		} else {
			// ScreenLockMesssage(false) runs before detectInterval returns to 0.1, so an
			// interrupted countdown hides the bar once and later idle passes skip it.
			countTimes = lockCheckTimes;
			ScreenLockMesssage (false);
			detectInterval = 0.1f;
			rotation_buffer = 0;
		}

		yield return new WaitForSeconds (detectInterval);
		checkScreenLockFlag = true;
	}

	public void screenLock ()
	{
		// With rotation tracking off, the head stays fixed while locked and head motion only moves
		// the pointer.
		ElrevanVrSdkCall.Instance.Head.trackRotation = false;
		ElrevanVrSdkCall.Instance.Head.transform.localEulerAngles = new Vector3 (0, 0, 0);

		ElrevanVrSdkCall.Instance.UpdateState ();
		if (ElrevanVrSdkCall.Instance.Head.videoStates.IsPlaying ())
			sphereScene.SetActive (false);

		// Captured after the reset so that Update's offsets start at zero.
		cacheHeadPos = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
		LockStatus = ScreenLockStatus.LOCK;
	}


	public void screenUnLock ()
	{
		LockStatus = ScreenLockStatus.UNLOCK;

		ElrevanVrSdkCall.Instance.Head.trackRotation = true;

		ElrevanVrSdkCall.Instance.Head.transform.Find ("CardboardReticle").transform.localEulerAngles = Vector3.zero;

		sphereScene.SetActive (true);

	}

	public static ScreenLockStatus GetLockStatus ()
	{
		return LockStatus;
	}

	float HeadOffsetX;

	public void CheckGazePosOutScreen ()
	{
		if (LockStatus != ScreenLockStatus.LOCK)
			return;
		// The ranges are checked against pointPos.x after HeadOffsetX has been subtracted. The
		// flag is only ever set true here, never cleared.
		switch (ElrevanSceneSetting.Scene) {
		case ElrevanSceneSetting.CinemaScene.REGULAR:
			if (pointPos.x >= 13.7f && pointPos.x <= 328)
				ElrevanShowGazePointControl.showGaze = true;
			break;
		case ElrevanSceneSetting.CinemaScene.IMAX:
			switch (ElrevanSceneSetting.Seat) {
			case ElrevanSceneSetting.IMAXSeat.FRONT:
				if (pointPos.x >= 15f && pointPos.x <= 324f)
					ElrevanShowGazePointControl.showGaze = true;
				break;
			case ElrevanSceneSetting.IMAXSeat.CENTER:
				if (pointPos.x >= 17f && pointPos.x <= 332f)
					ElrevanShowGazePointControl.showGaze = true;
				break;
			case ElrevanSceneSetting.IMAXSeat.REAR:
				if (pointPos.x >= -341f && pointPos.x <= -19f)
					ElrevanShowGazePointControl.showGaze = true;
				break;
			}


			break;
		case ElrevanSceneSetting.CinemaScene.HOME:

			if (pointPos.x >= 11f && pointPos.x <= 338f)
				ElrevanShowGazePointControl.showGaze = true;

			break;

		}
	}
}
