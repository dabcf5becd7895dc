/*
 * Logs diagnostic information whenever the UI event system sends a navigation move to the selected
 * object this component sits on. It logs the move direction, the parent object, and which
 * Selectable, if any, lies in each of the four directions from the Button on the same object. It
 * only reads and logs and does not change the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;

public class ElrevanButtonBehavior : MonoBehaviour ,IMoveHandler
{
	// Use this for initialization
	void Start () {
	}
		
	// Update is called once per frame
	void Update () {
	}

	public void OnMove(AxisEventData eventData) {
		var dir = eventData.moveDir;
		Debug.Log ("OnMoveOnMoveOnMoveOnMoveOnMoveOnMoveOnMove");
		Debug.Log (dir);
		Debug.Log ("This GameObject is " + gameObject.transform.parent.gameObject);

		var currentButton = gameObject.GetComponent<Button> ();
		Debug.Log ("currentButton is null?" + (currentButton == null));
		// The FindSelectableOn calls return null when there is no neighbour in that direction,
		// which the null checks below report.
		Selectable downButton = currentButton.FindSelectableOnDown();
		Debug.Log ("downButton is null?" + (downButton == null));
		Selectable upButton = currentButton.FindSelectableOnUp();
		Debug.Log ("upButton is null?" + (upButton == null));
		Selectable leftButton = currentButton.FindSelectableOnLeft();
		Debug.Log ("leftButton is null?" + (leftButton == null));
		Selectable rightButton = currentButton.FindSelectableOnRight();
		Debug.Log ("rightButton is null?" + (rightButton == null));

		Debug.Log ("downButton :" + (downButton != null ? downButton.name : "null"));
		Debug.Log ("upButton :" + (upButton != null ? upButton.name : "null"));
		Debug.Log ("leftButton :" + (leftButton != null ? leftButton.name : "null"));
		Debug.Log ("rightButton :" + (rightButton != null ? rightButton.name : "null"));
	}
}
