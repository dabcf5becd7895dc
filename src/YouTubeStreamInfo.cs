/*
 * Holds one YouTube video's stream data and metadata, and tells registered listeners when a play
 * URI or the set of valid resolutions is ready. The outer class owns a VideoUriMembers, which owns
 * a DashManifestInfo and a VideoStreamDetail. DashManifestInfo holds the manifest query status and
 * URI, plus the widths reported by the Android player; VideoStreamDetail holds per-format URLs.
 * preparePlayUri reuses an already-selected path, selects the AUTO manifest stream once the query
 * has succeeded, or starts the manifest query. setDashManifest records the query outcome; on any
 * status but SUCCESS, a Loom thread tries fixed resolutions in priority order instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Linq;

public class YouTubeStreamInfo : IVideoInfo, IYouTubeInfo, YouTubeInfoUpdateBroadcaster
{
	/// <summary>
	/// Projection and dimension tags for a video, as stored through setVideoInfo; both fields are
	/// public and set by the caller, since the constructor leaves them null.
	/// </summary>
	public class Video360Info {

		public string dimension;
		public string projection;

		private readonly string tag360 = "360";

		private readonly string[] tag3D = {
			"3d","3D"
		};

		public Video360Info()
		{

		}

		public bool Is360 {
			get {
				// Matches only the exact string "360"; any other projection value, including "360"
				// with extra text, gives false.
				if (projection.Equals(tag360))
					return true;
				else
					return false;				
			}
			
		}

		public bool Is3D {
			get {

				// dimension is the argument to Equals, so a null dimension yields false rather
				// than throwing; only the two listed spellings count as 3D.
				foreach(string _3DTAG in tag3D)
				{
					if(_3DTAG.Equals(dimension))
						return true;
				}				
				return false;
			}
		}
	}

	/// <summary>
	/// Tracks one DASH manifest query and maps the resolution enum to the integer widths that the
	/// player reports for the manifest's tracks.
	/// </summary>
	public class DashManifestInfo{

		public enum QueryStatus
		{
			NOT_YET = 0,
			ONGOING = 1,
			SUCCESS = 2,
			FAIL    = 3,
		}

		QueryStatus querystatus;
		bool iscipher;
		string uri;

		/// <summary>
		/// Built lazily by isResolutionValid and rebuilt whenever it is null or empty.
		/// </summary>
		List<StreamResolutionType> validResolutions;
		/// <summary>
		/// Filled by extractValidResolution; it links each accepted enum value to the width passed
		/// to and reported by the Android player. AUTO maps to 0.
		/// </summary>
		List<ResolutionIntegerMap> resolutionIntegerMap;
    
	    /// <summary>
	    /// A new manifest starts as NOT_YET, so DownloadDashManifest will issue its first query.
	    /// </summary>
	    public DashManifestInfo(){
	        queryStatus = QueryStatus.NOT_YET;
	    }
	    
	    static readonly bool DebugEnable = true;

	    /// <summary>
	    /// One enum-to-width pair; extractCurrentResolution searches these by width, and
	    /// getResolutionIntegerValue searches them by enum value.
	    /// </summary>
	    class ResolutionIntegerMap{
            public StreamResolutionType streamResolutionType;
            public int resolutionReportedBytrack;            		
		    public ResolutionIntegerMap(StreamResolutionType e, int resolutionReportedBytrack){
		        streamResolutionType = e;
		        this.resolutionReportedBytrack = resolutionReportedBytrack; 
		    } 		
    	}
    
		public QueryStatus queryStatus{
		    get{
			    return querystatus;
		    }

		    set {
			    querystatus = value;
		    }

			}

		public bool isCipher {
			get {
				return iscipher;
			}

			set {
				iscipher = value;
			}
		}

		public string Uri {
			get {
				return uri;
			}

			set {
				uri = value;
			}
		}

    	/// <summary>
    	/// Needs the player to have loaded the manifest on Android, because the widths come from
    	/// the player; after the first non-empty build, the list is reused for later calls.
    	/// </summary>
    	public bool isResolutionValid(StreamResolutionType resolution){	        	        
        	if((validResolutions == null) || (validResolutions.Count == 0)){
            
            	// Off-device, a fixed width list stands in for the player's list, so the same
            	// filtering and matching run in the editor.
            	if(ElrevanDefines.isRunOnAndroidDevice()){
                	collectValidResolution();
            	}else{
                	testWidths();
            	}
        	}
        
        	return validResolutions.Contains(resolution);
    	}
    	
    	void testWidths(){
        	int[] widths = {136,2160,2026,224,1012,450,338,676,1350};
        	validResolutions = extractValidResolution(widths);        
    	}
	    
	    /// <summary>
	    /// Asks the Android player for the manifest's width list, then reduces it to the enum
	    /// values that have a usable match.
	    /// </summary>
	    void collectValidResolution(){
	        int[] widths = MpmpAndroidMethodAccess.Instance.getMpdResolutionList();
	        validResolutions = extractValidResolution(widths);        
	    }
	    

	    /// <summary>
	    /// Converts the width the player is playing now into an enum value; widths missing from the
	    /// map give AUTO.
	    /// </summary>
	    public StreamResolutionType getCurrentResolution()
	    {
	        int width = MpmpAndroidMethodAccess.Instance.getMpdCurrentResolution();
	        return extractCurrentResolution(width);
	    }
	    
	    /// <summary>
	    /// Returns 0 for AUTO, and also for any value not in the map. If the map has not been built
	    /// yet, the null reference is caught, logged, and 0 is returned.
	    /// </summary>
	    public int getResolutionIntegerValue(StreamResolutionType target)
	    {	    	        
			try{
	        foreach(ResolutionIntegerMap each in resolutionIntegerMap)
	        {
	            if(each.streamResolutionType == target)
	            {
                    PrintElrevanDebugTrace("it.streamResolutionType == target");	             
	                return each.resolutionReportedBytrack;
	            }          
	        }
			}catch(System.Exception e){
				PrintElrevanDebugError(e.StackTrace);
			}
	        return 0;	    
	    }
    	
	    /// <summary>
	    /// Keeps only widths no larger than the device panel allows. A device resolution outside
	    /// the four listed cases leaves maxWidth at 0, which drops every positive width.
	    /// </summary>
	    List<int> filterResolution(List<int> resolutions){	    	    	
	    	YouTubeStreamInfoHandler.DeviceResolution deviceResolution = YouTubeStreamInfoHandler.Instance.getDeviceResolution();
	    	List<int> filters = new List<int>();

	    	int maxWidth = 0;	    	
	    	if(deviceResolution == YouTubeStreamInfoHandler.DeviceResolution.UHD)	{
	    		maxWidth = 2160;	    		
	    	}else if(deviceResolution == YouTubeStreamInfoHandler.DeviceResolution.R1440P){
	    		maxWidth = 1440;	    		
	    	}else if(deviceResolution == YouTubeStreamInfoHandler.DeviceResolution.FULLHD){
	    		maxWidth = 1080;	    		
	    	}else if(deviceResolution == YouTubeStreamInfoHandler.DeviceResolution.HD){
	    		maxWidth = 720;	    		
	    	}   
	    	
	    	for(int i=0; i<resolutions.Count; i++){
	    		int r = resolutions[i];
	    		
	    		// The comparison is inclusive, so a width equal to the panel limit is kept; with
	    		// an FULLHD panel, 1080 stays and 1350 goes.
	    		if(r <= maxWidth){
	    			PrintElrevanDebugTrace("width < maxWidth, add");
	    			filters.Add(r);
	    		}
	    	} 
	    	
	    	return filters;
	    }
    
    
	    /// <summary>
	    /// Expects resolutions sorted ascending; returns the index of the first entry at or above
	    /// the target, or -1 when every entry is smaller.
	    /// </summary>
	    int FindUpperBound(int targetResolution, List<int> resolutions){
	        
	        for(int i=0; i < resolutions.Count; i++){	        	
	            int res = resolutions[i];
	            
	            if(targetResolution <= res){
	                PrintElrevanDebugTrace("find upper bound: " + res + " target:" + targetResolution);
	                return i;
	            }
	        }  
	      
	        return -1; 
	    
	    }
    
	    /// <summary>
	    /// Uses the enum's underlying integer as the target width. Targets above the largest width
	    /// get -1, so they count as unavailable; targets at or below the smallest width get the
	    /// smallest.
	    /// </summary>
	    int FindNearest(StreamResolutionType target, List<int> resolutions){
	        int targetResolution = (int) target;
	         
	        int upperBoundIndex = FindUpperBound(targetResolution, resolutions);
	        
	        if(upperBoundIndex == -1){
	            return -1;
	        }
	              
	        if(upperBoundIndex == 0){
	            PrintElrevanDebugTrace("upperBoundIndex == 0, return resolutions[0]:" + resolutions[0]);
	            return resolutions[0];
	        }
	        
	        int lowerBoundIndex = upperBoundIndex - 1;
	        
	        int upper = resolutions[upperBoundIndex];
	        int lower = resolutions[lowerBoundIndex];
	        
	        // Picks the closer neighbour, and a tie goes to the lower one. With neighbours 720 and
	        // 1080, a target of 1000 gives 1080 (80 < 280), while a target of 900 gives 720 (180
	        // is not less than 180).
	        int resolution = (upper- targetResolution) < (targetResolution - lower)? upper:lower;
	        
	        
	        PrintElrevanDebugTrace("" + upper+", " + lower + ", " + target + " --> resolution: " + resolution);
	        
	        return resolution;
	    }	
	    
	    /// <summary>
	    /// Returns the width only when it equals the enum's integer value exactly; otherwise -1.
	    /// </summary>
	    int FindExactMatch(StreamResolutionType target, List<int> resolutions){
	        int targetResolution = (int) target;
	        
	        foreach(int each in resolutions){
	            if(targetResolution == each){
	                return each;
	            }
	        }
	        
	        return -1;
	    }
	    
	    /// <summary>
	    /// A build-wide switch chooses between the nearest match and the exact match; both return
	    /// -1 for no usable width.
	    /// </summary>
	    int FindSuitableReolution(StreamResolutionType target, List<int> resolutions){

	        if(ElrevanDefines.VideoResolution.findNearestReolution){
	            return FindNearest(target, resolutions);
	        }else{
	            return FindExactMatch(target,resolutions);
	        }
	    }
	    
	    /// <summary>
	    /// Turns raw widths into the list of enum values to offer, and rebuilds
	    /// resolutionIntegerMap as a side effect; later width lookups depend on this call.
	    /// </summary>
	    List<StreamResolutionType> extractValidResolution(int[] widths){
	        List<int> resolutions = new List<int>(widths);	        
	        
	        if(ElrevanDefines.VideoResolution.filterByDevicePanleResolution){
    	        PrintElrevanDebugTrace("filter resolution by device panel resolution");	        
	            resolutions = filterResolution(resolutions);
	        }
	        
	        // FindUpperBound relies on ascending order, so this sort must stay after the filtering
	        // and before any matching.
	        resolutions.Sort();
    	        
	        foreach(int res in resolutions)
	        {
	            PrintElrevanDebugTrace("r:" + res);
	        }

	        List<StreamResolutionType> valid = new List<StreamResolutionType>();        

	        // Replaced rather than appended to, so calling this again drops entries from an
	        // earlier width list.
	        resolutionIntegerMap = new List<ResolutionIntegerMap>();

	        
			// Enum.GetValues returns the values in order of their underlying value, so the valid
			// list comes out in that order.
			foreach(StreamResolutionType each in System.Enum.GetValues(typeof(StreamResolutionType)))
			{
	            // AUTO needs no track width and is always offered; its 0 entry makes it the
	            // default for unmatched lookups.
	            if(each == StreamResolutionType.AUTO){
	                resolutionIntegerMap.Add(new ResolutionIntegerMap(each,0));                	                
	                valid.Add(each);
	                continue;
	            }

	            int resolution = FindSuitableReolution(each, resolutions);	            	
	            
	            // Several enum values can map to the same width under nearest matching, so one
	            // width can appear more than once in the map.
	            if(resolution != -1){
	                resolutionIntegerMap.Add(new ResolutionIntegerMap(each, resolution));	                
	                valid.Add(each);
	            }
			}
			
		    foreach(StreamResolutionType e in valid){
		        PrintElrevanDebugTrace("valid:" + e);
		    }
		    
	        return valid;
	    }
    
	    /// <summary>
	    /// Returns the first map entry whose width matches. No match gives AUTO, and so does a map
	    /// that is still null, since the resulting exception is caught.
	    /// </summary>
	    public StreamResolutionType extractCurrentResolution(int width){
	        try{
        	foreach(ResolutionIntegerMap each in resolutionIntegerMap){
            	if(each.resolutionReportedBytrack == width){                	                
            	    PrintElrevanDebugTrace("width, type: " + width + ", " + each);
                	return each.streamResolutionType;
            	}          
        	}
        	}catch(System.Exception e){
        	    PrintElrevanDebugError(e.StackTrace);
        	}
        	
        	return StreamResolutionType.AUTO;
    	}

	    /// <summary>
	    /// Logs only when the global debug flag and this class's own flag are both set.
	    /// </summary>
	    private void PrintElrevanDebugTrace(string message = "")
	    {
	        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){	            
	            UnityEngine.Debug.Log( "elrevan_tag " + this.GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
	        }
	    }	    
	    /// <summary>
	    /// Logs regardless of the debug flags.
	    /// </summary>
	    private void PrintElrevanDebugError(string message = "")
	    {
	            UnityEngine.Debug.Log( "elrevan_tag ERROR " + this.GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
	    }
	    private void PrintElrevanDebug(string message = "")
	    {
	        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){
	            UnityEngine.Debug.Log( "elrevan_tag " + message);
	        }
	    }
	    /// <summary>
	    /// Frame 0 is this method, frame 1 the Print helper, and frame 2 the method that called the
	    /// helper; this holds only when the helper is called directly.
	    /// </summary>
	    private string GetMethod(int depth)
	    {
	        StackTrace st = new StackTrace(true);
	        return st.GetFrame(depth).GetMethod().Name;	      
	    }
	    private string GetTypeName()
	    {
	     return this.GetType().ToString();	       
	    }	    
	    private int GetLineNumber(int depth)
	    {  
	        StackTrace st = new StackTrace(true);
	        return st.GetFrame(depth).GetFileLineNumber();       
	    }
	}
	
    /// <summary>
    /// Per-video playback state: the stream details, the manifest info, and the currently chosen
    /// path and resolution.
    /// </summary>
    class VideoUriMembers{

        public VideoStreamDetail videoStreamDetail;        
        public DashManifestInfo dashManifestInfo;

        /// <summary>
        /// Holds the video URL, the audio URL and the extension joined by TOKEN_SEND; it stays null
        /// until the first successful SelectStream.
        /// </summary>
        string currentPlayStreamPath;
        StreamResolutionType currentPlayResolution;


        public VideoUriMembers()
        {
            dashManifestInfo = new DashManifestInfo();
            videoStreamDetail = new VideoStreamDetail();
        }

        static readonly bool DebugEnable = true;

        /// <summary>
        /// AUTO mode means only that the manifest query reached SUCCESS; whether the player has
        /// loaded it is not checked.
        /// </summary>
        public bool isAutoModeExist()
        {
            return (dashManifestInfo.queryStatus == DashManifestInfo.QueryStatus.SUCCESS);
        }

        /// <summary>
        /// Null and empty both count as empty, so preparePlayUri and setDashManifest treat both the
        /// same.
        /// </summary>
        public bool isCurrentPlayStreamPathEmpty()
        {
            PrintElrevanDebugTrace("path null?" + (currentPlayStreamPath == null));

            if(currentPlayStreamPath == null){
                return true;
            }

            PrintElrevanDebugTrace(" length is 0?"+ (currentPlayStreamPath.Length == 0));

            return (currentPlayStreamPath.Length == 0);
        }

        /// <summary>
        /// Changes the path and resolution only when a StreamUrl is produced; on false, the
        /// previous selection stays.
        /// </summary>
        public bool SelectStream(StreamResolutionType resolution){               
            
            StreamUrl stream = getStreamUrl(resolution);        
                     
            if(stream != null)
            {            
                setVideoPath(stream);                                         
                setCurrentVideoResolution(resolution);                                 
                return true;
            }

            return false;
        }
        
     	/// <summary>
     	/// Joins the three parts in a fixed order, video then audio then extension; whatever parses
     	/// this path needs that same order and token.
     	/// </summary>
     	void setVideoPath(StreamUrl stream) {
    		currentPlayStreamPath = stream.videoUrl + TOKEN_SEND + stream.audioUrl + TOKEN_SEND + stream.extension;	 
    	}

    
	    public string getVideoPath(){
	        return currentPlayStreamPath;
	    }

	    
	    public void setCurrentVideoResolution(StreamResolutionType type)
	    {
	        currentPlayResolution = type;
	    }

	    /// <summary>
	    /// In AUTO mode the answer comes from the player's current track. Otherwise it is the last
	    /// value set here or by selectVideoResolution.
	    /// </summary>
	    public StreamResolutionType getCurrentVideoResolution(){
	    
	        if(isAutoModeExist())
	        {
				StreamResolutionType resolution = dashManifestInfo.getCurrentResolution();
	            return resolution;
	        }
	        return currentPlayResolution;
	    }
	    
	    bool isStreamValid(StreamUrl stream){
	        return (stream != null);
	    }
	    
	    /// <summary>
	    /// In AUTO mode validity depends on the manifest widths. Otherwise it depends on whether a
	    /// StreamUrl can be built from the stream details.
	    /// </summary>
	    bool isResolutionValid(StreamResolutionType resolution){
	    	if(isAutoModeExist())
	    	{
	    		return (dashManifestInfo.isResolutionValid(resolution));
	    	}else{
		        return (getStreamUrl(resolution) != null); 
	    	}
	    }
	    
		/// <summary>
		/// Tests every enum value and keeps the valid ones in enum order. In AUTO mode, this can
		/// trigger the lazy width build in DashManifestInfo.
		/// </summary>
		public List<StreamResolutionType> getValidResolution(){
	    
	            
	        List<StreamResolutionType> valid = new List<StreamResolutionType>();          
	            
			foreach(StreamResolutionType each in System.Enum.GetValues(typeof(StreamResolutionType)))
			{
	            if(isResolutionValid(each)){
	                valid.Add(each);   	                             
	            }else{
	                PrintElrevanDebugTrace(each + "is Invalid");
	            }
			}
			
	        PrintElrevanDebugTrace("valids count:" +  valid.Count);
	        return valid;
	    }
	    
	        
	    /// <summary>
	    /// Returns null for AUTO until the manifest query succeeds. For other values, it builds a
	    /// StreamUrl from URLs looked up in the current stream details; any exception is logged and
	    /// whatever was assigned so far is returned.
	    /// </summary>
	    public StreamUrl getStreamUrl(StreamResolutionType resolution)
	    {
	    
	    	StreamUrl stream = null;
	    	
	    	try{
	        	switch(resolution)
	        	{
	        	    case StreamResolutionType.AUTO:
						// An AUTO stream carries the manifest URI with the extension "mpd" in
						// place of separate video and audio URLs.
						if(dashManifestInfo.queryStatus == DashManifestInfo.QueryStatus.SUCCESS){
	            	            stream = StreamUrl.newMpdInstance(dashManifestInfo.Uri, "mpd");  
						}
					break;         
	                 
	            // Enum values without their own case get the 720 URL. 360 and 720 use a video URL
	            // alone, while 480 and above also pair a 128-bit audio URL, matching the keys
	            // createKeys requests.
	            default:
	            case StreamResolutionType.R720:
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_720, videoStreamDetail.streamDetail), string.Empty, string.Empty);                
	            break;
	        
	            case StreamResolutionType.R360:
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_360, videoStreamDetail.streamDetail), string.Empty, string.Empty);                
	            break;        	        

	            case StreamResolutionType.R480:	                    
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_480, videoStreamDetail.streamDetail), YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.AUDIO_128_BITS, videoStreamDetail.streamDetail), string.Empty);
	            break;
	        
	            case StreamResolutionType.R1080:	                    
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_1080, videoStreamDetail.streamDetail), YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.AUDIO_128_BITS, videoStreamDetail.streamDetail), string.Empty);
	            break;
	        
	            case StreamResolutionType.R1440:	                    
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_1440, videoStreamDetail.streamDetail), YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.AUDIO_128_BITS, videoStreamDetail.streamDetail), string.Empty);
	            break;                	        
	        
	            case StreamResolutionType.R2160:
	                stream = new StreamUrl(YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.VIDEO_2160, videoStreamDetail.streamDetail), YouTubeStreamInfoHandler.Instance.getUrl(VideoAudioDetailKey.AUDIO_128_BITS, videoStreamDetail.streamDetail), string.Empty);
	            break;
	        	}
	        }catch(System.Exception e){
	        	UnityEngine.Debug.Log(e.StackTrace);
	        }
	        
	        return stream;
	    }

	    /// <summary>
	    /// Same logging helpers as in DashManifestInfo, gated by this class's own flag.
	    /// </summary>
	    private void PrintElrevanDebugTrace(string message = "")
	    {
	        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){	            
	            UnityEngine.Debug.Log( "elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
	        }
	    }	    
	    private void PrintElrevanDebugError(string message = "")
	    {
	            UnityEngine.Debug.Log( "elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
	    }
	    private void PrintElrevanDebug(string message = "")
	    {
	        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){
	            UnityEngine.Debug.Log( "elrevan_tag " + message);
	        }
	    }
	    private string GetMethod(int depth)
	    {
	        StackTrace st = new StackTrace(true);
	        return st.GetFrame(depth).GetMethod().Name;	      
	    }
	    private string GetTypeName()
	    {
	     return this.GetType().ToString();	       
	    }	    
	    private int GetLineNumber(int depth)
	    {  
	        StackTrace st = new StackTrace(true);
	        return st.GetFrame(depth).GetFileLineNumber();       
	    }
    
    }

    //YouTubeStreamInfo
	const string TOKEN_SEND = "_ELREVAN_YOUTUBE_SEND_TOKEN_=";
            
    /// <summary>
    /// The YoutubeVideo component on the "EventHandler" object; DownloadDashManifest uses it to
    /// start the manifest query.
    /// </summary>
    YoutubeVideo youtube;
    Video360Info mVideo360Info;

    string id;
    string title;
    string thumbnailUrl;
	/// <summary>
	/// Set while a thumbnail search is pending, so repeated GetThumbnail calls start only one
	/// search; SetThumbnail clears it.
	/// </summary>
	bool isThumbnailSearching;
    bool isVideoInfoSearching;
    Texture2D thumbnail;
    /// <summary>
    /// Created on the first registerListener call; one list holds both kinds of listener, and each
    /// Notify method filters by interface.
    /// </summary>
    List<YoutubeListener> infoUpdateListeners;

    private VideoUriMembers videoUriMembers;
    /// <summary>
    /// Written by collectValidResolution on its worker thread.
    /// </summary>
    private ValidResolution validResolution;
    
	enum Message{
	    DOWNLOAD_VIDEO_STREAM_DETAIL,
	}
         
	/// <summary>
	/// Accepts a thumbnail that is already loaded, so GetThumbnail returns it without starting a
	/// search.
	/// </summary>
	public YouTubeStreamInfo(string id, string title, Texture2D thumbnail, string thumbnailUrl)
	{
	    this.thumbnail = thumbnail;
	    newYouTubeStreamInfoInstance(id, title, thumbnailUrl);
	}
            
    public YouTubeStreamInfo(string id, string title, string thumbnailUrl)
    {
        newYouTubeStreamInfoInstance(id, title, thumbnailUrl);
    }


	/// <summary>
	/// Off, so this class's trace calls print nothing; error calls still log.
	/// </summary>
	static readonly bool DebugEnable = false;
    
    /// <summary>
    /// Stores the manifest query outcome. On SUCCESS it selects AUTO only if no path is chosen yet,
    /// so an existing selection is kept.
    /// </summary>
    public void setDashManifest(DashManifestInfo.QueryStatus queryStatus, bool isCipher, string Uri)
    {   
        if(videoUriMembers.dashManifestInfo == null){
            PrintElrevanDebugTrace();
            videoUriMembers.dashManifestInfo = new DashManifestInfo();              
        }

        videoUriMembers.dashManifestInfo.queryStatus = queryStatus;    
        videoUriMembers.dashManifestInfo.isCipher = isCipher;
        videoUriMembers.dashManifestInfo.Uri = Uri;                 
    
        // Listeners hear about SUCCESS only when this call made the selection; if a path already
        // existed, no notification is sent from here.
        if(queryStatus == DashManifestInfo.QueryStatus.SUCCESS){
            if(videoUriMembers.isCurrentPlayStreamPathEmpty()){
                PrintElrevanDebugTrace();
                videoUriMembers.SelectStream(StreamResolutionType.AUTO);
                NotifyOnPreparePlayUriDone();
                
            }            
        }else{
            PrintElrevanDebugTrace();
	    	// Any status other than SUCCESS, including ONGOING, starts the fallback path on a
	    	// separate high-priority Loom thread.
	    	Thread thread = Loom.StartSingleThread(handleMessage, Message.DOWNLOAD_VIDEO_STREAM_DETAIL, System.Threading.ThreadPriority.Highest, true);
        }
    }

    /// <summary>
    /// Runs on the Loom thread. For each preferred resolution, it fetches only that resolution's
    /// stream details, then tries to select it, stopping at the first one that yields a stream.
    /// </summary>
    void SelectStreamInPriority()
    {              
		foreach(StreamResolutionType each in ElrevanDefines.VideoResolution.resolutionPriority)
		{
		    PrintElrevanDebugTrace("resolution:" + each);
		    //The query priority is resolution preference
	    	
		    downloadVideoStreamDetail(each);
    
    
            // Each downloadVideoStreamDetail call replaces videoStreamDetail, so a selection can
            // only use the details from the same pass.
            if(videoUriMembers.SelectStream(each)){
                PrintElrevanDebugTrace("resolution retrival success " + each);
                break;
            }
		}  
		
		// Listeners are notified even when no resolution succeeded; in that case the path stays as
		// it was, possibly empty.
		NotifyOnPreparePlayUriDone();   
    }
    
   /// <summary>
   /// Entry point for the Loom thread; any payload that is not a Message is logged and ignored.
   /// </summary>
   void handleMessage(object message)
   {
       if(!(message is Message)){
           PrintElrevanDebugError("message format is wrong");
           return;
       }
       
       
       switch((Message) message){
      
           case Message.DOWNLOAD_VIDEO_STREAM_DETAIL:
           // The play URI is chosen and announced first. The full detail download runs afterwards,
           // so starting playback does not wait for it.
           SelectStreamInPriority();
           downloadVideoStreamDetail();
           
           break;
       }
   }
        
    /// <summary>
    /// Safe to call before construction finishes, because a null videoUriMembers reports false.
    /// </summary>
    public bool isAutoModeExist()
    {

        if(videoUriMembers == null){
            return false;
        }
        return videoUriMembers.isAutoModeExist();
    }

	/// <summary>
	/// Returns the joined path for the resolution, or an empty string when no stream can be built.
	/// On success, resolution listeners are told that the selection changed.
	/// </summary>
	public string getUri(StreamResolutionType resolution)
	{
	    if(videoUriMembers.SelectStream(resolution)){
	
	        NotifyOnPrepareValdiResolution();
	    
	        return videoUriMembers.getVideoPath();
	    }
	    return string.Empty;	
	}
	
	/// <summary>
	/// Records the choice and passes the matching track width to the Android player. AUTO and
	/// unmapped values pass 0, and any exception is logged instead of thrown.
	/// </summary>
	public void selectVideoResolution(StreamResolutionType resolution){
	    
	                    
	    try{
        	videoUriMembers.setCurrentVideoResolution(resolution);
    	
    	    int index = videoUriMembers.dashManifestInfo.getResolutionIntegerValue(resolution);
    	        	    
        	MpmpAndroidMethodAccess.Instance.setVideoSelectedTrack(index);
        	
        	NotifyOnPrepareValdiResolution();
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
        }
	}
    

    /// <summary>
    /// Creates a fresh NOT_YET manifest when none exists, so callers never get null.
    /// </summary>
    public DashManifestInfo getDashManifest(){
        if(videoUriMembers.dashManifestInfo == null){
            videoUriMembers.dashManifestInfo = new DashManifestInfo();
        }
        return videoUriMembers.dashManifestInfo;
    }
        
    public string Title 
    {
        get{ return title; }
    }
          
    public string ID 
    {
        get{ return id; }
    }
   
    /// <summary>
    /// Shared by both constructors. It resets both search flags and finds the YoutubeVideo
    /// component on the "EventHandler" scene object.
    /// </summary>
    public void newYouTubeStreamInfoInstance(string id, string title, string thumbnailUrl)
    {                        		    
        this.id = id;
        this.title = title; 
        this.thumbnailUrl = thumbnailUrl;
        isThumbnailSearching = false;
        isVideoInfoSearching = false;

        youtube = GameObject.Find("EventHandler").GetComponent<YoutubeVideo>();
    
        videoUriMembers = new VideoUriMembers();
    }
    
    public Video360Info getVideo360Info()
    {
        PrintElrevanDebugTrace("id:" + id + " title:" + title);
        // Starts the search only once, while no info is stored and none is pending; until
        // setVideoInfo runs, callers get null.
        if ( mVideo360Info == null && isVideoInfoSearching == false ) {
            isVideoInfoSearching = true;
            GameObject.Find("EventHandler").GetComponent<ElrevanYoutubeSearch>().SearchVideoInfo(id);
        }
        
        return mVideo360Info;
    }
    
    /// <summary>
    /// Clears the pending flag and stores the result; it reads v.Is360 and v.Is3D for the trace, so
    /// v must not be null.
    /// </summary>
    public void setVideoInfo(Video360Info v)
    {
        PrintElrevanDebugTrace("id:" + this.id + " is360:" + v.Is360 + " is3D:" + v.Is3D);
        this.isVideoInfoSearching = false;
        mVideo360Info = v;    
    }
    
    /// <summary>
    /// Returns null while a search is pending. SetThumbnail stores the result and clears the flag.
    /// </summary>
    public Texture2D GetThumbnail() 
    {
        if (thumbnail == null && isThumbnailSearching == false) {
            isThumbnailSearching = true;
            GameObject.Find("EventHandler").GetComponent<ElrevanYoutubeSearch>().SearchThumbnail(thumbnailUrl);
        }
        return thumbnail;
    }

    public void SetThumbnail(Texture2D aTexture2D)
    {
        isThumbnailSearching = false;
        thumbnail = aTexture2D;
    }
    
    public string GetTitle()
    {
        return Title;
    }

    public string GetFilePath()
    {
        return videoUriMembers.getVideoPath();	
    }

    public string GetThumbnailUrl()
    {
        return thumbnailUrl;
    }


    /// <summary>
    /// Skips the query while one is running or after one has succeeded. NOT_YET and FAIL both allow
    /// a new query.
    /// </summary>
    public void DownloadDashManifest()
    {
        if(videoUriMembers.dashManifestInfo.queryStatus == DashManifestInfo.QueryStatus.SUCCESS || 
            videoUriMembers.dashManifestInfo.queryStatus == DashManifestInfo.QueryStatus.ONGOING){          
            PrintElrevanDebugTrace();
            return;
        }
        
        // Marked ONGOING before the request starts, so a second call made meanwhile returns early.
        videoUriMembers.dashManifestInfo.queryStatus = DashManifestInfo.QueryStatus.ONGOING;
        youtube.getDashManifest(id);
    }
    
	/// <summary>
	/// Lists the stream detail keys that getStreamUrl needs for a resolution. 480 and above, except
	/// 720, include the 128-bit audio key.
	/// </summary>
	private List<VideoAudioDetailKey> createKeys(StreamResolutionType resolution){                        
    
        VideoAudioDetailKey[] video360 = {VideoAudioDetailKey.VIDEO_360};
        VideoAudioDetailKey[] video480 = {VideoAudioDetailKey.VIDEO_480, VideoAudioDetailKey.AUDIO_128_BITS};
        VideoAudioDetailKey[] video720 = {VideoAudioDetailKey.VIDEO_720};
        VideoAudioDetailKey[] video1080 = {VideoAudioDetailKey.VIDEO_1080, VideoAudioDetailKey.AUDIO_128_BITS};
        VideoAudioDetailKey[] video1440 = {VideoAudioDetailKey.VIDEO_1440, VideoAudioDetailKey.AUDIO_128_BITS};
        VideoAudioDetailKey[] video2160 = {VideoAudioDetailKey.VIDEO_2160, VideoAudioDetailKey.AUDIO_128_BITS};
        
        List<VideoAudioDetailKey> keys = null;
        switch(resolution)
        {              
            // AUTO and any other value without its own case request the 720 key.
            default:
            case StreamResolutionType.R720:
                keys = new List<VideoAudioDetailKey>(video720);
                break;        

            case StreamResolutionType.R360:
                keys = new List<VideoAudioDetailKey>(video360);
                break;        
            
            case StreamResolutionType.R480:
                keys = new List<VideoAudioDetailKey>(video480);
                break;
            
            case StreamResolutionType.R1080:
                keys = new List<VideoAudioDetailKey>(video1080);
                break;
            
            case StreamResolutionType.R1440:
                keys = new List<VideoAudioDetailKey>(video1440);
                break;                        
            
            case StreamResolutionType.R2160:
                keys = new List<VideoAudioDetailKey>(video2160);
                break;
        }
        
        return keys;
    }
    
    /// <summary>
    /// Fetches only the keys for one resolution and replaces the stored details. A
    /// NullReferenceException from the fetch is logged, and the previous details are kept.
    /// </summary>
    void downloadVideoStreamDetail(StreamResolutionType resolution){
        List<VideoAudioDetailKey> keys = createKeys(resolution);
        
        try{
            videoUriMembers.videoStreamDetail = YouTubeStreamInfoHandler.Instance.GetStreamVideoAudioDetail(id, keys);                
        }catch(System.NullReferenceException e){
            PrintElrevanDebugError(e.StackTrace);
       }        
    }

	/// <summary>
	/// Fetches details for every format once, then marks them complete so later calls return early.
	/// If the fetch throws, the flag stays unset and a later call retries.
	/// </summary>
	void downloadVideoStreamDetail(){
	    if(videoUriMembers.videoStreamDetail.isAllFilterCriteriaCompelete){
	        PrintElrevanDebugTrace("There is data, not download again!");
	        return;
	    }
	    
        try{
            videoUriMembers.videoStreamDetail = YouTubeStreamInfoHandler.Instance.GetStreamVideoAudioDetail(id);                
            videoUriMembers.videoStreamDetail.isAllFilterCriteriaCompelete = true;
            PrintElrevanDebugTrace("set isAllFilterCriteriaCompelete = true");
        }catch(System.NullReferenceException e){
            PrintElrevanDebugError(e.StackTrace);
       }
	}

    /// <summary>
    /// Builds the current and valid resolutions synchronously on the calling thread;
    /// prepareValdiResolution does the same work on a worker thread.
    /// </summary>
    public ValidResolution getValdiResolution()
    {
        List<StreamResolutionType> valids = videoUriMembers.getValidResolution();
        return new ValidResolution(videoUriMembers.getCurrentVideoResolution(), valids);
    }
    
    void collectValidResolution(){
        
        try{
            List<StreamResolutionType> valids = videoUriMembers.getValidResolution();
            validResolution =  new ValidResolution(videoUriMembers.getCurrentVideoResolution(), valids);
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
            // On failure an empty ValidResolution is stored, and listeners are still notified
            // below.
            validResolution = new ValidResolution();
        }
        
        NotifyOnPrepareValdiResolution();

    }

    /// <summary>
    /// The same listener can be added more than once, and it is then notified once per entry.
    /// </summary>
    public void registerListener(YoutubeListener listener)
    {
        if(infoUpdateListeners == null){
            infoUpdateListeners = new List<YoutubeListener>();
        }
        
        infoUpdateListeners.Add(listener);

        PrintElrevanDebugTrace("listener:" + listener.GetHashCode() + " listener count:" + infoUpdateListeners.Count);
    }
    
    /// <summary>
    /// Removes one matching entry; a listener that was never registered only logs an error.
    /// </summary>
    public void removeListener(YoutubeListener listener)
    {
        if(infoUpdateListeners == null){
            return;
        }
        
        bool isOK = infoUpdateListeners.Remove(listener);
        
        if(isOK == false){
            PrintElrevanDebugError("Remove Listener Fail");
        }
        
        PrintElrevanDebugTrace("listener count:" + infoUpdateListeners.Count);
    }

    /// <summary>
    /// Three cases: an existing path is announced at once; a succeeded manifest gets AUTO selected
    /// and announced; otherwise the manifest query starts and nothing is announced yet.
    /// </summary>
    public void preparePlayUri()
    {
        if(!videoUriMembers.isCurrentPlayStreamPathEmpty()){
            NotifyOnPreparePlayUriDone();
            return;
        }
        
        if(videoUriMembers.dashManifestInfo.queryStatus == DashManifestInfo.QueryStatus.SUCCESS){
            videoUriMembers.SelectStream(StreamResolutionType.AUTO);                
            NotifyOnPreparePlayUriDone();
            
        }else{
            // The announcement is deferred; setDashManifest is the method that selects and
            // announces once a query status arrives.
            DownloadDashManifest();
        }
    }

    /// <summary>
    /// Only listeners that implement YouTubeInfoUpdateListener receive onPreparePlayUriDone; other
    /// listeners in the list are skipped.
    /// </summary>
    void NotifyOnPreparePlayUriDone(){
        
        foreach(YoutubeListener each in infoUpdateListeners){
            if(each is YouTubeInfoUpdateListener){
                ((YouTubeInfoUpdateListener) each).onPreparePlayUriDone(this);
            }
        }   
    }
    
    /// <summary>
    /// Runs collectValidResolution on a high-priority Loom thread and returns at once; the result
    /// reaches listeners through onResolutionUpdate.
    /// </summary>
    public void prepareValdiResolution()
    {
        Thread thread = Loom.StartSingleThread(collectValidResolution, System.Threading.ThreadPriority.Highest, true); 
    }

    /// <summary>
    /// Only listeners that implement YouTubeResolutionUpdateListener receive onResolutionUpdate.
    /// </summary>
    void NotifyOnPrepareValdiResolution(){
        
        foreach(YoutubeListener each in infoUpdateListeners){
            if(each is YouTubeResolutionUpdateListener){
                ((YouTubeResolutionUpdateListener) each).onResolutionUpdate(this);
            }
        }   
    }

    /// <summary>
    /// Same stack-frame logging helpers as the nested classes; frame 2 is the method that called
    /// the Print helper.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){
            
            UnityEngine.Debug.Log( "elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
        }
    }
    
    private void PrintElrevanDebugError(string message = "")
    {
            UnityEngine.Debug.Log( "elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message );
    }
    
    private void PrintElrevanDebug(string message = "")
    {
        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable){
            UnityEngine.Debug.Log( "elrevan_tag " + message);
        }
    }
    
    private string GetMethod(int depth)
    {
        StackTrace st = new StackTrace(true);
        return st.GetFrame(depth).GetMethod().Name;      
    }
    
    private string GetTypeName()
    {
     return this.GetType().ToString();       
    }
    
    private int GetLineNumber(int depth)
    {  
        StackTrace st = new StackTrace(true);
        return st.GetFrame(depth).GetFileLineNumber();       
    }
}
