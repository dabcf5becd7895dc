/*
 * Keeps gamepad navigation on the main video screen pointing at visible buttons by rewriting the
 * directional links of its UI buttons. Start collects the play buttons of
 * ElrevanVideoControl.videoSelects, which the link code treats as two rows of three (0–2 above
 * 3–5). It also collects the paging and folder buttons, two category buttons above the grid and
 * two tool buttons. updateAll rebuilds the up, down, left and right links; each target is the
 * first active button in a fixed candidate order, and a link is left unchanged when no candidate
 * is active. Nothing here reruns it per frame, so it has to be called after visibility changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElrevanNavMainScreenGamePad : MonoBehaviour
{
	/// <summary>
	/// Only written to the log; both values lead to the same full rebuild in
	/// updateGamePadNavigation.
	/// </summary>
	public enum ButtonCategory
	{
		ALL,
		PLAY_LIST
	}

	/// <summary>
	/// Pairs a GameObject, whose activeInHierarchy decides whether the button is a candidate, with
	/// its Button. Each set…Navigation call makes the argument the button selected when moving that
	/// way from this one; a null argument leaves the link as it was.
	/// </summary>
	private class ButtonProperty
	{
		public GameObject obj;

		public Button button;

		public ButtonProperty(GameObject obj, Button button)
		{
			this.obj = obj;
			this.button = button;
		}

		public void setUpNavigation(Button from)
		{
			ElrevanNavigation.set(ElrevanNavigation.Direction.UP, this.button, from);
		}

		public void setDownNavigation(Button from)
		{
			ElrevanNavigation.set(ElrevanNavigation.Direction.DOWN, this.button, from);
		}

		public void setLeftNavigation(Button from)
		{
			ElrevanNavigation.set(ElrevanNavigation.Direction.LEFT, this.button, from);
		}

		public void setRightNavigation(Button from)
		{
			ElrevanNavigation.set(ElrevanNavigation.Direction.RIGHT, this.button, from);
		}
	}

	/// <summary>
	/// Trace logging also needs ElrevanDefines.DEBUG_LOG_ENABLE; error logging ignores both flags.
	/// </summary>
	private static bool DebugEnable = true;

	/// <summary>
	/// Filled in videoSelects order, and an entry whose PlayButton lookup throws is skipped, which
	/// shifts later indices. The link code reads indices 0 to 5, so six entries are expected.
	/// </summary>
	private List<ElrevanNavMainScreenGamePad.ButtonProperty> videoPlayButtons;

	private ElrevanNavMainScreenGamePad.ButtonProperty prevButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty nextButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty backToFolderButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty categoryPreviousButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty categoryNextButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty CountryCodeButton;

	private ElrevanNavMainScreenGamePad.ButtonProperty KeyboardButton;

	/// <summary>
	/// Prefers Previous, then Next, and returns null when both are hidden, which turns the caller's
	/// link update into a no-op.
	/// </summary>
	private Button selectButtonInCategory_L2R()
	{
		if (this.categoryPreviousButton.obj.activeInHierarchy)
		{
			return this.categoryPreviousButton.button;
		}
		if (this.categoryNextButton.obj.activeInHierarchy)
		{
			return this.categoryNextButton.button;
		}
		return null;
	}

	/// <summary>
	/// Same pair, but Next is checked first.
	/// </summary>
	private Button selectButtonInCategory_R2L()
	{
		if (this.categoryNextButton.obj.activeInHierarchy)
		{
			return this.categoryNextButton.button;
		}
		if (this.categoryPreviousButton.obj.activeInHierarchy)
		{
			return this.categoryPreviousButton.button;
		}
		return null;
	}

	/// <summary>
	/// Scans CountryCode, prev, next, Keyboard and then the folder button, and returns the first
	/// active one or null.
	/// </summary>
	private Button selectButtonInToolList_L2R()
	{
		if (this.CountryCodeButton.obj.activeInHierarchy)
		{
			return this.CountryCodeButton.button;
		}
		if (this.prevButton.obj.activeInHierarchy)
		{
			return this.prevButton.button;
		}
		if (this.nextButton.obj.activeInHierarchy)
		{
			return this.nextButton.button;
		}
		if (this.KeyboardButton.obj.activeInHierarchy)
		{
			return this.KeyboardButton.button;
		}
		if (this.backToFolderButton.obj.activeInHierarchy)
		{
			Debug.Log("selectButtonInToolList_L2R, backToFolderButton");
			return this.backToFolderButton.button;
		}
		return null;
	}

	/// <summary>
	/// Scans Keyboard, folder, next, prev and then CountryCode, starting from the other end of the
	/// tool row.
	/// </summary>
	private Button selectButtonInToolList_R2L()
	{
		if (this.KeyboardButton.obj.activeInHierarchy)
		{
			return this.KeyboardButton.button;
		}
		if (this.backToFolderButton.obj.activeInHierarchy)
		{
			return this.backToFolderButton.button;
		}
		if (this.nextButton.obj.activeInHierarchy)
		{
			return this.nextButton.button;
		}
		if (this.prevButton.obj.activeInHierarchy)
		{
			return this.prevButton.button;
		}
		if (this.CountryCodeButton.obj.activeInHierarchy)
		{
			return this.CountryCodeButton.button;
		}
		return null;
	}

	/// <summary>
	/// Checks play buttons from start to end inclusive, counting down when start is not below end,
	/// and returns the first active one; for example, (4, 0) checks 4, 3, 2, 1, 0, and (3, 3)
	/// checks only 3.
	/// </summary>
	private Button selectButtonInVideoList(int start, int end)
	{
		if (start < end)
		{
			for (int i = start; i <= end; i++)
			{
				if (this.videoPlayButtons[i].obj.activeInHierarchy)
				{
					return this.videoPlayButtons[i].button;
				}
			}
		}
		else
		{
			for (int j = start; j >= end; j--)
			{
				if (this.videoPlayButtons[j].obj.activeInHierarchy)
				{
					return this.videoPlayButtons[j].button;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Up links: play buttons 0 and 1 go to the category scan that prefers Previous, 2 goes to the
	/// one that prefers Next, and 3 to 5 go straight to the button above. Tool-row buttons go to a
	/// visible play button, bottom row first, and fall back to a category button.
	/// </summary>
	private void updateNavUp()
	{
		Button videoButton = null;
		this.videoPlayButtons[0].setUpNavigation(this.selectButtonInCategory_L2R());
		this.videoPlayButtons[1].setUpNavigation(this.selectButtonInCategory_L2R());
		this.videoPlayButtons[2].setUpNavigation(this.selectButtonInCategory_R2L());
		this.videoPlayButtons[3].setUpNavigation(this.videoPlayButtons[0].button);
		this.videoPlayButtons[4].setUpNavigation(this.videoPlayButtons[1].button);
		this.videoPlayButtons[5].setUpNavigation(this.videoPlayButtons[2].button);
		// prev tries 3 and 4, then the top row; for example, with 3, 4 and 0 hidden but 1 visible,
		// moving up from prev selects 1.
		videoButton = this.selectButtonInVideoList(3, 4);
		if (videoButton != null)
		{
			this.prevButton.setUpNavigation(videoButton);
		}
		else
		{
			videoButton = this.selectButtonInVideoList(0, 2);
			if (videoButton != null)
			{
				this.prevButton.setUpNavigation(videoButton);
			}
			else
			{
				this.prevButton.setUpNavigation(this.selectButtonInCategory_L2R());
			}
		}
		// Counting down from 4 passes 4 and 3 in the bottom row and then 2 to 0 above, so one scan
		// covers both rows.
		videoButton = this.selectButtonInVideoList(4, 0);
		if (videoButton != null)
		{
			this.nextButton.setUpNavigation(videoButton);
		}
		else
		{
			this.nextButton.setUpNavigation(this.selectButtonInCategory_R2L());
		}
		// CountryCode checks the whole bottom row left to right before it checks the top row.
		videoButton = this.selectButtonInVideoList(3, 5);
		if (videoButton != null)
		{
			this.CountryCodeButton.setUpNavigation(videoButton);
		}
		else
		{
			videoButton = this.selectButtonInVideoList(0, 2);
			if (videoButton != null)
			{
				this.CountryCodeButton.setUpNavigation(videoButton);
			}
			else
			{
				this.CountryCodeButton.setUpNavigation(this.selectButtonInCategory_L2R());
			}
		}
		// Keyboard and folder both scan all six buttons from 5 down, so they reach the rightmost
		// visible bottom-row video first.
		videoButton = this.selectButtonInVideoList(5, 0);
		if (videoButton != null)
		{
			this.KeyboardButton.setUpNavigation(videoButton);
		}
		else
		{
			this.KeyboardButton.setUpNavigation(this.selectButtonInCategory_R2L());
		}
		videoButton = this.selectButtonInVideoList(5, 0);
		if (videoButton != null)
		{
			this.backToFolderButton.setUpNavigation(videoButton);
		}
		else
		{
			this.backToFolderButton.setUpNavigation(this.selectButtonInCategory_R2L());
		}
	}

	/// <summary>
	/// Down links: category buttons and the top row go to a visible play button below when there is
	/// one, and otherwise into the tool row. The bottom row only ever links into the tool row.
	/// </summary>
	private void updateNavDown()
	{
		Button videoButton = null;
		// Previous checks only play button 0, while Next scans 2 down to 0 and so prefers the
		// top-right video.
		videoButton = this.selectButtonInVideoList(0, 0);
		if (videoButton != null)
		{
			this.categoryPreviousButton.setDownNavigation(videoButton);
		}
		else
		{
			this.categoryPreviousButton.setDownNavigation(this.selectButtonInToolList_L2R());
		}
		videoButton = this.selectButtonInVideoList(2, 0);
		if (videoButton != null)
		{
			this.categoryNextButton.setDownNavigation(videoButton);
		}
		else
		{
			this.categoryNextButton.setDownNavigation(this.selectButtonInToolList_R2L());
		}
		videoButton = this.selectButtonInVideoList(3, 3);
		if (videoButton != null)
		{
			this.videoPlayButtons[0].setDownNavigation(videoButton);
		}
		else
		{
			this.videoPlayButtons[0].setDownNavigation(this.selectButtonInToolList_L2R());
		}
		// Column 1 checks 4, then 3. With both hidden it prefers next, then prev, before falling
		// back to the scan from CountryCode.
		videoButton = this.selectButtonInVideoList(4, 3);
		if (videoButton != null)
		{
			this.videoPlayButtons[1].setDownNavigation(videoButton);
		}
		else if (this.nextButton.obj.activeInHierarchy)
		{
			this.videoPlayButtons[1].setDownNavigation(this.nextButton.button);
		}
		else if (this.prevButton.obj.activeInHierarchy)
		{
			this.videoPlayButtons[1].setDownNavigation(this.prevButton.button);
		}
		else
		{
			this.videoPlayButtons[1].setDownNavigation(this.selectButtonInToolList_L2R());
		}
		videoButton = this.selectButtonInVideoList(5, 3);
		if (videoButton != null)
		{
			this.videoPlayButtons[2].setDownNavigation(videoButton);
		}
		else
		{
			this.videoPlayButtons[2].setDownNavigation(this.selectButtonInToolList_R2L());
		}
		// Bottom-left uses the scan that starts at CountryCode, bottom-right the one that starts
		// at Keyboard, and the middle prefers the paging buttons.
		this.videoPlayButtons[3].setDownNavigation(this.selectButtonInToolList_L2R());
		if (this.nextButton.obj.activeInHierarchy)
		{
			this.videoPlayButtons[4].setDownNavigation(this.nextButton.button);
		}
		else if (this.prevButton.obj.activeInHierarchy)
		{
			this.videoPlayButtons[4].setDownNavigation(this.prevButton.button);
		}
		else
		{
			this.videoPlayButtons[4].setDownNavigation(this.selectButtonInToolList_L2R());
		}
		this.videoPlayButtons[5].setDownNavigation(this.selectButtonInToolList_R2L());
	}

	/// <summary>
	/// Left links within the tool row: Keyboard goes to next, prev or CountryCode, the folder
	/// button to next or prev, prev to CountryCode, and next to prev or CountryCode, each taking
	/// the first active option. When no option is active the existing link stays.
	/// </summary>
	private void updateNavLeft()
	{
		if (this.nextButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.KeyboardButton.setLeftNavigation(this.nextButton.button);
		}
		else if (this.prevButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.KeyboardButton.setLeftNavigation(this.prevButton.button);
		}
		else if (this.CountryCodeButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.KeyboardButton.setLeftNavigation(this.CountryCodeButton.button);
		}
		if (this.nextButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.backToFolderButton.setLeftNavigation(this.nextButton.button);
		}
		else if (this.prevButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.backToFolderButton.setLeftNavigation(this.prevButton.button);
		}
		if (this.CountryCodeButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.prevButton.setLeftNavigation(this.CountryCodeButton.button);
		}
		if (this.prevButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.nextButton.setLeftNavigation(this.prevButton.button);
		}
		else if (this.CountryCodeButton.obj.activeInHierarchy)
		{
			this.PrintElrevanDebugTrace(string.Empty);
			this.nextButton.setLeftNavigation(this.CountryCodeButton.button);
		}
	}

	/// <summary>
	/// Right links mirror the left ones: CountryCode goes to prev, next or Keyboard, prev to next,
	/// Keyboard or folder, and next to Keyboard or folder. Keyboard and the folder button get no
	/// right link here.
	/// </summary>
	private void updateNavRight()
	{
		if (this.prevButton.obj.activeInHierarchy)
		{
			this.CountryCodeButton.setRightNavigation(this.prevButton.button);
		}
		else if (this.nextButton.obj.activeInHierarchy)
		{
			this.CountryCodeButton.setRightNavigation(this.nextButton.button);
		}
		else if (this.KeyboardButton.obj.activeInHierarchy)
		{
			this.CountryCodeButton.setRightNavigation(this.KeyboardButton.button);
		}
		if (this.nextButton.obj.activeInHierarchy)
		{
			this.prevButton.setRightNavigation(this.nextButton.button);
		}
		else if (this.KeyboardButton.obj.activeInHierarchy)
		{
			this.prevButton.setRightNavigation(this.KeyboardButton.button);
		}
		else if (this.backToFolderButton.obj.activeInHierarchy)
		{
			this.prevButton.setRightNavigation(this.backToFolderButton.button);
		}
		if (this.KeyboardButton.obj.activeInHierarchy)
		{
			this.nextButton.setRightNavigation(this.KeyboardButton.button);
		}
		else if (this.backToFolderButton.obj.activeInHierarchy)
		{
			this.nextButton.setRightNavigation(this.backToFolderButton.button);
		}
	}

	public void updateGamePadNavigation(ElrevanNavMainScreenGamePad.ButtonCategory category)
	{
		this.PrintElrevanDebugTrace("update category:" + category);
		this.updateAll();
	}

	/// <summary>
	/// The four passes write different navigation fields and read only visibility, so their order
	/// does not change the result.
	/// </summary>
	public void updateAll()
	{
		this.PrintElrevanDebugTrace(string.Empty);
		this.updateNavUp();
		this.updateNavDown();
		this.updateNavLeft();
		this.updateNavRight();
	}

	/// <summary>
	/// Needs an ElrevanVideoControl on the same GameObject whose videoSelects, paging, folder,
	/// category and tool objects are already assigned. It must finish before updateAll is called,
	/// because every link method dereferences these fields.
	/// </summary>
	private void Start()
	{
		this.PrintElrevanDebugTrace(string.Empty);
		ElrevanVideoControl videoControl = base.gameObject.GetComponent<ElrevanVideoControl>();
		GameObject[] videoSelects = videoControl.videoSelects;
		this.videoPlayButtons = new List<ElrevanNavMainScreenGamePad.ButtonProperty>();
		this.PrintElrevanDebugTrace(string.Concat(new object[]
		{
			"videoSelects.Length:",
			videoSelects.Length,
			" avc.videoSelects.Length:",
			videoControl.videoSelects.Length
		}));
		for (int i = 0; i < videoSelects.Length; i++)
		{
			// A missing PlayButton child makes .gameObject throw on null; the error is logged and
			// the entry is skipped.
			try
			{
				GameObject playButton = videoSelects[i].transform.FindChild("PlayButton").gameObject;
				this.videoPlayButtons.Add(new ElrevanNavMainScreenGamePad.ButtonProperty(playButton, playButton.transform.GetComponentInChildren<Button>()));
			}
			catch (Exception ex)
			{
				this.PrintElrevanDebugError(ex.StackTrace);
			}
		}
		try
		{
			this.prevButton = new ElrevanNavMainScreenGamePad.ButtonProperty(videoControl.prevPage, videoControl.prevPage.GetComponent<Button>());
			this.nextButton = new ElrevanNavMainScreenGamePad.ButtonProperty(videoControl.nextPage, videoControl.nextPage.GetComponent<Button>());
			this.backToFolderButton = new ElrevanNavMainScreenGamePad.ButtonProperty(videoControl.BackFolder, videoControl.BackFolder.GetComponent<Button>());
			GameObject buttonObject;
			// Category buttons are the Previous and Next children of the category object, and tool
			// buttons are the CountryCode and Keyboard children of the tool object. An exception
			// here leaves the later fields unassigned.
			buttonObject = videoControl.YouTubeCategory.transform.FindChild("Previous").gameObject;
			this.categoryPreviousButton = new ElrevanNavMainScreenGamePad.ButtonProperty(buttonObject, videoControl.YouTubeCategory.transform.FindChild("Previous").GetComponent<Button>());
			buttonObject = videoControl.YouTubeCategory.transform.FindChild("Next").gameObject;
			this.categoryNextButton = new ElrevanNavMainScreenGamePad.ButtonProperty(buttonObject, videoControl.YouTubeCategory.transform.FindChild("Next").GetComponent<Button>());
			buttonObject = videoControl.YouTubeTool.transform.FindChild("CountryCode").gameObject;
			this.CountryCodeButton = new ElrevanNavMainScreenGamePad.ButtonProperty(buttonObject, videoControl.YouTubeTool.transform.FindChild("CountryCode").GetComponent<Button>());
			buttonObject = videoControl.YouTubeTool.transform.FindChild("Keyboard").gameObject;
			this.KeyboardButton = new ElrevanNavMainScreenGamePad.ButtonProperty(buttonObject, videoControl.YouTubeTool.transform.FindChild("Keyboard").GetComponent<Button>());
		}
		catch (Exception ex)
		{
			this.PrintElrevanDebugError(ex.StackTrace);
		}
		// Logs each collected button's hash code so traces can tell the buttons apart.
		for (int j = 0; j < this.videoPlayButtons.Count; j++)
		{
			if (this.videoPlayButtons[j] == null)
			{
				this.PrintElrevanDebugTrace(string.Concat(new object[]
				{
					"videoPlayButtons[ ",
					j,
					"] is null",
					this.videoPlayButtons[j] == null
				}));
			}
			else
			{
				this.PrintElrevanDebugTrace("playbutton:" + this.videoPlayButtons[j].GetHashCode());
			}
		}
		this.PrintElrevanDebugTrace("prevButton:" + this.prevButton.GetHashCode());
		this.PrintElrevanDebugTrace("nextButton:" + this.nextButton.GetHashCode());
		this.PrintElrevanDebugTrace("categoryPreviousButton:" + this.categoryPreviousButton.GetHashCode());
		this.PrintElrevanDebugTrace("categoryNextButton:" + this.categoryNextButton.GetHashCode());
		this.PrintElrevanDebugTrace("CountryCodeButton:" + this.CountryCodeButton.GetHashCode());
		this.PrintElrevanDebugTrace("KeyboardButton:" + this.KeyboardButton.GetHashCode());
		this.PrintElrevanDebugTrace("backToFolderButton:" + this.backToFolderButton.GetHashCode());
	}

	private void Update()
	{
	}

	/// <summary>
	/// Adds the type name plus the calling method and source line. GetMethod and GetLineNumber each
	/// take frame 2 of a fresh stack trace, where frame 0 is the helper, frame 1 is this logger and
	/// frame 2 is its caller. The line reads 0 when no debug symbols are loaded.
	/// </summary>
	private void PrintElrevanDebugTrace(string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && ElrevanNavMainScreenGamePad.DebugEnable)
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
	/// Same format with an ERROR tag, logged regardless of the flags.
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

	/// <summary>
	/// Logs a tagged message without caller details, gated like the trace logger.
	/// </summary>
	private void PrintElrevanDebug(string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && ElrevanNavMainScreenGamePad.DebugEnable)
		{
			Debug.Log("elrevan_tag " + message);
		}
	}

	/// <summary>
	/// Each call walks the whole stack, so every trace line costs two stack walks.
	/// </summary>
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
