/*
 * Fades a UI Image's alpha in coroutines that callers start and then poll through GetFadeEndFlag.
 * StartFadeOut and StartFadeOutWithRange raise alpha toward opaque, while StartFadeIn and
 * StartFadeInWithRange lower it. Each one first snaps alpha to its starting value and then steps
 * it once per wait until the target is reached or passed. The step timings are fixed in Start, so
 * the durations must be set before then.
 */
using UnityEngine;
using System.Collections;

public class ElrevanFadeControl : MonoBehaviour {

	public GameObject fadeImage;

	public float fadeOutDuration = 0.5f;
	public float fadeInDuration = 0.5f;

	Color tmpColor;

	float fadeOutStep;
	float fadeInStep;
	/// <summary>
	/// Shared by all four coroutines, so if two run at once the flag follows whichever one started
	/// or finished last.
	/// </summary>
	bool fadeEndFlag;
	// Use this for initialization
	void Start () {
		// Each wait is a twentieth of the duration, matching the 0.05 alpha step. With 0.5 s,
		// twenty waits of 0.025 s take alpha from 0 to 1 in about half a second, plus frame
		// delays.
		fadeOutStep = fadeOutDuration * 0.05f;
		fadeInStep = fadeInDuration * 0.05f;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool GetFadeEndFlag(){
		return fadeEndFlag;
	}
	public IEnumerator StartFadeOut(){

		tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image>().color;
		tmpColor.a = 0;
		fadeImage.GetComponent<UnityEngine.UI.Image>().color = tmpColor;

		fadeEndFlag = false;
		while (true) {
			yield return new WaitForSeconds (fadeOutStep);
			tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image> ().color;
			tmpColor.a = tmpColor.a + 0.05f;
			fadeImage.GetComponent<UnityEngine.UI.Image> ().color = tmpColor;

			if (tmpColor.a >= 1) {
				fadeEndFlag = true;
				break;
			}
		}
	}

	public IEnumerator StartFadeIn(){

		tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image>().color;
		tmpColor.a = 1;
		fadeImage.GetComponent<UnityEngine.UI.Image>().color = tmpColor;

		fadeEndFlag = false;
		while (true) {
			yield return new WaitForSeconds (fadeInStep);
			tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image> ().color;
			tmpColor.a = tmpColor.a - 0.05f;
			fadeImage.GetComponent<UnityEngine.UI.Image> ().color = tmpColor;

			if (tmpColor.a <= 0) {
				fadeEndFlag = true;
				break;
			}
		}
	}

	public IEnumerator StartFadeOutWithRange(float maxAlpha, float minAlpha){

		// Reduces to (maxAlpha - minAlpha) * 0.05 while the duration is unchanged since Start, so
		// the range is also covered in twenty steps; for 0.8 and 0.2, each step is 0.03.
		float AlphaStep = ((maxAlpha - minAlpha) / fadeOutDuration) * fadeOutStep;

		tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image>().color;
		tmpColor.a = minAlpha;
		fadeImage.GetComponent<UnityEngine.UI.Image>().color = tmpColor;

		fadeEndFlag = false;
		while (true) {
			yield return new WaitForSeconds (fadeOutStep);
			tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image> ().color;
			tmpColor.a = tmpColor.a + AlphaStep;
			fadeImage.GetComponent<UnityEngine.UI.Image> ().color = tmpColor;

			if (tmpColor.a >= maxAlpha) {
				fadeEndFlag = true;
				break;
			}
		}
	}

	public IEnumerator StartFadeInWithRange(float maxAlpha, float minAlpha){

		float AlphaStep = ((maxAlpha - minAlpha) / fadeInDuration) * fadeInStep;

		tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image>().color;
		tmpColor.a = maxAlpha;
		fadeImage.GetComponent<UnityEngine.UI.Image>().color = tmpColor;

		fadeEndFlag = false;
		while (true) {
			yield return new WaitForSeconds (fadeInStep);
			tmpColor = fadeImage.GetComponent<UnityEngine.UI.Image> ().color;
			tmpColor.a = tmpColor.a - AlphaStep;
			fadeImage.GetComponent<UnityEngine.UI.Image> ().color = tmpColor;

			if (tmpColor.a <= minAlpha) {
				fadeEndFlag = true;
				break;
			}
		}
	}
}
