/*
 * Loads the video path saved in PlayerPrefs into the MPMP player at start. It then draws a
 * smoothed frame time, the frame rate and GvrViewer's stereo screen scale on screen.
 */
using UnityEngine;
using monoflow;

public class TEST2 : MonoBehaviour {
	public MPMP VideoManager;
	private float deltaTime = 0.0f;
	GUIStyle gs = new GUIStyle();

	void Start () {
		string VideoPath = PlayerPrefs.GetString( "videoPath" );
		gs.fontSize = 50;
		gs.normal.textColor = Color.white;
		VideoManager.videoPath = VideoPath;
		VideoManager.Load ();
	}

	void Update () {
		// Exponential moving average that moves 10% toward each new frame time. From 0 with 0.016
		// s frames, the first value is 0.0016.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI () {
		float msec = deltaTime * 1000.0f;
		// Float division, so a deltaTime of 0 gives infinity rather than an exception.
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(new Rect(50, 50, 200, 50), text, gs);

		GUI.Label (new Rect (50, 100, 200, 50), GvrViewer.Instance.StereoScreenScale.ToString(), gs);
	}
}
