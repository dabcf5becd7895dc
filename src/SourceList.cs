/*
 * Holds the media sources the app can browse and which one is chosen, as a lazily created
 * singleton. CurrentData starts on LOCAL_VIDEO and is never null. SetCurrent chooses a source and
 * tells every SourceListListener (updateInfo), for example YouTubeCateInfoList, which then loads
 * the category table of that source. CurrentData is read from worker threads as well, so the
 * instance is a plain class and the chosen entry is swapped as one reference.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class SourceList
{
    private static bool DebugEnable = false;

    /// <summary>
    /// The numbers are cast to and from the source buttons' indexes and the saved "MediaSource"
    /// value: 0 local videos, 1 online videos, 2 online 360 videos, 3 local photos.
    /// </summary>
    public enum SourceType
    {
        LOCAL_VIDEO = 0,
        YOUTUBE = 1,
        YOUTUBE360 = 2,
        LOCAL_PHOTO = 3,
        LOCAL_ALL,
        MP3
    }

    /// <summary>
    /// One media source of the list. Entries are made once and never changed.
    /// </summary>
    public class SourceData
    {
        public readonly SourceList.SourceType sourceType;

        public SourceData(SourceList.SourceType sourceType)
        {
            this.sourceType = sourceType;
        }
    }

    private static readonly object instanceLock = new object();
    private static SourceList instance = null;
    public static SourceList Instance
    {
        get
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new SourceList();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// One entry for each SourceType, in the order of the enum.
    /// </summary>
    private readonly List<SourceData> Datalist;
    private volatile SourceData currentData;
    private readonly List<SourceListListener> listeners;

    private SourceList()
    {
        Datalist = new List<SourceData>();
        foreach (SourceList.SourceType type in System.Enum.GetValues(typeof(SourceList.SourceType)))
        {
            Datalist.Add(new SourceData(type));
        }
        listeners = new List<SourceListListener>();
        currentData = getData(SourceList.SourceType.LOCAL_VIDEO);
    }

    public SourceData CurrentData
    {
        get { return currentData; }
    }

    /// <summary>
    /// Chooses the source and tells every listener, also when the source was already the current
    /// one, so that a listener starts over (YouTubeCateInfoList goes back to its first category).
    /// The listeners are called on the caller's thread, after the choice is in place.
    /// </summary>
    public void SetCurrent(SourceList.SourceType type)
    {
        currentData = getData(type);
        PrintElrevanDebugTrace("source:" + type);
        notifyListeners();
    }

    /// <summary>
    /// Adding the same listener twice has no effect.
    /// </summary>
    public void addListener(SourceListListener listener)
    {
        if (listener == null)
        {
            PrintElrevanDebugError("listener is null");
            return;
        }
        lock (listeners)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }
    }

    private SourceData getData(SourceList.SourceType type)
    {
        foreach (SourceData data in Datalist)
        {
            if (data.sourceType == type)
            {
                return data;
            }
        }
        return Datalist[0];
    }

    /// <summary>
    /// Works on a copy, so a listener may add listeners while it is told. A listener that is a
    /// Unity object destroyed with its scene is dropped instead of called.
    /// </summary>
    private void notifyListeners()
    {
        List<SourceListListener> current;
        lock (listeners)
        {
            listeners.RemoveAll(isDestroyed);
            current = new List<SourceListListener>(listeners);
        }
        foreach (SourceListListener listener in current)
        {
            listener.updateInfo();
        }
    }

    private static bool isDestroyed(SourceListListener listener)
    {
        return (listener is UnityEngine.Object) && ((UnityEngine.Object)listener) == null;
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
