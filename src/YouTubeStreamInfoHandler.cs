/*
 * Keeps one shared handler that, after a search finishes, walks the current page of results on a
 * background thread, fetching each entry's DASH manifest and stream list and resolving matching
 * download URLs. The formats it looks for are fixed at construction from the screen size and an
 * app-wide flag. Starting a run first raises isForceStop and then polls a timer, so a new run is
 * launched only once the previous one has ended. Callers can also ask for one video's streams
 * directly, which returns a VideoStreamDetail mapping each matched criteria object to a URL, and
 * then read a URL back with getUrl.
 */
using System;
using System.Collections.Generic;
using YoutubeExtractor;
using System.Linq;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using AudioType = YoutubeExtractor.AudioType;

public class YouTubeStreamInfoHandler : TimerListener, YoutubeSearchStatusListener
{
	/// <summary>
	/// Trace logging needs both this and ElrevanDefines.DEBUG_LOG_ENABLE; error and forced
	/// messages log regardless.
	/// </summary>
	private static bool DebugEnable = false;

	public enum DeviceResolution
	{
		HD,FULLHD,R1440P,UHD
	}
	private static YouTubeStreamInfoHandler instance = null;
	private ElrevanYoutubeSearch elrevanYoutubeSearch;
	private YoutubeVideo youtubeVideo;
	private int maxDownloadCount;
	/// <summary>
	/// True from the start of a background run until it returns; UpdateTimeout reads it to decide
	/// whether to wait again or launch a new run.
	/// </summary>
	private bool isDownloadRunning;
	/// <summary>
	/// Checked once per item by startDownload; setting it makes a running loop exit before its next
	/// item, and each new run clears it when it starts.
	/// </summary>
	public bool isForceStop;
	private InfoList VideoList;
	private Timer timerWaitDownloadThreadDone;
	/// <summary>
	/// Page captured when a run begins; the run's first absolute index is startPage times the items
	/// per page.
	/// </summary>
	private int startPage;
	/// <summary>
	/// Absolute index into VideoList.videoList of the item being processed; it keeps its value
	/// between runs.
	/// </summary>
	private int currentDownloadIndex;
	/// <summary>
	/// The constructor looks up objects named EventHandler and TimerYouTubeStreamInfoHandler, so
	/// the first access needs them present in the scene.
	/// </summary>
	public static YouTubeStreamInfoHandler Instance {
		get {
			if (instance == null) {
				instance = new YouTubeStreamInfoHandler ();
			}
			return instance;
		}
	}
	/// <summary>
	/// Points at one of the four tier tables below, chosen once in the constructor. Its
	/// VideoAudioDetail objects become the keys of every VideoStreamDetail built here, and those
	/// keys compare by reference, so the same instances must be used to read URLs back.
	/// </summary>
	public Dictionary<VideoAudioDetailKey,VideoAudioDetail> streamFilterCriteria;
	/// <summary>
	/// Largest tier: every resolution up to 2160p plus a separate audio entry. Entries with
	/// AudioType.Unknown match on video alone, 360p and 720p also require AAC at 96 or 192, and the
	/// audio entry requires resolution 0 with MP4 type.
	/// </summary>
	private Dictionary<VideoAudioDetailKey,VideoAudioDetail> streamFilterCriteria4K2K = new Dictionary<VideoAudioDetailKey, VideoAudioDetail>() {
		{
			VideoAudioDetailKey.VIDEO_360, new VideoAudioDetail (VideoType.Mp4, 360, AudioType.Aac, 96)
		},
		{
			VideoAudioDetailKey.VIDEO_480, new VideoAudioDetail (VideoType.Mp4, 480, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_720, new VideoAudioDetail (VideoType.Mp4, 720, AudioType.Aac, 192)
		},
		{
			VideoAudioDetailKey.VIDEO_1080, new VideoAudioDetail (VideoType.Mp4, 1080, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_1440, new VideoAudioDetail (VideoType.Mp4, 1440, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_2160, new VideoAudioDetail (VideoType.Mp4, 2160, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.AUDIO_128_BITS, new VideoAudioDetail (VideoType.Mp4, 0, AudioType.Aac, 128)
		}
	};
	/// <summary>
	/// Same as the 4K table without 2160p.
	/// </summary>
	private Dictionary<VideoAudioDetailKey,VideoAudioDetail> streamFilterCriteria1440P = new Dictionary<VideoAudioDetailKey, VideoAudioDetail>() {
		{
			VideoAudioDetailKey.VIDEO_360, new VideoAudioDetail (VideoType.Mp4, 360, AudioType.Aac, 96)
		},
		{
			VideoAudioDetailKey.VIDEO_480, new VideoAudioDetail (VideoType.Mp4, 480, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_720, new VideoAudioDetail (VideoType.Mp4, 720, AudioType.Aac, 192)
		},
		{
			VideoAudioDetailKey.VIDEO_1080, new VideoAudioDetail (VideoType.Mp4, 1080, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_1440, new VideoAudioDetail (VideoType.Mp4, 1440, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.AUDIO_128_BITS, new VideoAudioDetail (VideoType.Mp4, 0, AudioType.Aac, 128)
		}
	};
	/// <summary>
	/// Tops out at 1080p.
	/// </summary>
	private Dictionary<VideoAudioDetailKey,VideoAudioDetail> streamFilterCriteriaFullHD = new Dictionary<VideoAudioDetailKey, VideoAudioDetail>() {
		{
			VideoAudioDetailKey.VIDEO_360, new VideoAudioDetail (VideoType.Mp4, 360, AudioType.Aac, 96)
		},
		{
			VideoAudioDetailKey.VIDEO_480, new VideoAudioDetail (VideoType.Mp4, 480, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_720, new VideoAudioDetail (VideoType.Mp4, 720, AudioType.Aac, 192)
		},
		{
			VideoAudioDetailKey.VIDEO_1080, new VideoAudioDetail (VideoType.Mp4, 1080, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.AUDIO_128_BITS, new VideoAudioDetail (VideoType.Mp4, 0, AudioType.Aac, 128)
		}
	};
	/// <summary>
	/// Smallest tier: 360p, 480p and 720p plus the audio entry.
	/// </summary>
	private Dictionary<VideoAudioDetailKey,VideoAudioDetail> streamFilterCriteriaHD = new Dictionary<VideoAudioDetailKey, VideoAudioDetail>() {
		{
			VideoAudioDetailKey.VIDEO_360, new VideoAudioDetail (VideoType.Mp4, 360, AudioType.Aac, 96)
		},
		{
			VideoAudioDetailKey.VIDEO_480, new VideoAudioDetail (VideoType.Mp4, 480, AudioType.Unknown, 0)
		},
		{
			VideoAudioDetailKey.VIDEO_720, new VideoAudioDetail (VideoType.Mp4, 720, AudioType.Aac, 192)
		},
		{
			VideoAudioDetailKey.AUDIO_128_BITS, new VideoAudioDetail (VideoType.Mp4, 0, AudioType.Aac, 128)
		}
	};
	private YouTubeStreamInfoHandler ()
	{
		
		initStreamFilterCriteria ();
		VideoList = YouTubeStreamInfoList.Instance;
		elrevanYoutubeSearch = GameObject.Find ("EventHandler").GetComponent<ElrevanYoutubeSearch> ();
		youtubeVideo = GameObject.Find ("EventHandler").GetComponent<YoutubeVideo> ();
		timerWaitDownloadThreadDone = GameObject.Find ("TimerYouTubeStreamInfoHandler").GetComponent<Timer> ();
		if (timerWaitDownloadThreadDone)
			timerWaitDownloadThreadDone.RegisterListener (this);
		// Registering for search events is what lets UpdateSearchDone start background runs.
		if (elrevanYoutubeSearch) {
			elrevanYoutubeSearch.RegisterListener (this);
		}
	}

	/// <summary>
	/// Tests the screen against a band [min, max) in both orientations, so a portrait screen lands
	/// in the same tier as its landscape size. Example with bands (2560, 1440, 1920, 1080):
	/// 1080x1920 fails the landscape test because 1920 is not below 1440, but passes the rotated
	/// one since 1920 is in [1920, 2560) and 1080 in [1080, 1440).
	/// </summary>
	public bool isDeviceScreenMatch(int wMax, int hMax, int wMin, int hMin){
		return (Screen.width < wMax && Screen.height < hMax && Screen.width >= wMin && Screen.height >= hMin) || (Screen.height < wMax && Screen.width < hMax && Screen.height >= wMin && Screen.width >= hMin);
	}
	/// <summary>
	/// Uses the same bands in the same order as filterResolutionByDevicePanelResolution, and a
	/// screen outside every band reports FULLHD. Example: 2560x1440 misses HD and FULLHD because
	/// 2560 is not below 2560, then falls in [2560, 3920) by [1440, 2160) and gives R1440P.
	/// </summary>
	public DeviceResolution getDeviceResolution(){
		if (isDeviceScreenMatch(1920, 1080, 0, 0)) return DeviceResolution.HD;
		else if (isDeviceScreenMatch(2560, 1440, 1920, 1080)) return DeviceResolution.FULLHD;
		else if (isDeviceScreenMatch(3920, 2160, 2560, 1440)) return DeviceResolution.R1440P;
		else if (isDeviceScreenMatch(7840, 4320, 3840, 2160)) return DeviceResolution.UHD;
		return DeviceResolution.FULLHD;
	}

	/// <summary>
	/// Bands are tried smallest first and the first match wins; for example 1280x720 lands in HD
	/// and gets the table without 1080p. A screen outside all bands falls back to the FullHD table.
	/// </summary>
	private void filterResolutionByDevicePanelResolution()
	{
		if( isDeviceScreenMatch(1920, 1080, 0, 0) ){
			streamFilterCriteria = streamFilterCriteriaHD;
		}else if( isDeviceScreenMatch(2560, 1440, 1920, 1080) ){
			streamFilterCriteria = streamFilterCriteriaFullHD;
		}else if( isDeviceScreenMatch(3920, 2160, 2560, 1440) ){
			streamFilterCriteria = streamFilterCriteria1440P;
		}else if( isDeviceScreenMatch(7840, 4320, 3840, 2160)  ){
			streamFilterCriteria = streamFilterCriteria4K2K;
		}else{
			streamFilterCriteria = streamFilterCriteriaFullHD;
		}
	}
		
	/// <summary>
	/// When panel filtering is off, the full 4K table is used whatever the screen.
	/// </summary>
	private void initStreamFilterCriteria ()
	{
		if (ElrevanDefines.VideoResolution.filterByDevicePanleResolution) {
			filterResolutionByDevicePanelResolution ();
		} else {
			streamFilterCriteria = streamFilterCriteria4K2K;
		}
	}

	/// <summary>
	/// Only raises the flag; a running loop notices it before its next item, so the item in
	/// progress still finishes its downloads.
	/// </summary>
	public void StopDownloadYoutubeStreamDetail(){
		PrintElrevanDebugTrace ("isForceStop = true;");
		isForceStop = true;	
	}

	/// <summary>
	/// Stops any current run and then relies on the timer: UpdateTimeout launches a new run once
	/// isDownloadRunning is false, or restarts the timer to wait. A missing timer surfaces here as
	/// a logged NullReferenceException and no run starts.
	/// </summary>
	public void DownloadYoutubeStreamDetail ()
	{
		PrintElrevanDebugTrace ();
		StopDownloadYoutubeStreamDetail ();

		try{
			timerWaitDownloadThreadDone.StartTimer ();		
		}catch(NullReferenceException e){
			Debug.Log (e.StackTrace);
		}
	}

	/// <summary>
	/// Clearing isForceStop here, on the new thread, is what lets this run proceed after
	/// DownloadYoutubeStreamDetail raised it to end the previous run.
	/// </summary>
	private void setDataForStartDownload(){
		PrintElrevanDebugTrace ("isForceStop = false");
		isForceStop = false;
		isDownloadRunning = true;
		startPage = VideoList.GetCurrentPage();
	}
	/// <summary>
	/// Clearing both flags lets the next UpdateTimeout launch a new run; a stop request made during
	/// this run is dropped.
	/// </summary>
	private void setDataForEndDownload(){
		PrintElrevanDebugTrace ("isForceStop = false");
		isForceStop = false;
		isDownloadRunning = false;
	}
	/// <summary>
	/// True when the list's current page has moved past the item in progress, for example when the
	/// current page starts at 20 and the loop is still at 5.
	/// </summary>
	private bool isNeedToResetStartIndex(){
		return currentDownloadIndex < VideoList.GetStartIndexOfCurrentPage ();
	}

	private void resetCurrentDownloadIndex(){
		currentDownloadIndex = VideoList.GetStartIndexOfCurrentPage ();
	}
	/// <summary>
	/// Processes one page's worth of items, fetching the manifest and then the stream details for
	/// each, one at a time. Example: startIndex 20 with 10 items per page covers indexes 20 to 29.
	/// If the current page moves ahead mid-run, the index jumps to that page's start and the end
	/// bound moves with it, so the new page is covered.
	/// </summary>
	private void startDownload(int startIndex){
		int downloadToItem = startIndex + VideoList.GetItemPerPage ();
		currentDownloadIndex = startIndex;
		while (currentDownloadIndex < downloadToItem) {

			if (isForceStop) {
				break;
			}

			if( isNeedToResetStartIndex() ){
				resetCurrentDownloadIndex ();
				downloadToItem = currentDownloadIndex + VideoList.GetItemPerPage ();
			}
			PrintElrevanDebugTrace ("currentDownloadIndex:"+currentDownloadIndex);

			getDashManifest (currentDownloadIndex);
			getYoutubeStreamDetail (currentDownloadIndex);

			PrintElrevanDebugTrace ("done");
			currentDownloadIndex++;
		}
	}

	/// <summary>
	/// Runs on the background thread; startPage is read from the list when the thread starts, so a
	/// page change made before the launch is picked up. The run ends even when the walk throws (a
	/// page shorter than the items per page, a failed manifest fetch), so a later run can start.
	/// </summary>
	private void DownloadYoutubeStreamDetailThread ()
	{
		setDataForStartDownload ();
		try{
			startDownload (startPage*VideoList.GetItemPerPage() );
		}finally{
			setDataForEndDownload ();
		}
	}

	/// <summary>
	/// Runs the full criteria fetch for the entry's ID, which leaves that video's stream list
	/// cached in videoInfos for a later request with the same ID.
	/// </summary>
	private void getYoutubeStreamDetail(int index){
		try{
			YouTubeStreamInfo info = (YouTubeStreamInfo) VideoList.videoList [index];
			GetStreamVideoAudioDetail (info.ID);
		}catch(IndexOutOfRangeException e){
			Debug.Log (e.StackTrace);
		}
	}

	/// <summary>
	/// Casts the entry to IYouTubeInfo and leaves the manifest download to the entry itself.
	/// </summary>
	private void getDashManifest(int index){
		IYouTubeInfo info = (IYouTubeInfo) VideoList.videoList [index];
		info.DownloadDashManifest ();
	}

	/// <summary>
	/// Timer callback that drives run launches. While a run is still active it restarts the timer,
	/// polling until the thread has seen isForceStop and exited; once idle, it starts
	/// DownloadYoutubeStreamDetailThread on its own thread. Events from other timers are ignored.
	/// </summary>
	public void UpdateTimeout (TimerBroadcaster broadcaster)
	{

		
		PrintElrevanDebugTrace ("isForceStop:"+isForceStop+" isDownloadRunning:"+isDownloadRunning);
		if (broadcaster == (TimerBroadcaster) timerWaitDownloadThreadDone) {
			PrintElrevanDebugTrace ("broadcaster == (TimerBroadcaster) timerWaitDownloadThreadDone");
			if (isDownloadRunning) {
				timerWaitDownloadThreadDone.StartTimer ();
			} else {
				Loom.StartSingleThread (DownloadYoutubeStreamDetailThread, System.Threading.ThreadPriority.Normal, true);
			}
		}
	}

	public void UpdateSearchStatus (YoutubeSearchStatusBroadcaster broadcaster, ElrevanYoutubeSearch.enumSearchStatus status)
	{
		
	}

	public void UpdateErrorStatus (YoutubeSearchStatusBroadcaster broadcaster)
	{
	}

	/// <summary>
	/// With backgroundDownload off, finishing a search starts no fetching here, and stream details
	/// come from GetStreamVideoAudioDetail calls.
	/// </summary>
	public void UpdateSearchDone (YoutubeSearchStatusBroadcaster broadcaster)
	{
		if (ElrevanDefines.YouTubeStreamInfoHandler.backgroundDownload) {
			DownloadYoutubeStreamDetail ();
		}
	}

	/// <summary>
	/// Remembers which video ID the last stream list was fetched for; infos stays null if that
	/// fetch failed.
	/// </summary>
	class VideoInfos{
		public string id;
		public IEnumerable<VideoInfo> infos;
		public VideoInfos(string id){
			this.id = id;
		}
	}
	private VideoInfos videoInfos;

	/// <summary>
	/// Skips the fetch when the ID matches the cached one, so several requests for the same video
	/// make one network call. The ID is recorded before the fetch, so after a failed fetch later
	/// calls for that ID return at once with no streams. Returns the entry it used, so a caller
	/// reads that video's streams even when another thread has cached another video meanwhile.
	/// </summary>
	private VideoInfos DownloadVideoInfos(string videoId){

		VideoInfos cached = videoInfos;
		if( cached!=null && cached.id == videoId ){
			return cached;
		}

		videoInfos = cached = new VideoInfos (videoId);
		try{
			IEnumerable<VideoInfo> infos = youtubeVideo.getVideoInfos(videoId);
			cached.infos = infos;
		}catch(Exception ex){
			PrintElrevanDebugError (ex.StackTrace);
		}
		return cached;
	}


	/// <summary>
	/// For each criteria, picks the first matching stream and records its URL under that criteria
	/// object. A criteria with no match, or whose filtering throws, leaves no entry, so the result
	/// can hold fewer entries than criteria, or none.
	/// </summary>
	private VideoStreamDetail extractStreamVideoAudioDetail(string videoId, List<VideoAudioDetail> criterions)
	{
		if (videoId == null) {
			throw new System.NullReferenceException ("videoId cannot be null");
		}
			

		VideoInfos idInfos = DownloadVideoInfos (videoId);

		VideoStreamDetail videoStreamDetail = new VideoStreamDetail ();

		foreach (VideoAudioDetail criteria in criterions) {
			try{
				List<VideoInfo> passedInfo = filterStreamInfo (idInfos.infos, criteria);
				videoStreamDetail.addStreamVideoAudioDetail (criteria, passedInfo);
			}catch(Exception e){
				Debug.Log (e.StackTrace);
			}
		}
		PrintElrevanDebugTrace ("videoStreamDetail.streamDetail.Count:"+videoStreamDetail.streamDetail.Count);
		return videoStreamDetail;
	}

	/// <summary>
	/// Keys the current tier lacks are skipped silently; for example VIDEO_2160 with the HD table
	/// yields nothing.
	/// </summary>
	private List<VideoAudioDetail> getCriteriaByKey(List<VideoAudioDetailKey> keys){
		List<VideoAudioDetail> filteredCriterions = new List<VideoAudioDetail>();

		foreach (VideoAudioDetailKey key in keys) {
			PrintElrevanDebugTrace ("key:"+key);
			VideoAudioDetail detail = null;
			if (Instance.streamFilterCriteria.TryGetValue (key, out detail)) {
				PrintElrevanDebugTrace ("found");
				filteredCriterions.Add (detail);
			}
		}
		return filteredCriterions;
	}


	/// <summary>
	/// Fetches only the requested qualities, after resolving the keys against the current tier.
	/// </summary>
	public VideoStreamDetail GetStreamVideoAudioDetail(string videoId, List<VideoAudioDetailKey> keys)
	{
		if (videoId == null) {
			throw new System.NullReferenceException ("videoId cannot be null");
		}

		List<VideoAudioDetail> filteredCriterions = getCriteriaByKey(keys);
		VideoStreamDetail videoStreamDetail = extractStreamVideoAudioDetail (videoId, filteredCriterions);

		return videoStreamDetail;
	}

	/// <summary>
	/// Fetches every quality in the current tier.
	/// </summary>
	public VideoStreamDetail GetStreamVideoAudioDetail(string videoId)
	{
		if (videoId == null) {	
			throw new System.NullReferenceException ("videoId cannot be null");
		}

		VideoStreamDetail videoStreamDetail = extractStreamVideoAudioDetail (videoId, streamFilterCriteria.Values.ToList());
		PrintElrevanDebugTrace ("videoStreamDetail.streamDetail.Count:"+videoStreamDetail.streamDetail.Count);

		return videoStreamDetail;
	}
		
	/// <summary>
	/// Returns at most one stream, the first in the library's order that meets the criteria, and
	/// decrypts its URL first when the stream requires it so the stored DownloadUrl is usable. A
	/// null list gives an empty result.
	/// </summary>
	private List<VideoInfo> filterStreamInfo(IEnumerable<VideoInfo> infos, VideoAudioDetail criteria){
		List<VideoInfo> result = new List<VideoInfo>();
		if (infos == null) {
			return result;
		}
		var fullInfos = infos.GetEnumerator ();
		while (fullInfos.MoveNext ()) {
			var info = fullInfos.Current;
			if (isInfoPassCriteria (info, criteria)) {
				if (info.RequiresDecryption) {
					DownloadUrlResolver.DecryptDownloadUrl (info);
				}
				result.Add (info);
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Turns the key into this tier's criteria object, which must be the same instance used as the
	/// map's key. Any failure, whether the tier lacks the key, there is no URL for it or the map is
	/// null, is logged and rethrown as NullReferenceException with the message "unexpected error",
	/// so callers can't tell the cases apart.
	/// </summary>
	public String getUrl(VideoAudioDetailKey key, Dictionary<VideoAudioDetail, string> candidate) {
		try{
			VideoAudioDetail detailCriteria =  null;
			string url = null;
			if (streamFilterCriteria.TryGetValue (key, out detailCriteria)) {
				if (candidate.TryGetValue (detailCriteria, out url)) {
					return url;
				} else {
					throw new System.NullReferenceException ("url is not valid");
				}
			} else {
				throw new System.NullReferenceException ("url is not valid");
			}
		}catch(Exception e){
			Debug.Log (e.StackTrace);
			throw new System.NullReferenceException ("unexpected error");
		}
	}

	/// <summary>
	/// Copies the URL for one quality key from a stream detail into a target map under the same
	/// criteria object. Nothing is copied when the tier lacks the key or the detail has no URL for
	/// it, and Dictionary.Add throws if the target already holds that criteria.
	/// </summary>
	class PrintStreamForIjkplayer{
		private VideoAudioDetailKey key;
		private Dictionary<VideoAudioDetail, string> listFilterByKey;
		public PrintStreamForIjkplayer(VideoAudioDetailKey key, Dictionary<VideoAudioDetail, string> targetAppendList){
			this.key = key;
			listFilterByKey = targetAppendList;
		}
		public void filterAndAppend(Dictionary<VideoAudioDetail, string> streamDetail){
			VideoAudioDetail resolutionCriteria = null;
			string url = null;

			if(YouTubeStreamInfoHandler.Instance.streamFilterCriteria.TryGetValue(key, out resolutionCriteria) &&
				streamDetail.TryGetValue(resolutionCriteria, out url)){
				listFilterByKey.Add (resolutionCriteria, url);
			}
		}
	}

	/// <summary>
	/// Logs each URL with its criteria fields; output appears only when trace logging is on.
	/// </summary>
	private void printStreamVideoAudioDetail (VideoStreamDetail videoStreamDetail)
	{
		KeyValuePair<VideoAudioDetail, string> item;
		for (IEnumerator<KeyValuePair<VideoAudioDetail, string>> enumrator = videoStreamDetail.streamDetail.GetEnumerator (); enumrator.MoveNext ();) {			
			item = enumrator.Current;
			PrintElrevanDebugTrace ("url:" + item.Value + "\n" +
			item.Key.videoType + " " +
			item.Key.videoResolution + " " +
			item.Key.audioType + " " +
			item.Key.audioBitRate
			);
		}
	}
	
	/// <summary>
	/// In a criteria, VideoType.Unknown means video isn't checked, and AudioType.Unknown does the
	/// same for audio.
	/// </summary>
	private bool isNeedCheckVideoFormat (VideoAudioDetail criteria)
	{
		return !criteria.videoType.Equals (VideoType.Unknown);
	}

	private bool isNeedCheckAudioFormat (VideoAudioDetail criteria)
	{
		return !criteria.audioType.Equals (AudioType.Unknown);
	}

	private bool isInfoPassVideoCriteria (VideoInfo info, VideoAudioDetail criteria)
	{
		return info.Resolution.Equals (criteria.videoResolution) && info.VideoType.Equals (criteria.videoType);
	}

	private bool isInfoPassAudioCriteria (VideoInfo info, VideoAudioDetail criteria)
	{
		return info.AudioBitrate.Equals (criteria.audioBitRate) && info.AudioType.Equals (criteria.audioType);
	}

	/// <summary>
	/// Checks only the sides the criteria specifies. Example: 480p has AudioType.Unknown, so any
	/// MP4 stream at 480 passes whatever its audio; the audio entry has MP4 type, so it needs
	/// resolution 0 as well as AAC at 128; a criteria with both types Unknown accepts every stream.
	/// </summary>
	private bool isInfoPassCriteria(VideoInfo info, VideoAudioDetail criteria){
		if (isNeedCheckVideoFormat (criteria) && isNeedCheckAudioFormat (criteria)) {
			return isInfoPassVideoCriteria (info, criteria) && isInfoPassAudioCriteria (info, criteria);
		} else if (isNeedCheckVideoFormat (criteria)) {
			return isInfoPassVideoCriteria (info, criteria);
		} else if (isNeedCheckAudioFormat (criteria)) {
			return isInfoPassAudioCriteria (info, criteria);
		} else
			return true;
	}

	/// <summary>
	/// The log helpers add the class name, caller line and caller method. Frame 2 is the caller of
	/// the Print method, since frame 0 is the helper and frame 1 the Print method; line numbers
	/// come from debug symbols and read 0 without them.
	/// </summary>
	private void PrintElrevanDebugForce (string message = "")
	{
		Debug.Log ("elrevan_tag " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
	}
	private void PrintElrevanDebugTrace (string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
			Debug.Log ("elrevan_tag " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
		}
	}

	private void PrintElrevanDebugError (string message = "")
	{
		Debug.Log ("elrevan_tag ERROR " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
	}

	private void PrintElrevanDebug (string message = "")
	{
		if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
			Debug.Log ("elrevan_tag " + message);
		}
	}

	private string GetMethod (int depth)
	{
		return new StackTrace (true).GetFrame (depth).GetMethod ().Name;    
	}

	private string GetTypeName ()
	{
		return this.GetType ().ToString ();
	}

	private int GetLineNumber (int depth)
	{
		return new StackTrace (true).GetFrame (depth).GetFileLineNumber ();
	}
}


/// <summary>
/// Result of one stream lookup: each matched criteria object mapped to its download URL. Keys
/// compare by reference because VideoAudioDetail doesn't override Equals or GetHashCode.
/// </summary>
public class VideoStreamDetail {	
	public bool isAllFilterCriteriaCompelete;
	public Dictionary<VideoAudioDetail,string> streamDetail;
	public VideoStreamDetail(){
		streamDetail = new Dictionary<VideoAudioDetail,string> ();
	}
	/// <summary>
	/// A second URL for the same criteria makes Dictionary.Add throw, which is logged and skipped,
	/// so the first URL stays.
	/// </summary>
	public void addStreamVideoAudioDetail(VideoAudioDetail key, List<VideoInfo> passedInfo){
		foreach (VideoInfo info in passedInfo) {
			try{
				streamDetail.Add (key, info.DownloadUrl);				
			}catch(Exception e){
				Debug.Log (e.StackTrace);
			}				
		}
	}
	/// <summary>
	/// Logs the count on every call.
	/// </summary>
	public bool isDataEmpty(){
		Debug.Log ("streamDetail.Count:"+streamDetail.Count);
		return streamDetail.Count == 0;
	}
}

/// <summary>
/// One target format: resolution 0 marks the audio-only entry, and an Unknown type means that side
/// isn't checked.
/// </summary>
public class VideoAudioDetail{
	public VideoType videoType;
	public int videoResolution;
	public AudioType audioType;
	public int audioBitRate;
	public VideoAudioDetail(VideoType videoType, int videoResolution, AudioType audioType, int audioBitRate){
		this.videoType = videoType;
		this.videoResolution = videoResolution;
		this.audioType = audioType;
		this.audioBitRate = audioBitRate;
	}

	/// <summary>
	/// Field-by-field comparison that dictionaries don't use, so two separate objects with equal
	/// fields are still different keys.
	/// </summary>
	public bool Equal(VideoAudioDetail arg){
		return	this.videoType == arg.videoType &&
			    this.videoResolution == arg.videoResolution &&
			    this.audioType == arg.audioType &&
			    this.audioBitRate == arg.audioBitRate;
	}
}
