/*
 * When enabled, leaves its GameObject active only if SourceList's current source type appears in
 * activeOnTheseSources, and otherwise deactivates it, including when the array is empty.
 */
using UnityEngine;

public class EnableBySource : MonoBehaviour {
	public SourceList.SourceType[] activeOnTheseSources;
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable(){
        Debug.Log("OnEnable");
		foreach(SourceList.SourceType type in activeOnTheseSources){
			if(SourceList.Instance.CurrentData.sourceType == type){
				Debug.Log("active");
				gameObject.SetActive(true);
				return;
			}
		}
        Debug.Log("active false");
        gameObject.SetActive(false);
	}

	void OnDisable()
	{
		
	}
}
