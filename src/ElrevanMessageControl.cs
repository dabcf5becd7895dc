/*
 * Manages three message panels, the first three children of canvasForMessage, indexed by MsgType.
 * Callers set the text with SetMessage and then show it with ShowMessageBar, which records the
 * show time. Update hides any visible auto-hiding panel once its autoHideSecond has passed, which
 * also clears its text. Start must build the list before the other methods run, since all of them
 * index into it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ElrevanMessageControl : MonoBehaviour
{
	public enum MsgType
	{
		MSG_DEFAULT = 0,
		/// <summary>
		/// Shares the value 0 with MSG_DEFAULT, so both name the first panel; MSG_TYPEMAX is the
		/// panel count.
		/// </summary>
		MSG_CONTROLBAR = 0,
		MSG_GAZE_GAMEPAD = 1,
		MSG_SCREEN_LOCK = 2,
		MSG_TYPEMAX = 3
	};

	public class MsgBar
	{
		public float timeMsgShow;
		public GameObject panel;
		public bool autoHide = true;
		public float autoHideSecond = 3f;
	}

	public GameObject canvasForMessage;

	private List<MsgBar> msgListBar;

	private void initMsgBar()
	{
		this.msgListBar = new List<MsgBar>();
		// Panel i is child i, so the canvas needs at least three children in MsgType order.
		for (int i = 0; i < (int)MsgType.MSG_TYPEMAX; i++)
		{
			MsgBar messageBarProperty = new MsgBar();
			messageBarProperty.panel = this.canvasForMessage.transform.GetChild(i).gameObject;
			if (messageBarProperty != null)
			{
				this.msgListBar.Add(messageBarProperty);
			}
	
		}
	}

	private void Start()
	{
		this.initMsgBar();
	}

	private void Update()
	{
		for (int i = 0; i < (int)MsgType.MSG_TYPEMAX; i++)
		{
			MsgBar messageBarProperty = this.msgListBar[i];
			if (messageBarProperty.panel.activeInHierarchy && messageBarProperty.autoHide)
			{
				// Uses real time since startup, so panels still auto-hide while Time.timeScale is
				// zero.
				if (Time.realtimeSinceStartup - messageBarProperty.timeMsgShow > messageBarProperty.autoHideSecond)
				{
					ShowMessageBar(false, (MsgType)i);
				}
			}
		}
	}

	public void SetConfig(bool AutoHide, float AutoHideSecond, MsgType type = MsgType.MSG_DEFAULT)
	{
		MsgBar messageBarProperty = this.msgListBar[(int)type];
		messageBarProperty.autoHide = AutoHide;
		messageBarProperty.autoHideSecond = AutoHideSecond;
	}

	public void SetMessage(string message, MsgType type = MsgType.MSG_DEFAULT)
	{
		MsgBar messageBarProperty = this.msgListBar[(int)type];
		messageBarProperty.panel.GetComponentInChildren<Text>().text = message;
	}

	public void ShowMessageBar(bool show, MsgType type = MsgType.MSG_DEFAULT)
	{
		MsgBar messageBarProperty = this.msgListBar[(int)type];
		if (show)
		{
			// A panel with empty text is not shown, and hiding clears the text, so SetMessage has
			// to come before each show.
			if (messageBarProperty.panel.GetComponentInChildren<Text>().text.CompareTo(string.Empty) == 0)
			{
				return;
			}
			if (type == MsgType.MSG_GAZE_GAMEPAD)
			{
				// The gaze/gamepad panel stays hidden while the screen-lock panel is visible, but
				// its show time is still recorded below.
				if (this.msgListBar[(int)MsgType.MSG_SCREEN_LOCK].panel.activeInHierarchy)
				{
					messageBarProperty.panel.SetActive(false);
				}
				else
				{
					messageBarProperty.panel.SetActive(true);
				}
			}
			else
			{
				messageBarProperty.panel.SetActive(true);
			}
			if (messageBarProperty.autoHide)
			{
				messageBarProperty.timeMsgShow = Time.realtimeSinceStartup;
				Debug.Log(messageBarProperty.timeMsgShow);
			}
		}
		else
		{
			messageBarProperty.panel.SetActive(false);
			messageBarProperty.panel.GetComponentInChildren<Text>().text = string.Empty;
		}
	}
}
