/*
 * Locks the view in place and unlocks it when the head is turned sharply. screenLock stops head
 * tracking, zeroes HeadObj, hides SphereScene and sets the BUSY state; screenUnLock reverses all
 * of that. While BUSY, Update alternates two coroutines through paired flags. upHeadMove samples
 * rotation until one step exceeds SetDistance. upHeadLockMove then sums rotation over a 0.3 second
 * window and either reaches DONE, which Update turns into an unlock, or hands control back to
 * upHeadMove.
 */
using UnityEngine;
using System.Collections;


public class ElrevanVideoScreenLock : MonoBehaviour {


	public GameObject HeadObj;
    public GameObject SphereScene;


	private GameObject canvasUnlockMessage;
	private enum HeadLockStatus {
		WAITING,
		BUSY,
		DONE
	};

	private HeadLockStatus eHeadLockStatus = HeadLockStatus.WAITING;

	// Use this for initialization
	void Start () {
		// Needs a direct child named CanvasUnlockMessage; if it is missing, reading gameObject
		// from the null result throws.
		canvasUnlockMessage = transform.Find ("CanvasUnlockMessage").gameObject;
	}

    // Update is called once per frame
    void Update () {
		switch (eHeadLockStatus) {
		case HeadLockStatus.WAITING:
			if (gameObject.activeSelf == false || bLockstatus == true) {
				screenUnLock ();
			}
			break;
		case HeadLockStatus.BUSY:
			if (bLockstatus == true) {
				// bHeadM is cleared as soon as upHeadMove starts and set again only if that run
				// does not trigger, so at most one scan runs at a time. After a trigger it stays
				// false until the second stage ends.
				if (bHeadM == true && bHeadM_2 == true) {
					StartCoroutine ("upHeadMove");
					bHeadM = false;
				}

				// HeadLockFlag_2 gates upHeadLockMove the same way. upHeadMove sets it to start
				// the second stage, and each sample sets it again while the window is still open.
				if (HeadLockFlag == true && HeadLockFlag_2 == true) {
					StartCoroutine ("upHeadLockMove");
					HeadLockFlag_2 = false;
				}
			}
			break;
		case HeadLockStatus.DONE:	
			screenUnLock ();
			break;
		}
    }

    private Vector3 preRotation = Vector3.zero;
    private Vector3 currRotation = Vector3.zero;
    private Vector3 preLockRotation = Vector3.zero;
	private Vector3 currLockRotation = Vector3.zero;

    private bool bHeadM = true;
	private bool bHeadM_2 = true;

    private bool bLockstatus = false;
    private bool HeadLockFlag = false;
	private bool HeadLockFlag_2 = false;

    public float SetTimerForDis = 3.0f;
    public float SetTimerForScan = 0.3f;
    public float SetDistance = 18.0f;

    public float totalfmove = 0;
    private static float settotalMoveTime = 0;

    public float aa = 0;
    public float bb = 0;
    public float cc = 0;

    /// <summary>
    /// Takes an absolute angle difference in 0..360 and returns the shorter way round. For example,
    /// a change from 355 to 5 degrees gives a difference of 350, which counts as 10.
    /// </summary>
    float foldAngle(float a)
    {
        if (a > 180)
        {
            return 360 - a;
        }
        else
        {
            return a;
        }
    }

    /// <summary>
    /// Only pitch (x) and yaw (y) count, combined as a Euclidean distance, so roll is ignored. For
    /// example, differences of 12 and 16 give sqrt(144+256) = 20, which exceeds the default
    /// SetDistance of 18.
    /// </summary>
    float calmove(Vector3 a,Vector3 b)
    {

        float x = foldAngle(Mathf.Abs(a.x-b.x));
        float y = foldAngle(Mathf.Abs(a.y-b.y));

        float f = Mathf.Sqrt(x * x + y * y);
        aa = x;
        bb = y;
        cc = f;
        return f;
    }

    IEnumerator upHeadLockMove()
    {
        yield return new WaitForSeconds(0.01f);
		ElrevanVrSdkCall.Instance.UpdateState();
		currLockRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
        float fmove = calmove(preLockRotation, currLockRotation);

        totalfmove += fmove;



        // Inside the window, each sample adds its step and requests the next one. After the window
        // closes, a total above 53 degrees with the device not lying flat unlocks the view.
        // Otherwise the total is reset, preRotation takes a new baseline and the first stage
        // resumes.
        if (Time.realtimeSinceStartup > settotalMoveTime)
        {
            Debug.Log("Distance :" + totalfmove);
            if (totalfmove > 53f && Input.deviceOrientation != DeviceOrientation.FaceUp && Input.deviceOrientation != DeviceOrientation.FaceDown)
            {
                Debug.Log("UnLock Head");
				Debug.Log("currLockRotation : " + currLockRotation);
				Debug.Log("preLockRotation : " + preLockRotation);
                bHeadM = true;
                bHeadM_2 = true;
                HeadLockFlag_2 = false;
				eHeadLockStatus = HeadLockStatus.DONE;
                yield return true;

            }
            else
            {
                totalfmove = 0;

                Debug.Log("Still dect!");
				ElrevanVrSdkCall.Instance.UpdateState();
				preRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
                bHeadM = true;
                bHeadM_2 = true;
                HeadLockFlag_2 = false;
                yield return true;
            }
        }
        else
        {
            preLockRotation = currLockRotation;
            HeadLockFlag_2 = true;
        }
    }

    IEnumerator upHeadMove()
    {
        yield return new WaitForSeconds(SetTimerForScan);
		ElrevanVrSdkCall.Instance.UpdateState ();
		currRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
        float fmove = calmove(preRotation, currRotation);

        // Only screenLock sets HeadLockFlag, so this stage cannot fire while unlocked. The
        // FaceUp/FaceDown check ignores movement while the device lies flat.
        if ((fmove > SetDistance) && HeadLockFlag && Input.deviceOrientation != DeviceOrientation.FaceUp && Input.deviceOrientation != DeviceOrientation.FaceDown)
        {
			ElrevanVrSdkCall.Instance.UpdateState ();
			preLockRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;

            // Time.realtimeSinceStartup is unaffected by Time.timeScale, so the window lasts 0.3
            // real seconds even if the game is slowed or paused.
            settotalMoveTime = Time.realtimeSinceStartup + 0.3f;
            totalfmove = 0;
            HeadLockFlag_2 = true;
            Debug.Log("Start Head Lock Move Trick");
            yield return true;
        }
        else
        {
            preRotation = currRotation;
            bHeadM = true;
        }
    }

    public void screenLock()
    {
        Debug.Log("screenLock");
		ElrevanVrSdkCall.Instance.Head.trackRotation = false;
		ElrevanVrSdkCall.Instance.Head.trackPosition = false;

		ElrevanVrSdkCall.Instance.UpdateState ();
		preRotation = ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles;
        bLockstatus = true;
        bHeadM = true;
        bHeadM_2 = true;
        HeadLockFlag = true;
		eHeadLockStatus = HeadLockStatus.BUSY;


        HeadObj.transform.localEulerAngles = new Vector3(0, 0, 0);
        HeadObj.transform.localPosition = new Vector3(0, 0, 0);
        SphereScene.SetActive(false);
    }

    public void screenUnLock()
    {
        Debug.Log("screenUnLock");
        bLockstatus = false;
        bHeadM = false;
        HeadLockFlag = false;
		eHeadLockStatus = HeadLockStatus.WAITING;
        canvasUnlockMessage.SetActive(false);
		ElrevanVrSdkCall.Instance.Head.trackRotation = true;
		ElrevanVrSdkCall.Instance.Head.trackPosition = true;

        SphereScene.SetActive(true);
	}

	public void screenUnLockMsg(bool bShow) {
		canvasUnlockMessage.SetActive(bShow);
	}

}
