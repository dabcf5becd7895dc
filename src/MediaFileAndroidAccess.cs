/*
 * Wraps a single Java media-file handler, obtained from its static getInstance. The wrapper can
 * start its discovery service and read the video paths it has found. Off Android the handler is
 * never created. All public calls catch exceptions and log them instead of throwing.
 */
using UnityEngine;
using System;

public partial class MediaFileAndroidAccess
{
	private MediaFileAndroidAccess ()
	{
	}

	private static MediaFileAndroidAccess instance = null;

	private AndroidJavaObject mMediaFileHandler;

	private bool isInited = false;

	public bool IsInited {
		get {
			return isInited;
		}
	}

	public static MediaFileAndroidAccess Instance {
		get {
			if (instance == null) {
				instance = new MediaFileAndroidAccess ();
			}
			return instance;
		}
	}

	/// <summary>
	/// This returns null on any platform other than Android. Otherwise the handler is fetched once
	/// and cached for later calls.
	/// </summary>
	private AndroidJavaObject getMediaFileHandlerObject ()
	{
		if (!checkPlatform ()) {
			return null;
		}

		if (mMediaFileHandler == null) {
			using (AndroidJavaClass mediaFileHandlerClass = new AndroidJavaClass ("org.videolan.MediaFileHandler")) {
				mMediaFileHandler = mediaFileHandlerClass.CallStatic<AndroidJavaObject> ("getInstance");
			}
		}

		PrintElrevanDebugTrace ("mMediaFileHandler:" + mMediaFileHandler.GetHashCode ());
		return mMediaFileHandler;
	}

	/// <summary>
	/// isInited becomes true only after startMediaService returns without throwing. A missing
	/// context or handler, or an exception, leaves it false.
	/// </summary>
	public void startDiscoverService ()
	{
		try {
			AndroidJavaObject mContext = AndroidJavaHandler.getCurrentActivity ();


			// The handler is fetched before the context is checked, so it is cached even when this
			// call returns early.
			AndroidJavaObject mediaFileHandler = getMediaFileHandlerObject ();

			if (mContext == null) {
				PrintElrevanDebugTrace ("context is null");
				return;
			}

			if (mediaFileHandler == null) {
				PrintElrevanDebugTrace ("Android Media File Handler Object is null");
				return;
			}
			PrintElrevanDebugTrace ("context type:" + mContext.GetType ());
			mediaFileHandler.Call ("startMediaService", mContext);

			isInited = true;
		} catch (Exception e) {
			PrintElrevanDebugError (e.StackTrace);
		}
	}


	/// <summary>
	/// This starts from an empty array, so a missing handler or an exception both yield zero paths
	/// rather than null.
	/// </summary>
	public string[] getVideoPath ()
	{
		string[] videoPath = new string[0];
		try {

			PrintElrevanDebugTrace ();
			AndroidJavaObject mediaFileHandler = getMediaFileHandlerObject ();

			if (mediaFileHandler == null) {
				PrintElrevanDebugTrace ("Android Media File Handler Object is null");
				return videoPath;
			}

			videoPath = mediaFileHandler.Call<string[]> ("getVideoPath");
		} catch (Exception e) {
			PrintElrevanDebugError (e.StackTrace);

		}

		PrintElrevanDebugTrace ("IsInited:" + IsInited + " file path length:" + videoPath.Length);
		foreach (var item in videoPath) {
			PrintElrevanDebugTrace ("" + item);
		}

		return videoPath;
	}

	private bool checkPlatform ()
	{
		bool res = true;
		if (Application.platform != RuntimePlatform.Android) {
			PrintElrevanDebugError ("This is not an Android device");
			res = false;
		}
		return res;
	}
}
