using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RTLService;
using TeamUtility.IO;

public class ElrevanVideoControlBar : MonoBehaviour,IElrevanVideoControlBar, IVideoPlayController {

	private float NoGyroVolumeAxisRaw;
	private float NoGyroSeekAxisRaw;

	public monoflow.MPMP VideoManager;
	
	public static string videoPlayPath = string.Empty;
	
	
	private string VIDEO_CONTROLBAR_ICON_PLAY  = "icon/icon_play";
	private string VIDEO_CONTROLBAR_ICON_PLAY_F = "icon/icon_play_f";
	private string VIDEO_CONTROLBAR_ICON_PAUSE = "icon/icon_pause";
	private string VIDEO_CONTROLBAR_ICON_PAUSE_F = "icon/icon_pause_f";
	private string VIDEO_CONTROLBAR_ICON_STOP  = "icon/icon_stop";
	private string VIDEO_CONTROLBAR_ICON_STOP_F = "icon/icon_stop_f";
	private string VIDEO_CONTROLBAR_ICON_SETUP = "icon/icon_setup";
	private string VIDEO_CONTROLBAR_ICON_SETUP_F = "icon/icon_setup_f";
	private string VIDEO_CONTROLBAR_ICON_LOCK  = "icon/icon_lock";
	private string VIDEO_CONTROLBAR_ICON_LOCK_F = "icon/icon_lock_f";
	private string VIDEO_CONTROLBAR_ICON_UNLOCK = "icon/icon_unlock";
	private string VIDEO_CONTROLBAR_ICON_UNLOCK_F = "icon/icon_unlock_f";
	private string VIDEO_CONTROLBAR_ICON_STATUS_LOCK  = "icon/icon_status_lock";
    private string VIDEO_CONTROLBAR_ICON_STATUS_UNLOCK = "icon/icon_status_unlock";
	private string VIDEO_CONTROLBAR_ICON_MUTE_SMALL   = "icon/icon_mute_small";
	private string VIDEO_CONTROLBAR_ICON_VOLUME_SMALL = "icon/icon_volume_small";
	private string VIDEO_CONTROLBAR_ICON_2D  = "icon/icon_2D2";
	private string VIDEO_CONTROLBAR_ICON_2D_F = "icon/icon_2D2_f";
	private string VIDEO_CONTROLBAR_ICON_3DLR = "icon/icon_SBS";
	private string VIDEO_CONTROLBAR_ICON_3DLR_F = "icon/icon_SBS_f";
	private string VIDEO_CONTROLBAR_ICON_3DTB = "icon/icon_TAB";
	private string VIDEO_CONTROLBAR_ICON_3DTB_F = "icon/icon_TAB_f";
	
	private string VIDEO_CONTROLBAR_ICON_2D360   = "icon/icon_2D_360";
	private string VIDEO_CONTROLBAR_ICON_2D360_F = "icon/icon_2D_360_f";
	private string VIDEO_CONTROLBAR_ICON_3D360TB = "icon/icon_TAB_360";
	private string VIDEO_CONTROLBAR_ICON_3D360TB_F = "icon/icon_TAB_360_f";
	private string VIDEO_CONTROLBAR_2DICON_CINEMA  = "icon/2DScreen/icon_m_cinema";
	private string VIDEO_CONTROLBAR_ICON_CINEMA  = "icon/icon_m_cinema";
	private string VIDEO_CONTROLBAR_ICON_CINEMA_F = "icon/icon_m_cinema_f";
	private string VIDEO_CONTROLBAR_ICON_HOME  = "icon/icon_m_home";
	private string VIDEO_CONTROLBAR_ICON_HOME_F = "icon/icon_m_home_f";
	private string VIDEO_CONTROLBAR_ICON_NONE  = "icon/icon_m_none";
	private string VIDEO_CONTROLBAR_2DICON_NONE = "icon/2DScreen/icon_m_none";
	private string VIDEO_CONTROLBAR_ICON_NONE_F = "icon/icon_m_none_f";
	private string VIDEO_CONTROLBAR_ICON_360_ON  = "icon/icon_m_360_on";
	private string VIDEO_CONTROLBAR_ICON_360_ON_F = "icon/icon_m_360_on_f";
	private string VIDEO_CONTROLBAR_ICON_360_OFF  = "icon/icon_m_360_off";
	private string VIDEO_CONTROLBAR_ICON_360_OFF_F = "icon/icon_m_360_off_f";
    private string VIDEO_CONTROLBAR_ICON_AUDIOTRACK_PRO = "icon/icon_audio track_pro";
    private string VIDEO_CONTROLBAR_ICON_AUDIOTRACK_PRO_F = "icon/icon_audio track_pro_f";


	public GameObject CanvasBar;
    public GameObject CanvasBarForNoGyro;
    public GameObject PlayPauseButton;
    public GameObject PlayPauseButtonNoGyro;
	public GameObject VideoName;
	public GameObject VideoNameNoGyro;
	public GameObject VideoDuration;
	public GameObject Videotimer;
    public GameObject VideoDurationNoGyro;
    public GameObject VideotimerNoGyro;
    public GameObject SliderBar;
	public GameObject SliderBarForNoGyroVideo;
	public GameObject eventSystem;
	
	private string sVideoName;
	
	private int iDuration;
	private int iNowTime;
	private float stepDuration;
	
	public float closeBarTimer = 3f;
	
	public static bool bCanvasBarTrigger = false;
	private bool bPlayStatus;
	
	private bool bGazeSliderBarStarus;
	private bool bUpdatPassTimeThread;
	
	private bool bGazeSliderBarStarus2;
	private bool bUpdatPassTimeThread2;
	
	private bool bGazeSliderBarDelay;
	private bool bGazeSliderBarDelay2;
	
	public static float fGazeDelay = 0.2f;
	
	private float fCurrentLokkTime;

    public GameObject volvalue;
    public GameObject volSlider;
    public GameObject elrevanSetting;
    public GameObject button2D3D;
    public GameObject button2D3DNoGyro;
    public GameObject sceneView;
    public GameObject sceneViewNoGyro;

	private bool fseek = false;
	private bool fviewchange = false;
    private Elrevan2D3DCoontrol.MODE3D Mode2D3D;

	private float deltaTime = 0.0f;
    private int keyEvent;

	private string g_subtitle = string.Empty;
	
	private bool mute= false;
	private float volumeBeforeMute;

    public GameObject volIcon;
    public GameObject volIconNoGyro;
    public GameObject VideoSelectControlSystem;
    public GameObject VideoControlBarSystem;

    public static ElrevanSceneSetting.SceneMode sceneMode;

	private bool waitCtrlBarExit;

	private bool videostart23dflag = false;
	private float videoStartTime;
	
	private float lightCtrlTIme;
	public float lightCtrlDelayTime = 3f;
	
	public GameObject fakeScreen;
    private int currentAudioTrack = 1;
    private int totalAudioTrack = 1;
    public GameObject AudioTrack;
    private GameObject audioTrack2D;
    private static bool isFirstTimePlayVideoSinceStartup = true;

    private static bool DebugEnable = true;
    private Timer timerForSaveNotify;
    private GameObject canvasForSaveComplete;

    private float timeElapsed;
    private float lastReceiveTime;

    private string VIDEO_CONTROL_BLACK = "black.64";

    public int FramesPerSec { get; protected set; }
    private SUBTITLE_DISPLAY_TYPE CC_DisplayType;
    private bool bCCExist;
	public Text CCSubtitle;
	private AndroidJavaObject CCObj;
	private AndroidJavaObject activityContext;
    public GameObject HeadOBJ;
	
	public enum SUBTITLE_DISPLAY_TYPE {
		SUBTITLE_DISPLAY_UNKNOWN,
		SUBTITLE_DISPLAY_OFF,
		SUBTITLE_DISPLAY_SMALL,
		SUBTITLE_DISPLAY_MIDDLE,
		SUBTITLE_DISPLAY_LARGE,
		SUBTITLE_DISPLAY_MAX,
	}
	
	private AndroidJavaObject CCObject(){
		if(CCObj == null){
			using (AndroidJavaClass jc = new AndroidJavaClass("com.mirera.subtitleparser.SubtitleParser")) {
					if (jc != null) {
						CCObj = jc.CallStatic<AndroidJavaObject>("instance");
						CCObj.Call("setContext",activityContext);
					}
				}
		}	
		return CCObj;
	}
	
	private void OnEnable()
	{
		ElrevanVideoControlBarEvent.videobarcallback = this;
        PlayResolutionController.registerVideoPlayController(this);
        PlayResolutionController2D.registerVideoPlayController(this);

        transform.FindChild("CanvasPlayDimensionController").gameObject.SetActive(false);//To avoid close this controller when going to back by pressing gamepad B button 
        transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasResolutionController").gameObject.SetActive(false);//To avoid close this controller when going to back by pressing gamepad B button 
        transform.FindChild("CanvasForVideoControlBar").FindChild("Canvas2DResolutionController").gameObject.SetActive(false);//To avoid close this controller when going to back by pressing gamepad B button 
        transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasSceneSelect").gameObject.SetActive(false);//To avoid close this controller when going to back by pressing gamepad B button 
        StopCoroutine("crPlayDimensionOptionProcess");

        ReInitialize();
		
		if(ElrevanVrSdkCall.Instance.VREnable == false) {
            if (ElrevanGampadSetting.isWizardOn) return;
			if(ElrevanShowGazePointControl.GyroSupport() == false) {
				if(ElrevanStartControl.VRMode == true) {
					ElrevanVrSdkCall.Instance.VREnable = true;
					elrevanSetting.GetComponent<ElrevanSceneSetting>().AdjustScreenOffset();	
				}
			}
        }

		if ( !ElrevanShowGazePointControl.isVideoCtrlBarExecuted ) {
			ElrevanShowGazePointControl.isVideoCtrlBarExecuted = true;
		}

		
	}
	private void OnDisable()
	{
		if( ElrevanVideoControlBarEvent.videobarcallback == this) {
			ElrevanVideoControlBarEvent.videobarcallback = null;
		}
        PlayResolutionController.removeVideoPlayController(this);
        PlayResolutionController2D.removeVideoPlayController(this);
	}
	
	private string find_subtitle_name(string videoPath)
  	{
		string[] subtitleExtent = {".srt", ".ass", ".ssa"};
		try {
			int name_index = videoPath.LastIndexOf('/') + 1;
    		string base_path = videoPath.Substring(0, name_index);
			string video_name = videoPath.Substring(name_index,videoPath.LastIndexOf('.') - name_index);
			
			DirectoryInfo di = new DirectoryInfo(base_path);
			FileInfo[] Video_files = di.GetFiles(video_name + ".*");
			
			for(int n=0;n<subtitleExtent.Length;n++){
				for(int m=0;m<Video_files.Length;m++){
					if(string.Compare(video_name + subtitleExtent[n],Video_files[m].Name) == 0){
						return Video_files[m].FullName;
					}
				}
			}
			
			for(int n=0;n<subtitleExtent.Length;n++){
				for(int m=0;m<Video_files.Length;m++){
					if(string.Compare(Video_files[m].Name.Substring(Video_files[m].Name.Length - 4 ,4),subtitleExtent[n]) == 0){
						return Video_files[m].FullName;
					}
				}
			}
				
        	return null;
		}catch(System.Exception e) {
    		Debug.Log(e.StackTrace);
    		return null;
		}
		
  	}
    private void GetAudioTrackInfo()
    {
		currentAudioTrack = totalAudioTrack = 1;

        
        Sprite sp = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_AUDIOTRACK_PRO);
        AudioTrack.GetComponent<Image>().sprite = sp;
        SpriteState spState = new SpriteState();
        spState.highlightedSprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_AUDIOTRACK_PRO_F);
        if (AudioTrack != null && AudioTrack.activeSelf)
        {
            AudioTrack.GetComponent<Button>().spriteState = spState;
        }
        if (ElrevanShowGazePointControl.GyroSupport() == false)
        {
            audioTrack2D.GetComponent<Image>().sprite = sp;
        }

		try {
		    if (AudioTrack != null && AudioTrack.activeSelf) {
			    AudioTrack.transform.GetChild(0).gameObject.transform.GetComponent<Text>().text = currentAudioTrack.ToString() + "/" + totalAudioTrack.ToString();
		    }
            if (ElrevanShowGazePointControl.GyroSupport() == false && audioTrack2D != null && audioTrack2D.activeSelf) 
            {
                audioTrack2D.transform.FindChild("Text").gameObject.GetComponent<Text>().text = currentAudioTrack.ToString() + "/" + totalAudioTrack.ToString();
            }
		} catch (System.NullReferenceException e) {
			PrintElrevanDebugError(e.StackTrace);
        }
    }

    public void SetAudioTrack() {
    }


	
    private void LoadIcon(ElrevanSceneSetting.SceneMode mode)
    {
        string tmpIconMode = null;
        string tmpIconModeForFocus = null;
        string tmpIcon2DModeForFocus = null;
        switch (mode)
        {
            case ElrevanSceneSetting.SceneMode.CINEMA:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_CINEMA;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_CINEMA_F;
                tmpIcon2DModeForFocus = VIDEO_CONTROLBAR_2DICON_CINEMA;
                break;
            case ElrevanSceneSetting.SceneMode.NONE:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_NONE;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_NONE_F;
                tmpIcon2DModeForFocus = VIDEO_CONTROLBAR_2DICON_NONE;
                break;
            case ElrevanSceneSetting.SceneMode.SPHERE_360:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_360_ON;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_360_ON_F;
                break;
        }
        Sprite sp = Resources.Load<Sprite>(tmpIconMode);
        sceneView.GetComponent<Image>().sprite = sp;
        SpriteState spState = new SpriteState();
        spState.highlightedSprite = Resources.Load<Sprite>(tmpIconModeForFocus);
        sceneView.GetComponent<Button>().spriteState = spState;

        if (ElrevanShowGazePointControl.GyroSupport() == false)
        {
            Sprite sp2D = Resources.Load<Sprite>(tmpIcon2DModeForFocus);
            sceneViewNoGyro.GetComponent<Image>().sprite = sp2D;
        }
    }

	void setPlayPause(bool isPlay){
	    if(isPlay){
            VideoManager.Play();
	    }else{
            VideoManager.Pause();
	    }

        changePlayPauseIcon(isPlay);
	}
	
	private void ReInitialize()
	{
        if (videoPlayPath == string.Empty || videoPlayPath == null) return;

        bool fadeEnable = false;
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(sceneMode, fadeEnable, fadeEnable);

		SetCCDisplayType(PlayerPrefs.GetInt("CC_DisplayType"));
		lightCtrlTIme = Time.realtimeSinceStartup + lightCtrlDelayTime;
		
		CanvasBar.SetActive(false);
		bCanvasBarTrigger = false;
		bPlayStatus = true;
        changePlayPauseIcon(bPlayStatus);
		bUpdatPassTimeThread = false;
		bGazeSliderBarStarus = false;
		
		bUpdatPassTimeThread2 = false;
		bGazeSliderBarStarus2 = false;
		bGazeSliderBarDelay = false;
		bGazeSliderBarDelay2 = false;
		fseek = false;
		fviewchange = false;
		mute = false;
		waitCtrlBarExit = false;
		CCSubtitle.text = g_subtitle = string.Empty;
		
        VideoManager.videoPath = videoPlayPath;
        VideoManager.Load();

		#if UNITY_EDITOR
		Debug.Log("[VideoControlBar]: ReInitialize()");
		#endif
		bCCExist = CCObject().Call<bool>("openSubtitle", new object[] { find_subtitle_name(videoPlayPath)});

        showMessageHowToWakeUpControlBar();

        //[VR4HOMEDEMO-96]
        Mode2D3D = (Elrevan2D3DCoontrol.MODE3D)PlayerPrefs.GetInt(ElrevanDefines.PrefabVideoPlayDimensionMode);
       
        //[VR4HOMEDEMO-604]
        if (ElrevanScreenLock.GetLockStatus() == ElrevanScreenLock.ScreenLockStatus.LOCK)
        {
            elrevanSetting.GetComponent<ElrevanSceneSetting>().sceneSettings.transform.FindChild("SphereScene").gameObject.SetActive(false);
        }

        if (ElrevanShowGazePointControl.GyroSupport() && ElrevanStartControl.VRMode) {
            StartCoroutine("crPlayDimensionOptionProcess");
        }
	}

    private void showMessageHowToWakeUpControlBar() {
		if( isFirstTimePlayVideoSinceStartup) {
			string msgNoGyro;
			bool bMessageMode=true;
			float fMessageDuration = 5f;
			ElrevanMessageControl.MsgType msgType = ElrevanMessageControl.MsgType.MSG_DEFAULT;
			if(ElrevanVrSdkCall.Instance.VREnable) {
				msgNoGyro = "Look Down ";
			} else {
				msgNoGyro = "Touch Screen " ;
			}
			elrevanSetting.GetComponent<ElrevanMessageControl>().SetConfig(bMessageMode, fMessageDuration, msgType);
			elrevanSetting.GetComponent<ElrevanMessageControl>().SetMessage(msgNoGyro+"to Wake Up ControlBar", msgType);
			elrevanSetting.GetComponent<ElrevanMessageControl>().ShowMessageBar(true, msgType);

            isFirstTimePlayVideoSinceStartup = false;
        }
    }
	
    IEnumerator crPlayDimensionOptionProcess()
    {
        float startWaiting = Time.realtimeSinceStartup;
        Timer timer =  transform.FindChild("Timer").FindChild("ShowPlayDimensionMenuTimer").GetComponent<Timer>();
        timer.Duration = 30.0f;
        TimerMornitor videoStartPlayMornitor = new TimerMornitor(timer);
        videoStartPlayMornitor.run();
        while ( !videoStartPlayMornitor.isTimeOut && !VideoManager.IsPlaying()) {
            yield return new WaitForSeconds(0.2f);
        }
        if (VideoManager.IsPlaying()) {
            PrintElrevanDebugForce("Wait media player for " +(Time.realtimeSinceStartup-startWaiting)+"s");
            videoStartPlayMornitor.stopRun();
            timer.Duration = 3.0f;
            videoStartPlayMornitor.run();
            while ( !videoStartPlayMornitor.isTimeOut) {
                yield return new WaitForSeconds(0.2f);
            }
            showPlayDimensionOption();
        }
    }

    private void showPlayDimensionOption() {
        transform.FindChild("CanvasPlayDimensionController").gameObject.SetActive(true);
    }
	
	void Awake ()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

        audioTrack2D = CanvasBarForNoGyro.transform.FindChild("Panel").FindChild("ButtonPanel").FindChild("AudioTrack").gameObject;
        
        
	}
	
	private IEnumerator FPSThread(bool value)
    {
        while (value)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            yield return new WaitForSeconds(1);

            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            Debug.Log("FPSThread : " + FramesPerSec + " fps");
        }
    }
	
	private IEnumerator updateSubtitleThread(float playtime_msec){
		string tmpSubtitle = CCObject().Call<string>("querySubtitle",new object[]{(int)(playtime_msec)});
		if(string.Compare(g_subtitle,tmpSubtitle) != 0)
		{
			g_subtitle = tmpSubtitle;
			
			string new_subtitle = string.Empty;
			int NeedCount = CCObject().Call<int>("CheckBidiNeedCount",new object[]{g_subtitle});
			
			if(NeedCount < 0){				
				new_subtitle = g_subtitle;
			} else {
				new_subtitle = RTL.GetText(g_subtitle, RTL.NumberFormat.Arabic);
			}
			
			CCSubtitle.text = new_subtitle;
		}
		
		yield return new WaitForSeconds(0.2f);
	}

    private IEnumerator updatPassTimeThread()
    {
		if (!Application.isEditor) {
			iNowTime = (int)VideoManager.GetCurrentPosition();
	        if (ElrevanShowGazePointControl.GyroSupport())
	        {
	            SliderBar.GetComponent<Slider>().value = iNowTime / (float)iDuration;
	            Videotimer.GetComponent<Text>().text = TimeToStr(iNowTime);
	        } else
	        {
	            SliderBarForNoGyroVideo.GetComponent<Slider>().value = iNowTime / (float)iDuration;
	            VideotimerNoGyro.GetComponent<Text>().text = TimeToStr(iNowTime);
	        }
		}
        yield return new WaitForSeconds(1);
        bUpdatPassTimeThread = true;
    }

    private IEnumerator updatTargetTimeThread()
    {
        float seek = 0f;
        if (ElrevanScreenLock.GetLockStatus() == ElrevanScreenLock.ScreenLockStatus.LOCK)
        {
            if (SliderBarForNoGyroVideo.activeInHierarchy)
            {
                seek = SliderBarForNoGyroVideo.GetComponent<Slider>().value;
            }
            else
            {
                seek = SliderBar.GetComponent<Slider>().value;
            }
        }
        else
        {
            seek = ElrevanVrSdkCall.Instance.raycastPosition.x / ElrevanVrSdkCall.Instance.raycastPosition.y;
        }
        int seektime = (int)(iDuration * seek);
        if (ElrevanShowGazePointControl.GyroSupport())
        {
            Videotimer.GetComponent<Text>().text = TimeToStr(seektime);
        } else
        {
            VideotimerNoGyro.GetComponent<Text>().text = TimeToStr(seektime);
        }
        yield return new WaitForSeconds(0.1f);
        bGazeSliderBarStarus = true;
    }

    private IEnumerator GazeBarDelayThread()
    {
        yield return new WaitForSeconds(fGazeDelay);
        KeepControlBar();
        if (bGazeSliderBarDelay2)
        {
            bUpdatPassTimeThread2 = false;
            bUpdatPassTimeThread = false;
            bGazeSliderBarStarus2 = true;
            bGazeSliderBarStarus = true;
        }
    }
	
	void Update()
	{	
		if(UnityEngine.Application.isEditor)
		{
	        if (Input.GetButtonDown("Submit") || Input.GetMouseButtonDown(0))
	        {
                Debug.Log("touchTagStatic : " + ElrevanVrSdkCall.Instance.touchTagStatic);
	            if (!VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").FindChild("GamePadSettingPanel").gameObject.activeInHierarchy)
	            {
	                if (!bCanvasBarTrigger)
	                {
	                    Trigger();
	                }
	                else if (bCanvasBarTrigger && ElrevanVrSdkCall.Instance.touchTagStatic == "Untagged" && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
	                {
	                    Trigger();
	                }
	                else
	                {
	                    KeepControlBar();
	                }
	            }
	        }
		} else 
		{
            if (ElrevanShowGazePointControl.GyroSupport())
            {
                //[VR4HOMEDEMO-2214] Control Bar disappears even though it is directed towards the button with gaze
                if (InputManager.anyKeyDown || InputManager.GetAxis("Horizontal") != 0.0f || InputManager.GetAxis("Vertical") != 0.0f)
                {
                    if (VideoControlBarSystem.transform.FindChild("CanvasPlayDimensionController").gameObject.activeInHierarchy)
                    {
                        Debug.Log("PlayDimensionController is active");
                    } else if (!VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").FindChild("GamePadSettingPanel").gameObject.activeInHierarchy)
                    {
                        if (!bCanvasBarTrigger)
                        {
                            if (InputManager.GetButtonDown("Submit"))
                            {
                                Trigger();
                            }
                        } else
                        {
                            KeepControlBar();
                        }
                    }
                }
            } else
            {
                //[VR4HOMEDEMO-1681] This fix also affects button names configuration for Right Eye Shift and Left Eye Shift
                if (InputManager.GetMouseButtonDown(0) &&
                    !VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").FindChild("GamePadSettingPanel").gameObject.activeInHierarchy)
                {
                    if (!bCanvasBarTrigger)
                    {
                        Trigger();
                    }
                    else if (bCanvasBarTrigger && ElrevanVrSdkCall.Instance.touchTagStatic == "Untagged" &&
                        UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
                    {
                        Trigger();
                    }
                    else
                    {
                        KeepControlBar();
                    }
                }
            }
		}

        if (ElrevanVideoControlBarEvent.videobarcallback == null)
        {
            Debug.Log("null viodcallback");
        }

        if (VideoManager.IsPlaying() && bCCExist && (int) CC_DisplayType > (int) SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_OFF)
        {	//wait for subtitle done
			StartCoroutine("updateSubtitleThread", VideoManager.GetCurrentPosition()*1000);
        }

        if (bUpdatPassTimeThread && bUpdatPassTimeThread2 && bCanvasBarTrigger)
        {
            StartCoroutine("updatPassTimeThread");
            bUpdatPassTimeThread = false;
        }

        if (bGazeSliderBarStarus && bGazeSliderBarStarus2 && bCanvasBarTrigger)
        {
            StartCoroutine("updatTargetTimeThread");
            bGazeSliderBarStarus = false;
        }

        if (bGazeSliderBarDelay && bGazeSliderBarDelay2 && bCanvasBarTrigger)
        {
            StartCoroutine("GazeBarDelayThread");
            bGazeSliderBarDelay = false;
        }

		if(ElrevanVrSdkCall.Instance.BackButtonPressed == true || 
            ((int)(VideoManager.GetDuration()) == (int)(VideoManager.GetCurrentPosition()) && fseek == true))
		{
			ExitVideoControlBar();
		}
		
		if( VideoManager.IsPlaying() && !fseek)
		{
			fseek = true;
			float seektime = UnityEngine.PlayerPrefs.GetFloat("SeekTime");	
			VideoManager.SeekTo(seektime);
			int playcount = 0;
			VideoManager.volume = UnityEngine.PlayerPrefs.GetFloat("SetVolume");
			if(VideoManager.volume < 0.04f)
			{
				volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_MUTE_SMALL);
				volumeBeforeMute = 0.0f;
				mute = true;
			}
			else
			{
				volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_VOLUME_SMALL);
				volumeBeforeMute = VideoManager.volume;
				mute = false;
			}
				
			playcount = UnityEngine.PlayerPrefs.GetInt("PlayCounts");	
			UnityEngine.PlayerPrefs.SetInt("PlayCounts",playcount+1);
			if(UnityEngine.PlayerPrefs.GetInt("Setting_Qulity") == 0) // first use set default qulity 
			{
				Debug.Log("Set Default Qulity : " + ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);
				UnityEngine.PlayerPrefs.SetInt("Setting_Qulity",(int)ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);
				int qulity = UnityEngine.PlayerPrefs.GetInt("Setting_Qulity");
				elrevanSetting.GetComponent<ElrevanQualityControl>().ChangeQuality((ElrevanQualityControl.QUALITY_CHANGE)qulity);
			}
			else{
				int qulity = UnityEngine.PlayerPrefs.GetInt("Setting_Qulity");
				elrevanSetting.GetComponent<ElrevanQualityControl>().ChangeQuality((ElrevanQualityControl.QUALITY_CHANGE)qulity);
			}
			videoStartTime = Time.realtimeSinceStartup + 1.0f;
			videostart23dflag = true;
        }

		if(Time.realtimeSinceStartup > lightCtrlTIme && lightCtrlTIme != 0) {
			lightCtrlTIme = 0;
            ClickSettingLight(PlayerPrefs.GetInt("LightCtrlType"));
		}
		
		if(Time.realtimeSinceStartup > videoStartTime && videostart23dflag == true)
		{
			videostart23dflag = false;
            LoadIcon(sceneMode);
            GetAudioTrackInfo();
			func2d3d(Mode2D3D);
		}
		
        if (Time.realtimeSinceStartup > fCurrentLokkTime && bCanvasBarTrigger)
        {
			if(ElrevanVrSdkCall.Instance.gazeTagStatic == "NoGaze"||		//gaze nothing
				VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").gameObject.activeInHierarchy == true ||
                VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasResolutionController").gameObject.activeInHierarchy == true ||
                VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("Canvas2DResolutionController").gameObject.activeInHierarchy == true ||
                VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasSceneSelect").gameObject.activeInHierarchy == true) {
                    KeepControlBar();
            } else {
                bCanvasBarTrigger = true;
                Trigger();
            }
        }
        
        if (ElrevanShowGazePointControl.GyroSupport())
        {
            if (InputManager.GetButtonDown("Cancel") && !VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").FindChild("GamePadSettingPanel").gameObject.activeInHierarchy)  // Gyro. Cancel exit reload.
            {
                if (VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").gameObject.activeInHierarchy)
                {
                    VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").gameObject.SetActive(false);
                } else
                {
                    ExitVideoControlBar();
                }
            }
        } else if (!VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").FindChild("GamePadSettingPanel").gameObject.activeInHierarchy) //No Gyro Movie!
        {
            var inputConfig = InputManager.GetInputConfiguration(PlayerID.One);
            if (inputConfig.name.Equals("CustomizationNoGyro"))
            {
                timeElapsed = Time.realtimeSinceStartup - lastReceiveTime;
                //[VR4HOMEDEMO-1739] [VR4HOMEDEMO-1760] [VR4HOMEDEMO-1775]
                if (VideoManager.IsPlaying() || VideoManager.IsPaused())
                {
                    if (timeElapsed > 0.5f)
                    {
                        NoGyroVolumeAxisRaw = InputManager.GetAxisRaw("Volume");
                        NoGyroSeekAxisRaw = InputManager.GetAxisRaw("Seek");

                        if (NoGyroVolumeAxisRaw != 0)
                        {
                            if (NoGyroVolumeAxisRaw > 0)
                            {
                                transform.FindChild("CanvasForVideoControlBar").
                                    FindChild("PlayPanel").
                                    GetComponent<ElrevanVideoControlBarEvent>().volup();
                                lastReceiveTime = Time.realtimeSinceStartup;
                            }
                            else
                            {
                                transform.FindChild("CanvasForVideoControlBar").
                                    FindChild("PlayPanel").
                                    GetComponent<ElrevanVideoControlBarEvent>().voldown();
                                lastReceiveTime = Time.realtimeSinceStartup;
                            }
                        }

                        if (NoGyroSeekAxisRaw != 0)
                        {
                            if (NoGyroSeekAxisRaw > 0)
                            {
                                HotKeyForFF();
                                lastReceiveTime = Time.realtimeSinceStartup;
                            }
                            else
                            {
                                HotKeyForRewind();
                                lastReceiveTime = Time.realtimeSinceStartup;
                            }
                        }

                        if (InputManager.GetButtonDown("PlayPause"))
                        {
                            transform.FindChild("CanvasForVideoControlBar").
                                FindChild("PlayPanel").
                                GetComponent<ElrevanVideoControlBarEvent>().ClickPlayPause();
                            lastReceiveTime = Time.realtimeSinceStartup;
                        }
                        if (InputManager.GetButtonDown("Stop"))
                        {
                            transform.FindChild("CanvasForVideoControlBar").
                                FindChild("PlayPanel").
                                GetComponent<ElrevanVideoControlBarEvent>().ClickExit();
                            lastReceiveTime = Time.realtimeSinceStartup;
                        }
                    }
                }

            } else
            {
                Debug.Log("Error!! Input configuration for NoGyro not found");
            }
		}    
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    //[VR4HOMEDEMO-1739]
    private void HotKeyForFF()
    {
        iDuration = (int)VideoManager.GetDuration();
        stepDuration = iDuration * 0.1f;
        iNowTime = (int)VideoManager.GetCurrentPosition();

        if ((iNowTime + stepDuration) > iDuration)
        {
            return;
        }
        VideoManager.SeekTo(iNowTime + stepDuration);
        bUpdatPassTimeThread2 = true;
        bUpdatPassTimeThread = true;
    }

    //[VR4HOMEDEMO-1739]
    private void HotKeyForRewind()
    {
        iDuration = (int)VideoManager.GetDuration();
        stepDuration = iDuration * 0.1f;
        iNowTime = (int)VideoManager.GetCurrentPosition();

        if ((iNowTime - stepDuration) < 0)
        {
            return;
        }
        VideoManager.SeekTo(iNowTime - stepDuration);
        bUpdatPassTimeThread2 = true;
        bUpdatPassTimeThread = true;
    }

    public void KeepControlBar()
    {
        fCurrentLokkTime = Time.realtimeSinceStartup + closeBarTimer;
    }
	
    public void Trigger()
    {
        if (ElrevanShowGazePointControl.GyroSupport() == false && ElrevanStartControl.VRMode == true) /* VRMode */
        {
            ElrevanVrSdkCall.Instance.VREnable = bCanvasBarTrigger;
            elrevanSetting.GetComponent<ElrevanSceneSetting>().AdjustScreenOffset();
        }

        bCanvasBarTrigger = !bCanvasBarTrigger;
        CanvasBar.SetActive(bCanvasBarTrigger);

        if (ElrevanVrSdkCall.Instance.VREnable == false)
        {
            CanvasBarForNoGyro.SetActive(bCanvasBarTrigger);
            VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("Canvas2DResolutionController").gameObject.SetActive(false);
        } else
        {
            CanvasBar.transform.FindChild("PlayPanel").gameObject.SetActive(bCanvasBarTrigger);
            CanvasBar.transform.FindChild("VolPanel").gameObject.SetActive(bCanvasBarTrigger);
            EventSystem.current.SetSelectedGameObject(null);
        }
        bGazeSliderBarStarus2 = false;
        bGazeSliderBarStarus = false;

        VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("SETTING").gameObject.SetActive(false);
        VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasResolutionController").gameObject.SetActive(false);
        VideoControlBarSystem.transform.FindChild("CanvasForVideoControlBar").FindChild("CanvasSceneSelect").gameObject.SetActive(false);

        if (bCanvasBarTrigger)
        {
            iDuration = (int)VideoManager.GetDuration();
            iNowTime = (int)VideoManager.GetCurrentPosition();

            if (ElrevanShowGazePointControl.GyroSupport())
            {
                VideoName.GetComponent<Text>().text = PlayerPrefs.GetString(ElrevanDefines.ElrevanVideoControl.PrefabsVideoTitle);
                VideoDuration.GetComponent<Text>().text = TimeToStr(iDuration);
                Videotimer.GetComponent<Text>().text = TimeToStr(iNowTime);

            } else
            {
                VideoNameNoGyro.GetComponent<Text>().text = PlayerPrefs.GetString(ElrevanDefines.ElrevanVideoControl.PrefabsVideoTitle);
                VideoDurationNoGyro.GetComponent<Text>().text = TimeToStr(iDuration);
                VideotimerNoGyro.GetComponent<Text>().text = TimeToStr(iNowTime);
            }

            bUpdatPassTimeThread2 = true;
            bUpdatPassTimeThread = true;

            volvalue.GetComponent<Image>().fillAmount = VideoManager.volume;
            volSlider.GetComponent<Slider>().value = VideoManager.volume;
			
			KeepControlBar();
        } else
        {
            bUpdatPassTimeThread2 = false;
            bUpdatPassTimeThread = false;
        }
    }

    private void PlayPauseStateChange(bool isPlay)
    {
        bPlayStatus = isPlay;
        if (bPlayStatus)
        {
            setPlayPause(bPlayStatus);
            bGazeSliderBarStarus2 = false;
            bGazeSliderBarStarus = false;
            bUpdatPassTimeThread2 = true;
            bUpdatPassTimeThread = true;
        } else
        {
            setPlayPause(bPlayStatus);
            bGazeSliderBarStarus2 = false;
            bGazeSliderBarStarus = false;
            bUpdatPassTimeThread2 = false;
            bUpdatPassTimeThread = false;
        }
    }

    public void PlayPause(GameObject obj)
    {
        bPlayStatus = !bPlayStatus;

        if (bPlayStatus)
        {
            setPlayPause(bPlayStatus);
            bGazeSliderBarStarus2 = false;
            bGazeSliderBarStarus = false;
            bUpdatPassTimeThread2 = true;
            bUpdatPassTimeThread = true;
        } else
        {
            setPlayPause(bPlayStatus);
            bGazeSliderBarStarus2 = false;
            bGazeSliderBarStarus = false;
            bUpdatPassTimeThread2 = false;
            bUpdatPassTimeThread = false;
        }
    }

    public void Stop()
    {
        ExitVideoControlBar();
    }

    private IEnumerator ShowUnLockMeaasge()
    {
        gameObject.GetComponent<ElrevanVideoScreenLock>().screenUnLockMsg(true);
        yield return new WaitForSeconds(4);
        gameObject.GetComponent<ElrevanVideoScreenLock>().screenUnLockMsg(false);
        //Unlock play
        bPlayStatus = true;
        setPlayPause(bPlayStatus);
    }

    public void Lock(GameObject obj)
    {
        gameObject.GetComponent<ElrevanVideoScreenLock>().screenLock();

        bCanvasBarTrigger = true;
        Trigger();

        //Lock pause
        bPlayStatus = false;
        setPlayPause(bPlayStatus);

        StartCoroutine("ShowUnLockMeaasge");
    }

    public string TimeToStr(int sec)
    {
        int[] tmp = { sec, 0 };
        string[] ss = { "", "", "" };

        tmp[1] = tmp[0] / 60;
        tmp[0] = tmp[0] % 60;

        for (int i = 0; i < 2; i++)
        {
            if (tmp[i] < 10)
            {
                ss[i] = "0" + tmp[i];
            } else
            {
                ss[i] = tmp[i].ToString();
            }
        }

        return ss[1] + ":" + ss[0];
    }

    public void GazeSliderBar(bool b)
    {
        if (b)
        {
            bGazeSliderBarDelay = true;
            bGazeSliderBarDelay2 = true;
        } else
        {
            bGazeSliderBarDelay2 = false;
            bGazeSliderBarStarus = false;
            bUpdatPassTimeThread = true;
            bUpdatPassTimeThread2 = true;
            bGazeSliderBarStarus2 = false;
        }
    }

    public void volAdjOfSlider()
    {
        float vol = volSlider.GetComponent<Slider>().value;
        VideoManager.volume = vol;
        PlayerPrefs.SetFloat("SetVolume",VideoManager.volume);
        if(VideoManager.volume < 0.04f)
        {
             volIconNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_MUTE_SMALL);
             volumeBeforeMute = 0.0f;
             mute = true;
        }
        else
        {
             volIconNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_VOLUME_SMALL);
             mute = false;
        }
    }

    public void SeekTo()
    {
        float seek = 0f;
        if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode || ElrevanScreenLock.GetLockStatus() == ElrevanScreenLock.ScreenLockStatus.LOCK)
        {
            if (SliderBarForNoGyroVideo.activeInHierarchy)
            {
                seek = SliderBarForNoGyroVideo.GetComponent<Slider>().value;
            }
            else
            {
                seek = SliderBar.GetComponent<Slider>().value;
            }
        } else
        {
            seek = ElrevanVrSdkCall.Instance.raycastPosition.x / ElrevanVrSdkCall.Instance.raycastPosition.y;
        }

        int seektime = (int)(iDuration * seek);

        if (VideoManager.IsPaused())
        {
            VideoManager.SeekTo(seektime);
            bPlayStatus = !bPlayStatus;
            setPlayPause(bPlayStatus);
        } else if (VideoManager.IsPlaying())
        {
            VideoManager.SeekTo(seektime);
        }
        bGazeSliderBarStarus2 = false;
        bGazeSliderBarStarus = false;
        bUpdatPassTimeThread2 = true;
        bUpdatPassTimeThread = true;
    }



    private IEnumerator ExitVideoControlBar_Thread()
    {
        bool fadeEnable = (sceneMode == ElrevanSceneSetting.SceneMode.CINEMA) ? false : true;
        elrevanSetting.GetComponent<ElrevanSceneSetting>().sceneSettings.transform.FindChild("SphereScene").gameObject.SetActive(true);
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneLight(1);
        VideoManager.Pause();
        MpmpAndroidMethodAccess.Instance.stop();
        PlayerPrefs.SetInt("SetFreeTimerFlag", 0);
        
        PlayerPrefs.SetFloat("HeadRotationY", HeadOBJ.transform.localEulerAngles.y);

        if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode) /* VRMode */
        {
            fadeEnable = true;
        }
        if (fadeEnable)
        {
            ElrevanShowGazePointControl.showGaze = false;
            ElrevanVrSdkCall.Instance.SetClickable(false);
            StartCoroutine( elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeOut() );
            while (true)
            {
                if (elrevanSetting.GetComponent<ElrevanFadeControl>().GetFadeEndFlag()) break;
                yield return null;
            }
        }
        if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode) /* VRMode */
        {
            ElrevanVrSdkCall.Instance.VREnable = false;
            elrevanSetting.GetComponent<ElrevanSceneSetting>().AdjustScreenOffset();	
        }
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanSceneSetting.SceneMode.CINEMA, false, false);
        elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().HideAll();
        CCObject().Call("closeSubtitle");
        CCSubtitle.text = string.Empty;
        videoPlayPath = string.Empty;

        //Canvas
        CanvasBar.SetActive(false);
        fakeScreen.SetActive(true);

        VideoSelectControlSystem.SetActive(true);
        if (fadeEnable)
        {
            ElrevanVrSdkCall.Instance.SetClickable(true);
            StartCoroutine( elrevanSetting.GetComponent<ElrevanFadeControl>().StartFadeIn() );
            while (true)
            {
                if (elrevanSetting.GetComponent<ElrevanFadeControl>().GetFadeEndFlag()) break;
                yield return null;
            }
        }
        elrevanSetting.GetComponent<ElrevanQualityControl>().ChangeQuality(ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);
        Debug.Log("Qulity : " + ElrevanQualityControl.QUALITY_CHANGE.QUALITY_STANDARD);

        waitCtrlBarExit = false;
        EventSystem.current.SetSelectedGameObject(null);
        VideoControlBarSystem.SetActive(false);
		
    }

    public void ExitVideoControlBar()
    {
        if (!waitCtrlBarExit)
        {
            waitCtrlBarExit = true;
			VideoManager.StopAllCoroutines();
			StartCoroutine(ExitVideoControlBar_Thread());
        }
    }

    public void ChangeView()
    {
        if (sceneMode == ElrevanSceneSetting.SceneMode.CINEMA)
        {
            sceneMode = ElrevanSceneSetting.SceneMode.NONE;
        } else if (sceneMode == ElrevanSceneSetting.SceneMode.NONE)
        {
            sceneMode = ElrevanSceneSetting.SceneMode.CINEMA;
        } else if (sceneMode == ElrevanSceneSetting.SceneMode.SPHERE_360)
        {
            sceneMode = ElrevanSceneSetting.SceneMode.CINEMA;
        }
        LoadIcon(sceneMode);
        if (ElrevanVrSdkCall.Instance.VREnable)
        {
            bCanvasBarTrigger = true;
            Trigger();
        }
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(sceneMode);
    }

    public void SceneOnOff()
    {
        if (sceneMode == ElrevanSceneSetting.SceneMode.CINEMA)
        {
            sceneMode = ElrevanSceneSetting.SceneMode.NONE;
        } else if (sceneMode == ElrevanSceneSetting.SceneMode.NONE)
        {
            sceneMode = ElrevanSceneSetting.SceneMode.CINEMA;
        }
        LoadIcon(sceneMode);
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(sceneMode);
    }

    public void Change2D3D(int mode2D3D){
        PrintElrevanDebugTrace("mode:"+mode2D3D);
        Mode2D3D = (Elrevan2D3DCoontrol.MODE3D)mode2D3D;

        if (Mode2D3D >= Elrevan2D3DCoontrol.MODE3D.MAX)
        {
            Mode2D3D = Elrevan2D3DCoontrol.MODE3D.NONE;
        }
        func2d3d(Mode2D3D);
    }

    public void Change2D3DandPause(int mode2D3D){
        PrintElrevanDebugTrace("mode:"+mode2D3D);
        Mode2D3D = (Elrevan2D3DCoontrol.MODE3D)(((int)Mode2D3D) + 1);
        if (Mode2D3D >= Elrevan2D3DCoontrol.MODE3D.MAX)
        {
            Mode2D3D = Elrevan2D3DCoontrol.MODE3D.NONE;
        }
        bPlayStatus = false;
        setPlayPause(bPlayStatus);
        func2d3d(Mode2D3D);
    }

    public void Change2D3D()
    {
        Mode2D3D = (Elrevan2D3DCoontrol.MODE3D)(((int)Mode2D3D) + 1);
        if (Mode2D3D >= Elrevan2D3DCoontrol.MODE3D.MAX)
        {
            Mode2D3D = Elrevan2D3DCoontrol.MODE3D.NONE;
        }

        bPlayStatus = false;
        setPlayPause(bPlayStatus);
        func2d3d(Mode2D3D);
    }

    private void update2D3DIcon(Elrevan2D3DCoontrol.MODE3D mode)
    {

        string tmpIconMode = null;
        string tmpIconModeForFocus = null;

        switch (mode)
        {
            case Elrevan2D3DCoontrol.MODE3D.NONE:
            default:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_2D;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_2D_F;
                break;
            case Elrevan2D3DCoontrol.MODE3D.LR:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_3DLR;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_3DLR_F;
                break;
            case Elrevan2D3DCoontrol.MODE3D.TB:
                tmpIconMode = VIDEO_CONTROLBAR_ICON_3DTB;
                tmpIconModeForFocus = VIDEO_CONTROLBAR_ICON_3DTB_F;
                break;
        }
        Sprite sp = Resources.Load<Sprite>(tmpIconMode);
        button2D3D.GetComponent<Image>().sprite = sp;
        SpriteState spState = new SpriteState();
        spState.highlightedSprite = Resources.Load<Sprite>(tmpIconModeForFocus);
        button2D3D.GetComponent<Button>().spriteState = spState;

        if (ElrevanShowGazePointControl.GyroSupport() == false)
        {
            Sprite sp2D = Resources.Load<Sprite>(tmpIconMode);
            button2D3DNoGyro.GetComponent<Image>().sprite = sp2D;
            SpriteState spState2D = new SpriteState();
            spState2D.highlightedSprite = Resources.Load<Sprite>(tmpIconModeForFocus);
            button2D3DNoGyro.GetComponent<Button>().spriteState = spState2D;
        }
    }

    public void func2d3d(Elrevan2D3DCoontrol.MODE3D mode)
    {
        PrintElrevanDebugTrace("mode:"+mode);
        update2D3DIcon(mode);
        elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().Changeto3D(mode);
    }

    public void VolChange(float vol)
    {
        if (mute) ClickMute();
        vol = VideoManager.volume + vol;
        vol = Mathf.Clamp01(vol);

        VideoManager.volume = vol;
        volvalue.GetComponent<Image>().fillAmount = VideoManager.volume;
        PlayerPrefs.SetFloat("SetVolume",VideoManager.volume);
        if (VideoManager.volume < 0.04f)
        {
             volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_MUTE_SMALL);
             volumeBeforeMute = 0.0f;
             mute = true;
        } else
        {
             volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_VOLUME_SMALL);
             mute = false;
        }
    }

    public void ClickSettingQuality(int quality)
    {
        elrevanSetting.GetComponent<ElrevanQualityControl>().ChangeQuality((ElrevanQualityControl.QUALITY_CHANGE)quality);
        UnityEngine.PlayerPrefs.SetInt("Setting_Qulity", quality);
    }
	
	private void SetCCDisplayType(int type){
		switch(type){
		case 0:
			CC_DisplayType = SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_MIDDLE;
			CCSubtitle.fontSize = 28;
            type = 3; // if CC_DisplayType always 0, save midle to prefer.  
            PlayerPrefs.SetInt("CC_DisplayType", type);
			break;
		case 1:
			CC_DisplayType = SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_OFF;
			CCSubtitle.text = g_subtitle = string.Empty;
			break;
		case 2:
			CC_DisplayType = SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_SMALL;
			CCSubtitle.fontSize = 24;
			break;
		case 3:
			CC_DisplayType = SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_MIDDLE;
			CCSubtitle.fontSize = 28;
			break;
		case 4:
			CC_DisplayType = SUBTITLE_DISPLAY_TYPE.SUBTITLE_DISPLAY_LARGE;
			CCSubtitle.fontSize = 32;
			break;
		}
	}

    public void ClickSettingCC(int type)
	{
		SetCCDisplayType(type);
		if(type > 0) UnityEngine.PlayerPrefs.SetInt("CC_DisplayType", type);
    }

    public void ClickSettingLight(int type)
    {
		if(type == 0) type = 2;
        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneLight(type);
        UnityEngine.PlayerPrefs.SetInt("LightCtrlType", type);
    }

    public void ClickMute()
    {
        mute = !mute;
        if (mute)	
        {
            volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_MUTE_SMALL);
            if (volIconNoGyro.activeInHierarchy)
            {
                volIconNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_MUTE_SMALL);
            }
            volumeBeforeMute = VideoManager.volume;
            VideoManager.volume = 0.0f;
            volvalue.GetComponent<Image>().fillAmount = VideoManager.volume;
        }
        else				   
        {
            volIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_VOLUME_SMALL);
            if (volIconNoGyro.activeInHierarchy)
            {
                volIconNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_VOLUME_SMALL);
            }
            VideoManager.volume = volumeBeforeMute;
            volvalue.GetComponent<Image>().fillAmount = VideoManager.volume;
        }
    }
	
	// for ElrevanGamePadEditor using
    public void ClickExit()
    {
        if (VideoControlBarSystem.activeSelf && !VideoSelectControlSystem.activeSelf)
        {
            Stop();
        }
    }

    private void OnGUI()
    {
		Event e = Event.current;
		if(e != null && e.type == EventType.KeyDown && e.isKey)
		{
			keyEvent= (int)e.keyCode;
		}
	}
    

	void OnDestroy()
	{
	}

    #region IVideoPlayController Implementation

    public void onResolutionChange(StreamResolutionType resolution) {
        PrintElrevanDebugTrace("resolution;" + resolution);

        YouTubeStreamInfo lInfo = (YouTubeStreamInfo) YouTubeStreamInfoList.Instance.getCurrentInfo();
        if (lInfo.isAutoModeExist() == true) {
            changeResolutionByMpdExoplayer(resolution);
        } else {
            ChangeResolutionByLoadUri(resolution);
        }
         PlayPauseStateChange(true);
    }
    #endregion


    private void changePlayPauseIcon(bool isPlay)
    {
        //Play Icon
        if (isPlay)
        {
            PlayPauseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PAUSE);
            SpriteState spState = new SpriteState();
            spState.highlightedSprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PAUSE_F);
            PlayPauseButton.GetComponent<Button>().spriteState = spState;

            if (ElrevanShowGazePointControl.GyroSupport() == false)
            {
                PlayPauseButtonNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PAUSE);
                SpriteState stateNoGyro = new SpriteState();
                spState.highlightedSprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PAUSE_F);
                PlayPauseButtonNoGyro.GetComponent<Button>().spriteState = spState;
            }
        } else //Pause Icon
        {
            PlayPauseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PLAY);
            SpriteState spState = new SpriteState();
            spState.highlightedSprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PLAY_F);
            PlayPauseButton.GetComponent<Button>().spriteState = spState;

            if (ElrevanShowGazePointControl.GyroSupport() == false)
            {
                PlayPauseButtonNoGyro.GetComponent<Image>().sprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PLAY);
                SpriteState spState2D = new SpriteState();
                spState.highlightedSprite = Resources.Load<Sprite>(VIDEO_CONTROLBAR_ICON_PLAY_F);
                PlayPauseButtonNoGyro.GetComponent<Button>().spriteState = spState;
            }
        }
    }

    private void changeResolutionByMpdExoplayer(StreamResolutionType resolution) {
        YouTubeStreamInfo lInfo = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
        lInfo.selectVideoResolution(resolution);
    }

    //call seek after reloading is done.
    private float lastPosition;
    private void ChangeResolutionByLoadUri(StreamResolutionType resolution) {
        PrintElrevanDebugTrace("Auto Mode Not exist");
        string uri = null;
        YouTubeStreamInfo lInfo = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
        uri = lInfo.getUri(resolution);

        if (uri.Length > 0) {
            PrintElrevanDebugTrace("resolution uri:" + uri);
            VideoManager.Pause();
            lastPosition = (float)VideoManager.GetCurrentPosition();
            PrintElrevanDebugTrace(" lastPosition:" + lastPosition);
            VideoManager.videoPath = uri;
            VideoManager.autoPlay = false;           
            VideoManager.Load();
			fseek = false;
			StartCoroutine("crWaitReloadVideoDone");
        }
    }

    private IEnumerator crWaitReloadVideoDone() {
        PrintElrevanDebugTrace("crWaitReloadVideoDone");
        float start = Time.realtimeSinceStartup;
        while (VideoManager.IsLoading() && (Time.realtimeSinceStartup - start) < 10.0f) {
            PrintElrevanDebugTrace("crWaitReloadVideoDone now:" + Time.realtimeSinceStartup);
            yield return new WaitForSeconds(0.1f);
        }
        
        PrintElrevanDebugTrace("isPlaying:" + VideoManager.IsPlaying() + " now:" + Time.realtimeSinceStartup);
        if(!VideoManager.IsLoading()) {
            VideoManager.SeekTo(lastPosition);
            PrintElrevanDebugTrace(" Play: now:" + Time.realtimeSinceStartup);
            VideoManager.Play();
            VideoManager.autoPlay = true;
            fseek = true;
        }
    }

    private void PrintElrevanDebugForce(string message = "") {
        Debug.Log("elrevan_tag "+GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }
    private void PrintElrevanDebugTrace(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE == true && DebugEnable == true) {
            Debug.Log("elrevan_tag "+GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }
    }
    private void PrintElrevanDebugError(string message = "") {
        Debug.Log("elrevan_tag ERROR "+GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }
    private void PrintElrevanDebug(string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE == true && DebugEnable == true) {
            Debug.Log("elrevan_tag " + message);
        }
    }
    private string GetMethod(int depth) {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        System.Diagnostics.StackFrame sf = st.GetFrame(depth);
        return sf.GetMethod().Name;
    }


    private string GetTypeName() {
        return this.GetType().ToString();
    }
    private int GetLineNumber(int depth) {
        System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
        System.Diagnostics.StackFrame sf = st.GetFrame(depth);
        return sf.GetFileLineNumber();
    }

    class TimerMornitor : TimerListener
    {
        public bool isTimeOut = false;
        private Timer timer = null;
        public TimerMornitor(Timer t)
        {
            if (t == null)
            {
                Debug.Log("ERROR parameter timer is null");
                return;
            }
            timer = t;
            timer.RegisterListener(this);
        }

        public void run()
        {
            isTimeOut = false;
            if( timer == null)  Debug.Log("ERROR timer is null");
            timer.StartTimer();
        }

        public void stopRun()
        {
            if (timer == null) Debug.Log("ERROR timer is null");
            timer.StopTimer();
        }

        public void UpdateTimeout(TimerBroadcaster broadcaster)
        {
            if ((Timer)broadcaster == timer)
            {
                isTimeOut = true;
            }
        }
    }
}
