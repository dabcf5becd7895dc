/*
 * Estimates slow yaw drift of the head tracker. LateUpdate passes the change in head orientation
 * since the previous frame, with the frame time, to AddDiffGyroValue, which queues the yaw speed
 * and the time. Every 30 samples the newest speeds are averaged, and if their spread is within
 * Threshold that average becomes DriftSpeed and is saved to PlayerPrefs. LateUpdate also
 * integrates DriftSpeed into DriftAngle each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrevanGyroCalibration : MonoBehaviour
{
	/// <summary>
	/// Loaded from PlayerPrefs at Start, so an earlier calibration is reused until a new window
	/// passes the threshold.
	/// </summary>
	public static float DriftSpeed = 0f;

	public static float HalfWidth = 0.0f;

	public static float DriftAngle = 0.0f;

	public static Quaternion ModifiedRot;

	private static float driftangle = 0f;

	private static float SpeedAverage = 0.0f;

	private static float SpeedStdDev = 0.0f;

	private static Queue SpeedArray = new Queue();

	private static Queue TimeArray = new Queue();

	private static float Threshold = 3f;

	private static int Counter = 0;

	private Quaternion oldRot = default(Quaternion);

	private void Start()
	{
		Debug.Log("Start Gyroscope Calibration");
		if (PlayerPrefs.HasKey("DriftSpeed"))
		{
			ElrevanGyroCalibration.DriftSpeed = PlayerPrefs.GetFloat("DriftSpeed");
		}
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		Quaternion orientation = GvrViewer.Instance.HeadPose.Orientation;
		Quaternion newDiffGyroValue = Quaternion.Euler(orientation.eulerAngles - oldRot.eulerAngles);
		ElrevanGyroCalibration.AddDiffGyroValue(newDiffGyroValue, Time.deltaTime);
		// For example, a DriftSpeed of 0.5 over a 0.02 s frame adds 0.01 degrees; the checks below
		// remove one full turn once the angle reaches ±360.
		ElrevanGyroCalibration.DriftAngle += ElrevanGyroCalibration.DriftSpeed * Time.deltaTime;
		if (ElrevanGyroCalibration.DriftAngle >= 360f)
		{
			ElrevanGyroCalibration.DriftAngle -= 360f;
		}
		if (ElrevanGyroCalibration.DriftAngle <= -360f)
		{
			ElrevanGyroCalibration.DriftAngle += 360f;
		}
		oldRot = orientation;
	}

	private static void AddDiffGyroValue(Quaternion newDiffGyroValue, float dT)
	{
		float yawDelta = newDiffGyroValue.eulerAngles.y;
		// eulerAngles.y lies in [0, 360), so 359.5 becomes -0.5, which at dT 0.02 gives a speed of
		// -25.
		if (yawDelta > 180f)
		{
			yawDelta -= 360f;
		}
		float speed = yawDelta / dT;
		ElrevanGyroCalibration.SpeedArray.Enqueue(speed);
		ElrevanGyroCalibration.TimeArray.Enqueue(dT);
		ElrevanGyroCalibration.Counter++;
		if (ElrevanGyroCalibration.Counter >= 30)
		{
			ElrevanGyroCalibration.Counter = 0;
			float speedSum = 0f;
			float speedSquareSum = 0f;
			float timeSum = 0f;
			float sampleCount = 0f;
			// Walks back from the newest sample and stops once the window covers at least 3 s and
			// 100 samples, or when the queue runs out.
			for (int index = ElrevanGyroCalibration.SpeedArray.Count - 1; index >= 0; index--)
			{
				sampleCount += 1f;
				float sample = (float)ElrevanGyroCalibration.SpeedArray.ToArray().GetValue(index);
				speedSum += sample;
				speedSquareSum += sample * sample;
				timeSum += (float)ElrevanGyroCalibration.TimeArray.ToArray().GetValue(index);
				if (timeSum >= 3f && sampleCount >= 100f)
				{
					break;
				}
			}
			float speedAverage = speedSum / sampleCount;
			ElrevanGyroCalibration.SpeedAverage = speedAverage;
			float averageSquare = speedAverage * speedAverage;
			// Mean of squares minus squared mean can dip below zero through rounding, hence the
			// clamp before the square root.
			float stdDev = speedSquareSum / sampleCount - averageSquare;
			if (stdDev < 0f)
			{
				stdDev = 0f;
			}
			stdDev = Mathf.Sqrt(stdDev);
			ElrevanGyroCalibration.HalfWidth = 2.355f * stdDev;
			Debug.Log("Refresh HalfWidth : " + ElrevanGyroCalibration.HalfWidth.ToString("00.000000"));
			// Only a tight window, with HalfWidth at most 3, replaces the stored drift speed.
			if (ElrevanGyroCalibration.HalfWidth <= ElrevanGyroCalibration.Threshold)
			{
				ElrevanGyroCalibration.DriftSpeed = ElrevanGyroCalibration.SpeedAverage;
				PlayerPrefs.SetFloat("DriftSpeed", ElrevanGyroCalibration.DriftSpeed);
				Debug.Log("Refresh drift speed : " + ElrevanGyroCalibration.DriftSpeed.ToString("00.000000"));
			}
		}
		// Both queues are dequeued together, so speed and time entries stay paired by index.
		if (ElrevanGyroCalibration.SpeedArray.Count >= 300)
		{
			for (int i = 0; i < ElrevanGyroCalibration.SpeedArray.Count - 300; i++)
			{
				ElrevanGyroCalibration.SpeedArray.Dequeue();
				ElrevanGyroCalibration.TimeArray.Dequeue();
			}
		}
	}
}
