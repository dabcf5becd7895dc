/*
 * Searches the device for local video or image file paths through Java helper objects. It adds
 * each new path to the shared LocalFileInfoList as a LocalFileInfo and then notifies
 * ElrevanVideoControlCallback. SearchThumbnail fetches thumbnails on a background thread. The
 * bytes are matched by file path against both the local list and the list currently on screen, and
 * textures are built on the main thread.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.IO.Compression;


using ElrevanTv20Lib;

/*
 * attr
*/
public partial class LocalFileSearch {
	/// <summary>
	/// This is bound to LocalFileInfoList.Instance in the constructor. search() changes its
	/// videoList before adding entries.
	/// </summary>
	private LocalFileInfoList VideoList;
	private AndroidJavaObject activityContext = null;
	private static AndroidJavaObject javaObj = null;
	private static LocalFileSearch instance = null;


	public static IElrevanVideoControl ElrevanVideoControlCallback = null;
}

/*
 * function
*/
public partial class LocalFileSearch {
	private LocalFileSearch() {
		VideoList = LocalFileInfoList.Instance;
	}

	public static LocalFileSearch Instance {
		get {
			if (instance == null) {
				instance = new LocalFileSearch ();
			}
			return instance;
		}
	}

	/// <summary>
	/// The call order matters: the context is set first, then the path list is prepared, then it is
	/// read. A null result becomes an empty array so that callers can compare Length safely.
	/// </summary>
	private string[] getVideoThroughAndroidFramework() {
		GetJavaObject().Call("setContext", activityContext);
		GetJavaObject().Call("proProcessVideoPath");
		string[] paths = GetJavaObject().Call<string[]>("getVideoPath");
		if (paths == null) {
			paths = new string[0];
		}
		return paths;
	}

	private string[] getVideoThroughNativeCode() {
		string[] paths = MediaFileAndroidAccess.Instance.getVideoPath();

		if (paths == null) {
			paths = new string[0];
		}
		return paths;
	}

	public void search(bool isVideo) {
		// In the editor this returns at once, and LocalFileSearchDone is never called.
		if (Application.isEditor) {
			return;
		}
		
		// The target list has to be selected before any add, so that videos and photos land in
		// separate lists.
		if (isVideo) {
			VideoList.selectSource (SourceList.SourceType.LOCAL_VIDEO);
		} else {
			VideoList.selectSource (SourceList.SourceType.LOCAL_PHOTO);
		}

		string[] filePaths;
		try {
			// The current activity is refreshed on every search, because
			// getVideoThroughAndroidFramework passes it to setContext.
			using(AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				activityContext = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			if (isVideo) {
				if (ElrevanDefines.LocalFileSearch.useNativeCsearch) {
					string[] nativePaths = getVideoThroughNativeCode ();
					string[] frameworkPaths = getVideoThroughAndroidFramework ();
					// Both searches run, and the longer result is kept. For example, 3 native
					// paths against 5 framework paths gives the framework's 5. On a tie, the
					// framework result wins.
					if (nativePaths.Length > frameworkPaths.Length) {
						filePaths = nativePaths;
					} else {
						filePaths = frameworkPaths;
					}

				} else {
					filePaths = getVideoThroughAndroidFramework ();
				}
			} else {
				GetJavaObject().Call("proProcessImagesPath");
				filePaths = GetJavaObject().Call<string[]>("getImagesPath");
			}
		} 
		catch (Exception e) {
			Debug.Log(e.StackTrace);
			ElrevanVideoControlCallback.LocalFileSearchDone();
			return;
		}

		// sort for fit skip Thumbnail from first to last
		Array.Sort(filePaths);

		foreach (string s in filePaths) {
			// Paths already in the list are skipped, so repeated searches only append new files.
			if (VideoList.isContain (s)) {
				PrintElrevanDebugTrace ("VideoList Contain " + s + " continue");
				continue;
			}
			PrintElrevanDebugError ("prepare add path to aLocalFileInfo:" + s);
			LocalFileInfo aLocalFileInfo = new LocalFileInfo(s);

			VideoList.add (aLocalFileInfo);
		}

		ElrevanVideoControlCallback.LocalFileSearchDone ();
	}

	/// <summary>
	/// Runs on the background thread started by SearchThumbnail. The thread is attached to the JVM
	/// around the Java calls. The Java method is chosen by the source type that is current when the
	/// thread runs, not when it was requested.
	/// </summary>
	private void GetThumbnailFromAndroidThread(object obj) {
		if (obj is string) {

			string filePath = (string)obj;
			AndroidJNI.AttachCurrentThread();
			Debug.Log("##### GetThumbnailFromAndroidThread : MediaType = " + SourceList.Instance.CurrentData.sourceType);
			byte[] thumbnail;
			try {
				if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO) {
					thumbnail = GetJavaObject().Call<byte[]>("getImagesThumbnail", filePath);
				} else {
					thumbnail = GetJavaObject().Call<byte[]>("getVideoThumbnail", filePath);
				}
			} finally {
				AndroidJNI.DetachCurrentThread();
			}


			// Every entry in the local list whose path equals the requested one gets the
			// thumbnail, including duplicates.
			for (int i = 0; i < VideoList.getCount(); i++) {
				string theListFilePath = VideoList.videoList [i].GetFilePath ();
				if (theListFilePath != null) {
					if (theListFilePath.Equals (filePath)) {
						setThumbnailToInfoItem (VideoList.videoList [i], thumbnail);
					}
				}
			}

			InfoList currentList = FolderFileControl.Instance.GetCurrentList ();
			Debug.Log ("CurrentList!!!!!!!");
			for (int i = 0; i < currentList.getCount (); i++) {
				string theListFilePath = "";

				// In folder mode an entry stands for a folder, so its first file's path is
				// compared instead of its own path.
				if (!FolderFileControl.Instance.FolderMode) {
					theListFilePath = currentList.videoList [i].GetFilePath ();
				} else if(FolderFileControl.Instance.FolderMode){
					theListFilePath = FolderFileControl.Instance.GetFirstFilePath (currentList.videoList [i].GetFilePath ());
				}

				if (theListFilePath != null) {
					if (theListFilePath.Equals (filePath)) {
						setThumbnailToInfoItem (currentList.videoList [i], thumbnail);
					}
				}
			}



		}
	}

	/// <summary>
	/// Texture2D must be created on Unity's main thread, so the work is dispatched there. Empty
	/// byte arrays are ignored and leave the existing thumbnail as it is.
	/// </summary>
	private void setThumbnailToInfoItem(IVideoInfo info, byte[] thumbnail) {
		Loom.DispatchToMainThread (() => {
			if (thumbnail.Length != 0) {
				Texture2D texture = new Texture2D (1, 1);
				texture.LoadImage (thumbnail);
				info.SetThumbnail (texture);
			}
		}, true, true);
	}



	public void SearchThumbnail(string path) {
		// The literal string "Null" is treated as no path, and no thread is started for it.
		if (path != "Null") {
			Loom.StartSingleThread (GetThumbnailFromAndroidThread, path, System.Threading.ThreadPriority.Normal, true);
		}
	}



	/// <summary>
	/// One Java helper object is created lazily and shared statically by all callers, including the
	/// background thumbnail threads.
	/// </summary>
	private AndroidJavaObject GetJavaObject() {
		if (javaObj == null) {
			javaObj = new AndroidJavaObject("com.torvitor.test_bitmap.texture");
		}

		return javaObj;
	}
}
