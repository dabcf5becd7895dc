/*
 * Drives a scene picker whose buttons in sceneOptionList each stand for one cinema layout, matched
 * by position 0 to 4. The selected index is stored in an Elrevan2DSceneIconControl component
 * rather than here. onClickScene writes the index there, sceneChange applies the matching scene
 * and seat through ElrevanSceneSetting, and updateCurrentScene reads the index back to redraw the
 * icons. While the picker is enabled the video control canvas is hidden, and disabling shows it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanSceneSelectControl : MonoBehaviour {
    public GameObject canvasVideoControl;
    public GameObject gameObjectWithElrevan2DSceneIconControl;
    public GameObject elrevanSetting;

    private GameObject videoCtrlSys;
    private int sceneIdx;

    public GameObject[] sceneOptionList;

    /// <summary>
    /// Highlight and normal sprite paths under Resources, matched to buttons by array position.
    /// sceneOptionList may hold at most five entries, or updateCurrentScene reads past the end of
    /// these arrays.
    /// </summary>
    private static readonly string[] sceneHighlightIcons = new string[] {
        "icon/2DScreen/btn_regular_h-01",
        "icon/2DScreen/btn_imaxfront_f-01",
        "icon/2DScreen/btn_imaxmiddle_f-01",
        "icon/2DScreen/btn_imaxrear_f-01",
        "icon/2DScreen/btn_livingroom_f-01"
    };

    private static readonly string[] sceneNormalIcons = new string[] {
        "icon/2DScreen/btn_regular-01",
        "icon/2DScreen/btn_imaxfront-01",
        "icon/2DScreen/btn_imaxmiddle-01",
        "icon/2DScreen/btn_imaxrear-01",
        "icon/2DScreen/btn_livingroom-01"
    };

    private void Awake() {

    }

    private void Start() {

    }

    private void Update() {

    }

    private void OnEnable() {
        canvasVideoControl.SetActive(false);
        // The icons are redrawn on each enable from the index stored in the other component, not
        // from state kept here.
        updateCurrentScene();
    }

    private void OnDisable() {
        canvasVideoControl.SetActive(true);
    }

    public void onClickScene(int idx) {
        // Clicking the button of the scene already in use does nothing, so that scene is not
        // applied a second time.
        if (idx != gameObjectWithElrevan2DSceneIconControl.GetComponent<Elrevan2DSceneIconControl>().getSceneIndex()) {
            // Different scene index selected
            gameObjectWithElrevan2DSceneIconControl.GetComponent<Elrevan2DSceneIconControl>().setSceneIndex(idx);
            // The index is stored before this call because updateCurrentScene reads it back from
            // the component instead of using idx.
            sceneChange(idx);
            updateCurrentScene();
        } else {
            // Same index of current scene selected
            return;
        }
    }

    private void updateCurrentScene() {
        sceneIdx = gameObjectWithElrevan2DSceneIconControl.GetComponent<Elrevan2DSceneIconControl>().getSceneIndex();
        for (int i = 0; i < sceneOptionList.Length; i++) {
            // Example: with a stored index of 2, button 2 gets sceneHighlightIcons[2] and buttons
            // 0, 1, 3 and 4 each get their own entry from sceneNormalIcons.
            if (sceneIdx == i) // Current scene
                sceneOptionList[i].GetComponent<Image>().sprite = Resources.Load<Sprite>(sceneHighlightIcons[sceneIdx]);
            else
                sceneOptionList[i].GetComponent<Image>().sprite = Resources.Load<Sprite>(sceneNormalIcons[i]);
        }
    }

    /// <summary>
    /// Maps a button position to a CinemaScene and IMAXSeat pair; the regular and home layouts pass
    /// NONE as the seat. An index outside 0 to 4 reaches default and changes nothing, although
    /// onClickScene has already stored it.
    /// </summary>
    private void sceneChange(int idx) {
        switch (idx) {
            case 0: // Normal Screen
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.REGULAR, (int)ElrevanSceneSetting.IMAXSeat.NONE);
                break;

            case 1: // IMAX Front
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.IMAX, (int)ElrevanSceneSetting.IMAXSeat.FRONT);
                break;

            case 2: // IMAX Middle
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.IMAX, (int)ElrevanSceneSetting.IMAXSeat.CENTER);
                break;

            case 3: // IMAX Rear
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.IMAX, (int)ElrevanSceneSetting.IMAXSeat.REAR);
                break;

            case 4: // Living Room
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)ElrevanSceneSetting.CinemaScene.HOME, (int)ElrevanSceneSetting.IMAXSeat.NONE);
                break;

            default: // Do nothing
                break;
        }
    }
}
