/*
 * Shows the category list as a column of toggle rows and starts a new YouTube search when the user
 * picks a different category. Rows are clones of a template row kept as the first child of
 * Content, one for each entry of the YouTubeCateInfoList singleton. Because the template stays at
 * index 0, a row's sibling index minus one is its list index. A category change clears the
 * thumbnail list, stores the new index, starts monitoring on the 2D video control and then calls
 * the search, in that order. Any toggle change also hides this panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class Elrevan2DCategoryScrollView : MonoBehaviour {

	GameObject content;
	GameObject dummyData;
	GameObject iconButton;
	GameObject videoCtrl2D;
	
	YouTubeCateInfoList mYouTubeCateInfoList;
	ElrevanYoutubeSearch mElrevanYoutubeSearch;

	private int current_idx;

	/// <summary>
	/// Finds the child objects and the root-level objects by name. Each one is looked up only while
	/// it is still null, so repeated calls from OnEnable and ClearContent cost nothing after the
	/// first.
	/// </summary>
	void InitialPrivateObject(){
		if( iconButton == null ){
			iconButton = gameObject.transform.FindChild("IconButton").gameObject;
		}
		if( content == null ){
			content = gameObject.transform.FindChild("Viewport").gameObject.transform.FindChild("Content").gameObject;
		}
		if( dummyData == null ){
			// The first child of Content is the template row; clones are appended after it.
			dummyData = content.transform.GetChild(0).gameObject;
		}
		if( videoCtrl2D == null ){
			videoCtrl2D = gameObject.transform.root.gameObject.transform.FindChild("CanvasFor2DScreen").gameObject;
		}
		if (mElrevanYoutubeSearch == null) {
			mElrevanYoutubeSearch = gameObject.transform.root.gameObject.transform.FindChild("EventHandler").GetComponent<ElrevanYoutubeSearch>();
		}
	}
	void OnEnable(){
		InitialPrivateObject ();
	}

	// Use this for initialization
	void Start () {
		RefeshContent ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ClearContent(){
		InitialPrivateObject ();
		// Starts at 1 so the template survives. Destroy is deferred to the end of the frame, so
		// childCount does not shrink during the loop. With the template plus 3 clones, childCount
		// stays 4 and i runs from 1 to 3.
		for (int i=1; content.transform.childCount>1&&i < content.transform.childCount; ++i) {
			Destroy(content.transform.GetChild (i).gameObject);
		}
	}
	public void RefeshContent(){
		ClearContent ();

		mYouTubeCateInfoList = YouTubeCateInfoList.Instance;
		List<YouTubeCateInfo> itemList = mYouTubeCateInfoList.Datalist;
		//Load item on Canvas
		for (int i = 0; i < itemList.Count; i++) {

			GameObject cloneData = (GameObject)Instantiate (dummyData);
			cloneData.transform.parent = content.transform;
			cloneData.transform.localEulerAngles = Vector3.zero;
			cloneData.transform.localScale = Vector3.one;
			
			cloneData.transform.FindChild ("Label").GetComponent<Text> ().text = itemList[i].Title;
			cloneData.name = "(" + i + ") " + itemList[i].Title;
			// Matches on title, not index. The row's listener is added only below, so switching it
			// on here does not run OnValueChangedToggle and does not hide the panel.
			if(mYouTubeCateInfoList.CurrentData.Title == itemList[i].Title){
				cloneData.GetComponent<Toggle>().isOn = true;
				videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelTitleText( itemList[i].Title );
			}

			// cloneData is declared inside the loop, so each delegate captures its own row.
			cloneData.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool On) {
				OnValueChangedToggle(On, cloneData);
			});

			cloneData.SetActive (true);
		}
	}
	
	/// <summary>
	/// Row to index example: the third clone sits at sibling index 3, which maps to category 2.
	/// Picking the already current category only updates the title text. SetIndex runs before the
	/// search call so that the search uses the new key.
	/// </summary>
	public void OnValueChangedToggle(bool value, GameObject obj)
	{
		if (value) {
			string text = obj.transform.FindChild("Label").GetComponent<Text>().text;
			current_idx = obj.transform.GetSiblingIndex()-1;
			videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelTitleText( text );

			//	search process update Title current worked
			if(mYouTubeCateInfoList.CurrentIndex!=current_idx){
				// update play video list
				videoCtrl2D.transform.FindChild("VideoListScrollView").gameObject.GetComponent<Elrevan2DThumbnailScrollView>().ClearThumbnail();
				// update search key
				mYouTubeCateInfoList.SetIndex(current_idx);
				// monitor realtime process
				videoCtrl2D.GetComponent<Elrevan2DVideoControl>().startMonitorYouTubeSearch();
				// Do search
				mElrevanYoutubeSearch.YoutubeV3Call();
			}
		}
		// Runs for both on and off events, so any toggle change closes the panel.
		gameObject.SetActive(false);
	}

}
