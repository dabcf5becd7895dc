/*
 * Changes a seat-picker background to match the focused IMAX seat. Start loads the four textures
 * from Resources once into static fields that all instances share, and GetFocus and LostFocus pass
 * an int to ChangeSeatSelectionBackground.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanSeatSettingEvent : MonoBehaviour
{

	public GameObject seatBgObj;

	/// <summary>
	/// Null checks in Start mean only the first instance loads these textures.
	/// </summary>
	private static Texture2D iconSeatDefault = null;
	private static Texture2D iconSeatFront;
	private static Texture2D iconSeatCenter;
	private static Texture2D iconSeatRear;

	void Start ()
	{
		if (iconSeatDefault == null) {
			iconSeatDefault = (Texture2D)Resources.Load ("icon/icon_imax_seat_bg");
		}
		if (iconSeatFront == null) {
			iconSeatFront = (Texture2D)Resources.Load ("icon/icon_imax_seat_front");
		}
		if (iconSeatCenter == null) {
			iconSeatCenter = (Texture2D)Resources.Load ("icon/icon_imax_seat_center");
		}
		if (iconSeatRear == null) {
			iconSeatRear = (Texture2D)Resources.Load ("icon/icon_imax_seat_rear");
		}
	}

	void Update ()
	{

	}

	public void GetFocus (int seat)
	{
		ChangeSeatSelectionBackground (seat);
	}

	public void LostFocus ()
	{
		// -1 matches no seat value, so it falls through to the default background.
		ChangeSeatSelectionBackground (-1);
	}

	private void ChangeSeatSelectionBackground (int seat)
	{
		Debug.Log ("ChangeSeatSelectionBackground : " + seat);
		// Seat ints are compared with IMAXSeat values, and any unmatched int, such as -1, gets the
		// default texture.
		switch (seat) {
		default:
			seatBgObj.GetComponent<RawImage> ().texture = iconSeatDefault;
			break;
		case (int)ElrevanSceneSetting.IMAXSeat.FRONT:
			seatBgObj.GetComponent<RawImage> ().texture = iconSeatFront;
			break;
		case (int)ElrevanSceneSetting.IMAXSeat.CENTER:
			seatBgObj.GetComponent<RawImage> ().texture = iconSeatCenter;
			break;
		case (int)ElrevanSceneSetting.IMAXSeat.REAR:
			seatBgObj.GetComponent<RawImage> ().texture = iconSeatRear;
			break;
		}
	}
}
