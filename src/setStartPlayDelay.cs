/*
 * Lets UI code save the delay before playback starts in PlayerPrefs and ask the Android plugin for
 * the MPD resolution list.
 */
using UnityEngine;

public class setStartPlayDelay : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}

	public void onSetPlayDelaySeconds(float delay)
	{
		Debug.Log ("elrevan_tag  set PlayDelaySeconds:"+delay);
		PlayerPrefs.SetFloat ("PlayDelaySeconds", delay);
	}

	public void getMpdResolutionList()
	{
		MpmpAndroidMethodAccess.Instance.getMpdResolutionList();	//for android only
	}

}
