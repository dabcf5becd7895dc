/*
 * Shows a scrolling strip of local photo thumbnails with one full-resolution centre photo, and
 * runs slideshow, rotation, 360-view and 2D/3D options for it. StartPhoto picks the photo list and
 * start index, then LoadPic fills a five-slot thumbnail status list that Update polls every frame
 * until every slot is filled or a timeout assigns a default image. LoadVuPhoto waits for that list
 * to finish and runs the Java decode on a worker thread through Loom. Back on the main thread it
 * wraps the returned native texture id in a Texture2D and releases the previous id. Arrow clicks
 * animate the strip by one cell and restart both loads for the new index. In 2D mode (no gyro or
 * VR off), a tap shows an overlay menu that hides itself after a timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System;

using System.Threading;
using Frankfort.Threading;
using TeamUtility.IO;

using System.Collections.Generic;

using System.Diagnostics;
using System.Reflection;


/// <summary>
/// Registered as the static photo callback while enabled, and drives all photo UI from Update,
/// button clicks and coroutines.
/// </summary>
public class ElrevanPhotoControl : MonoBehaviour,IElrevanPhotoControl
{
    /// <summary>
    /// Lazily created by GetJavaObject and static, so every instance shares one Java object and the
    /// context set in Start.
    /// </summary>
    private static AndroidJavaObject javaObj = null;

    /// <summary>
    /// Photo list being browsed; Start sets it to the local file list, and StartPhoto replaces it
    /// with a folder's files in folder mode.
    /// </summary>
    InfoList VideoList;

    public GameObject canvasDrew;
    public GameObject canvasSourceSelect;
    public GameObject canvasTheaterSelect;
	public GameObject canvasPhoto;

    public GameObject PhotoCenterObj;
    public GameObject PhotoLeftObj;
    public GameObject PhotoRightObj;

    public GameObject VideoSystemObj;

    public GameObject elrevanSetting;

    private GameObject canvasFor2DScreen;

    /// <summary>
    /// Seconds between automatic advances; used as both the first delay and the repeat interval of
    /// InvokeRepeating.
    /// </summary>
    public float slideShowTimer = 3f;

    private string photofolderTitle;

    private Sprite icon_m_cinema;
    private Sprite icon_m_none;

    private AndroidJavaObject activityContext = null;


    private bool bSlideShowRunning = false;

    /// <summary>
    /// Y over X of VideoSystemObj's scale, multiplied into every X scale set here so images keep
    /// their aspect; a system scale of (2, 1, 1) gives 0.5.
    /// </summary>
    private float screenScaleRatio = 0f;
    /// <summary>
    /// Scale of the enlarged centre photo; neighbours sit at 1, and the strip animation moves
    /// scales between 1 and this value.
    /// </summary>
    private float centerScaleSize = 1.2f;

    /// <summary>
    /// Width and height returned by the Java decode, written on the worker thread and read after
    /// b_loadFlag turns true.
    /// </summary>
    private int[] textureSize = new int[2];
    /// <summary>
    /// Last texture LoadVuPhoto finished displaying; ClickViewMode puts it on the 360 sphere.
    /// </summary>
    private Texture2D textureFor360;

    private GameObject photoThumbnail;
    private GameObject photoSlideShow;
    private GameObject sphereControlBar;

    private GameObject photoControl;
    private GameObject photoControlLeft;
    private GameObject photoControlRight;
    private GameObject photoControlSlide;
    private GameObject photoControlRotate;
    private GameObject photoControl360;

    private GameObject photoSlideShowImage;

    private GameObject slideShowPlayPause2D;
    private GameObject photoControl2D;

    private Vector2 cellSizeThumbnail;
    private Vector2 cellSizeSlideShow;
    /// <summary>
    /// Slideshow cell size as read in Start; StartPhoto restores cellSizeSlideShow from it in
    /// cinema scenes other than REGULAR and HOME.
    /// </summary>
    private Vector2 cellSizeSlideShow_orig;

    private int preTextureID = -1; //need to clear before trigger new generateImage()
    /// <summary>
    /// Index into VideoList of the centre photo; arrow clicks and the slideshow move it, and
    /// LoadPic clamps it.
    /// </summary>
    private int photoIdx = 0;
    /// <summary>
    /// Native texture id produced by the latest decode; LoadVuPhoto copies it to preTextureID once
    /// it is shown.
    /// </summary>
    private int textureID;

    /// <summary>
    /// Set on the main thread when a decode finishes; LoadVuPhoto polls it, and a true value left
    /// from a stopped load means its texture was never used.
    /// </summary>
    private bool b_loadFlag = false;
    /// <summary>
    /// True while a decode thread is running, so that LoadVuPhoto starts only one decode at a time.
    /// </summary>
    private bool b_loadRunIng = false;

    /// <summary>
    /// Seconds the 2D menu stays visible after it opens or after keepMenu.
    /// </summary>
    private float menuEnableTime = 3;
    private bool bMenuEnabled = false;
    /// <summary>
    /// realtimeSinceStartup deadline after which checkMenuTrigger hides the 2D menu.
    /// </summary>
    private float menuDisableTime = 0;

    /// <summary>
    /// Only Y is used: it is multiplied into the centre photo's Y scale, so the decoded texture is
    /// drawn flipped vertically.
    /// </summary>
    private Vector3 _zoomScale = new Vector3(1f, -1f, 1f);
    /// <summary>
    /// Static, so thumbnail progress is shared across instances and survives re-enabling; null only
    /// until the first initThumbnailStatus.
    /// </summary>
    private static ThumbnailListStatus aThumbnailListStatus = null;

    /// <summary>
    /// Lifecycle of a thumbnail slot and of the whole list: EMPTY marks a slot outside the list,
    /// IN_PROGRESS waits for a thumbnail, and DONE means it is shown.
    /// </summary>
    public enum ProcessStatus
    {
        IDLE = 0,
        EMPTY,
        IN_PROGRESS,
        DONE
    }

    /// <summary>
    /// One strip slot, pairing the photo entry with its progress; the photo entry is null when the
    /// status is EMPTY.
    /// </summary>
    private class ThumbnailStatus
    {
        public IVideoInfo video;
        public ProcessStatus Status;

        public ThumbnailStatus(IVideoInfo v, ProcessStatus status)
        {
            this.Status = status;
            this.video = v;
        }
    }
    /// <summary>
    /// The five-slot list LoadPic builds, with an overall status that lets LoadVuPhoto start, and a
    /// start time for the load timeout.
    /// </summary>
    private class ThumbnailListStatus
    {
        public ProcessStatus ListStatus;
        public List<ThumbnailStatus> DataList = null;

        /// <summary>
        /// realtimeSinceStartup at creation or reset; CheckThumbnailStatus measures
        /// ThumbnailLoadDuration from here.
        /// </summary>
        public float startTime = 0;
        public ThumbnailListStatus()
        {
            this.DataList = new List<ThumbnailStatus>();
            this.ListStatus = ProcessStatus.IDLE;
            this.startTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Resolves UI children by fixed names and child order, so renaming or reordering them in the
    /// scene breaks these lookups.
    /// </summary>
    void Start()
    {
        PrintElrevanDebugTrace();

        canvasFor2DScreen = gameObject.transform.FindChild("CanvasFor2DScreen").gameObject;

        photoThumbnail = canvasPhoto.transform.Find("PhotoThumbnail").gameObject;
        photoSlideShow = canvasPhoto.transform.Find("PhotoSlideShow").gameObject;
        sphereControlBar = canvasPhoto.transform.Find("SphereControlBar").gameObject;
        photoControl2D = canvasPhoto.transform.Find("PhotoControl2D").gameObject;

        photoControl = photoThumbnail.transform.Find("PhotoControl").gameObject;
        // Child 0 of PhotoControl is the button panel holding Left, Right, SlideMode, Rotation,
        // ViewMode and Back.
        photoControlLeft = photoControl.transform.GetChild(0).Find("Left").gameObject;
        photoControlRight = photoControl.transform.GetChild(0).Find("Right").gameObject;
        photoControlSlide = photoControl.transform.GetChild(0).Find("SlideMode").gameObject;
        photoControlRotate = photoControl.transform.GetChild(0).Find("Rotation").gameObject;
        photoControl360 = photoControl.transform.GetChild(0).Find("ViewMode").gameObject;

        photoSlideShowImage = photoSlideShow.transform.GetChild(0).GetChild(0).gameObject;

        slideShowPlayPause2D = photoControl2D.transform.FindChild("SlideShowPlayPause").gameObject;

        icon_m_cinema = Resources.Load<Sprite>("icon/2DScreen/icon_m_cinema");
        icon_m_none = Resources.Load<Sprite>("icon/2DScreen/icon_m_none");

        VideoList = LocalFileInfoList.Instance; // just use interface and keep this logic

        // Thumbnail cell size before any aspect scaling; every later resize multiplies its width,
        // so scaling does not compound.
        cellSizeThumbnail = photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize;
        cellSizeSlideShow = photoSlideShow.transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize;
        // Kept apart from cellSizeSlideShow because StartPhoto may overwrite that field with the
        // panel size.
        cellSizeSlideShow_orig = photoSlideShow.transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize;

        // Needs VideoSystemObj's X scale to be non-zero; otherwise the ratio becomes infinite or
        // NaN.
        screenScaleRatio = VideoSystemObj.transform.localScale.y / VideoSystemObj.transform.localScale.x;

        /* get activity context to load file from asset */
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Disposes the UnityPlayer class handle after reading the current activity; the activity
        // object itself is kept in activityContext.
        using(UnityPlayer)
        {
            activityContext = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        // The Java object receives the activity before any decode call, so later Java calls can
        // use it.
        GetJavaObject().Call("setContext", activityContext);

        // Creates the shared status list, or resets it if an earlier instance made one.
        initThumbnailStatus();
    }

    /// <summary>
    /// Thumbnail polling runs before the menu check every frame; both return quickly when nothing
    /// is pending.
    /// </summary>
    void Update()
    {
        CheckThumbnailStatus();

        checkMenuTrigger();
    }

    /// <summary>
    /// Makes this instance the target of ElrevanPhotoControlEvent; a later-enabled instance
    /// replaces it.
    /// </summary>
    void OnEnable()
    {
        ElrevanPhotoControlEvent.photocontrolcallback = this;
    }

    /// <summary>
    /// Clears the callback only if it still points here, so disabling an old instance does not
    /// unregister a newer one.
    /// </summary>
    void OnDisable()
    {
        if (ElrevanPhotoControlEvent.photocontrolcallback == this)
        {
            ElrevanPhotoControlEvent.photocontrolcallback = null;
        }
    }

    /// <summary>
    /// First call creates the Java object with no constructor arguments; later calls reuse it.
    /// </summary>
    private AndroidJavaObject GetJavaObject()
    {
        if (javaObj == null)
        {
            javaObj = new AndroidJavaObject("com.example.test_bitmap.texture", new object[0]);
        }

        return javaObj;
    }

    /// <summary>
    /// Resets the shared list before LoadPic adds five new slots, and restarts the timeout clock so
    /// a new page gets the full ThumbnailLoadDuration.
    /// </summary>
    private void initThumbnailStatus()
    {
        if (aThumbnailListStatus == null)
        {
            aThumbnailListStatus = new ThumbnailListStatus();
            aThumbnailListStatus.ListStatus = ProcessStatus.IDLE;
        }
        else
        {
            // Entries are nulled one by one before Clear so that the list holds no references to
            // the previous page's photos.
            for (int i = 0; i < aThumbnailListStatus.DataList.Count; i++)
            {
                aThumbnailListStatus.DataList[i] = null;
            }
            aThumbnailListStatus.DataList.Clear();
            aThumbnailListStatus.ListStatus = ProcessStatus.IDLE;
            aThumbnailListStatus.startTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// True when at least one IN_PROGRESS slot now has a thumbnail, meaning UpdateThumbnail has
    /// work to do; EMPTY slots are skipped because their photo entry is null.
    /// </summary>
    private bool isThumbnailStatusChanged()
    {
        if (aThumbnailListStatus == null)
        {
            return false;
        }

        for (int i = 0; i < aThumbnailListStatus.DataList.Count; i++)
        {
            if ((aThumbnailListStatus.DataList[i].Status == ProcessStatus.IN_PROGRESS) && (aThumbnailListStatus.DataList[i].video.GetThumbnail() != null))
            {
                PrintElrevanDebugTrace("isThumbnailStatusChanged, need update ");
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Gives every slot still IN_PROGRESS the default thumbnail, so the next UpdateThumbnail treats
    /// it as loaded and the list can reach DONE.
    /// </summary>
    private void setDefaultThumbnail()
    {
        foreach(ThumbnailStatus status in aThumbnailListStatus.DataList)
        {
            if (status.Status == ProcessStatus.IN_PROGRESS)
            {
                PrintElrevanDebugTrace("set to default file:" + status.video.GetFilePath());
                status.video.SetThumbnail(ElrevanDefines.getDefaultThumbnail());
            }
        }
    }

    /// <summary>
    /// Runs UpdateThumbnail once the list is not DONE and either a thumbnail has arrived or the
    /// timeout has passed; past the timeout, waiting slots get the default image first.
    /// </summary>
    private void CheckThumbnailStatus()
    {
        if ((aThumbnailListStatus != null) && (aThumbnailListStatus.ListStatus != ProcessStatus.DONE) && (isThumbnailStatusChanged()
            || ((Time.realtimeSinceStartup - aThumbnailListStatus.startTime) > ElrevanDefines.ElrevanVideoControl.ThumbnailLoadDuration)))
        {
            // The time is checked again here because the condition above may also have passed on a
            // new thumbnail alone, and defaults must only be assigned after the timeout.
            if ((Time.realtimeSinceStartup - aThumbnailListStatus.startTime) > ElrevanDefines.ElrevanVideoControl.ThumbnailLoadDuration)
            {
                setDefaultThumbnail();
            }

            PrintElrevanDebugTrace("ProcessStatus.IN_PROGRESS");

            UpdateThumbnail();
        }
    }

    /// <summary>
    /// Copies every ready thumbnail into its strip cell, marks that slot DONE, and marks the list
    /// DONE once no slot is left IN_PROGRESS.
    /// </summary>
    private void UpdateThumbnail()
    {
        bool order_done_status = true;

        PrintElrevanDebugTrace("UpdateThumbnail");

        // An empty list returns before the final check, so ListStatus stays as it was and
        // LoadVuPhoto keeps waiting.
        if ((aThumbnailListStatus == null) || (aThumbnailListStatus.DataList.Count == 0))
        {
            return;
        }
		float stime = Time.realtimeSinceStartup;
        // Slot i matches strip cell i: slots 0 to 4 stand for photoIdx-2 to photoIdx+2, and slot 2
        // is the centre.
        for (int i = 0; i < aThumbnailListStatus.DataList.Count; i++)
        {
            if(aThumbnailListStatus.DataList[i].Status == ProcessStatus.EMPTY)
            {
                PrintElrevanDebugTrace("UpdateThumbnail, " + i + " null skip");
                continue;
            }

            Texture2D thumb = aThumbnailListStatus.DataList[i].video.GetThumbnail();

            if ((aThumbnailListStatus.DataList[i].Status == ProcessStatus.IN_PROGRESS) && (thumb != null))
            {
                PrintElrevanDebugTrace("UpdateThumbnail, " + i + " update, w = " + thumb.width + ", h = " + thumb.height);
                // The cell index comes from the slot index, so the strip needs at least five
                // children under its grid.
                photoThumbnail.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<RawImage>().texture = thumb;

                // The centre slot resizes the whole grid to its aspect ratio; the neighbours only
                // get their base scale corrected by screenScaleRatio.
                if (i == 2)
                {
                    // Aspect ratio capped at 1.7: a 4000x3000 image gives 1.333, while 1920x1080
                    // gives 1.777, which becomes 1.7.
                    float scale = (float)thumb.width / (float)thumb.height > 1.7f ? 1.7f : (float)thumb.width / (float)thumb.height; //16:9
                    PhotoCenterObj.transform.localScale = new Vector3(centerScaleSize * screenScaleRatio, centerScaleSize, centerScaleSize);
                    photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeThumbnail.x * scale, cellSizeThumbnail.y);
                }
                else if (i == 1)
                {
                    PhotoLeftObj.transform.localScale = new Vector3(1f * screenScaleRatio, 1f, 1f);
                }
                else if (i == 3)
                {
                    PhotoRightObj.transform.localScale = new Vector3(1f * screenScaleRatio, 1f, 1f);
                }

                photoThumbnail.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<RawImage>().enabled = true;
                aThumbnailListStatus.DataList[i].Status = ProcessStatus.DONE;
            }
            else if((aThumbnailListStatus.DataList[i].Status == ProcessStatus.IN_PROGRESS) && (thumb == null))
            {
                PrintElrevanDebugTrace("UpdateThumbnail, " + i + " downloading thumbnail");
            }
            else
            {
                PrintElrevanDebugTrace("UpdateThumbnail, " + i + " unknown reason skip");
            }


            // Only slots still waiting for their thumbnail hold the list back; EMPTY and DONE
            // slots count as finished.
            if (aThumbnailListStatus.DataList[i].Status == ProcessStatus.IN_PROGRESS)
            {
                order_done_status = false;
            }
        }
		PrintElrevanDebugTrace("UpdateThumbnail cost =  " + (Time.realtimeSinceStartup - stime));
        if (order_done_status)
        {
            PrintElrevanDebugTrace("UpdateThumbnail, ALL DONE");
            aThumbnailListStatus.ListStatus = ProcessStatus.DONE;
        }
    }

    /// <summary>
    /// Hides or shows the arrow, rotate and slide buttons when the slideshow flag may have changed,
    /// then greys out an arrow at either end of the list.
    /// </summary>
    private void PhotoControlBtnSet(bool bSlideShowFlagChange = false)
    {
        if (bSlideShowFlagChange)
        {
            if (bSlideShowRunning)
            {
                photoControlLeft.SetActive(false);
                photoControlRight.SetActive(false);
                photoControlRotate.SetActive(false);
                photoControlSlide.SetActive(false);
            }
            else
            {
                photoControlLeft.SetActive(true);
                photoControlRight.SetActive(true);
                photoControlRotate.SetActive(true);
                photoControlSlide.SetActive(true);
            }
        }
        // raycastTarget also acts as the arrow's enabled flag: a false value blocks clicks,
        // selects the greyed sprite, and updateRLButtonNav reads it.
        if (photoIdx == 0)
        {
            photoControlLeft.GetComponent<Image>().raycastTarget = false;
            photoControlLeft.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_arrow_c_l_g");
        }
        else if (photoControlLeft.GetComponent<Image>().raycastTarget == false)
        {
            photoControlLeft.GetComponent<Image>().raycastTarget = true;
            photoControlLeft.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_arrow_c_l");
        }

        // With a one-photo list both arrows are greyed; with an empty list getCount()-1 is -1, so
        // the right arrow is never greyed.
        if (photoIdx == VideoList.getCount() - 1)
        {
            photoControlRight.GetComponent<Image>().raycastTarget = false;
            photoControlRight.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_arrow_c_r_g");
        }
        else if (photoControlRight.GetComponent<Image>().raycastTarget == false)
        {
            photoControlRight.GetComponent<Image>().raycastTarget = true;
            photoControlRight.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_arrow_c_r");
        }
        // Navigation has to be rebuilt after the arrow flags change, so focus moves past a
        // disabled arrow.
        updateRLButtonNav();
    }

    /// <summary>
    /// Points the Back, Left, Right and SlideMode neighbours past any disabled arrow; when the left
    /// arrow is off, Back and Right link directly to each other.
    /// </summary>
    private void updateRLButtonNav()
    {

        Button rightbutton = photoControlRight.GetComponent<Button>();
        Button leftbutton = photoControlLeft.GetComponent<Button>();
        Button backbutton = photoControl.transform.GetChild(0).FindChild("Back").GetComponent<Button>();
        Button slidebutton = photoControlSlide.GetComponent<Button>();
        Navigation nav;
        // Uses the raycastTarget flags that PhotoControlBtnSet just set, so it must run after
        // them.
        if( photoControlLeft.GetComponent<Image>().raycastTarget == false )
        {
            nav = rightbutton.navigation;
            nav.selectOnLeft = backbutton;
            rightbutton.navigation = nav;
            nav = backbutton.navigation;
            nav.selectOnRight = rightbutton;
            backbutton.navigation = nav;
        }
        else
        {
            nav = rightbutton.navigation;
            nav.selectOnLeft = leftbutton;
            rightbutton.navigation = nav;
            nav = backbutton.navigation;
            nav.selectOnRight = leftbutton;
            backbutton.navigation = nav;
        }

        // When the right arrow is off, Left and SlideMode link directly to each other.
        if( photoControlRight.GetComponent<Image>().raycastTarget == false )
        {
            nav = slidebutton.navigation;
            nav.selectOnLeft = leftbutton;
            slidebutton.navigation = nav;
            nav = leftbutton.navigation;
            nav.selectOnRight = slidebutton;
            leftbutton.navigation = nav;
        }
        else
        {
            nav = slidebutton.navigation;
            nav.selectOnLeft = rightbutton;
            slidebutton.navigation = nav;
            nav = leftbutton.navigation;
            nav.selectOnRight = rightbutton;
            leftbutton.navigation = nav;
        }

    }

    //only for call threadpool_create function
    private void LoadPhotoThread()
    {
        // Runs on a Loom worker thread, which must be attached to the JVM before the Java call and
        // detached afterwards, even when the call throws.
        AndroidJNI.AttachCurrentThread();

        try
        {
            // Reads JarArgList from the field, so the latest arguments LoadVuPhoto stored are the
            // ones decoded; the first two values returned are used as width and height.
            textureSize = GetJavaObject().Call<int[]>("setTextureImg", JarArgList);
        }
        catch (Exception)
        {
            b_loadRunIng = false; // a photo that cannot be decoded ends its load, so the next one can start
            throw;
        }
        finally
        {
            AndroidJNI.DetachCurrentThread();
        }

        // The texture id is fetched on the main thread and the flags are set there, so LoadVuPhoto
        // sees b_loadFlag together with a valid textureID.
        Loom.DispatchToMainThread(() =>
        {
            float stime = Time.realtimeSinceStartup;
            // The int returned here is later cast to the native texture pointer for
            // CreateExternalTexture.
            textureID = GetJavaObject().Call<int>("getTextureAll");

            PrintElrevanDebugTrace("TimeXXXXXD: " + (Time.realtimeSinceStartup - stime));
            // b_loadFlag is set before b_loadRunIng is cleared, so a waiting LoadVuPhoto sees the
            // result before another decode can start.
            b_loadFlag = true;
            PrintElrevanDebugTrace("LoadPhotoThread finish textureID:" + textureID);
            b_loadRunIng = false;
        }, true, true);
    }

    /// <summary>
    /// The path and flag handed to setTextureImg; LoadVuPhoto replaces the whole array, so the
    /// worker reads one consistent pair.
    /// </summary>
    object[] JarArgList = new object[2];

    /// <summary>
    /// Started and stopped by name, so StopCoroutine("LoadVuPhoto") can cancel an earlier run
    /// before a new one starts for a new photoIdx.
    /// </summary>
    private IEnumerator LoadVuPhoto()
    {
        PrintElrevanDebugTrace("LoadVuphoto Start : " + photoIdx);
        LoadVuPhoto_finish = false;
        LoadVuPhoto_stopFlag = false;

        // The path is read before waiting, so it belongs to the photoIdx current when this run
        // started.
        string path = VideoList.getFilePath(photoIdx, false);

        object[] arglist = new object[2];
        arglist[0] = path;
        arglist[1] = 0;

        // Waits for any running decode and for all thumbnails of the page, so the full image load
        // starts only after the strip is filled or timed out.
        while( (b_loadRunIng == true) || (aThumbnailListStatus.ListStatus != ProcessStatus.DONE) )
        {
            yield return null;
        }
        PrintElrevanDebugTrace("b_loadRunIng Finish!!");
        //saving so that we can ensure that we call latest one
        JarArgList = arglist;
        if (b_loadFlag)
        {
            // the texture of an earlier load that was stopped before it took it
            GetJavaObject().Call("clearTexture", textureID);
        }
        // The flag is cleared before the thread starts so that only this decode's completion can
        // end the wait below.
        b_loadFlag = false;
        b_loadRunIng = true;
        Loom.StartSingleThread(this.LoadPhotoThread, System.Threading.ThreadPriority.Normal, true);

        // A stop request ends this run while the thread keeps going; its result is then picked up
        // or cleared by the next run.
        while (b_loadFlag == false)
        {

            if (LoadVuPhoto_stopFlag == true)
            {
                PrintElrevanDebugTrace("b_loadFlag");
                PrintElrevanDebugTrace("Exit Vuphoto load");
                yield break;
            }
            yield return null;
        }
        b_loadFlag = false;
        // Wraps the Java-side texture without copying, using the width and height the decode
        // returned.
        Texture2D texture2d = Texture2D.CreateExternalTexture(textureSize[0], textureSize[1], TextureFormat.RGB24, false, false, (System.IntPtr)textureID);

        // When the stored path argument does not match the current photo's path, the texture is
        // released and nothing is shown, so a late result never replaces a newer photo.
        if( JarArgList[0] != (object)VideoList.getFilePath(photoIdx, false) )
        {
            GetJavaObject().Call("clearTexture", textureID);
            yield break;
        }

        if (LoadVuPhoto_stopFlag == true)
        {
            PrintElrevanDebugTrace("Exit Vuphoto load");
            GetJavaObject().Call("clearTexture", textureID);
            yield break;
        }

        // The centre photo and the slideshow image share one texture; both use a negative Y scale,
        // which flips them vertically.
        PhotoCenterObj.GetComponent<RawImage>().texture = texture2d;
        PhotoCenterObj.transform.localScale = new Vector3(centerScaleSize * screenScaleRatio , centerScaleSize * _zoomScale.y, centerScaleSize);
        photoSlideShowImage.GetComponent<RawImage>().texture = texture2d;
        photoSlideShowImage.transform.localScale = new Vector3(1f * screenScaleRatio, -1f, 1f);
        photoSlideShowImage.SetActive(true);

        // Same 1.7 cap as for thumbnails; the slideshow cell then fits inside cellSizeSlideShow
        // with this aspect ratio.
        float fscale = (float)textureSize[0] / (float)textureSize[1] > 1.7f ? 1.7f : (float)textureSize[0] / (float)textureSize[1]; //16:9

        // For an 800x450 cell (1.777) and a 4:3 photo (1.333), the cell is wider, so the height
        // stays at 450 and the width becomes 600; for a wider photo, the width is kept and the
        // height becomes x/fscale.
        if ((cellSizeSlideShow.x / cellSizeSlideShow.y) > fscale)
        {
            photoSlideShow.transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeSlideShow.y * fscale, cellSizeSlideShow.y);
        }
        else
        {
            photoSlideShow.transform.GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeSlideShow.x, cellSizeSlideShow.x / fscale);
        }

        LoadVuPhoto_finish = true;

        // The previous texture is released only after the new one is shown, so the centre never
        // points at a freed id.
        textureFor360 = texture2d;

        if (preTextureID != -1)
        {
            PrintElrevanDebugTrace("LoadVuphoto delete old textureID: " + preTextureID);
            GetJavaObject().Call("clearTexture", preTextureID);
        }
        preTextureID = textureID;
        PrintElrevanDebugTrace("LoadVuphoto finish textureID: " + textureID);
        PrintElrevanDebugTrace("LoadVuphoto finish : " + photoIdx);

    }

    /// <summary>
    /// Clamps photoIdx, hides all five cells, rebuilds the five status slots around it and shows
    /// any thumbnails that are already there; runs synchronously up to its single yield.
    /// </summary>
    private IEnumerator LoadPic()
    {
        PrintElrevanDebugTrace();

        // Only an index one past the end is pulled back; a larger index is left as it is.
        if( photoIdx < 0 )
        {
            photoIdx = 0;
        }
        else if( photoIdx == VideoList.getCount() )
        {
            photoIdx = VideoList.getCount() - 1;
        }

        PrintElrevanDebugTrace("LoadPic1 : photoIdx = " + photoIdx + ", count = " + VideoList.getCount());
        // Cells are hidden until UpdateThumbnail assigns their texture and enables them again.
        for (int i = 0; i < 5; i = i + 1)
        {
            photoThumbnail.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<RawImage>().enabled = false;
        }

        initThumbnailStatus();

        // Offsets -2 to +2 map to slots 0 to 4; at photoIdx 0 of a 10-photo list, slots 0 and 1
        // are EMPTY and slots 2 to 4 hold photos 0 to 2.
        for (int i = -2; i <= 2; i = i + 1)
        {
            int uiWidgetIdx = photoIdx + i;
            if ((uiWidgetIdx >= 0) && (uiWidgetIdx < VideoList.getCount()))
            {
                aThumbnailListStatus.DataList.Add(new ThumbnailStatus(VideoList.videoList[uiWidgetIdx], ProcessStatus.IN_PROGRESS));
            }
            else
            {
                aThumbnailListStatus.DataList.Add(new ThumbnailStatus(null, ProcessStatus.EMPTY));
            }
        }

        // An immediate pass shows thumbnails that are already cached without waiting for the next
        // Update.
        UpdateThumbnail();
        PrintElrevanDebugTrace("LoadPic1 : done");
        yield return null;
    }

    /// <summary>
    /// Entry point from a list page: in folder mode it opens the chosen folder as a new list;
    /// otherwise it opens the chosen photo.
    /// </summary>
    public void StartPhoto(int IndexOfThisPage)
    {
        PrintElrevanDebugTrace();

        // Only local photo sources are handled; any other source returns without changes.
        if (SourceList.Instance.CurrentData.sourceType != SourceList.SourceType.LOCAL_PHOTO)
        {
            return;
        }

        // Folder mode does not open a photo: it loads the folder's files, leaves folder mode and
        // hands the list to the video control.
        if ((SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO) && FolderFileControl.Instance.FolderMode)
        {
            FolderFileControl.Instance.lastFolderCurrentPage = FolderFileControl.Instance.GetCurrentList().GetCurrentPage();

            int i = 0;
            string[] folderPaths = new string[FolderFileControl.Instance.AllFolderPath.Count];
            foreach (string path in FolderFileControl.Instance.AllFolderPath)
            {
                folderPaths[i] = path;
                i = i + 1;
            }

            // The absolute folder index is the on-page index plus page times items per page; page
            // 2 with 6 per page and on-page index 1 gives 13.
            photofolderTitle = FolderFileControl.Instance.GetFolderTitle(folderPaths[IndexOfThisPage + FolderFileControl.Instance.GetCurrentList().GetCurrentPage() * FolderFileControl.Instance.GetCurrentList().GetItemPerPage()]);

            VideoList = FolderFileControl.Instance.FileList(folderPaths[IndexOfThisPage + FolderFileControl.Instance.GetCurrentList().GetCurrentPage() * FolderFileControl.Instance.GetCurrentList().GetItemPerPage()]);
            FolderFileControl.Instance.FolderMode = false;

            VideoSystemObj.GetComponent<ElrevanVideoControl>().PhotoDataToVideo(VideoList, photofolderTitle);
        }
        else
        {
            // REGULAR and HOME scenes size the slideshow cell from the panel's own rect; the other
            // scenes use the size read in Start.
            if( elrevanSetting.GetComponent<ElrevanSceneSetting>().GetCinemaScene() == ElrevanSceneSetting.CinemaScene.REGULAR ||
                elrevanSetting.GetComponent<ElrevanSceneSetting>().GetCinemaScene() == ElrevanSceneSetting.CinemaScene.HOME )
            {
                cellSizeSlideShow = photoSlideShow.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta;
            }
            else
            {
                cellSizeSlideShow = cellSizeSlideShow_orig;
            }

            // Tells any running LoadVuPhoto to stop before photoIdx changes.
            LoadVuPhoto_finish = false;
            LoadVuPhoto_stopFlag = true;

            bSlideShowRunning = false;

            // Same page arithmetic as for folders, giving the photo's index in the whole list.
            photoIdx = VideoList.GetCurrentPage() * VideoList.aPageInfo.ItemPerPage + IndexOfThisPage;
			PrintElrevanDebugTrace("StartPhoto : photoIdx = " + photoIdx);
            // When VR is off, only the no-gyro or non-VR-mode case opens the viewer, through
            // VRDelay; with gyro support and VR mode on, nothing else happens.
            if (!ElrevanVrSdkCall.Instance.VREnable)
            {
				if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode)
                {
                    ElrevanVrSdkCall.Instance.VREnable = true;
                    photoThumbnail.SetActive(false);
                    canvasPhoto.SetActive(true);
                    elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanVideoControlBar.sceneMode, false, false);
                    elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)elrevanSetting.GetComponent<ElrevanSceneSetting>().GetCinemaScene(), (int)elrevanSetting.GetComponent<ElrevanSceneSetting>().GetImaxSeat());
                    elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneLight(1);     // always LOW
                    // The remaining setup and the first load run after a one-second wait in
                    // VRDelay.
                    StartCoroutine(VRDelay());
                }
            }
            else
            {
                canvasSourceSelect.SetActive(false);
                canvasTheaterSelect.SetActive(false);
                canvasDrew.SetActive(false);
                canvasPhoto.SetActive(true);
                PhotoControlBtnSet(true);
                EventSystem.current.SetSelectedGameObject(null);

                // Stops any earlier load by name before starting LoadPic and a new LoadVuPhoto for
                // the new index.
                StopCoroutine("LoadVuPhoto");
                StartCoroutine(LoadPic());
                StartCoroutine("LoadVuPhoto");
            }
        }
    }

    /// <summary>
    /// After one second it hides the 2D and selection canvases, starts loading the photo and starts
    /// the slideshow at once through ClickSlideShow.
    /// </summary>
    private IEnumerator VRDelay()
    {
        UnityEngine.Debug.Log(Time.time);
        yield return new WaitForSeconds(1f);
        UnityEngine.Debug.Log(Time.time);
        canvasFor2DScreen.SetActive(false);
        canvasPhoto.transform.FindChild("SceneSelect2D").gameObject.SetActive(false);
        canvasSourceSelect.SetActive(false);
        canvasTheaterSelect.SetActive(false);
        canvasDrew.SetActive(false);

        PhotoControlBtnSet(true);
        updateSildeShow2DIcon(true);

        EventSystem.current.SetSelectedGameObject(null);

        StopCoroutine("LoadVuPhoto");
        StartCoroutine(LoadPic());
        StartCoroutine("LoadVuPhoto");

        // bSlideShowRunning was set false in StartPhoto, so this call starts the slideshow.
        ClickSlideShow();
    }

    /// <summary>
    /// Slides the strip left by one cell while shrinking the centre and growing the right
    /// neighbour, then reloads around the photoIdx set by ClickPhotoShowR.
    /// </summary>
    private IEnumerator PhotoShowR()
    {
        PrintElrevanDebugTrace();

        PhotoCenterObj.transform.localEulerAngles = new Vector3(0, 0, 0);

        PhotoControlBtnSet();

        // Uses the thumbnail of the new photoIdx, which must already be loaded because its width
        // and height are read.
        Texture2D thumbnail = VideoList.getThumbnail(photoIdx);
        float scale = (float)thumbnail.width / (float)thumbnail.height > 1.7f ? 1.7f : (float)thumbnail.width / (float)thumbnail.height; //16:9
        photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeThumbnail.x * scale, cellSizeThumbnail.y);

        Vector3 vecThumbnail = photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition;

        Vector2 size = photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize;
        Vector2 spacing = photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().spacing;
        float width = size.x + spacing.x;
        // The strip moves one cell width plus spacing to the left of its current X.
        float maxDistance = vecThumbnail.x - width;

        // Number of 20-unit steps, negative here; for a 420-unit width it is -21, so the scale
        // moves by 0.2/21, about 0.0095, per step.
        float sizeAnimationStep = (maxDistance - vecThumbnail.x) / 20f;
        float sizeStepScale = Mathf.Abs((centerScaleSize - 1f) / sizeAnimationStep);
        float objBiggerScale = 1f;
        float objSmallerScale = centerScaleSize;

        // Each step moves 20 units and waits 0.01 s; the last step is clamped to maxDistance.
        while (vecThumbnail.x > maxDistance)
        {
            vecThumbnail.x = vecThumbnail.x - 20f;
            if (vecThumbnail.x < maxDistance)
            {
                vecThumbnail.x = maxDistance;
            }
            photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition = vecThumbnail;

            objSmallerScale = objSmallerScale - sizeStepScale;
            if (objSmallerScale < 1f)
            {
                objSmallerScale = 1f;
            }
            // Keeps the vertical flip only once the full-resolution texture is on the centre; a
            // thumbnail is drawn unflipped.
            if (LoadVuPhoto_finish == true)
            {
                PhotoCenterObj.transform.localScale = new Vector3(objSmallerScale * screenScaleRatio, objSmallerScale * _zoomScale.y, objSmallerScale);
            }
            else
            {
                PhotoCenterObj.transform.localScale = new Vector3(objSmallerScale * screenScaleRatio, objSmallerScale, objSmallerScale);
            }
            objBiggerScale = objBiggerScale + sizeStepScale;
            if (objBiggerScale > centerScaleSize)
            {
                objBiggerScale = centerScaleSize;
            }
            PhotoRightObj.transform.localScale = new Vector3(objBiggerScale * screenScaleRatio, objBiggerScale, objBiggerScale);
            yield return new WaitForSeconds(0.01f);
        }
        // Resets the strip to X 0 before LoadPic refills the cells around the new centre.
        photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition = new Vector3(0, 0, 0);

        // An index one past the end is pulled back and the reload is skipped.
        if (photoIdx == VideoList.getCount())
        {
            photoIdx = VideoList.getCount() - 1;
            yield break;
        }

        // Stops the old load and starts a new one, as the other navigation paths do.
        LoadVuPhoto_stopFlag = true;
        LoadVuPhoto_finish = false;

        StopCoroutine("LoadVuPhoto");
        StartCoroutine(LoadPic());
        StartCoroutine("LoadVuPhoto");

        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Mirror of PhotoShowR: the strip moves right by one cell, the left neighbour grows, and the
    /// start position is restored afterwards.
    /// </summary>
    private IEnumerator PhotoShowL()
    {
        PrintElrevanDebugTrace();

        PhotoCenterObj.transform.localEulerAngles = new Vector3(0, 0, 0);

        PhotoControlBtnSet();

        Texture2D thumbnail = VideoList.getThumbnail(photoIdx);
        float scale = (float)thumbnail.width / (float)thumbnail.height > 1.7f ? 1.7f : (float)thumbnail.width / (float)thumbnail.height; //16:9
        photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeThumbnail.x * scale, cellSizeThumbnail.y);

        Vector3 vecThumbnail = photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition;
        Vector3 vecThumbnailTemp = vecThumbnail;

        Vector2 size = photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().cellSize;
        Vector2 spacing = photoThumbnail.transform.GetChild(0).GetChild(0).GetComponent<GridLayoutGroup>().spacing;
        float width = size.x + spacing.x;
        // Adds one cell width plus spacing, so the strip moves right.
        float maxDistance = vecThumbnail.x + width;

        float sizeAnimationStep = (maxDistance - vecThumbnail.x) / 20f;
        float sizeStepScale = Mathf.Abs((centerScaleSize - 1f) / sizeAnimationStep);
        float objBiggerScale = 1f;
        float objSmallerScale = centerScaleSize;

        while (vecThumbnail.x < maxDistance)
        {
            vecThumbnail.x = vecThumbnail.x + 20f;
            if (vecThumbnail.x > maxDistance)
            {
                vecThumbnail.x = maxDistance;
            }
            photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition = vecThumbnail;

            objSmallerScale = objSmallerScale - sizeStepScale;
            if (objSmallerScale < 1f)
            {
                objSmallerScale = 1f;
            }
            if (LoadVuPhoto_finish == true)
            {
                PhotoCenterObj.transform.localScale = new Vector3(objSmallerScale * screenScaleRatio, objSmallerScale * _zoomScale.y, objSmallerScale);
            }
            else
            {
                PhotoCenterObj.transform.localScale = new Vector3(objSmallerScale * screenScaleRatio, objSmallerScale, objSmallerScale);
            }
            objBiggerScale = objBiggerScale + sizeStepScale;
            if (objBiggerScale > centerScaleSize)
            {
                objBiggerScale = centerScaleSize;
            }
            PhotoLeftObj.transform.localScale = new Vector3(objBiggerScale * screenScaleRatio, objBiggerScale, objBiggerScale);
            yield return new WaitForSeconds(0.01f);
        }
        // Returns to the position saved before the animation, not to zero as PhotoShowR does.
        photoThumbnail.transform.GetChild(0).GetChild(0).transform.localPosition = vecThumbnailTemp;

        // A negative index is clamped to 0 and the reload is skipped.
        if (photoIdx < 0)
        {
            photoIdx = 0;
            yield break;
        }

        LoadVuPhoto_stopFlag = true;
        LoadVuPhoto_finish = false;

        StopCoroutine("LoadVuPhoto");
        StartCoroutine(LoadPic());
        StartCoroutine("LoadVuPhoto");

        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Called by InvokeRepeating every slideShowTimer seconds; it moves to the next photo, wrapping
    /// from the last to 0, and reloads without the strip animation.
    /// </summary>
    void doSlideShow()
    {
        PrintElrevanDebugTrace();

        if (photoIdx == VideoList.getCount() - 1)
        {
            photoIdx = 0;
        }
        else
        {
            photoIdx = photoIdx + 1;
        }

        PrintElrevanDebugTrace("ClickPhotoShowR : photoIdx = " + photoIdx);

        LoadVuPhoto_stopFlag = true;
        LoadVuPhoto_finish = false;

        StopCoroutine("LoadVuPhoto");
        StartCoroutine(LoadPic());
        StartCoroutine("LoadVuPhoto");
    }

    /// <summary>
    /// Ignored on the last photo; otherwise it advances photoIdx before the animation, so the
    /// button state and thumbnail inside PhotoShowR use the new index.
    /// </summary>
    public void ClickPhotoShowR()
    {
        PrintElrevanDebugTrace();

        if (photoIdx == VideoList.getCount() - 1)
        {
            return;
        }

        //lazy fix for load 5 image to while click fast then trigger new PhotoShow
        StopCoroutine(PhotoShowL());

        photoIdx = photoIdx + 1;

        PrintElrevanDebugTrace("ClickPhotoShowR : photoIdx = " + photoIdx);

        LoadVuPhoto_stopFlag = true;
        // Zeroes only the centre photo's Z position and keeps X and Y.
        PhotoCenterObj.transform.localPosition = new Vector3(PhotoCenterObj.transform.localPosition.x,
                                                             PhotoCenterObj.transform.localPosition.y,
                                                             0);
        StartCoroutine(PhotoShowR());
    }

    /// <summary>
    /// Ignored on the first photo; otherwise it steps back and runs the left animation.
    /// </summary>
    public void ClickPhotoShowL()
    {
        PrintElrevanDebugTrace();

        if (photoIdx == 0)
        {
            return;
        }

        //lazy fix for load 5 image to while click fast then trigger new PhotoShow
        StopCoroutine(PhotoShowR());

        photoIdx = photoIdx - 1;

        LoadVuPhoto_stopFlag = true;
        PhotoCenterObj.transform.localPosition = new Vector3(PhotoCenterObj.transform.localPosition.x,
                                                             PhotoCenterObj.transform.localPosition.y,
                                                             0);

        StartCoroutine(PhotoShowL());
    }

    /// <summary>
    /// Each click turns the centre photo another 90 degrees clockwise around Z; after four clicks
    /// it is back upright.
    /// </summary>
    public void ClickRotation()
    {
        PrintElrevanDebugTrace();

        // Scale and flip are reset only once the full-resolution texture is shown.
        if (LoadVuPhoto_finish == true)
        {
            PhotoCenterObj.transform.localScale = new Vector3(centerScaleSize * screenScaleRatio, centerScaleSize * _zoomScale.y, centerScaleSize);
        }

        Vector3 pos = PhotoCenterObj.transform.localEulerAngles;
        pos = new Vector3(pos.x, pos.y, pos.z - 90);
        PhotoCenterObj.transform.localEulerAngles = pos;

    }

    /// <summary>
    /// While a slideshow runs, Back only stops it (ClickSlideShow, which in 2D mode calls back in
    /// here); otherwise it frees the shown texture and leaves the viewer.
    /// </summary>
    public void ClickButtBack()
    {
        PrintElrevanDebugTrace();

        // Stops any load in progress so it does not display after leaving.
        LoadVuPhoto_stopFlag = true;

        if (bSlideShowRunning)
        {
            ClickSlideShow();
        }
        else
        {
            PrintElrevanDebugTrace("LoadVuphoto delete old textureID: " + preTextureID);
            // preTextureID may still be -1 here when no photo was shown; it is then passed to
            // clearTexture as it is.
            GetJavaObject().Call("clearTexture", preTextureID);
            preTextureID = -1;

            // 2D mode turns VR off and returns to the cinema scene; VR mode goes back to the
            // source, theater and drawing canvases.
            if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode)
            {
                ElrevanVrSdkCall.Instance.VREnable = false;
                canvasPhoto.SetActive(false);
                elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanSceneSetting.SceneMode.CINEMA, false, false);
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetCinemaScene((int)elrevanSetting.GetComponent<ElrevanSceneSetting>().GetCinemaScene(), (int)elrevanSetting.GetComponent<ElrevanSceneSetting>().GetImaxSeat());
                canvasFor2DScreen.SetActive(true);
            }
            else
            {
                canvasPhoto.SetActive(false);
                canvasSourceSelect.SetActive(true);
                canvasTheaterSelect.SetActive(true);
                canvasDrew.SetActive(true);
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    /// <summary>
    /// Toggles the slideshow: starting hides the strip and repeats doSlideShow; stopping cancels it
    /// and either leaves the viewer in 2D mode or returns to the strip in VR.
    /// </summary>
    public void ClickSlideShow()
    {
        PrintElrevanDebugTrace();

        // The flag is cleared before ClickButtBack runs so that Back takes its exit path instead
        // of calling back here.
        if (bSlideShowRunning)
        {

            bSlideShowRunning = false;
            CancelInvoke("doSlideShow");

            // In 2D mode, stopping the slideshow leaves the viewer entirely, because the 2D viewer
            // runs only as a slideshow.
            if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode)
            {
                photoSlideShowImage.SetActive(false);
                photoControl2D.SetActive(false);
                ClickButtBack();
            }
            else
            {
                photoThumbnail.SetActive(true);
                photoSlideShow.SetActive(false);
                // Focus returns to the SlideMode button through the gaze control's coroutine.
                StartCoroutine(elrevanSetting.GetComponent<ElrevanShowGazePointControl>()
                    .crSetSelectedGameObject(photoThumbnail.transform.FindChild("PhotoControl").FindChild("Panel").FindChild("SlideMode").gameObject));
            }
        }
        else
        {
            //reset head pos to center
            PhotoCenterObj.transform.localEulerAngles = new Vector3(0, 0, 0);

            // The flag is set before PhotoControlBtnSet at the end, which hides the arrow, rotate
            // and slide buttons while it is true.
            bSlideShowRunning = true;
            photoThumbnail.SetActive(false);


            // In 2D mode the slideshow panel's own controls are hidden; the overlay menu from
            // checkMenuTrigger replaces them.
            if (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode)
            {
                PrintElrevanDebugTrace("SlideShow start GyroSupport false, disable ori photoControl, enable photoControl2D");
                photoSlideShow.transform.FindChild("PhotoControl").gameObject.SetActive(false);
                photoSlideShowImage.SetActive(false); //weird icon in top left
            }

            photoSlideShow.SetActive(true);
            // The first advance comes after slideShowTimer seconds, and later ones every
            // slideShowTimer seconds.
            InvokeRepeating("doSlideShow", slideShowTimer, slideShowTimer);
            EventSystem.current.SetSelectedGameObject(null);
        }
        // Called with true so the button visibility follows the new slideshow state.
        PhotoControlBtnSet(true);
    }

    /// <summary>
    /// Shows the pause icon while playing and the play icon while paused.
    /// </summary>
    private void updateSildeShow2DIcon(bool bPlay)
    {
        if (bPlay)
        {
            slideShowPlayPause2D.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_pause");
        }
        else
        {
            slideShowPlayPause2D.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon/icon_play");
        }

    }

    /// <summary>
    /// Pauses or resumes automatic advance without leaving the slideshow view.
    /// </summary>
    public void ClickSlideShowPlayPause()
    {
        if (bSlideShowRunning)
        {
            CancelInvoke("doSlideShow");
            bSlideShowRunning = false;
        }
        else
        {
            InvokeRepeating("doSlideShow", slideShowTimer, slideShowTimer);
            bSlideShowRunning = true;
        }

        updateSildeShow2DIcon(bSlideShowRunning);
    }

    /// <summary>
    /// Mode 0 returns to the flat cinema screen with the strip; mode 1 puts the last loaded texture
    /// on the 360 sphere, hides the strip and forces 2D.
    /// </summary>
    public void ClickViewMode(int mode)
    {
        PrintElrevanDebugTrace();

        // Modes other than 0 and 1 are ignored.
        switch (mode)
        {
            case 0: //set fisheye, setThumbnail, setControlBar
                elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanSceneSetting.SceneMode.CINEMA, false, false);
                photoThumbnail.SetActive(true);
                sphereControlBar.SetActive(false);
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetScreenTextureFor360Photo(null);
                break;
            case 1: //set to 360, setThumbnail , setControlBar
                elrevanSetting.GetComponent<ElrevanSceneSetting>().SetScreenTextureFor360Photo(textureFor360);
                photoThumbnail.SetActive(false);
                sphereControlBar.SetActive(true);

                elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().Changeto3D(Elrevan2D3DCoontrol.MODE3D.NONE);
                elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanSceneSetting.SceneMode.SPHERE_360, false, false);

                break;
        }
    }

    /// <summary>
    /// Mode 0 is plain 2D, 1 is left-right stereo, 2 is top-bottom stereo; other values are
    /// ignored.
    /// </summary>
    public void Click2d3dMode(int mode)
    {
        PrintElrevanDebugTrace();
        switch (mode)
        {
            case 0:
                elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().Changeto3D(Elrevan2D3DCoontrol.MODE3D.NONE);
                break;
            case 1:
                elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().Changeto3D(Elrevan2D3DCoontrol.MODE3D.LR);
                break;
            case 2:
                elrevanSetting.GetComponent<Elrevan2D3DCoontrol>().Changeto3D(Elrevan2D3DCoontrol.MODE3D.TB);
                break;
        }
    }

    /// <summary>
    /// Applies only in 2D mode while the photo canvas is shown; a tap opens the menu or extends it,
    /// and the deadline closes it.
    /// </summary>
    private void checkMenuTrigger()
    {
        if (canvasPhoto.activeInHierarchy && (!ElrevanShowGazePointControl.GyroSupport() || !ElrevanStartControl.VRMode))
        {
            // A tap while the menu is open extends it instead of closing it.
            if (InputManager.GetMouseButtonDown(0))
            {
                if (bMenuEnabled)
                {
                    keepMenu();
                }
                else
                {
                    menuTrigger();
                }
            }

            // When the deadline passes, an open scene selector extends the menu instead of letting
            // it close.
            if ((Time.realtimeSinceStartup > menuDisableTime) && bMenuEnabled)
            {
                if (canvasPhoto.transform.FindChild("SceneSelect2D").gameObject.activeInHierarchy)
                {
                    keepMenu();
                }
                else
                {
                    menuTrigger();
                }
            }
        }
    }

    /// <summary>
    /// Only CINEMA and NONE have icons; other modes leave the sprite unchanged.
    /// </summary>
    private void LoadCinemaIcon(ElrevanSceneSetting.SceneMode mode)
    {
        switch (mode)
        {
            case ElrevanSceneSetting.SceneMode.CINEMA:
                photoControl2D.transform.FindChild("CinemaMode").GetComponent<Image>().sprite = icon_m_cinema;
                break;
            case ElrevanSceneSetting.SceneMode.NONE:
                photoControl2D.transform.FindChild("CinemaMode").GetComponent<Image>().sprite = icon_m_none;
                break;
        }
    }

    /// <summary>
    /// Cycles the scene mode: SPHERE_360 goes to NONE, NONE to CINEMA, and CINEMA back to NONE;
    /// other modes stay as they are.
    /// </summary>
    public void ChangeCinemaMode()
    {
        if (ElrevanVideoControlBar.sceneMode == ElrevanSceneSetting.SceneMode.SPHERE_360)
        {//because no have this status so just set it 
            ElrevanVideoControlBar.sceneMode = ElrevanSceneSetting.SceneMode.NONE;
        }
        else if (ElrevanVideoControlBar.sceneMode == ElrevanSceneSetting.SceneMode.NONE)
        {
            ElrevanVideoControlBar.sceneMode = ElrevanSceneSetting.SceneMode.CINEMA;
        }
        else if (ElrevanVideoControlBar.sceneMode == ElrevanSceneSetting.SceneMode.CINEMA)
        {
            ElrevanVideoControlBar.sceneMode = ElrevanSceneSetting.SceneMode.NONE;
        }
        LoadCinemaIcon(ElrevanVideoControlBar.sceneMode);

        elrevanSetting.GetComponent<ElrevanSceneSetting>().ChangeSceneMode(ElrevanVideoControlBar.sceneMode, true, true);
    }

    /// <summary>
    /// Flips the 2D menu; VREnable is set to the old flag, so VR rendering is off while the menu is
    /// open and back on when it closes.
    /// </summary>
    private void menuTrigger()
    {
        // Opening sets VREnable to false (the old flag); closing sets it to true.
        ElrevanVrSdkCall.Instance.VREnable = bMenuEnabled;
        elrevanSetting.GetComponent<ElrevanSceneSetting>().AdjustScreenOffset();

        if (!bMenuEnabled)
        {
            menuDisableTime = Time.realtimeSinceStartup + menuEnableTime;
            LoadCinemaIcon(ElrevanVideoControlBar.sceneMode);
            photoControl2D.SetActive(true);
        }
        else
        {
            photoControl2D.SetActive(false);
            canvasPhoto.transform.FindChild("SceneSelect2D").gameObject.SetActive(false);
        }

        // The flag is flipped last because the branches above use its old value.
        bMenuEnabled = !bMenuEnabled;
    }

    //if current object is many onebject,so we need to trace the object which one could open menu 
    public void keepMenu()
    {
        // Moves the close deadline menuEnableTime (3 s) past now.
        menuDisableTime = Time.realtimeSinceStartup + menuEnableTime;
    }

    /// <summary>
    /// Stop request checked by LoadVuPhoto at each wait step and before displaying; set by every
    /// navigation, StartPhoto and Back.
    /// </summary>
    bool LoadVuPhoto_stopFlag = false;
    bool LoadVuPhoto_finish = false;

    /// <summary>
    /// Frame depth 2 is the caller of this method: frame 0 is GetMethod or GetLineNumber, and frame
    /// 1 is this method.
    /// </summary>
    private void PrintElrevanDebugTrace(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    /// <summary>
    /// Logs whether or not debug flags are set, using the same caller lookup as the trace.
    /// </summary>
    private void PrintElrevanDebugError(string message = "")
    {
        UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }

    private void PrintElrevanDebug(string message = "")
    {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            UnityEngine.Debug.Log("elrevan_tag " + message);
    }

    /// <summary>
    /// Static and false, so trace and debug messages stay silent even when DEBUG_LOG_ENABLE is set.
    /// </summary>
    private static bool DebugEnable = false;

    private string GetMethod(int depth)
    {
        // Builds a full stack trace with file info on each call; the line number is 0 when no
        // debug symbols are present.
        StackTrace stackTrace = new StackTrace(true);
        return stackTrace.GetFrame(depth).GetMethod().Name;
    }

    private string GetTypeName()
    {
        return this.GetType().ToString();
    }

    /// <summary>
    /// Needs at least depth+1 frames; called only from the two print helpers, which provide them.
    /// </summary>
    private int GetLineNumber(int depth)
    {
        StackTrace stackTrace = new StackTrace(true);
        return stackTrace.GetFrame(depth).GetFileLineNumber();
    }
}
