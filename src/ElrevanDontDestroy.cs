/*
 * Keeps one instance of this object alive across scene loads. On application quit it resets a
 * fixed set of PlayerPrefs entries to their starting values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanDontDestroy : MonoBehaviour
{

    private static ElrevanDontDestroy _instance;

    private float deltaTime;

    void Awake()
    {
        // Unity's bool conversion is false once the earlier instance has been destroyed, so a new
        // copy then becomes the kept instance; otherwise this duplicate is destroyed.
        if (_instance)
        {
            GameObject.DestroyObject(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        GameObject.DontDestroyOnLoad(this.gameObject);
    }


    void Start()
    {

    }

    void Update()
    {

    }

    void OnDestroy()
    {
    }
    void OnGUI()
    {
    }
	void OnApplicationQuit()
	{
		Debug.Log ("Reset flag");
		PlayerPrefs.SetInt ("2d3dToggleSetting", 0);
		PlayerPrefs.SetInt ("currentPage", 1);
		PlayerPrefs.SetInt ("MsgBarShowed_Locked", 0);
		PlayerPrefs.SetInt ("SetFreeTimerFlag", 0);
		PlayerPrefs.SetFloat ("HeadRotationY", 0);
	}

	void OnApplicationPause(bool pauseStatus) 
	{
	}
}
