/*
 * Holds the category list for the current source and a wrapping position within it, as a lazily
 * created singleton. Construction registers the instance with SourceList. Init or updateInfo fills
 * Datalist from CateNormal or Cate360 according to the current source type and resets the position
 * to 0. IndexUp and IndexDown move the position cyclically, and SetIndex and indexOf jump to or
 * look up an entry. IndexOfSearch keeps at most one SEARCH entry, replacing it or appending it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Diagnostics;
using System.Reflection;

public class YouTubeCateInfoList : SourceListListener {
    private static bool DebugEnable = false;
    /// <summary>
    /// Starts empty, so CurrentData is null until Init runs. Init replaces the list object rather
    /// than editing it.
    /// </summary>
    public List<YouTubeCateInfo> Datalist; 
    /// <summary>
    /// This field is public and unchecked. CurrentData returns null, rather than throwing, for a
    /// value at or past Count.
    /// </summary>
    public int CurrentIndex;

    /// <summary>
    /// Init copies this table into a new list, so IndexOfSearch replacing or appending entries
    /// never changes the table itself.
    /// </summary>
    private YouTubeCateInfo[] CateNormal = new YouTubeCateInfo[]{
        new YouTubeCateInfo("Most Popular", "", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Film & Animation", "1", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Autos & Vehicles", "2", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Music", "10", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Pets & Animals", "15", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Sports", "17", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Gaming", "20", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Comedy", "23", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Entertainment", "24", YouTubeCateInfo.YouTubeSearchType.VIDEOS),
        new YouTubeCateInfo("Science & Technology", "28", YouTubeCateInfo.YouTubeSearchType.VIDEOS)
    };

    /// <summary>
    /// Table for the 360 source. Every entry is a PLAYLISTITEMS query whose keyword is used as
    /// given.
    /// </summary>
    private YouTubeCateInfo[] Cate360 = new YouTubeCateInfo[]{
        new YouTubeCateInfo("Trending 360 videos", "PLU8wpH_LfhmvMokgsfQtiHNsP96bU7cnr", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("Immersive Videos With Spatial Audio", "PLU8wpH_LfhmvCvcBGui3LHC8DufjgvxNn", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("VR Videos", "PLU8wpH_LfhmuejqXZzvkIGN7jqv3PLTmS", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("A Musical Adventure", "PLU8wpH_LfhmuE8_KgpdK2XCi_9ePfzdN6", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("Total Horror", "PLU8wpH_Lfhmu84MSm7qiRw4mrMQ4pxLil", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("Brave Souls", "PLU8wpH_Lfhmu_quo2EnhOQFN8nkEEFCDb", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("The Amusement Park", "PLU8wpH_Lfhms9Bbj4Ch7lCu7GLGOLJ7uD", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS),
        new YouTubeCateInfo("Step Into The Games", "PLU8wpH_LfhmuJ02PVe96QKRfl8uamdikK", YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS)
    };
        
    /// <summary>
    /// Private, so the only instance comes from Instance. Registering here means the listener
    /// exists as soon as the singleton does.
    /// </summary>
    YouTubeCateInfoList()
    {
        Datalist = null;
        Datalist = new List<YouTubeCateInfo>();
        CurrentIndex = 0;
        SourceList.Instance.addListener(this);
    }

    private static YouTubeCateInfoList instance = null;
    public static YouTubeCateInfoList Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new YouTubeCateInfoList();
            }
            return instance;
        }
    }

    public YouTubeCateInfo CurrentData
    {
        get
        {
            if (CurrentIndex < Datalist.Count)
            {
                return Datalist[CurrentIndex];
            }
            return null;
        }
    }
        
    /// <summary>
    /// Picks the table by SourceList's current source type. For any other type, Datalist is left as
    /// it was but CurrentIndex is still reset to 0. Copying in a table drops any SEARCH entry added
    /// earlier.
    /// </summary>
    public void Init() {
        if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE) {
            Datalist = new List<YouTubeCateInfo>(CateNormal);
        }
        else if (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.YOUTUBE360) {
            Datalist = new List<YouTubeCateInfo>(Cate360);
        }
        CurrentIndex = 0;
    }

    /// <summary>
    /// Wraps forward with modulo: with 10 entries, 9 becomes 0. Datalist must not be empty, since a
    /// count of 0 makes the modulo throw DivideByZeroException.
    /// </summary>
    public int IndexUp()
    {
        CurrentIndex = (CurrentIndex + 1) % Datalist.Count;
        PrintElrevanDebugTrace("index:" + CurrentIndex);
        return CurrentIndex;
    }

    /// <summary>
    /// An index at or past Count is ignored and the position stays unchanged.
    /// </summary>
    public void SetIndex(int i)
    {
        if (i < Datalist.Count)
        {
            CurrentIndex = i;
        }
    }

    /// <summary>
    /// Wraps backward: with 10 entries, 0 becomes 9, and any other value drops by one.
    /// </summary>
    public int IndexDown()
    {
        CurrentIndex = (CurrentIndex == 0) ? Datalist.Count - 1 : CurrentIndex - 1;
        PrintElrevanDebugTrace("index:" + CurrentIndex);
        return CurrentIndex;
    }

    /// <summary>
    /// Returns the position of the first entry whose title equals s exactly, or Datalist.Count when
    /// none does. Used as the position, that count makes CurrentData return null.
    /// </summary>
    public int indexOf(string s) {
        int i = 0;
        for (; i < Datalist.Count; i++)
        {
            YouTubeCateInfo ci = Datalist[i];
            if (ci.Title.Equals(s))
            {
                break;
            }
        }
        return i;
    }
        
    /// <summary>
    /// Reuses the slot of an existing SEARCH entry or appends a new one, so the list holds at most
    /// one. With 10 categories and no search, the loop ends at 10, the entry is appended and 10 is
    /// returned. A second search finds the entry at 10, replaces it and returns 10 again.
    /// CurrentIndex is not changed.
    /// </summary>
    public int IndexOfSearch(string keyword)
    {
        int index = 0;
        YouTubeCateInfo newSearchInfo = new YouTubeCateInfo(keyword, keyword, YouTubeCateInfo.YouTubeSearchType.SEARCH);

        for (;index < Datalist.Count; index++)
        {
            YouTubeCateInfo info = Datalist[index];
            if (info.SearchType == YouTubeCateInfo.YouTubeSearchType.SEARCH)
            {
                Datalist[index] = newSearchInfo;
                break;
            }
        }

        if (index == Datalist.Count)
        {
            Datalist.Add(newSearchInfo);
        }

        return index;
    }

    /// <summary>
    /// Same as Init, so the position returns to 0 and any search entry is dropped.
    /// </summary>
    public void updateInfo()
    {
        Init();
    }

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

    /// <summary>
    /// Depth 2 names the method that called the Print helper, skipping this frame and the helper's
    /// frame.
    /// </summary>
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
