/*
 * Lists country codes as toggle rows and runs a new YouTube search once the user confirms a
 * different country. Start clones a template row (the first child of Content) once for each
 * CountryCodeHandler entry and switches on the row for the current setting. Toggling a row does
 * not search. It only relabels the search button to "Search" or "Cancel", and that label text is
 * the state OnClickSearchButton reads. A confirmed search stores the index chosen by the last
 * toggle, then clears the thumbnails, starts monitoring and calls the search.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class Elrevan2DCountryCodeScrollView : MonoBehaviour {
	GameObject content;
	GameObject dummyData;
	GameObject videoCtrl2D;
	GameObject countryCodeSearchButton;

	/// <summary>
	/// Static, so it is shared by every instance; it is assigned in Start.
	/// </summary>
	static CountryCodeHandler mCountryCodeHandler;
	ElrevanYoutubeSearch mElrevanYoutubeSearch;
	private int current_idx;

	void InitialPrivateObject(){
		if( countryCodeSearchButton == null ){
			countryCodeSearchButton = gameObject.transform.FindChild("SearchButton").gameObject;
		}
		if( content == null ){
			content = gameObject.transform.FindChild("Viewport").gameObject.transform.FindChild("Content").gameObject;
		}
		if( dummyData == null ){
			dummyData = content.transform.GetChild(0).gameObject;
		}
		if( videoCtrl2D == null ){
			videoCtrl2D = gameObject.transform.root.gameObject.transform.FindChild("CanvasFor2DScreen").gameObject;
		}
		if (mElrevanYoutubeSearch == null) {
			mElrevanYoutubeSearch = gameObject.transform.root.gameObject.transform.FindChild("EventHandler").GetComponent<ElrevanYoutubeSearch>();
		}
	}
	
	/// <summary>
	/// Resets the label each time the panel opens, so a search needs a fresh selection after
	/// reopening.
	/// </summary>
	void OnEnable (){
		InitialPrivateObject ();
		countryCodeSearchButton.transform.GetChild (0).GetComponent<Text> ().text = "Cancel";
	}
	
	// Use this for initialization
	void Start () {

		// Start runs only once per component, so the rows are built once and never rebuilt, unlike
		// the category list.
		mCountryCodeHandler = CountryCodeHandler.Instance;
		List<CountryCodeInfo> itemList = mCountryCodeHandler.CodeTable;
		
		//Load item on Canvas
		for (int i = 0; i < itemList.Count; i++) {
			
			GameObject cloneData = (GameObject)Instantiate (dummyData);
			cloneData.transform.parent = content.transform;
			cloneData.transform.localEulerAngles = Vector3.zero;
			cloneData.transform.localScale = Vector3.one;
			
			cloneData.transform.FindChild ("Label").GetComponent<Text> ().text = itemList[i].Name;
			cloneData.name = "(" + i + ") " + itemList[i].Name;
			// This is set before the listener is attached, so the button label stays "Cancel".
			if(mCountryCodeHandler.isCurrentSetting(itemList[i])){
				cloneData.GetComponent<Toggle>().isOn = true;
			}
			
			cloneData.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool On) {
				OnValueChangedToggle(On, cloneData);
			});
			
			cloneData.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnValueChangedToggle(bool value, GameObject obj)
	{
		if (value) {
			
			// Subtracts one because the template occupies sibling index 0.
			current_idx = obj.transform.GetSiblingIndex()-1;
			
			// Going back to the current code turns the button back to "Cancel", so clicking it
			// then does nothing.
			if(mCountryCodeHandler.getCurrentIndex() != current_idx) {
				countryCodeSearchButton.transform.GetChild (0).GetComponent<Text> ().text = "Search";
			} else {
				countryCodeSearchButton.transform.GetChild (0).GetComponent<Text> ().text = "Cancel";
			}
		}
	}
	
	public void OnClickSearchButton(){
		// Anything other than "Search" (that is, "Cancel") skips the search here. current_idx
		// holds the row chosen by the most recent toggle.
		if(countryCodeSearchButton.transform.GetChild (0).GetComponent<Text> ().text == "Search") {
			// update play video list
			videoCtrl2D.transform.FindChild("VideoListScrollView").gameObject.GetComponent<Elrevan2DThumbnailScrollView>().ClearThumbnail();
			// update search key
			mCountryCodeHandler.setCodeNow(current_idx);
			// monitor realtime process
			videoCtrl2D.GetComponent<Elrevan2DVideoControl>().startMonitorYouTubeSearch();
			// Do search
			mElrevanYoutubeSearch.YoutubeV3Call();
		}
	}
}
