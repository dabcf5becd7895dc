/*
 * A singleton that forwards playback control to a Java MPMP object, which is created lazily with
 * the current activity. The controls cover stopping, choosing audio tracks, choosing the player
 * engine, and reading or choosing the stream resolution. Most methods return a neutral value off
 * Android. The resolution queries attach the calling thread to the JVM when it is not the thread
 * recorded by setMainThreadId.
 */
using UnityEngine;
using System;

public partial class MpmpAndroidMethodAccess
{
	private MpmpAndroidMethodAccess ()
	{
	}
	
	private static MpmpAndroidMethodAccess instance = null;

	private AndroidJavaObject mpmp_jo;
	/// <summary>
	/// This stays 0 until setMainThreadId is called. Until then isMainThread is true only on a
	/// thread whose managed ID is 0.
	/// </summary>
	private int mainThreadId;

	private AndroidJavaObject activityContext = null;

	public static MpmpAndroidMethodAccess Instance {
		get {
			if (instance == null) {
				instance = new MpmpAndroidMethodAccess ();
			}
			return instance;
		}
	}

	public void setMainThreadId(int id) {
		mainThreadId = id;
	}
	
	public bool isMainThread() {
		PrintElrevanDebugTrace ("thread current:main: " + System.Threading.Thread.CurrentThread.ManagedThreadId + ", " + mainThreadId);
		return (System.Threading.Thread.CurrentThread.ManagedThreadId == mainThreadId);
	}

	public void stop() {
		if (!isAndroidPlatform ())
			return;
		PrintElrevanDebugTrace ();

		mpmpObject().Call("Stop");
	}

	/// <summary>
	/// This reports 0 tracks off Android.
	/// </summary>
	public int GetAudioTrackCount () {
		if (!isAndroidPlatform ())
			return 0;
		int track = mpmpObject().Call<int>("GetAudioTrackCount");
		PrintElrevanDebugTrace ("track:" + track);
		return track;
	}

	public int GetSelectedAudioTrack () {
		if (!isAndroidPlatform ())
			return 0;

		int selected = mpmpObject().Call<int>("GetSelectedAudioTrack");
		PrintElrevanDebugTrace ("track:" + selected);
		return selected;
	}

	public void SelectAudioTrack (int track) {
		if (!isAndroidPlatform ())
			return;
		PrintElrevanDebugTrace ("track:" + track);
		mpmpObject().Call("SelectTrack", track);
	}

	public void setMediaPlayer (IjkMediaPlayer player) {
		if (!isAndroidPlatform ())
			return;
		PrintElrevanDebugTrace("player:" + player);
		// The player enum is sent to Java as its underlying integer value.
		int p = (int) player;
		mpmpObject().Call("setMediaPlayer", p);
	}

	public int getMpdCurrentResolution() {
		if (!isAndroidPlatform ())
			return 0;
		
		PrintElrevanDebugTrace ();
		int res;
		// A thread other than the recorded main thread is attached before the Java call and
		// detached afterwards.
		if (!isMainThread ()) {
			PrintElrevanDebugTrace ("AndroidJNI.AttachCurrentThread");
			AndroidJNI.AttachCurrentThread ();
			res = mpmpObject ().Call<int> ("getCurrentVideoResolution");
			PrintElrevanDebugTrace ("AndroidJNI.DetachCurrentThread");
			AndroidJNI.DetachCurrentThread ();
		} else {
			PrintElrevanDebugTrace ("in main thread");
			res = mpmpObject ().Call<int> ("getCurrentVideoResolution");
		}
		return res;
	}

	public int[] getMpdResolutionList () {
		if (!isAndroidPlatform ()) {
			return (new int[0]);
		}

		PrintElrevanDebugTrace ();
		int[] data;

		if (!isMainThread ()) {
			PrintElrevanDebugTrace ("AndroidJNI.AttachCurrentThread");
			AndroidJNI.AttachCurrentThread ();
			data = mpmpObject ().Call<int[]> ("getVideoResolutionList");
			PrintElrevanDebugTrace ("AndroidJNI.DetachCurrentThread");
			AndroidJNI.DetachCurrentThread ();
		} else {
			PrintElrevanDebugTrace ("in main thread");
			data = mpmpObject ().Call<int[]> ("getVideoResolutionList");
		}

		// A null array from Java becomes an empty array, so callers can always read Length.
		if (data == null) {
			PrintElrevanDebugError ("data is null?" + (data == null));
			return (new int[0]);
		}

		PrintElrevanDebugTrace (" data.Length:" + data.Length);
		return data;
	}

	public void setVideoSelectedTrack(int resolution) {
		PrintElrevanDebugTrace ("resolution:" + resolution);
		if (!isAndroidPlatform ()) {
			return;
		}

		// A resolution of 0 switches to automatic selection. Any other value, such as 2, is passed
		// to setVideoSelectedTrack as is.
		if (resolution == 0) {
			PrintElrevanDebugTrace ("call setVideoSelectedAuto");
			mpmpObject().Call("setVideoSelectedAuto");
		} else {
			PrintElrevanDebugTrace ("call setVideoSelectedTrack");
			mpmpObject().Call("setVideoSelectedTrack", resolution);
		}
	}



	private bool isAndroidPlatform() {
		if (Application.platform != RuntimePlatform.Android) {
			PrintElrevanDebugError ("This is NOT Android device");
			return false;
		}
		return true;
	}



	/// <summary>
	/// The activity is cached once found. If an exception occurs, it is reset to null so that a
	/// later call can try again.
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

	/// <summary>
	/// This instance-level object is separate from the static one in MediaPlayerSelect, even though
	/// both are built from the same Java class.
	/// </summary>
	private AndroidJavaObject mpmpObject() {
		if (mpmp_jo == null) {
			PrintElrevanDebugTrace ();
			mpmp_jo = new AndroidJavaObject ("org.monoflow.media.MPMP", GetActivityContext ());
		}
		PrintElrevanDebugTrace ("mpmp_jo hash:" + mpmp_jo.GetHashCode ());
		return mpmp_jo;
	}
}
