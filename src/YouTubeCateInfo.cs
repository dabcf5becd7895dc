/*
 * Holds one browsable category as a fixed triple: the title shown, the keyword used for the query,
 * and the kind of query. The values are set once in the constructor and exposed only through
 * read-only properties.
 */
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class YouTubeCateInfo
{
    private static bool DebugEnable = false;

    /// <summary>
    /// Decides how Keyword is used. YouTubeCateInfoList gives VIDEOS entries a number-like or empty
    /// keyword, PLAYLISTITEMS entries an identifier string, and SEARCH entries the typed text as
    /// both title and keyword.
    /// </summary>
    public enum YouTubeSearchType
    {
        SEARCH,
        VIDEOS,
        PLAYLISTITEMS,
    }

    private YouTubeCateInfo.YouTubeSearchType searchtype;
    private string title;
    private string keyword;

    public YouTubeCateInfo(string title, string keyword, YouTubeCateInfo.YouTubeSearchType searchtype)
    {
        this.title = title;
        this.keyword = keyword;
        this.searchtype = searchtype;
    }

    public string Title { get { return title; } }
    public string Keyword { get { return keyword; } }
    public YouTubeCateInfo.YouTubeSearchType SearchType { get { return searchtype; } }

    /// <summary>
    /// Trace output needs both the global ElrevanDefines switch and this class's DebugEnable.
    /// Error output ignores both switches.
    /// </summary>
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

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
        {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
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
