/*
 * Shows the outline only on whichever of the Yes and No options is currently selected in the event
 * system, checking each frame while the confirm canvas is active. The two option objects are
 * looked up once in Start by their fixed child path under the canvas.
 */
using UnityEngine;

public class ElrevanGamePadConfirmOutlineCtrl : MonoBehaviour {

	public GameObject canvasGamePadConfirm;

	private GameObject optionYes;
	private GameObject optionNo;

	// Use this for initialization
	void Start () {
		optionYes = canvasGamePadConfirm.transform.FindChild("Panel").FindChild("Option").FindChild("Yes").gameObject;
		optionNo = canvasGamePadConfirm.transform.FindChild("Panel").FindChild("Option").FindChild("No").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		checkOutline ();
	}

	private void checkOutline () {
		if (canvasGamePadConfirm.activeInHierarchy) {
			if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == optionYes) {
				optionYes.GetComponent<UnityEngine.UI.Outline>().enabled = true;
				optionNo.GetComponent<UnityEngine.UI.Outline>().enabled = false;
			} else if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == optionNo) {
				optionYes.GetComponent<UnityEngine.UI.Outline>().enabled = false;
				optionNo.GetComponent<UnityEngine.UI.Outline>().enabled = true;
			} else {
				optionYes.GetComponent<UnityEngine.UI.Outline>().enabled = false;
				optionNo.GetComponent<UnityEngine.UI.Outline>().enabled = false;
			}
		}
	}
}
