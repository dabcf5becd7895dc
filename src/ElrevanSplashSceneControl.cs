using UnityEngine;
using UnityEngine.UI;

/* Script Usage:
 * Start : Preload next scene and attach in async operation
 * */
public class ElrevanSplashSceneControl : MonoBehaviour
{
    private AsyncOperation asyncOp;
    public GameObject button;

    private string buttonText;
    private float progress;
    // Use this for initialization
    void Start()
    {
        Debug.Log("SplashSceneControl Start");
        asyncOp = Application.LoadLevelAsync("VideoSelect");
        asyncOp.allowSceneActivation = false;
    }

    public void ClickButton()
    {
        if (asyncOp.progress >= 0.9f)
        {
            asyncOp.allowSceneActivation = true;
        }
        else
        {
            return;
        }
    }

	// Update is called once per frame
	void Update () {
        if (asyncOp.progress < 0.9f)
        {
            progress = asyncOp.progress * 100;
            progress = Mathf.Floor(progress); // truncate float to int
            buttonText = "Loading...(" + progress + " % )";
        }
        else
        {
            buttonText = "OK";
        }

        button.transform.GetChild(0).GetComponent<Text>().text = buttonText;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
