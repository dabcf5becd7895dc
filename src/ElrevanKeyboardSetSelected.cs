using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ElrevanKeyboardSetSelected : MonoBehaviour 
{

    public GameObject keyboard;

    // Use this for initialization
    void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnEnable()
    {
        Debug.Log("keyboard shift alt toggled");
        EventSystem.current.SetSelectedGameObject(null); 
    }
}
