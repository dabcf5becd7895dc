/*
 * Records head-orientation and gyro-calibration values to a text file on a background thread. Each
 * frame, Update builds one line from GvrViewer's head pose and ElrevanGyroCalibration's static
 * values and enqueues it. RecordData runs on WriteThread, dequeuing and writing lines until
 * RequestStop sets the volatile _shouldStop flag, and then it drains the rest. OnApplicationQuit
 * and OnDestroy share the shutdown: stop the thread, join it, and close the writer.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Threading;
using System.Collections.Generic;

public class ElrevanDataRecorder : MonoBehaviour
{
	string FileName;
	string FilePath;
	StreamWriter sw ;
	FileStream fs ;

	Thread WriteThread;
	volatile bool _shouldStop;

	/// <summary>
	/// Queue.Synchronized locks each Enqueue and Dequeue, since both the main thread and the writer
	/// thread use this queue.
	/// </summary>
	Queue strQueue = Queue.Synchronized(new Queue());

	void Start () {
		
		FilePath = "/sdcard/";
		FileName = "GyroDataRecord.txt";

		// When the directory is missing, sw stays null, so Update enqueues nothing and the thread
		// loops without writing.
		if (Directory.Exists (FilePath))
		{
			fs = new FileStream (FilePath + FileName,FileMode.Append);
			sw = new StreamWriter (fs); 

			if (sw != null)
			{
				Debug.Log("StreamWritter open successfully");
				sw.WriteLine("=====Start Recording"+System.DateTime.Now.ToString() +"=====");
			}
		}

		if (sw != null)
			sw.AutoFlush = true;
		WriteThread = new Thread(RecordData);
		WriteThread.Start();
			
		while(!WriteThread.IsAlive);
		Thread.Sleep(1);
	}

	void Update () {
		if(sw != null)
		{
			string s = Time.time.ToString()+" "+GvrViewer.Instance.HeadPose.Orientation.ToString("00.000000")+" "+GvrViewer.Instance.HeadPose.Orientation.eulerAngles.ToString("00.000000");
			s = s+ElrevanGyroCalibration.HalfWidth.ToString("00.000000")+" "+ElrevanGyroCalibration.DriftSpeed.ToString("00.000000")+" "+ElrevanGyroCalibration.DriftAngle.ToString("00.000000");
			strQueue.Enqueue(s);
		}
	}

	public void RequestStop()
	{
		_shouldStop = true;
	}
	public void RecordData()
	{
		while(true)
		{
			if(strQueue.Count > 0)
			{
				if(sw != null)
				{
					sw.WriteLine(strQueue.Dequeue());
				}
			}

			if(_shouldStop){
				while(strQueue.Count > 0)
				{
					sw.WriteLine(strQueue.Dequeue());
				}
				Debug.Log("Thread terminated!");
				break;
			}

		}
	}
	void OnApplicationQuit()
	{
		RequestStop();
		if(WriteThread != null)
			WriteThread.Join();

		if(sw!= null)
		{
			sw.Close();
			sw.Dispose();
		}
	}
	void OnDestroy()
	{
		OnApplicationQuit();
	}
}
