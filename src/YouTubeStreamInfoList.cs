/*
 * Holds the single list of search results and reads YouTube-specific data out of it, thumbnail
 * URLs and Video360Info, by absolute index, by index within the current page or for the current
 * item. A missing or non-YouTube entry gives an empty string or null rather than an exception.
 */
using System;
using UnityEngine;
using YoutubeExtractor;
using System.Xml.Schema;
using System.Diagnostics;


public class YouTubeStreamInfoList : InfoList {
	private static bool DebugEnable = false;
	private YouTubeStreamInfoList () {
		PrintElrevanDebugTrace ();
	}
	private static YouTubeStreamInfoList instance = null;
	/// <summary>
	/// Created on first access and shared afterwards; YouTubeStreamInfoHandler uses it as its
	/// VideoList.
	/// </summary>
	public static YouTubeStreamInfoList Instance {
		get {
			if (instance == null) {
				instance = new YouTubeStreamInfoList ();
			}
			return instance;
		}
	}
	/// <summary>
	/// With IsCurrentPage true, the index is made absolute: page 2 with 10 items per page and Index
	/// 3 gives 23. Returns null if the index is past the end or the entry isn't an IYouTubeInfo.
	/// </summary>
	private IYouTubeInfo getInfo(int Index, bool IsCurrentPage){
		PrintElrevanDebugTrace ("IsCurrentPage:"+IsCurrentPage+" Index:"+Index);
		Index = (IsCurrentPage == true)? (GetCurrentPage () * aPageInfo.ItemPerPage + Index):Index;
		PrintElrevanDebugTrace ("videoList.Count:"+ videoList.Count+" Index:"+Index);
		if (videoList.Count > Index && videoList [Index] is IYouTubeInfo) {
			IYouTubeInfo itemInfo = (IYouTubeInfo)videoList [Index];
			return itemInfo;
		}
		return null;
	}


	public string GetThumbnailUrl(int Index, bool IsCurrentPage){
		IYouTubeInfo itemInfo = getInfo (Index, IsCurrentPage);
		return (itemInfo == null) ? string.Empty : itemInfo.GetThumbnailUrl ();
	}

	public string GetThumbnailUrl(){
		IYouTubeInfo itemInfo = (IYouTubeInfo) getCurrentInfo ();
		return (itemInfo == null) ? string.Empty : itemInfo.GetThumbnailUrl ();
	}


	public string GetThumbnailUrl(int Index){
		IYouTubeInfo itemInfo = getInfo (Index, false);
		return (itemInfo == null) ? string.Empty : itemInfo.GetThumbnailUrl ();
	}

	public YouTubeStreamInfo.Video360Info GetVideo360Info () {
		IYouTubeInfo itemInfo = (IYouTubeInfo) getCurrentInfo ();
		return (itemInfo == null) ? null : itemInfo.getVideo360Info ();
	}
	/// <summary>
	/// Trace output needs both flags on; frame 2 is the caller of the Print method.
	/// </summary>
	private void PrintElrevanDebugTrace (string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
			UnityEngine.Debug.Log ("elrevan_tag " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
		}
	}

	private void PrintElrevanDebugError (string message = "")
	{
		UnityEngine.Debug.Log ("elrevan_tag ERROR " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
	}

	private void PrintElrevanDebug (string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
			UnityEngine.Debug.Log ("elrevan_tag " + message);
		}
	}

	private string GetMethod (int depth)
	{
		return new StackTrace (true).GetFrame (depth).GetMethod ().Name;    
	}

	private string GetTypeName ()
	{
		return this.GetType ().ToString ();
	}

	private int GetLineNumber (int depth)
	{
		return new StackTrace (true).GetFrame (depth).GetFileLineNumber ();
	}
}
