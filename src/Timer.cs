/*
 * A countdown component. StartTimer runs it for Duration seconds of game time, counted in Update
 * with Time.deltaTime and checked every CheckPeriod seconds. When a check finds the time used up,
 * the timer stops itself with IsTimeOut true and then calls UpdateTimeout on every registered
 * TimerListener; a listener may start it again from inside that call. StopTimer stops it without a
 * time-out, and ResetData brings it back to the stopped, not timed out state it starts in. Like
 * every script, it only counts while its GameObject is active and the component enabled.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class Timer : MonoBehaviour, TimerBroadcaster
{
    private static bool DebugEnable = false;

    /// <summary>
    /// Seconds that StartTimer counts. Set in the inspector or by the caller before StartTimer; a
    /// change while the timer runs applies to the next start.
    /// </summary>
    [SerializeField]
    private float duration = 5.0f;

    /// <summary>
    /// Seconds between two checks of the time used; 0 checks every frame. A time-out is seen at
    /// the first check at or after Duration.
    /// </summary>
    [SerializeField]
    private float checkPeriod = 0.1f;

    private float runDuration;
    private float elapsedTime;
    private float lastCheckTime;
    private bool isStopped = true;
    private bool isTimeOut = false;
    private List<TimerListener> listeners;

    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    public float CheckPeriod
    {
        get { return checkPeriod; }
        set { checkPeriod = value; }
    }

    /// <summary>
    /// Whole seconds left of the last start, rounded up, for a countdown text: 5 just after a 5 s
    /// start, 1 in the last second, 0 once timed out (and before the first start). After
    /// StopTimer it keeps what was left.
    /// </summary>
    public int RemainingTime
    {
        get
        {
            float remaining = runDuration - elapsedTime;
            if (remaining <= 0f)
            {
                return 0;
            }
            return (int)System.Math.Ceiling(remaining);
        }
    }

    void Update()
    {
        if (isStopped)
        {
            return;
        }
        elapsedTime += Time.deltaTime;
        if (elapsedTime - lastCheckTime < checkPeriod)
        {
            return;
        }
        lastCheckTime = elapsedTime;
        if (elapsedTime >= runDuration)
        {
            onTimeOut();
        }
    }

    /// <summary>
    /// Stopped, not timed out, nothing counted.
    /// </summary>
    public void ResetData()
    {
        PrintElrevanDebugTrace();
        isStopped = true;
        isTimeOut = false;
        runDuration = 0f;
        elapsedTime = 0f;
        lastCheckTime = 0f;
    }

    /// <summary>
    /// Counts Duration from now. An earlier time-out is cleared, and a running count starts over.
    /// </summary>
    public void StartTimer()
    {
        runDuration = duration;
        elapsedTime = 0f;
        lastCheckTime = 0f;
        isTimeOut = false;
        isStopped = false;
        PrintElrevanDebugTrace("duration:" + runDuration + "s check period:" + checkPeriod + "s");
    }

    /// <summary>
    /// Sets Duration and starts counting it.
    /// </summary>
    public void StartTimer(float duration)
    {
        this.duration = duration;
        StartTimer();
    }

    /// <summary>
    /// Stops counting; IsTimeOut is left as it was.
    /// </summary>
    public void StopTimer()
    {
        PrintElrevanDebugTrace("elapsed:" + elapsedTime + "s");
        isStopped = true;
    }

    public bool IsTimeOut()
    {
        return isTimeOut;
    }

    public bool IsTimerStopped()
    {
        return isStopped;
    }

    /// <summary>
    /// Adding the same listener twice has no effect.
    /// </summary>
    public void RegisterListener(TimerListener listener)
    {
        if (listener == null)
        {
            PrintElrevanDebugError("listener is null");
            return;
        }
        if (listeners == null)
        {
            listeners = new List<TimerListener>();
        }
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    /// <summary>
    /// The state is final before any listener is told, so a listener sees IsTimeOut and
    /// IsTimerStopped true and may call StartTimer. The listeners are told from a copy of the list,
    /// and one that is a destroyed Unity object is dropped.
    /// </summary>
    private void onTimeOut()
    {
        elapsedTime = runDuration;
        isStopped = true;
        isTimeOut = true;
        PrintElrevanDebugTrace("time out " + runDuration + "s");
        if (listeners == null)
        {
            return;
        }
        listeners.RemoveAll(isDestroyed);
        List<TimerListener> current = new List<TimerListener>(listeners);
        foreach (TimerListener listener in current)
        {
            listener.UpdateTimeout(this);
        }
    }

    private static bool isDestroyed(TimerListener listener)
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
