/*
 * A guide panel that, on start, finds the scene's settings object and its own lock panel. When
 * disabled, it signals that video control is ready and destroys itself. A toggle saves a
 * no-show-again flag.
 */
using UnityEngine;
using YoutubeExtractor;
using System.Security.Principal;
using UnityEngine.UI;

public class ElrevanUserGuide : MonoBehaviour
{
    GameObject elrevanSettings = null;
    GameObject lockUnlockPanel = null;

    // Use this for initialization
    void Start()
    {               
        elrevanSettings = GameObject.Find("ElrevanSettings").gameObject;
        lockUnlockPanel = gameObject.transform.FindChild("LockUnlockPanel").gameObject;
       
        // The ControlPanel lookup runs only when this object has more than two children.
        if (gameObject.transform.childCount > 2)
            gameObject.transform.FindChild("ControlPanel").gameObject.transform.GetChild(1).gameObject.SetActive(true);
           
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    void OnDisable()
    {
        elrevanSettings.GetComponent<ElrevanSceneSetting>().videoControlReady();
        Destroy(gameObject.gameObject);
    }

    public void toggleNoShowAgain()
    {
        if (lockUnlockPanel.transform.FindChild("Toggle").gameObject.GetComponent<Toggle>().isOn)
        {
            // Stored as 1 or 0 because PlayerPrefs has no boolean type.
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
        }
        else
        {
            PlayerPrefs.SetInt("toggleNoShowAgain", 0);
        }
    }
}
