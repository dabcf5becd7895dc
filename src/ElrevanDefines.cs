/*
 * Holds app-wide settings as static fields and as nested classes that contain only statics. These
 * cover debug and build flags, stored-preference key names, detection and resolution choices, and
 * time limits in seconds for network tests, searches and playback. Most values are read-only or
 * constants; mutable statics such as the 3D flag are shared state that other components write. Two
 * network settings are properties that re-read an environment variable through getSetting, and the
 * default thumbnail texture is loaded lazily and cached.
 */
using UnityEngine;
using System.Diagnostics;

public class ElrevanDefines : MonoBehaviour {
    //Debug tool
    public static bool ELREVAN_3D = true;
    /// <summary>
    /// Gates the number-key shortcuts in Elrevan2D3DCoontrol.Update.
    /// </summary>
    public static bool ELREVAN_DEBUG = false;

    public static bool ELREVAN_BUILD = true;

    public enum SceneNO { PATH, CINEMA, HOME, NONO, }

    public static readonly string PrefabVideoPlayDimensionMode   = "PrefabVideoPlayDimensionMode";

    public enum APP_VERSION
    {
        FREE,
        PRO
    }

    public static APP_VERSION AppVersion = ElrevanDefines.APP_VERSION.FREE;

    public static bool Is_ELREVAN_BUILD_DEBUG = false;
    /// <summary>
    /// Computed once when the class initializes, from the initial value of Is_ELREVAN_BUILD_DEBUG;
    /// assigning that flag later does not change this one. ElrevanDebug.Trace reads this flag.
    /// </summary>
    public static bool DEBUG_LOG_ENABLE = Is_ELREVAN_BUILD_DEBUG ? true : false ;

    public static bool isRunOnAndroidDevice()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    // A setting that an environment variable can point elsewhere; read on every use, so it may change after start-up.
    public static string getSetting(string environmentVariable, string defaultValue)
    {
        string value = System.Environment.GetEnvironmentVariable(environmentVariable);
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    public class CountryCodeDefine
    {
        public enum AutoDetectType
        {
            Android_Device_Country_Code,
            Unity_System_Language,
        }

        public static AutoDetectType autoDetectType = AutoDetectType.Android_Device_Country_Code;
        /// <summary>
        /// Both branches give false, so this is false whatever the build flag.
        /// </summary>
        public static bool LanguageTest = Is_ELREVAN_BUILD_DEBUG ? false : false;
        public static string PrefabsKeyCountryCode = "CountryCode";
   
    }
    public class SpeechToText
    {
        public enum UpdateUItype
        {
            RD,
            ID,
        }
        /// <summary>
        /// True on every platform other than Android, including the editor.
        /// </summary>
        public static bool TestSpeechUIOnPC = (Application.platform != RuntimePlatform.Android)? true : false;
        public static UpdateUItype mUpdateUItype = UpdateUItype.ID;
    }

    public class Auto3DDetection
    {
        public enum Type
        {
            NONE,
            OPENCV,
            TAG
        };
        public static readonly string PrefabsOption = "Prefabs3dDetectionOption";
        public static readonly bool DefaultOption = true;
    }

    public class ElrevanVideoControl
    {
        public static ElrevanDefines.Auto3DDetection.Type LocalVideo3DDetectType = ElrevanDefines.Auto3DDetection.Type.OPENCV;
        public static ElrevanDefines.Auto3DDetection.Type Youtube3DDetectType = ElrevanDefines.Auto3DDetection.Type.OPENCV;
        public static ElrevanDefines.Auto3DDetection.Type Youtube3603DDetectType = ElrevanDefines.Auto3DDetection.Type.OPENCV;

        public static bool DebugShowTagStatusOnImage = Is_ELREVAN_BUILD_DEBUG ? false : false;
        public static bool Test2D3DOnPC = (Application.platform != RuntimePlatform.Android)? true : false;

        public static readonly float loadingErrorMessageDisplayDuration = 4.0f;
        /// <summary>
        /// Evaluates to 20 + 10 = 30 seconds, using wholeProcessLimitTime from NetworkTestControl.
        /// </summary>
        public static readonly float playVideoInfoRetrivalLimitTime = 20.0f + (ElrevanDefines.NetworkTestControl.wholeProcessLimitTime);
        
        public static readonly float playVideoInfoRetrivalCheckPeriod = 1.0f;
        public static readonly float ThumbnailLoadDuration = 30f;

        public static string PrefabsVideoTitle = "VideoTitle";
    }

	public class ElrevanVideoControlBar
	{	
		public const float waitVideoStartPlayTimeLimit = 30f;
		public const float delayAfterVideoStartPlay = 3f;
	}

    public class NetworkTestControl
    {
        public static readonly float wholeProcessLimitTime = 10f;
        public static readonly float wholeProcessCheckPeriod = 0.5f;
        public static readonly float pingTestCheckPeriod = 0.1f;
        public static readonly int pingSuccessCritiria = 1;
        /// <summary>
        /// Because this is a property, each caller gets the current environment value; an unset or
        /// empty variable yields the built-in default.
        /// </summary>
        public static string PingAddress { get { return getSetting("ELREVAN_PING_ADDRESS", "8.8.8.8"); } }

    }

    public class YouTubeSearch
    {
        public static bool MyParserThread = false;
        public static bool MultiSearchCategory = false;
        /// <summary>
        /// Evaluates to 30 + 10 = 40 seconds.
        /// </summary>
        public static readonly float searchLimitTime = 30.0f + (ElrevanDefines.NetworkTestControl.wholeProcessLimitTime);
        public static readonly float searchCheckPeriod = 1.0f;
        public static string ApiUrl { get { return getSetting("ELREVAN_YOUTUBE_API_URL", "https://www.googleapis.com/youtube/v3/"); } }
    }

    public class PlayDimensionController
    {
        public const float DisplayDuration = 5.0f;
        public const float RestartDisplayDuration = 3.0f;
    }

    public class YouTubeStreamInfoHandler
    {
        public static readonly bool backgroundDownload = false;
    }

    public class VideoResolution
    {
        /// <summary>
        /// The order of preference is R720 first, then R480 and R360, and only after those R1080 up
        /// to R2160.
        /// </summary>
        public static readonly StreamResolutionType[] resolutionPriority = {
				StreamResolutionType.R720,
				StreamResolutionType.R480,
				StreamResolutionType.R360,
				StreamResolutionType.R1080,
				StreamResolutionType.R1440,
				StreamResolutionType.R2160

		};
        public static readonly bool filterByDevicePanleResolution = false;
        public static readonly bool findNearestReolution = true;
    }

    public class LocalFileSearch
    {
        //ask device to search for new file exist
        public static readonly bool useNativeCsearch = true;
    }

    public class Elrevan2DVideoControl
    {
        public static readonly float YOUTUBE_SEARCH_WAITING_MESSAGE_PERIOD = 3; //(in second)
        public static readonly float PROMPT_MESSAGE_DURATION = 1.5f; // how many second(s) for a message would show up on screen
        public static readonly float PROMPT_MESSAGE_BOX_MARGIN_WIDTH = 90; // the  horizontal margin between x positions of box by itself and its text 
        public static readonly float PROMPT_MESSAGE_BOX_MARGIN_HEIGHT = 30;// the  vertical margin between y positions of box by itself and its text 
    }

    private static Texture2D defaultThumbnail;
    /// <summary>
    /// Loads the texture from Resources on the first call and caches it in the static field. If the
    /// load returns null, the next call tries again.
    /// </summary>
    public static Texture2D getDefaultThumbnail()
    {
        if (defaultThumbnail == null)
        {
            defaultThumbnail = (Texture2D)Resources.Load("icon/icon_no_preview", typeof(Texture2D));
        }
        return defaultThumbnail;
    }
}
