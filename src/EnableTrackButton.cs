using UnityEngine;

public class EnableTrackButton : MonoBehaviour {
    public GameObject[] objects;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        foreach (GameObject go in this.objects)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }
    }
}
