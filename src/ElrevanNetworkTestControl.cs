/*
 * Tests connectivity by pinging ElrevanDefines.NetworkTestControl.PingAddress until enough pings
 * succeed, racing that loop against an overall time limit. StartTest launches both coroutines.
 * Whichever finishes first stops the other, sets mNetworkStatus from device reachability and the
 * success count, and calls UpdatePingTestDone on each registered listener. Listeners need to
 * register before the test ends, because finishing with none only logs an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrevanNetworkTestControl : MonoBehaviour, NetworkTestBroadcaster
{
	public enum NetworkStatus
	{
		NONE,
		PING_SUCCESS,
		PING_FAIL,
		NETWORK_NOT_REACHABLE
	}

	private static bool DebugEnable = false;

	/// <summary>
	/// Set by StartTest and compared against wholeProcessLimitTime.
	/// </summary>
	private float startTime;

	private int successCount;

	private Ping testPing;

	/// <summary>
	/// Reset to NONE when the ping loop starts and given its final value just before listeners are
	/// notified.
	/// </summary>
	public ElrevanNetworkTestControl.NetworkStatus mNetworkStatus;

	private List<NetworkTestListener> StatusListeners;

	public void StartTest()
	{
		this.startTime = Time.realtimeSinceStartup;
		// Both coroutines are started by name, which lets each one stop the other by name.
		base.StartCoroutine("crStartTestProcess");
		base.StartCoroutine("crWholeProcessTimeOutMonitor");
	}

	private IEnumerator crStartTestProcess()
	{
		this.PrintElrevanDebugTrace("crStartTestProcess time:" + Time.realtimeSinceStartup);
		this.resetTestConnectionVariable();
		// Each round starts a fresh Ping and polls isDone every pingTestCheckPeriod. A failed
		// ping, with time below 0, waits one more period and retries without counting.
		while (!this.isPingTestSuccessCountEnough())
		{
			float pingStartTime = Time.realtimeSinceStartup;
			this.testPing = new Ping(ElrevanDefines.NetworkTestControl.PingAddress);
			while (!this.testPing.isDone)
			{
				yield return new WaitForSeconds(ElrevanDefines.NetworkTestControl.pingTestCheckPeriod);
			}
			if (this.testPing.time < 0)
			{
				yield return new WaitForSeconds(ElrevanDefines.NetworkTestControl.pingTestCheckPeriod);
				continue;
			}
			this.PrintElrevanDebugTrace(string.Concat(new object[]
			{
				"crStartTestProcess Ping success, elapsed time:",
				Time.realtimeSinceStartup - pingStartTime,
				"s"
			}));
			this.successCount++;
		}
		this.PrintElrevanDebugTrace("crStartTestProcess Ping Test Success Count is Enough time:" + Time.realtimeSinceStartup);
		// Stops the timeout monitor so that the result is set and reported once.
		base.StopCoroutine("crWholeProcessTimeOutMonitor");
		this.setupTestResult();
		this.NotifyListener();
		yield break;
	}

	public IEnumerator crWholeProcessTimeOutMonitor()
	{
		this.PrintElrevanDebugTrace("crWholeProcessTimeOutMonitor start time:" + Time.realtimeSinceStartup);
		// Polls every wholeProcessCheckPeriod, so the timeout can fire up to one period after the
		// limit.
		while (!this.isWholeProcessLimitTimeOut())
		{
			yield return new WaitForSeconds(ElrevanDefines.NetworkTestControl.wholeProcessCheckPeriod);
		}
		this.PrintElrevanDebugTrace("crWholeProcessTimeOutMonitor end time:" + Time.realtimeSinceStartup);
		this.PrintElrevanDebugError("process time out " + ElrevanDefines.NetworkTestControl.wholeProcessLimitTime + "s");
		// Halts the ping loop, whose success count has not reached the criterion, so a timeout
		// reports PING_FAIL unless the device is NotReachable.
		base.StopCoroutine("crStartTestProcess");
		this.setupTestResult();
		this.NotifyListener();
		yield break;
	}

	private void setupTestResult()
	{
		// Reachability is checked first, so NotReachable wins even if pings succeeded; otherwise
		// fewer successes than pingSuccessCritiria gives PING_FAIL.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			this.mNetworkStatus = ElrevanNetworkTestControl.NetworkStatus.NETWORK_NOT_REACHABLE;
		}
		else if (this.successCount < ElrevanDefines.NetworkTestControl.pingSuccessCritiria)
		{
			this.mNetworkStatus = ElrevanNetworkTestControl.NetworkStatus.PING_FAIL;
		}
		else
		{
			this.mNetworkStatus = ElrevanNetworkTestControl.NetworkStatus.PING_SUCCESS;
		}
		this.PrintElrevanDebugTrace("network status:" + this.mNetworkStatus);
	}

	private void resetTestConnectionVariable()
	{
		this.successCount = 0;
		this.mNetworkStatus = ElrevanNetworkTestControl.NetworkStatus.NONE;
	}

	private bool isPingTestSuccessCountEnough()
	{
		return this.successCount >= ElrevanDefines.NetworkTestControl.pingSuccessCritiria;
	}

	private bool isWholeProcessLimitTimeOut()
	{
		return Time.realtimeSinceStartup - this.startTime > ElrevanDefines.NetworkTestControl.wholeProcessLimitTime;
	}

	/// <summary>
	/// Creates the list on first use; a listener added twice is notified twice.
	/// </summary>
	public void RegisterListener(NetworkTestListener listener)
	{
		if (this.StatusListeners == null)
		{
			this.StatusListeners = new List<NetworkTestListener>();
		}
		this.StatusListeners.Add(listener);
	}

	private void NotifyListener()
	{
		// Logs an error and notifies no one when nothing has registered.
		if (this.StatusListeners == null || this.StatusListeners.Count == 0)
		{
			this.PrintElrevanDebugError("No listener");
			return;
		}
		foreach (NetworkTestListener listener in this.StatusListeners)
		{
			listener.UpdatePingTestDone(this);
		}
	}

	/// <summary>
	/// Tags the message with the type and the caller found at stack frame 2, and logs only when
	/// both debug flags are on.
	/// </summary>
	private void PrintElrevanDebugTrace(string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && ElrevanNetworkTestControl.DebugEnable)
		{
			Debug.Log(string.Concat(new object[]
			{
				"elrevan_tag ",
				this.GetTypeName(),
				"#",
				this.GetLineNumber(2),
				" ",
				this.GetMethod(2),
				" ",
				message
			}));
		}
	}

	/// <summary>
	/// Same caller-tagged format marked ERROR, logged whatever the debug flags say.
	/// </summary>
	private void PrintElrevanDebugError(string message = "")
	{
		Debug.Log(string.Concat(new object[]
		{
			"elrevan_tag ERROR ",
			this.GetTypeName(),
			"#",
			this.GetLineNumber(2),
			" ",
			this.GetMethod(2),
			" ",
			message
		}));
	}

	private void PrintElrevanDebug(string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && ElrevanNetworkTestControl.DebugEnable)
		{
			Debug.Log("elrevan_tag " + message);
		}
	}

	private string GetMethod(int depth)
	{
		System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);
		return stackTrace.GetFrame(depth).GetMethod().Name;
	}

	private string GetTypeName()
	{
		return base.GetType().ToString();
	}

	private int GetLineNumber(int depth)
	{
		System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);
		return stackTrace.GetFrame(depth).GetFileLineNumber();
	}
}
