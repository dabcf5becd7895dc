/*
 * Shows an icon for the current cinema scene. On enable it reads the scene and the IMAX seat from
 * the ElrevanSceneSetting component and turns them into an index. It then loads the matching
 * sprite from Resources into this object's Image.
 */
using UnityEngine;

public class Elrevan2DSceneIconControl : MonoBehaviour {
	// 	Private
	GameObject elrevanSetting;
	
	/// <summary>
	/// Static, so every instance shares the last index set.
	/// </summary>
	private static int sceneIndex = 0;

	/// <summary>
	/// The order must match the indexes produced by getCurrentScene: 0 regular, 1 to 3 IMAX front,
	/// middle and rear, 4 home.
	/// </summary>
	private static readonly string[] sceneNormalIcons = new string[]{"icon/2DScreen/icon_regular","icon/2DScreen/icon_imaxfront","icon/2DScreen/icon_imaxmiddle","icon/2DScreen/icon_imaxrear","icon/2DScreen/icon_livingroom" };

	void Awake () {
		elrevanSetting = GameObject.Find("ElrevanSettings").gameObject;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable () {
		setSceneIndex (getCurrentScene ());
	}

	/// <summary>
	/// idx must be in 0 to 4; any other value makes the array lookup in setCurrentSceneIcon throw.
	/// </summary>
	public void setSceneIndex (int idx) {
		sceneIndex = idx;
		setCurrentSceneIcon ();
	}

	public int getSceneIndex () {
		return sceneIndex;
	}

	/// <summary>
	/// Worked mapping: IMAX with the REAR seat gives 3, and IMAX with any seat other than FRONT or
	/// REAR gives 2.
	/// </summary>
	private int getCurrentScene () {
		int sceneIdx = 0;
		// Using ElrevanSettings
		switch (elrevanSetting.GetComponent<ElrevanSceneSetting> ().GetCinemaScene ()) {
		case ElrevanSceneSetting.CinemaScene.REGULAR:
			sceneIdx = 0;
			break;
		case ElrevanSceneSetting.CinemaScene.IMAX:
			switch (elrevanSetting.GetComponent<ElrevanSceneSetting> ().GetImaxSeat ()) {
			case ElrevanSceneSetting.IMAXSeat.FRONT:
				sceneIdx = 1;
				break;
			case ElrevanSceneSetting.IMAXSeat.REAR:
				sceneIdx = 3;
				break;
			default:
				sceneIdx = 2;
				break;
			}
			break;
		case ElrevanSceneSetting.CinemaScene.HOME:
			sceneIdx = 4;
			break;
		// NONE and unknown scenes keep the initial 0, which shows the regular icon.
		case ElrevanSceneSetting.CinemaScene.NONE:
		default:
			break;
		}
		return sceneIdx;
	}

	private void setCurrentSceneIcon () {
		// Resources.Load returns null for a missing path, which leaves the Image without a sprite.
		gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sceneNormalIcons[sceneIndex]);
	}

}
