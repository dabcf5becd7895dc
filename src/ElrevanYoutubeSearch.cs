/*
 * Searches the video service's v3 API and feeds the results into the shared YouTubeStreamInfoList.
 * A request walks a state machine polled by Update: PingTest sets PING_START; the network test
 * callback sets PING_DONE; StartSearch builds the URL, starts the download coroutine and the
 * timeout timer (WIP); the parser sets END; Update then copies the parsed items into the list and
 * returns to IDLE. Responses are read as plain text by splitting on quoted JSON key markers rather
 * than by a JSON parser. Thumbnails and per-video 360/3D details are fetched separately on
 * request, and registered listeners are told about status changes, completion and errors.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Threading;
using UnityEngine.UI;


public class ElrevanYoutubeSearch : MonoBehaviour, NetworkTestListener, YoutubeSearchStatusBroadcaster {

    public Image imageIs360;
    public Image imageIs3D;

    SearchUrl lastSearchUrl;
    /// <summary>
    /// Taken from the header of the previous response and sent as pageToken when the next search is
    /// a NEXT page.
    /// </summary>
    private string nextPageToken;
    private string prevPageToken;
    public int maxresults;
    /// <summary>
    /// Holds which API the current request uses and whether it starts a new list or adds the next
    /// page; YoutubeV3Call and KeywordSearch replace it.
    /// </summary>
    private SearchPageInfo mSearchPageInfo;
    /// <summary>
    /// Rebuilt for every search, because the id marker and the item marker depend on which API
    /// answered.
    /// </summary>
    private ParseToken mParseToken;

    private SimpleJSON.JSONNode youtubeReturn;
    private bool aPingStatus;
    public List<vData> videos;
    /// <summary>
    /// Items parsed from the latest response; Update moves them into VideoList and then clears this
    /// list.
    /// </summary>
    private List<vInfo> vInfos;

    private int getDataCounter;
    private int currentLoadCounter;
    public Texture2D[] thumbs;

    /// <summary>
    /// Taken from the response's totalResults unless lockTotalResult is set.
    /// </summary>
    private int totalResult;
    private String keyword;

    private class vInfo {
        public String id, title, thumbnailUrl;

        public vInfo(String id, String title, String url) {
            this.id = id;
            this.title = title;
            this.thumbnailUrl = url;
        }
    }
    /// <summary>
    /// Builds the request URL for one API call; only the fields that were set and are non-empty are
    /// added as query parameters.
    /// </summary>
    public class SearchUrl {

        private static readonly string YourAPIKeyVu360 = "YOUR_SECONDARY_API_KEY";
        private static readonly string YourAPIKey = "YOUR_API_KEY";

        private static string SearchUrlBase { get { return ElrevanDefines.YouTubeSearch.ApiUrl; } }
        private static readonly string KeyAuthkey = "key=";


        //search?     [parameters] search, videos
        //part=snippet
        //&chart=mostPopular
        //&maxResults=25
        //&videoCategoryId=10
        //&pageToken={your-token}
        //&key={YOUR_API_KEY}

        private static readonly string KeyPart = "part=";

        private static readonly string KeyChart = "chart=";
        private static readonly string KeyMaxResults = "maxResults=";
        private static readonly string KeyCategory = "videoCategoryId=";
        private static readonly string KeyPageToken = "pageToken=";
        private static readonly string KeyRegionCode = "regionCode=";
        private static readonly string KeyQueryKeyword = "q=";
        private static readonly string KeyType = "type=";
        private static readonly string KeyID = "id=";
        private static readonly string KeyPlaylistId = "playlistId=";

        //https://developers.google.com/youtube/v3/getting-started
        public enum SearchAPI { SEARCH, VIDEO, PLAYLISTITEMS, SINGLE_VIDEO }
        //videos   [parameters] videos
        //part=snippet,contentDetails,statistics
        //&chart=mostPopular
        //&maxResults=25
        //&key={YOUR_API_KEY}
        //&pageToken={your-token}
        
        //playlistItems? [parameters] playlistitems
        //part=contentDetails&maxResults=50
        //key={YOUR_API_KEY}


        private string url;
        private string baseUrl;
        private string authKey;
        private string apiType;
        private string part; //specify video types like snippet
        private string chart;
        public string playlistId;
        private string maxResult;
        private string category;
        private string pageToken;
        private string regionCode;
        private string querykeyword;
        private string type = null;
        private string id = null;
        
        /// <summary>
        /// Every API type starts with part=snippet and 48 results; SINGLE_VIDEO asks for
        /// contentDetails instead, and VIDEO adds chart=mostPopular.
        /// </summary>
        public SearchUrl(SearchAPI api) {

            this.part = "snippet";
            this.maxResult = "48";
            if (api == SearchAPI.VIDEO) {
                this.apiType = "videos?";
                this.chart = "mostPopular";
            }
            else if (api == SearchAPI.SEARCH) { 
                this.apiType = "search?";
                this.type = "video";
            }
            else if (api ==SearchAPI.PLAYLISTITEMS) {
                this.apiType = "playlistItems?";
            }
            else if (api == SearchAPI.SINGLE_VIDEO) {
                this.apiType = "videos?";
                this.part = "contentDetails";
            }
        }
        public string Category { set { this.category = value; } }
        public string PageToken { set { this.pageToken = value; } }
        public string RegionCode { set { this.regionCode = value; } }
        public string QueryKeyword { set { this.querykeyword = value; } }
        public string MaxResult { set { this.maxResult = value; } }
        public string ID { set { this.id = value; } }
        
        /// <summary>
        /// For example, SEARCH with MaxResult "10" and QueryKeyword "cats" gives the base, then
        /// "search?key=" and the key, then
        /// "&amp;part=snippet&amp;maxResults=10&amp;q=cats&amp;type=video".
        /// </summary>
        public string URL {
            
            get {
                // The key always comes first, so every later parameter can start with "&".
                this.url = SearchUrlBase + this.apiType + KeyAuthkey + YourAPIKey;

                this.url += (this.part == null || this.part.Length == 0) ? string.Empty : "&" + KeyPart + this.part;
                this.url += (this.chart == null || this.chart.Length == 0) ? string.Empty : "&" + KeyChart + this.chart;
                this.url += (this.maxResult == null || this.maxResult.Length == 0) ? string.Empty : "&" + KeyMaxResults + this.maxResult;
                this.url += (this.category == null || this.category.Length == 0) ? string.Empty : "&" + KeyCategory + this.category;
                this.url += (this.pageToken == null || this.pageToken.Length == 0) ? string.Empty : "&" + KeyPageToken + this.pageToken;
                this.url += (this.regionCode == null || this.regionCode.Length == 0) ? string.Empty : "&" + KeyRegionCode + this.regionCode;
                this.url += (this.querykeyword == null || this.querykeyword.Length == 0) ? string.Empty : "&" + KeyQueryKeyword + this.querykeyword;
                this.url += (this.type == null || this.type.Length == 0) ? string.Empty : "&" + KeyType + this.type;
                this.url += (this.id == null || this.id.Length == 0) ? string.Empty : "&" + KeyID + this.id;
                this.url += (this.playlistId == null || this.playlistId.Length == 0) ? string.Empty : "&" + KeyPlaylistId + this.playlistId;
                return this.url;
            }
            set {
                this.url = value;
            }
        }
    }

    /// <summary>
    /// Passed to listeners so they can tell a fresh list from an appended page.
    /// </summary>
    public class SearchPageInfo {
        public SearchUrl.SearchAPI api;
        public SearchPageType page;
    }

    /// <summary>
    /// Quoted text markers cut out of the raw response; each value runs from its start marker to
    /// the matching end marker.
    /// </summary>
    private class ParseToken {
        /// <summary>
        /// The response is split into exactly two parts at this marker: the header and the item
        /// array.
        /// </summary>
        public string Global = "\"items\": ";
        public string Items;
        public string TotalResults = "\"totalResults\": ";
        public string NextToken = "\"nextPageToken\": \"";
        public string Id;
        public string Title = "\"title\": \"";
        public string Thumbnail = "\"url\": \"";
        public string End = "\"";
        /// <summary>
        /// totalResults is a number without quotes, so it ends at the next comma.
        /// </summary>
        public string EndTotalResults = ",";
        public string EndId = "\"";
        public string Tags = "\"tags\": ";
        public string ContentDetail = "\"contentDetails\": ";
        /// <summary>
        /// The contentDetails block is cut at its first closing brace; dimension and projection are
        /// then searched only inside it.
        /// </summary>
        public string ContentDetailEnd = "}";
        public string Dimension = "\"dimension\": \"";
        public string Projection = "\"projection\": \"";

    }

    private static bool DebugEnable = false;
    public ErrorStatus errorStatus = ErrorStatus.NONE;

    /// <summary>
    /// Every error is sent to listeners and then reset to NONE, so the value only holds while
    /// listeners are being notified.
    /// </summary>
    public enum ErrorStatus {NONE, PING_FAIL, NETWORK_NOT_REACHABLE,
            WWW_SEARCH_CANNOT_DONE, SEARCH_DOWNLOAD_IS_EMPTY, PARSE_GLOBAL_TOKEN_FAIL };
    /// <summary>
    /// The order of states is IDLE, PING_START, PING_DONE, WIP, END, then IDLE again.
    /// </summary>
    public enum enumSearchStatus {IDLE, PING_START, PING_DONE, WIP, END};
    public enum SearchPageType {NEW, NEXT, PREVIOUS};

    public SearchPageInfo getSearchPageInfo() {
        PrintElrevanDebugTrace("api:" + mSearchPageInfo.api + " page:" + mSearchPageInfo.page);
        return mSearchPageInfo;
    }

    public static IElrevanVideoControl ElrevanVideoControlCallback = null;
    public int TotalResult { get { return totalResult; } }
    private YouTubeStreamInfoList VideoList;

    private enumSearchStatus SearchStatus;
    public enumSearchStatus getSearchStatus() { return SearchStatus; }

    public ErrorStatus getErrorStatus() { return errorStatus; }

    private ElrevanNetworkTestControl NetworkTestControl;
    private Timer searchTimer;
    private WWW www;

    private List<YoutubeSearchStatusListener> StatusListeners;
   
    /// <summary>
    /// Needs a ElrevanNetworkTestControl and a Timer on the same GameObject; both are looked up
    /// here.
    /// </summary>
    void Start() {
        VideoList = YouTubeStreamInfoList.Instance;
        SearchStatus = enumSearchStatus.IDLE;

        nextPageToken = string.Empty;
        prevPageToken = string.Empty;

        initDebugShowTagStatusOnImage();
        NetworkTestControl = gameObject.GetComponent<ElrevanNetworkTestControl>();
        // Registering means the test result comes back through UpdatePingTestDone.
        NetworkTestControl.RegisterListener(this);
        timerSetup();
    }

   /// <summary>
   /// Sets the timeout length and how often the Timer checks; Update reads the result while the
   /// state is WIP.
   /// </summary>
   private void timerSetup() {
        searchTimer = gameObject.GetComponent<Timer>();
        searchTimer.ResetData();
        searchTimer.Duration = ElrevanDefines.YouTubeSearch.searchLimitTime;
        searchTimer.CheckPeriod = ElrevanDefines.YouTubeSearch.searchCheckPeriod;
    }

    /// <summary>
    /// Only moves the state to PING_DONE and records any network error; Update acts on it in the
    /// next frame.
    /// </summary>
    public void UpdatePingTestDone(NetworkTestBroadcaster broadcaster) {
        PrintElrevanDebugTrace();
        if (broadcaster is ElrevanNetworkTestControl) {
            PrintElrevanDebugTrace();
            SearchStatus = enumSearchStatus.PING_DONE;
            // Any other network status leaves errorStatus at NONE, and Update then goes on to the
            // search.
            if(this.NetworkTestControl.mNetworkStatus == ElrevanNetworkTestControl.NetworkStatus.PING_FAIL){
                this.errorStatus = ErrorStatus.PING_FAIL;
            }else if(this.NetworkTestControl.mNetworkStatus == ElrevanNetworkTestControl.NetworkStatus.NETWORK_NOT_REACHABLE){
                this.errorStatus = ErrorStatus.NETWORK_NOT_REACHABLE;
            }
        }
    }

    /// <summary>
    /// When set, ParseGlobalData stops overwriting totalResult; StartSearch clears it for each NEW
    /// search.
    /// </summary>
    private bool lockTotalResult = false;
    /// <summary>
    /// When a next page returns no items, the number of videos already in the list is taken as the real
    /// total. For example, with 96 listed and an empty third page, totalResult becomes 96 and later
    /// totalResults values are ignored.
    /// </summary>
    private void solutionTotalResult() {
        if (vInfos.Count == 0 && mSearchPageInfo.page == SearchPageType.NEXT) {
            totalResult = VideoList.videoList.Count;
            lockTotalResult = true;
        }
    }
    // Update is called once per frame
    void Update() {

        // Each branch acts once and then moves the state on, so Update does no work while IDLE or
        // PING_START.
        if (SearchStatus == enumSearchStatus.PING_DONE) {

            // A failed network check ends the request here and the search is never sent.
            if (errorStatus == ErrorStatus.PING_FAIL || errorStatus == ErrorStatus.NETWORK_NOT_REACHABLE) {
                NotifyListenerErrorStatus();
                SearchStatus = enumSearchStatus.IDLE;
                errorStatus = ErrorStatus.NONE;
            }
            else {
                // ping is done
                SearchStatus = enumSearchStatus.WIP;
                NotifyListenerSearchStatus();
                StartSearch();
            }
        }

        else if (SearchStatus == enumSearchStatus.WIP) {
            // Both checks must hold before the search counts as timed out; the download is then
            // cancelled and listeners get WWW_SEARCH_CANNOT_DONE.
            if (searchTimer.IsTimeOut() && searchTimer.IsTimerStopped()) {
                errorStatus = ErrorStatus.WWW_SEARCH_CANNOT_DONE;
                NotifyListenerErrorStatus();
                stopSearch();
                SearchStatus = enumSearchStatus.IDLE;
                errorStatus = ErrorStatus.NONE;
            }
        }
        
        else if (SearchStatus == enumSearchStatus.END) {

            // This has to run before the items are added, because it checks for an empty page
            // against the list count from before the merge.
            solutionTotalResult();

            // A NEW search replaces the list; a NEXT page is added to the end of it.
            if (mSearchPageInfo.page == SearchPageType.NEW) {
                VideoList.clear();
            }

            for (int i = 0; i < vInfos.Count; i++) {
                vInfo Info = vInfos[i];
                if (Info == null) {
                    PrintElrevanDebugError("video info is null");
                }
                else {
                    VideoList.add(new YouTubeStreamInfo(Info.id, Info.title, Info.thumbnailUrl));
                }
            }


            YouTubeStreamInfoHandler handler = YouTubeStreamInfoHandler.Instance;
            NotifyListenerSearchDone(); // will do the fetch VideoList next thing.

            // Cleared after listeners are notified, so an empty vInfos at END always means the
            // page itself had no items.
            vInfos.Clear();

            SearchStatus = enumSearchStatus.IDLE;
            this.errorStatus = ErrorStatus.NONE;
            searchTimer.StopTimer();
        }
        
    }

    /// <summary>
    /// Starts every request path; the search itself only begins after the network test reports
    /// back.
    /// </summary>
    private void PingTest(){
        SearchStatus = enumSearchStatus.PING_START;
        errorStatus = ErrorStatus.NONE;
        NetworkTestControl.StartTest(); //when ping test is done will notify me back through NetworkTestControl.RegisterListener(this);
        NotifyListenerSearchStatus();
    }

    /// <summary>
    /// Called from Update once the network check passes; the category selected in
    /// YouTubeCateInfoList decides the API, the parameters and the parse markers.
    /// </summary>
    private void StartSearch() {
        YouTubeCateInfoList YouTubeCategoryList = YouTubeCateInfoList.Instance;

        mParseToken = new ParseToken();
        // VIDEOS maps to VIDEO, SEARCH maps to SEARCH, and any other type maps to PLAYLISTITEMS.
        mSearchPageInfo.api = (YouTubeCategoryList.CurrentData.SearchType == YouTubeCateInfo.YouTubeSearchType.VIDEOS) ?
            SearchUrl.SearchAPI.VIDEO : ((YouTubeCategoryList.CurrentData.SearchType == YouTubeCateInfo.YouTubeSearchType.SEARCH) ?
            SearchUrl.SearchAPI.SEARCH : SearchUrl.SearchAPI.PLAYLISTITEMS);

        SearchUrl url = new SearchUrl(mSearchPageInfo.api);
        // Overrides the default of 48 with the value set in the inspector.
        url.MaxResult = maxresults.ToString();

        if (YouTubeCategoryList.CurrentData.SearchType == YouTubeCateInfo.YouTubeSearchType.VIDEOS) {
            url.Category = YouTubeCategoryList.CurrentData.Keyword;
            url.RegionCode = CountryCodeHandler.Instance.CodeNow.Code;
            //https://developers.google.com/youtube/v3/docs/videos?hl=zh-cn
            mParseToken.Id = "\"id\": \"";
            mParseToken.Items = "\"kind\": \"youtube#video\",";
        } 
        else if (YouTubeCategoryList.CurrentData.SearchType == YouTubeCateInfo.YouTubeSearchType.SEARCH) {

            url.QueryKeyword = Uri.EscapeDataString(YouTubeCategoryList.CurrentData.Keyword);

            mParseToken.Id = "\"videoId\": \"";
            mParseToken.Items = "\"kind\": \"youtube#searchResult\",";
        }
        else if (YouTubeCategoryList.CurrentData.SearchType == YouTubeCateInfo.YouTubeSearchType.PLAYLISTITEMS) {
            url.playlistId = YouTubeCategoryList.CurrentData.Keyword;
            mParseToken.Id = "\"videoId\": \"";
            mParseToken.Items = "\"kind\": \"youtube#playlistItem\",";
        }
        // A NEXT page sends the token saved from the previous response; a NEW search sends no
        // token.
        if (mSearchPageInfo.page == SearchPageType.NEW) {
            lockTotalResult = false;
        }else if (mSearchPageInfo.page == SearchPageType.NEXT) {
            url.PageToken = nextPageToken;
        }

        PrintElrevanDebugTrace("replace \" \" to %20, url:" + url.URL.Replace(" ", "%20"));
        // Started by name so that stopSearch can stop it with StopCoroutine(string).
        StartCoroutine("VideoSearchV3", url.URL.Replace(" ", "%20"));

        // Started after the request goes out; Update's WIP branch watches it, and the END branch
        // stops it.
        searchTimer.StartTimer();
        
    }

    /// <summary>
    /// Cancels the download coroutine and goes back to IDLE; a parse already running on its own
    /// thread is not stopped by this.
    /// </summary>
    public void stopSearch() {

        PrintElrevanDebugTrace(" !!! !!! !!! ");
        SearchStatus = enumSearchStatus.IDLE;
        errorStatus = ErrorStatus.NONE;
        StopCoroutine("VideoSearchV3");
        NotifyListenerSearchStatus();
    }

    /// <summary>
    /// Goes through the network check again, reusing the API stored in mSearchPageInfo.
    /// </summary>
    public void NextPageSearch() {
        mSearchPageInfo.page = SearchPageType.NEXT;
        PingTest();
    }

    public void YoutubeV3Call() { 
        mSearchPageInfo = new SearchPageInfo();
        mSearchPageInfo.page = SearchPageType.NEW;
        PingTest();
    }

    /// <summary>
    /// Selects or adds a category for the text, then starts a NEW search through the network check.
    /// </summary>
    public void KeywordSearch(string s)
    {
        YouTubeCateInfoList YouTubeCategoryList = YouTubeCateInfoList.Instance;
        if (ElrevanDefines.YouTubeSearch.MultiSearchCategory)
        {
            int index = YouTubeCategoryList.indexOf(s);
            // An index at or past the end of the list counts as not found, so a SEARCH entry using
            // the text as both name and keyword is added before the index is selected.
            if (index >= YouTubeCategoryList.Datalist.Count)
            {
                //不存在
                YouTubeCategoryList.Datalist.Add(new YouTubeCateInfo(s, s, YouTubeCateInfo.YouTubeSearchType.SEARCH));
            }
            YouTubeCategoryList.SetIndex(index);

        } else {
            int index = YouTubeCategoryList.IndexOfSearch(s);
            YouTubeCategoryList.SetIndex(index);
        }
        mSearchPageInfo = new SearchPageInfo();
        mSearchPageInfo.page = SearchPageType.NEW;
        PingTest();
    }

    /// <summary>
    /// Downloads the response, then parses it either on a worker thread or right here; both ways
    /// end in SearchParser, which sets END for Update to pick up.
    /// </summary>
    IEnumerator VideoSearchV3(String url)
    {
        www = new WWW(url);
        yield return www;
        PrintElrevanDebugTrace("SearchStatus = enumSearchStatus.WIP_RESULT_DOWNLOAD_DONE");

        if (ElrevanDefines.YouTubeSearch.MyParserThread) {
            Loom.StartSingleThread(MyParserThread, System.Threading.ThreadPriority.Highest, false);
        }
        else
        {
            MyParser();
        }

    }

    /// <summary>
    /// Returns the text between the first startPattern and the next endPattern after it. For
    /// example, with "\"totalResults\": 250," and the totalResults marker plus "," it returns
    /// "250".
    /// </summary>
    private string SubString(string s, string startPattern, string endPattern)
    {
        try
        {
            if (s.IndexOf(startPattern) < 0) return string.Empty;
            int startIndex = s.IndexOf(startPattern) + startPattern.Length;
            string c = s.Substring(startIndex);
            // If endPattern does not follow, IndexOf gives -1, the length becomes negative,
            // Substring throws, and the catch returns an empty string.
            int endIndex = startIndex + c.IndexOf(endPattern);
            string result = s.Substring(startIndex, endIndex - startIndex);
            return result;
        }
        catch (Exception e) {
            PrintElrevanDebugTrace(e.StackTrace);
            return string.Empty;
        }
    }

    /// <summary>
    /// Reads totalResults and nextPageToken from the header, which is the part of the response
    /// before the item array.
    /// </summary>
    private void ParseGlobalData(string globalData)
    {
        string startTotalResult = mParseToken.TotalResults;
        string endTotalResult = mParseToken.EndTotalResults;
        string startNextToken = mParseToken.NextToken;
        string endNextToken = mParseToken.End;

        if (!lockTotalResult)
        {
            totalResult = int.Parse(SubString(globalData, startTotalResult, endTotalResult));
        }
        // When the response has no further page, this gives an empty string, and PageToken then
        // leaves the parameter out.
        nextPageToken = SubString(globalData, startNextToken, endNextToken);
        PrintElrevanDebugTrace("totalResult:" + totalResult + " nextPageToken:" + nextPageToken);
    }

    /// <summary>
    /// Each piece of text is one item; id, title and the first "url" found, which is the first
    /// thumbnail listed, are cut out of it.
    /// </summary>
    private void ParseItemResult(List<string> itemsString)
    {
        string startId = mParseToken.Id;
        string endId = mParseToken.EndId;
        string startTitle = mParseToken.Title;
        string startThumbnail = mParseToken.Thumbnail;
        string endString = mParseToken.End;

        vInfos = new List<vInfo>();
        string id, title, thumbnail;
        foreach (var vitem in itemsString) {
            //getId
            id = SubString(vitem, startId, endId);
            //getTitle
            title = SubString(vitem, startTitle, endString);
            //getURL
            thumbnail = SubString(vitem, startThumbnail, endString);
            vInfos.Add(new vInfo(id, title, thumbnail));
        }
       
    }

    /// <summary>
    /// Returns false and sends PARSE_GLOBAL_TOKEN_FAIL when the "items" marker does not split the
    /// text into exactly two parts; on success it sets END.
    /// </summary>
    private bool SearchParser()
    {
        string[] s = Regex.Split(www.text, mParseToken.Global, RegexOptions.None);
        if (s.Length != 2)
        {
            //解析失敗
            NotifyListenerParseGlobalTokenFail();
            return false;
        }

        ParseGlobalData(s[0]);

        //split each info of videos
        s = Regex.Split(s[1], mParseToken.Items, RegexOptions.None);

        List<string> itemsString = new List<string>(s);
        // Drops that first piece. For example, three items split into four pieces, and three are
        // left.
        itemsString.RemoveAt(0);
        
        ParseItemResult(itemsString);

        SearchStatus = enumSearchStatus.END; 
        return true;
    }

    /// <summary>
    /// An empty download ends the request with SEARCH_DOWNLOAD_IS_EMPTY; the state stays WIP, so
    /// the timeout branch in Update still applies.
    /// </summary>
    private bool isWWWdownloadDataEmpty() {

        if (www.text == string.Empty || www.text == null) {
            return true;
        }
        else {
            return false;
        }
    }

    private void MyParserThread()
    {
        if (isWWWdownloadDataEmpty() == true) {
            NotifyListenerDownloadDataEmpty();
            return;
        }

        SearchParser();
    }

    public void MyParser()
    {
        if (isWWWdownloadDataEmpty() == true)
        {
            NotifyListenerDownloadDataEmpty();
            return;
        }

        SearchParser();
    }

    /// <summary>
    /// Loads one thumbnail and stores it on the list entry whose thumbnail URL matches the url
    /// passed in.
    /// </summary>
    IEnumerator GetThumbnail(string url)
    {
        string downloadUrl = null;
        if (ElrevanShowGazePointControl.GyroSupport())
        {
            downloadUrl = url;
        }else {
            // Without gyro support the URL is changed to ask for the "mqdefault" image, but the
            // entry is still matched by the original url.
            downloadUrl = url.Replace("default", "mqdefault");
        }
        WWW www = new WWW(downloadUrl);
        yield return www;

        // LoadImageIntoTexture resizes this texture to the downloaded image; if the download
        // fails, it is destroyed and the default thumbnail is used instead.
        Texture2D thumb = new Texture2D(100, 100);
        if (www.error == null)
        {
            www.LoadImageIntoTexture(thumb);
        }else
        {
            Destroy(thumb);
            thumb = ElrevanDefines.getDefaultThumbnail();
        }
        setThumbnailToInfoItem(url, thumb);
    }

    /// <summary>
    /// Only the first entry with a matching URL gets the texture.
    /// </summary>
    private void setThumbnailToInfoItem (string url , Texture2D thumb) {
        for (int i = 0; i < VideoList.getCount() ; i++)
        {
            string thumbnailUrl = VideoList.GetThumbnailUrl(i);
            if (thumbnailUrl != null && thumbnailUrl.Equals(url)) {
                VideoList.videoList[i].SetThumbnail(thumb);
                break;
            }
        }
    }

    public void SearchThumbnail(string path)
    {
        if (path != null)
        {
            StartCoroutine("GetThumbnail", path);
        }
    }

    public void SearchVideoInfo(string id) {
        if (id != null) {
            StartCoroutine("crSearchVideoInfo", id);
        }
    }

    /// <summary>
    /// Requests contentDetails for one video id and stores its dimension and projection on that
    /// video's entry in the list.
    /// </summary>
    IEnumerator crSearchVideoInfo(string id)
    {
        initDebugShowTagStatusOnImage();
        SearchPageInfo videoInfoPage = new SearchPageInfo();
        videoInfoPage.api = SearchUrl.SearchAPI.SINGLE_VIDEO;
        SearchUrl url = new SearchUrl(videoInfoPage.api);
        PrintElrevanDebugTrace("api:" + videoInfoPage.api);
        url.ID = id;
        WWW www = new WWW(url.URL);
        yield return www;

        if (www.error != null)
            PrintElrevanDebugError("www error:" + www.error);

        if (www.text == string.Empty ||  www.text == null) {
            PrintElrevanDebugError("URL:" + url.URL + " get nothing!");
        }

        YouTubeStreamInfo thisInfo = null;
        // Looks through the list for the entry with the requested id.
        for (int i = 0; i < VideoList.getCount() ; i++ )
        {
            if(VideoList.videoList[i]is YouTubeStreamInfo) {
                thisInfo = (YouTubeStreamInfo)VideoList.videoList[i];
                if (thisInfo.ID != null && thisInfo.ID.Equals(id)) {
                    break;
                }
                thisInfo = null;
            }
        }

        if (thisInfo != null) {
            YouTubeStreamInfo.Video360Info v360Info = new YouTubeStreamInfo.Video360Info();
            // The contentDetails marker fields have the same values in every ParseToken, whatever
            // API it was built for.
            string ContentDetail = SubString(www.text, mParseToken.ContentDetail, mParseToken.ContentDetailEnd);
            v360Info.dimension = SubString(ContentDetail, mParseToken.Dimension, mParseToken.End);
            v360Info.projection =  SubString(ContentDetail, mParseToken.Projection, mParseToken.End);

            thisInfo.setVideoInfo(v360Info);
        }
    }

    /// <summary>
    /// Returns true at the first token that content contains and false when there is none,
    /// including when the array is empty.
    /// </summary>
    private bool isContain(string content , string[] token ) {
        for (int i = 0; i < token.Length; i++) {
            string t = token[i];
            if (content.Contains(t)) {
                PrintElrevanDebugTrace("contain \"" + t + "\"");
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Turns the debug indicators red for the flags that are set; initDebugShowTagStatusOnImage
    /// puts them back to black.
    /// </summary>
    public void showTagStatusOnImage(YouTubeStreamInfo.Video360Info v360Info) {
        if (imageIs360 == null || imageIs3D == null) {
            return;
        }

        Color32 statusColor = new Color32(255, 0, 0, 255); // red
        if (v360Info.Is360) {
            imageIs360.color = statusColor;
        }
        if (v360Info.Is3D) {
            imageIs3D.color = statusColor;
        }
    }

    /// <summary>
    /// Shows the indicators in black, or hides them, depending on the debug define; does nothing
    /// unless both images are assigned.
    /// </summary>
    private void initDebugShowTagStatusOnImage() {

        if (imageIs360 == null || imageIs3D == null) {
            return;
        }

        if (ElrevanDefines.ElrevanVideoControl.DebugShowTagStatusOnImage) {
            imageIs360.gameObject.SetActive(true);
            imageIs3D.gameObject.SetActive(true);

            Color32 statusColor = new Color32(0, 0, 0, 255); //black
            imageIs360.color = statusColor;
            imageIs3D.color = statusColor;
        }
        else {
            imageIs360.gameObject.SetActive(false);
            imageIs3D.gameObject.SetActive(false);
        }
    }
    #region YoutubeSearchStatusBroadcaster

    /// <summary>
    /// The list is created on first use, and adding the same listener twice has no effect.
    /// </summary>
    public void RegisterListener(YoutubeSearchStatusListener listener) {
        if (StatusListeners == null) {
            StatusListeners = new List<YoutubeSearchStatusListener>();
        }

        if (false == StatusListeners.Contains(listener)) {
            PrintElrevanDebugTrace("add " + listener.GetHashCode());
            StatusListeners.Add(listener);
        }else {
            PrintElrevanDebugTrace("it's contain " + listener.GetHashCode());
        }
    }

    public void unregisterListener(YoutubeSearchStatusListener listener) {
        if (StatusListeners != null && StatusListeners.Contains(listener)) {
            PrintElrevanDebugTrace("remove " + listener.GetHashCode());
            StatusListeners.Remove(listener);
        }else {
            PrintElrevanDebugTrace("it's NOT contain " + listener.GetHashCode());
        }
    }

    private void NotifyListenerParseGlobalTokenFail() {
        PrintElrevanDebugError("Failly split search result into 2 section through keyword \"items\"");
        this.errorStatus = ErrorStatus.PARSE_GLOBAL_TOKEN_FAIL;   //"items"
        NotifyListenerErrorStatus();
    }

    private void NotifyListenerDownloadDataEmpty() { 
        PrintElrevanDebugError("www.text is empty");
        this.errorStatus = ErrorStatus.SEARCH_DOWNLOAD_IS_EMPTY;
        NotifyListenerErrorStatus();
    }

    /// <summary>
    /// The notify methods return without doing anything when no listener has registered yet.
    /// </summary>
    private void NotifyListenerErrorStatus() {
         if (this.StatusListeners == null) {
            return;
        }

        foreach (YoutubeSearchStatusListener listener in this.StatusListeners) {
            listener.UpdateErrorStatus(this);
        }

    }
    private void NotifyListenerSearchStatus()
    {
        if (this.StatusListeners == null)
        {
            return;
        }

        foreach (YoutubeSearchStatusListener listener in this.StatusListeners)
        {
            listener.UpdateSearchStatus(this, SearchStatus);
        }
    }
    private void NotifyListenerSearchDone() {
        if (this.StatusListeners == null) {
            return;
        }

        foreach (YoutubeSearchStatusListener listener in this.StatusListeners) {
            listener.UpdateSearchDone(this);
        }
    }
    #endregion
    #region debug

    /// <summary>
    /// Frame 2 of the stack is the method that called this logger; frames 0 and 1 are the helper
    /// and this method.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }

    /// <summary>
    /// Unlike the trace logger, this one always logs, whatever the debug flags say.
    /// </summary>
    private void PrintElrevanDebugError(string message = "") {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log("elrevan_tag " + message);
        }
    }

    private string GetMethod(int depth)
    {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return GetType().ToString();
    }

   private int GetLineNumber(int depth) {
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
   }

    #endregion
}
