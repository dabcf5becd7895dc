/*
 * On Start, reads a fixed JPEG from device storage through WWW and, once the load finishes, sets
 * it as the main texture of targetSphere's material.
 */
using UnityEngine;
using System.Collections;

public class LoadImg : MonoBehaviour {
	public GameObject targetSphere;
	// Use this for initialization
	void Start () {
		string url = "file:///sdcard/DCIM/360img.jpg";
		StartCoroutine(LoadImage(url));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator LoadImage(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		targetSphere.gameObject.GetComponent<Renderer>().material.mainTexture = www.texture;
		www.Dispose();
	}	
}
