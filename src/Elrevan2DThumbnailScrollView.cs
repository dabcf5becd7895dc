/*
 * Builds and maintains a grid of thumbnail tiles under the scroll view's Content object, appending
 * up to BlocksPerPage tiles at a time from ElrevanVideoControl.VideoList. UpdateThumbnail, or
 * scrolling to the bottom, runs UpdateDownWard, which clones one of the two template children and
 * names each clone with its list index; that name is parsed back into an index everywhere else.
 * Each frame, Update shows real thumbnails only on tiles near the scrolled position and puts the
 * loading icon on all others. Clicks are routed by source type to video or photo playback. For
 * YouTube lists, reaching the last loaded result requests the next search page, guarded by a flag
 * that the search listener callbacks clear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Elrevan2DThumbnailScrollView : MonoBehaviour, YoutubeSearchStatusListener {
	private GameObject content;
	private GameObject dummyData;
	private GameObject dummyDataText;
	private GameObject videoCtrl2D;
	/// <summary>
	/// Seconds added to realtimeSinceStartup by ResetExpireTime; once that moment passes,
	/// local-file entries still lacking a thumbnail get the default one in Update.
	/// </summary>
	private float thumbnailTimeout = 15.0f;
	private Texture2D iconLoading;
	/// <summary>
	/// Indexed by a folder's item count minus one; counts of 5 or more share the last icon.
	/// </summary>
	private Texture2D[] iconFolderVideo = new Texture2D[5];
	private Texture2D[] iconFolderPhoto = new Texture2D[5];
	private ElrevanYoutubeSearch mElrevanYoutubeSearch;
	private ElrevanVideoControl mElrevanVideoControl;
	private int MaxPages = 3;
	/// <summary>
	/// Number of tiles appended per UpdateDownWard call; in Update, half of it, as integer division
	/// (6 rows), sets how far the visible window reaches above and below the scroll position.
	/// </summary>
	private int BlocksPerPage = 12;	
	/// <summary>
	/// Set before UpdateDownWard and cleared at its end, so a trigger arriving while tiles are
	/// being built is skipped.
	/// </summary>
	private bool WaitForUpdateFlag = false;
	/// <summary>
	/// Set when a next-page search starts and cleared by the IDLE, error or done callbacks, so only
	/// one page request is pending at a time.
	/// </summary>
	private bool WaitForUpdateYouTubeSearchFlag = false;
	/// <summary>
	/// Source type captured in UpdateThumbnail; scroll events are ignored once the current source
	/// no longer matches it.
	/// </summary>
	private SourceList.SourceType tempSrcType;
	private Scrollbar VideoScrollBarV;
	private float thumbnailExpire;
	/// <summary>
	/// Handle size last seen while scrolled strictly between the ends. ClearThumbnail resets it to
	/// 0, so bottom-scroll loading waits until a mid-range scroll records a size.
	/// </summary>
	private float ScrollBarSize;

	/// <summary>
	/// Looks up children by fixed names and loads icons from Resources; each field is resolved only
	/// while null, so repeated calls from OnEnable, ClearThumbnail and UpdateThumbnail do little
	/// work.
	/// </summary>
	private void InitialPrivateObject(){
		if(content == null){
			content = transform.gameObject.transform.FindChild("Viewport").gameObject.transform.FindChild("Content").gameObject;
		}
		if(dummyData == null){
			dummyData = content.transform.FindChild("DummyThumbnail").gameObject;
		}
		if(dummyDataText == null){
			dummyDataText = content.transform.FindChild("DummyThumbnailText").gameObject;
		}
		if(iconLoading == null){
			iconLoading = (Texture2D)Resources.Load("icon/2DScreen/icon_loading2D", typeof(Texture2D));
		}
		if(videoCtrl2D == null){
			videoCtrl2D = transform.root.gameObject.transform.FindChild("CanvasFor2DScreen").gameObject;
		}
		if(VideoScrollBarV == null){
			VideoScrollBarV = transform.FindChild("Scrollbar Vertical").GetComponent<Scrollbar>();
		}
		for (int i=0; i < 5; i++) {
			if(iconFolderVideo[i] == null){
				iconFolderVideo[i] = (Texture2D)Resources.Load("icon/2DScreen/folder_movie_"+ (i + 1), typeof(Texture2D));
			}
			if(iconFolderPhoto[i] == null){
				iconFolderPhoto[i] = (Texture2D)Resources.Load("icon/2DScreen/folder_photo_"+ (i + 1), typeof(Texture2D));
			}
		}
	}
	
	void OnEnable () {
		InitialPrivateObject ();
	}
	
	/// <summary>
	/// UpdateThumbnail, OnClickThumbnail and the scroll handler use mElrevanYoutubeSearch, which is
	/// set here.
	/// </summary>
	void Start () {
		mElrevanYoutubeSearch = transform.root.gameObject.transform.FindChild("EventHandler").GetComponent<ElrevanYoutubeSearch>();
		mElrevanYoutubeSearch.RegisterListener (this);
	}
	
	void Update () {
		// The two templates always remain children, so only a count above 2 means tiles exist.
		if(content.transform.childCount > 2){
			int begin = 0,i;
			int current_idx = 0;
			int childCount =  content.transform.childCount - 2;
			// If the templates come first, tiles run from index 2 to childCount-1; otherwise they
			// are taken as 0 to childCount-3, with the templates last.
			if(content.transform.GetChild(0).gameObject.name == "DummyThumbnail"
			   || content.transform.GetChild(0).gameObject.name == "DummyThumbnailText"){
				begin = 2;
				childCount = content.transform.childCount;
			}
			float yViewportMin, yViewportMax;
			// Row height: cell height plus vertical spacing.
			float h=content.GetComponent<GridLayoutGroup>().cellSize.y + content.GetComponent<GridLayoutGroup>().spacing.y;
			float t = ((RectTransform)content.transform).GetComponent<RectTransform>().sizeDelta.y;
			// Scrollbar value 1 is the top and 0 the bottom, so p is the distance from the top.
			// For example, value 0.25 with t=2000 gives p=1500; with h=500 the window 1500±3000
			// clamps to 0..2000.
			float p = (1 - VideoScrollBarV.value) * t;
			yViewportMin = p - BlocksPerPage/2 * h;
			yViewportMax = p + BlocksPerPage/2 * h;
			yViewportMin = yViewportMin < 0 ? 0 : yViewportMin; 
			yViewportMax = yViewportMax > t ? t : yViewportMax;

			float	pos = 0.0f;
			for (i = begin; i < childCount; i++){
				// The grid is read as two columns: pos advances one row per pair of children, so
				// the first pair sits at pos=h, the bottom edge of row one. Since begin is 0 or 2,
				// pairs stay aligned.
				if(i%2 == 0){
					pos += h;
				}

				GameObject thumbnail = content.transform.GetChild(i).gameObject;
				GameObject button = thumbnail.transform.FindChild("Button").gameObject;

				if(pos >= yViewportMin && pos <= yViewportMax){
					current_idx = int.Parse(thumbnail.name);
					// Only tiles still showing the loading icon are filled. Once the list has the
					// thumbnail, it replaces the icon.
					if( button.transform.FindChild("RawImage").GetComponent<RawImage>().texture == iconLoading){
						if(ElrevanVideoControl.VideoList.getThumbnail(current_idx) != null) 
							button.transform.FindChild("RawImage").GetComponent<RawImage>().texture = ElrevanVideoControl.VideoList.getThumbnail(current_idx);
						else if(Time.realtimeSinceStartup > thumbnailExpire){
							// After expiry, a local-file entry still lacking a thumbnail has the
							// default stored with SetThumbnail, so a later frame can display it.
							if(ElrevanVideoControl.VideoList.getCurrentInfo() is LocalFileInfo){
								ElrevanVideoControl.VideoList.getVideoInfo(current_idx, false).SetThumbnail(ElrevanDefines.getDefaultThumbnail());
							}
						}
					}
				}else{
					// Tiles outside the window go back to the loading icon and are filled again
					// when scrolled back into view.
					if( button.transform.FindChild("RawImage").GetComponent<RawImage>().texture != iconLoading){
						button.transform.FindChild("RawImage").GetComponent<RawImage>().texture = iconLoading;
					}
				}
			}
		}
	}
		
	void ResetExpireTime(){
		thumbnailExpire = Time.realtimeSinceStartup + thumbnailTimeout;
	}
	
	/// <summary>
	/// With only templates, returns 0; otherwise returns the first tile's index minus one, e.g.
	/// first tile "12" gives 11.
	/// </summary>
	int GetMinIndex(){
		GameObject begin = content.transform.GetChild(0).gameObject;
		GameObject end = content.transform.GetChild(content.transform.childCount-1).gameObject;
		int ret = 0;
		
		if(content.transform.childCount == 2){
			ret = 0;
		}else if(begin.name == "DummyThumbnail" || begin.name == "DummyThumbnailText"){
			if(content.transform.childCount > 2){
				ret = int.Parse(content.transform.GetChild(2).gameObject.name) -1;
			}
		}else if(end.name == "DummyThumbnail" || end.name == "DummyThumbnailText"){
			if(content.transform.childCount > 2){
				ret = int.Parse(content.transform.GetChild(0).gameObject.name) -1;
			}
		} 
		return ret;
	}
	
	/// <summary>
	/// Next index to append. With tiles "0".."11" after the templates, it returns 12; with no
	/// tiles, 0.
	/// </summary>
	int GetMaxIndex(){
		GameObject begin = content.transform.GetChild(0).gameObject;
		GameObject end = content.transform.GetChild(content.transform.childCount-1).gameObject;
		int ret = 0;
		if(content.transform.childCount == 2){
			ret = 0;
		}else if(begin.name == "DummyThumbnail" || begin.name == "DummyThumbnailText"){
			if(content.transform.childCount > 2){
				ret = int.Parse(content.transform.GetChild(content.transform.childCount-1).gameObject.name) +1;
			}
		}else if(end.name == "DummyThumbnail" || end.name == "DummyThumbnailText"){
			if(content.transform.childCount > 2){
				ret = int.Parse(content.transform.GetChild(content.transform.childCount-3).gameObject.name) + 1;
			}
		} 
		return ret;
	}
	
	/// <summary>
	/// A local photo file list outside folder mode uses the image template with 520x350 cells.
	/// Every other case uses the text template, keeping only the current source's button. The kept
	/// button is renamed "Button", the name all later lookups use. cellSize applies to the whole
	/// grid.
	/// </summary>
	GameObject InitDummyThumbnail(string name){
		GameObject ret;
		if(SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO &&
		   ElrevanVideoControl.VideoList.getCurrentInfo() is LocalFileInfo && !FolderFileControl.Instance.FolderMode){
			ret = (GameObject)Instantiate (dummyData);
			ret.transform.FindChild("ImageButton").name = "Button";
			content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(520, 350);		
		}else{
			ret = (GameObject)Instantiate (dummyDataText);
			switch(SourceList.Instance.CurrentData.sourceType){
			case SourceList.SourceType.LOCAL_VIDEO:
				ret.transform.FindChild("VideoButton").name = "Button";
				Transform ytBtn = ret.transform.FindChild("YoutubeButton");
				// Destroy takes effect at frame end; detaching first removes the object from the
				// hierarchy at once, so the following FindChild and the renamed "Button" lookup
				// cannot hit it.
				ytBtn.parent = null;
				Destroy(ytBtn.gameObject);
				Transform pBtn = ret.transform.FindChild("PhotoButton");
				pBtn.parent = null;
				Destroy(pBtn.gameObject);
				break;
			case SourceList.SourceType.YOUTUBE:
				ret.transform.FindChild("YoutubeButton").name = "Button";
				Transform vBtn = ret.transform.FindChild("VideoButton");
				vBtn.parent = null;
				Destroy(vBtn.gameObject);
				Transform pBtn2 = ret.transform.FindChild("PhotoButton");
				pBtn2.parent = null;
				Destroy(pBtn2.gameObject);
				break;
			case SourceList.SourceType.LOCAL_PHOTO:
				ret.transform.FindChild("PhotoButton").name = "Button";
				Transform vBtn2 = ret.transform.FindChild("VideoButton");
				vBtn2.parent = null;
				Destroy(vBtn2.gameObject);
				Transform ytBtn2 = ret.transform.FindChild("YoutubeButton");
				ytBtn2.parent = null;
				Destroy(ytBtn2.gameObject);
				break;
			default:
				break;
			} 
			content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(520, 450);
		}
		ret.transform.FindChild("Button").gameObject.SetActive(true);
		ret.transform.FindChild("Button").FindChild("RawImage").GetComponent<RawImage>().texture = iconLoading;
		// Reparenting appends the clone after existing children, keeping the templates first and
		// tiles in index order, as Update and GetMaxIndex expect.
		ret.transform.parent = content.transform;
		ret.transform.localEulerAngles = Vector3.zero;
		ret.transform.localScale = Vector3.one;
		ret.name = name;
		return ret;
	}
	
	/// <summary>
	/// Always removes child i, because detaching shifts the remaining siblings down. The loop ends
	/// when only the two templates are left, then unreferenced textures are unloaded.
	/// </summary>
	public void ClearThumbnail(){
		InitialPrivateObject ();
		int i = 0;
		if(content.transform.GetChild(0).gameObject.name == "DummyThumbnail"
		   || content.transform.GetChild(0).gameObject.name == "DummyThumbnailText"){
			i = 2;
		}		
		while(content.transform.childCount > 2){
			Transform temp = content.transform.GetChild(i);
			temp.FindChild("Button").gameObject.GetComponent<RawImage>().texture = null;
			temp.parent = null;
			Destroy(temp.gameObject);
		}
		ScrollBarSize = 0;
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Folder-mode titles take the form "name(count)": "Trip(7)" gives "Trip". A title with no "("
	/// makes pos -1, and Substring throws.
	/// </summary>
	string ParseFolderName(string key){
		int pos = key.LastIndexOf("(");
		return  key.Substring(0, pos);
	}
	
	/// <summary>
	/// For "Trip(7)": pos1=4 and pos2=6, so Substring(5,1) gives "7".
	/// </summary>
	int ParseFolderCount(string key){
		int pos1 = key.LastIndexOf("(");
		int pos2 = key.LastIndexOf(")");
		string num = key.Substring(pos1 + 1, pos2 - pos1 - 1);
		return int.Parse(num);
	}
	
	/// <summary>
	/// GetMaxIndex is recomputed each pass because the previous clone was just appended; the loop
	/// stops early at the end of the list.
	/// </summary>
	void UpdateDownWard(){
		for(int i = BlocksPerPage; i > 0; i--){
			int k = GetMaxIndex ();	
			if(k >= ElrevanVideoControl.VideoList.getCount()){
				break;
			}
			GameObject cloneData = InitDummyThumbnail(k.ToString());
			GameObject button = cloneData.transform.FindChild("Button").gameObject;
			button.transform.FindChild("Text").GetComponent<Text>().text = ElrevanVideoControl.VideoList.getTitle(k);
			if(ElrevanVideoControl.VideoList.getCurrentInfo() is LocalFileInfo){
				if(FolderFileControl.Instance.FolderMode){
					int count = ParseFolderCount(ElrevanVideoControl.VideoList.getTitle(k));
					if(SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO){
						// Counts 1–4 pick icon count-1, and counts of 5 or more use the last icon.
						button.GetComponent<RawImage>().texture = count >= 5? iconFolderVideo[4] : iconFolderVideo[count - 1];
					}else if(SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO){
						button.GetComponent<RawImage>().texture = count >= 5? iconFolderPhoto[4] : iconFolderPhoto[count - 1];
					}
				}else{
					// Local files outside folder mode center the inner image and size it to the
					// 520x350 cell.
					button.transform.FindChild("RawImage").GetComponent<RawImage>().gameObject.transform.localPosition = Vector3.zero;
					button.transform.FindChild("RawImage").GetComponent<RawImage>().GetComponent<RectTransform>().sizeDelta = new Vector2(520, 350);
				}
			}
			// cloneData is declared inside the loop, so each lambda captures its own tile and
			// reports that tile's index.
			button.GetComponent<Button>().onClick.AddListener(() => {
				OnClickThumbnail(cloneData);
			});
			cloneData.SetActive(true);
		}
		WaitForUpdateFlag = false;
	}
	
	/// <summary>
	/// Records the source type and restarts the expiry before appending. A YouTube list holding
	/// more than maxresults entries appends nothing.
	/// </summary>
	public void UpdateThumbnail(){
		InitialPrivateObject();
		tempSrcType = SourceList.Instance.CurrentData.sourceType;
		ResetExpireTime ();
		if(ElrevanVideoControl.VideoList is YouTubeStreamInfoList){
			if(ElrevanVideoControl.VideoList.getCount() > mElrevanYoutubeSearch.maxresults){
				return;
			}
		}
		if(!WaitForUpdateFlag){
			WaitForUpdateFlag = true;
			UpdateDownWard();
		}
	}
	
	/// <summary>
	/// The index comes from the tile name. In the editor a click only logs; on device it dispatches
	/// by source type.
	/// </summary>
	public void OnClickThumbnail(GameObject obj){
		int idx = int.Parse(obj.name);
		if(Application.isEditor){
			Debug.Log("current_idx: " + idx + " " + ElrevanVideoControl.VideoList.getTitle(idx));
		}else{
			string name;
			name = obj.transform.FindChild("Button").gameObject.transform.FindChild("Text").GetComponent<Text>().text;
			switch(SourceList.Instance.CurrentData.sourceType){
			case SourceList.SourceType.LOCAL_VIDEO:
				if(FolderFileControl.Instance.FolderMode){
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelTitleText(ParseFolderName(name));
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelFunctionBtnEnable(true);
				}
				if(!FolderFileControl.Instance.FolderMode){
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().startMonitorVideoPlayPrepare();
				}
				transform.root.gameObject.GetComponent<ElrevanVideoControl>().StartVideoProcess(idx);
				break;
			case SourceList.SourceType.YOUTUBE:
				// The running search is stopped before playback starts.
				mElrevanYoutubeSearch.stopSearch ();
				videoCtrl2D.GetComponent<Elrevan2DVideoControl>().startMonitorVideoPlayPrepare();				
				transform.root.gameObject.GetComponent<ElrevanVideoControl>().StartVideoProcess(idx);
				break;
			case SourceList.SourceType.LOCAL_PHOTO:
				// Folder-mode clicks also set the tool panel title to the folder name and enable
				// its function buttons.
				if(FolderFileControl.Instance.FolderMode){
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelTitleText(ParseFolderName(name));
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().SetToolPanelFunctionBtnEnable(true);
				}
				transform.root.gameObject.GetComponent<ElrevanPhotoControl>().StartPhoto(idx);
				break;
			}
		}
	}
	
    public void UpdateSearchStatus(YoutubeSearchStatusBroadcaster broadcaster, ElrevanYoutubeSearch.enumSearchStatus status) {
        // Only IDLE from an ElrevanYoutubeSearch clears the flag; other statuses leave it as it
        // is.
        if (broadcaster is ElrevanYoutubeSearch )
        {
			switch(status){
			case ElrevanYoutubeSearch.enumSearchStatus.IDLE:
                WaitForUpdateYouTubeSearchFlag = false;
                break;
            default:
                break;
            }
         }
    }
	
    public void UpdateErrorStatus(YoutubeSearchStatusBroadcaster broadcaster)
    {
        WaitForUpdateYouTubeSearchFlag = false;
    }

    public void UpdateSearchDone(YoutubeSearchStatusBroadcaster broadcaster)
    {
        WaitForUpdateYouTubeSearchFlag = false;
    }

	public void OnValueChangedScrollBarV(){
		if(tempSrcType != SourceList.Instance.CurrentData.sourceType){
			return;
		}
		ResetExpireTime();
		if(VideoScrollBarV.value > 0 &&
		   VideoScrollBarV.value < 1 &&
		   ScrollBarSize != VideoScrollBarV.size){
			ScrollBarSize = VideoScrollBarV.size;
		}
		// Acts only at the bottom (value 0), with a nonzero handle smaller than the recorded size.
		if(VideoScrollBarV.size != 0 &&
		   VideoScrollBarV.value == 0 &&
		   VideoScrollBarV.size < ScrollBarSize){
			if(!WaitForUpdateFlag){
				WaitForUpdateFlag = true;
				UpdateDownWard();
			}
			if(ElrevanVideoControl.VideoList is YouTubeStreamInfoList){
				// The last child's name is the highest loaded index. For example, tile 23 with
				// count 24 and TotalResult 50 requests the next page.
				int cnt = int.Parse(content.transform.GetChild(content.transform.childCount-1).gameObject.name);
				if( cnt + 1 == ElrevanVideoControl.VideoList.getCount() && cnt + 1 < mElrevanYoutubeSearch.TotalResult && !WaitForUpdateYouTubeSearchFlag){
					WaitForUpdateYouTubeSearchFlag = true;
					videoCtrl2D.GetComponent<Elrevan2DVideoControl>().startMonitorYouTubeSearch();
					mElrevanYoutubeSearch.NextPageSearch();
				}
			}
		}
	}
}
