// Stand-in for the Frankfort threading library (Loom): real worker threads, and a main-thread queue
// that the engine stand-in's player loop runs each frame. A thread's exception is caught and logged
// (in safe mode by Loom, otherwise as Unity's runtime logs an unhandled exception of a thread).
using System;
using System.Threading;
using UnityEngine;

public static class Loom
{
    public static Thread StartSingleThread(ThreadStart targetMethod, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal, bool safeMode = true)
    {
        return Start(() => targetMethod(), priority, safeMode);
    }

    public static Thread StartSingleThread(ParameterizedThreadStart targetMethod, object argument, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal, bool safeMode = true)
    {
        return Start(() => targetMethod(argument), priority, safeMode);
    }

    static Thread Start(Action work, System.Threading.ThreadPriority priority, bool safeMode)
    {
        var thread = new Thread(() =>
        {
            try { work(); }
            catch (Exception e) { Debug.LogError((safeMode ? "Loom thread: " : "Unhandled exception in a thread: ") + e); }
        });
        thread.IsBackground = true;
        thread.Priority = priority;
        thread.Start();
        return thread;
    }

    // Runs the action on the main thread at the next frame of the player loop.
    public static void DispatchToMainThread(ThreadDispatchDelegate action, bool waitForExecution = false, bool safeMode = true)
    {
        if (Thread.CurrentThread.ManagedThreadId == Engine.MainThreadId) { action(); return; }
        var done = new ManualResetEventSlim();
        Engine.Post(() =>
        {
            try { action(); }
            catch (Exception e) { if (!safeMode) throw; Debug.LogError("Loom dispatch: " + e); }
            finally { done.Set(); }
        });
        if (waitForExecution) done.Wait();
    }
}

public delegate void ThreadDispatchDelegate();

namespace Frankfort.Threading
{
    internal static class Namespace { }
}
