/*
 * Keeps two separate lists of local media entries, one for videos and one for photos, and points
 * the inherited videoList at one of them. Every read of Instance repeats the choice using the
 * source type selected in SourceList. This means callers that index videoList always see the list
 * for the current source.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine.UI;
using ElrevanTv20Lib;

public partial class LocalFileInfoList : InfoList
{
	public List<IVideoInfo> videos = null;
	public List<IVideoInfo> photos = null;

	private LocalFileInfoList() {
		PrintElrevanDebugTrace();
		videos = new List<IVideoInfo>();
		photos = new List<IVideoInfo>();
	}


	private static LocalFileInfoList instance = null;
	/// <summary>
	/// The instance is created lazily on first use. After that, each read rebinds videoList if
	/// SourceList.Instance exists, so holding a reference to the old list is not enough to follow a
	/// change of source.
	/// </summary>
	public static LocalFileInfoList Instance {
		get {
			if (instance == null) {
				instance = new LocalFileInfoList ();	
			}

			if (SourceList.Instance != null) {
				instance.selectSource (SourceList.Instance.CurrentData.sourceType);
			}

			return instance;
		}
	}

	/// <summary>
	/// Any other source type falls through to the default case, which leaves videoList pointing at
	/// whichever list it held before.
	/// </summary>
	public void selectSource(SourceList.SourceType source) {
		PrintElrevanDebugTrace("source:" + source);
		switch (source) {
		case SourceList.SourceType.LOCAL_VIDEO:
			videoList = videos;
			break;
		case SourceList.SourceType.LOCAL_PHOTO:
			videoList = photos;
			break;
		default:
			break;
		}

		PrintElrevanDebugTrace(
			"videoList:" + videoList.GetHashCode() +
			" videos:" + videos.GetHashCode()+ 
			" photos:" + photos.GetHashCode()
		);
	}
}
