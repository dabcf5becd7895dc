/*
 * A MonoBehaviour that forwards the choice of player engine, as an integer, to a Java MPMP object
 * built with the current Android activity. Start and Update are empty. All the work happens in
 * SetVideoPlayer, which builds the Java object on first use.
 */
using UnityEngine;
using System;

using ElrevanTv20Lib;

public partial class MediaPlayerSelect : MonoBehaviour {

	private AndroidJavaObject activityContext = null;
	/// <summary>
	/// This is static, so every MediaPlayerSelect component shares one Java object.
	/// </summary>
	private static AndroidJavaObject mpmp_jo = null;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The integer is passed to Java as is, without any check. In the editor nothing is sent.
	/// </summary>
	public void SetVideoPlayer(int i) {
		if (Application.isEditor) {
			PrintElrevanDebugTrace ("Application.isEditor");
			return;
		}
		mpmpObject().Call("setMediaPlayer", i);
	}


	private AndroidJavaObject mpmpObject() {
		PrintElrevanDebugTrace ();
		if (mpmp_jo == null) {
			mpmp_jo = new AndroidJavaObject ("org.monoflow.media.MPMP",
				GetActivityContext ());
		}
		return mpmp_jo;
	}

	/// <summary>
	/// The activity is cached after the first success. After an exception it stays null, so the
	/// next call tries again.
	/// </summary>
	private AndroidJavaObject GetActivityContext()
	{
		if (activityContext == null) {
			try {
				using(AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					activityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

					if (activityContext == null) {
						PrintElrevanDebugError ("activityContext == null");
					} else {
						PrintElrevanDebugTrace ("setContext type:" + activityContext.GetType () + " class:" + activityContext.GetRawClass ());
					}
				}
			}
			catch (AndroidJavaException e) {
				activityContext = null;
				PrintElrevanDebugError("Exception while connecting to the Activity: " + e);
			}
		}

		return activityContext;
	}
}
