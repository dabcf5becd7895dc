/*
 * Shows a rating prompt whose buttons record a ShowRating preference and then quit. On quit the
 * store page may open, and outside the editor the process is then killed. The dialog's layout and
 * icon depend on VR mode and gyroscope support.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanRatingControl : MonoBehaviour {
	public GameObject ratingDialog;
	public Text Ratingus;
	bool openUrl;
	private void checkLogoByVRMode(){
		// With GyroDetect off this is always true; otherwise it is true only on devices lacking a
		// gyroscope.
		bool isNeedBGOff = ElrevanStartControl.GyroDetect? !(SystemInfo.supportsGyroscope):true;
		// The rotated 2D layout applies outside the editor when there is no usable gyroscope, or
		// whenever VR mode is off.
		if((!Application.isEditor && isNeedBGOff) || !(ElrevanStartControl.VRMode)){
			ratingDialog.transform.GetComponent<RectTransform>().sizeDelta = new Vector2 (140f, 100f);
			ratingDialog.transform.localPosition = new Vector3 (333, 0, 0);
			ratingDialog.transform.localEulerAngles = new Vector3 (0, 0, 90);
			ratingDialog.transform.localScale = new Vector3 (8, 10, 10);
			gameObject.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/2DScreen/VU full screen_s");
		}else{
			gameObject.transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/VU full screen-02");
		}
	}
	// Use this for initialization
	void Start () {
		checkLogoByVRMode();
		Ratingus.text = "Would you mind Rating \n"
			+ "VU Cinema Free on Play store ?";
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	private void OnApplicationQuit() {
		// Set only by ClickSureButton, so only that path opens the store page.
		if(openUrl){
			 
			 string appId = string.Empty;
			 appId = "market://details?id=com.zalvonia.vr.vucinemafree";
			 
			 if (appId.Length != 0) {
			 	Application.OpenURL(appId);
			 }
		}
		// Runs after the optional page opening, so the URL request is issued before the process
		// ends.
		if(!Application.isEditor)
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	public void ClickSureButton(){
		Debug.Log("click sure!");
		if(ratingDialog != null){
			ratingDialog.SetActive(false);
		}
		if(!openUrl){
			openUrl = true;
		}
		// Sure and no-thanks both store 1; remind-later stores 0.
		PlayerPrefs.SetInt("ShowRating",1);
		Application.Quit();
	}
	
	public void ClickRemindLaterButton() {
		Debug.Log("click sure!");
		if(ratingDialog != null){
			ratingDialog.SetActive(false);
		}
		PlayerPrefs.SetInt("ShowRating",0);
		Application.Quit();
	}
	
	public void ClickNoThanksButton(){
		Debug.Log("click no thanks");
		if(ratingDialog != null){
			ratingDialog.SetActive(false);
		}
		PlayerPrefs.SetInt("ShowRating",1);
		Application.Quit();
	}
	
	public void ClickQuitButton(){
		Debug.Log("ClickQuitButton");
		Application.Quit();
	}
}
