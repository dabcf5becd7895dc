/*
 * Passes the outcome of online video searches on to the video select screen, as a lazily created
 * singleton. It registers itself as a YoutubeSearchStatusListener with the ElrevanYoutubeSearch on
 * the GameObject "EventHandler", and again with the new one when a scene change has destroyed the
 * search it knew. On a search error it keeps the search's error status in YouTubeSearchErrorStatus
 * (the search resets its own right after telling) and tells its VideoProcessStatusListeners
 * UpdateErrorStatus; on a finished search it keeps a copy of the page info in
 * YouTubeSearchPageInfo and tells them UpdateSearchDone. The singleton outlives scenes, so
 * listeners that are Unity objects destroyed with their scene are dropped instead of called.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class VideoProcessStatusHandler : YoutubeSearchStatusListener, VideoProcessStatusBroadcaster
{
    private static bool DebugEnable = false;

    /// <summary>
    /// Which part of the video process an error message is about. YouTubeSearch is 0: the search
    /// error message (ElrevanVideoControl.getYouTubeSearchErrorMessage) never sets the type, so
    /// the default has to be the search's.
    /// </summary>
    public enum ErrorType
    {
        YouTubeSearch,
        PING_ERROR,
        VideoPlay
    }

    private static VideoProcessStatusHandler instance = null;
    public static VideoProcessStatusHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VideoProcessStatusHandler();
            }
            return instance;
        }
    }

    /// <summary>
    /// The error of the last failed search; NONE until one fails. The screen sets it back to NONE
    /// once it has shown the error.
    /// </summary>
    public ElrevanYoutubeSearch.ErrorStatus YouTubeSearchErrorStatus;

    /// <summary>
    /// A copy of the page info of the last finished search: which API answered and whether the
    /// list was new or a next page. Never null; a NEW page before the first search.
    /// </summary>
    public ElrevanYoutubeSearch.SearchPageInfo YouTubeSearchPageInfo;

    private ElrevanYoutubeSearch youtubeSearch = null;
    private List<VideoProcessStatusListener> listeners;

    private VideoProcessStatusHandler()
    {
        YouTubeSearchErrorStatus = ElrevanYoutubeSearch.ErrorStatus.NONE;
        YouTubeSearchPageInfo = new ElrevanYoutubeSearch.SearchPageInfo();
        YouTubeSearchPageInfo.page = ElrevanYoutubeSearch.SearchPageType.NEW;
        listeners = new List<VideoProcessStatusListener>();
        registerToYoutubeSearch();
    }

    /// <summary>
    /// Also makes sure the handler hears the search of the current scene. Adding the same listener
    /// twice has no effect.
    /// </summary>
    public void RegisterListener(VideoProcessStatusListener listener)
    {
        registerToYoutubeSearch();
        if (listener == null)
        {
            PrintElrevanDebugError("listener is null");
            return;
        }
        listeners.RemoveAll(isDestroyed);
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
        PrintElrevanDebugTrace("listener count:" + listeners.Count);
    }

    /// <summary>
    /// Does nothing while the search it registered with is alive; a destroyed one compares equal
    /// to null, and then the search on "EventHandler" is looked up again.
    /// </summary>
    private void registerToYoutubeSearch()
    {
        if (youtubeSearch != null)
        {
            return;
        }
        GameObject eventHandler = GameObject.Find("EventHandler");
        if (eventHandler == null)
        {
            PrintElrevanDebugError("GameObject EventHandler is not found");
            return;
        }
        ElrevanYoutubeSearch search = eventHandler.GetComponent<ElrevanYoutubeSearch>();
        if (search == null)
        {
            PrintElrevanDebugError("EventHandler has no ElrevanYoutubeSearch");
            return;
        }
        search.RegisterListener(this);
        youtubeSearch = search;
        PrintElrevanDebugTrace("registered with " + search.GetHashCode());
    }

    #region YoutubeSearchStatusListener

    public void UpdateSearchStatus(YoutubeSearchStatusBroadcaster broadcaster, ElrevanYoutubeSearch.enumSearchStatus status)
    {
        PrintElrevanDebugTrace("status:" + status);
    }

    public void UpdateErrorStatus(YoutubeSearchStatusBroadcaster broadcaster)
    {
        if (!(broadcaster is ElrevanYoutubeSearch))
        {
            return;
        }
        YouTubeSearchErrorStatus = ((ElrevanYoutubeSearch)broadcaster).getErrorStatus();
        PrintElrevanDebugTrace("error:" + YouTubeSearchErrorStatus);
        notifyListenerErrorStatus();
    }

    public void UpdateSearchDone(YoutubeSearchStatusBroadcaster broadcaster)
    {
        if (!(broadcaster is ElrevanYoutubeSearch))
        {
            return;
        }
        ElrevanYoutubeSearch.SearchPageInfo pageInfo = ((ElrevanYoutubeSearch)broadcaster).getSearchPageInfo();
        if (pageInfo != null)
        {
            ElrevanYoutubeSearch.SearchPageInfo copy = new ElrevanYoutubeSearch.SearchPageInfo();
            copy.api = pageInfo.api;
            copy.page = pageInfo.page;
            YouTubeSearchPageInfo = copy;
        }
        PrintElrevanDebugTrace("api:" + YouTubeSearchPageInfo.api + " page:" + YouTubeSearchPageInfo.page);
        notifyListenerSearchDone();
    }

    #endregion

    #region VideoProcessStatusBroadcaster

    private void notifyListenerErrorStatus()
    {
        foreach (VideoProcessStatusListener listener in liveListeners())
        {
            listener.UpdateErrorStatus(this);
        }
    }

    private void notifyListenerSearchDone()
    {
        foreach (VideoProcessStatusListener listener in liveListeners())
        {
            listener.UpdateSearchDone(this);
        }
    }

    /// <summary>
    /// A copy of the list without the destroyed listeners, so a listener may register while it is
    /// told.
    /// </summary>
    private List<VideoProcessStatusListener> liveListeners()
    {
        listeners.RemoveAll(isDestroyed);
        if (listeners.Count == 0)
        {
            PrintElrevanDebugTrace("No listener");
        }
        return new List<VideoProcessStatusListener>(listeners);
    }

    private static bool isDestroyed(VideoProcessStatusListener listener)
    {
        return (listener is UnityEngine.Object) && ((UnityEngine.Object)listener) == null;
    }

    #endregion

    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    private void PrintElrevanDebugError(string message = "")
    {
        // always on
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private string GetMethod(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return GetType().ToString();
    }

    private int GetLineNumber(int depth)
    {
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
