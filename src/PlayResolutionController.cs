/*
 * Shows a panel of resolution icons for the current YouTube stream info and lets the user pick
 * one. On enable it registers as a listener on the current YouTubeStreamInfo, asks it to prepare
 * valid resolutions and hides the control bar's PlayPanel and VolPanel, which OnDisable shows
 * again. When onResolutionUpdate arrives, a Loom thread sends updateIcon back to the main thread.
 * updateIcon hides every icon, shows the valid ones, highlights the current one, collects the
 * active buttons for gamepad navigation and shows the panel. A click asks the static
 * IVideoPlayController to change resolution and closes the selector, and updates are passed on to
 * this controller's own listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Diagnostics; // StackTrace
using System.Threading;
using Frankfort.Threading;
public class PlayResolutionController : MonoBehaviour,YoutubeListener,YouTubeResolutionUpdateListener,PlayResolutionControllerBroadcaster {
    /// <summary>
    /// Indexed by position in StreamResolutionType's value order, in parallel with normalIcons and
    /// iconObjects; entry i pairs with iconObjects[i].
    /// </summary>
    private static readonly string[] highlightIcons = {
            "icon/VideoInfo/icon_auto_f-01",
            "icon/VideoInfo/icon_360p_f-01",
            "icon/VideoInfo/icon_480p_f-01",
            "icon/VideoInfo/icon_720p_f-01",
            "icon/VideoInfo/icon_1080p_f-01",
            "icon/VideoInfo/icon_1440p_f-01",
            "icon/VideoInfo/icon_2160p_f-01"};
    
    private static readonly string[] normalIcons ={ 
            "icon/VideoInfo/icon_auto-01",
            "icon/VideoInfo/icon_360p-01",
            "icon/VideoInfo/icon_480p-01",
            "icon/VideoInfo/icon_720p-01",
            "icon/VideoInfo/icon_1080p-01",
            "icon/VideoInfo/icon_1440p-01",
            "icon/VideoInfo/icon_2160p-01"};

    public GameObject panel;
    public GameObject[] iconObjects;
    /// <summary>
    /// Static, so it is shared by all instances and rebuilt by each Start.
    /// </summary>
    private static List<IconProperty> icons;
    private static bool DebugEnable = false;
    private bool initDone = false;
    public GameObject videoControlBarPlayPanel;
    
    /// <summary>
    /// Static and set from outside; the last registered controller receives resolution changes.
    /// </summary>
    public static IVideoPlayController videoPlayController;
    /// <summary>
    /// Rebuilt by every updateIcon; null until the first resolution update.
    /// </summary>
    private List<GameObject> enabledIcons;
    /// <summary>
    /// Stays null when the current resolution is not among the valid ones.
    /// </summary>
    private GameObject playingIcon;
    public List<GameObject> getEnabledIcons(){
        foreach (GameObject icon in enabledIcons) {
            PrintElrevanDebugTrace("icon:"+icon.GetHashCode());
        }
        return enabledIcons;
    }

    public GameObject getPlayingIcon(){
        PrintElrevanDebugTrace("playingIcon:"+(playingIcon == null ? 0 : playingIcon.GetHashCode()));
        return playingIcon;
    }
    /// <summary>
    /// Any exception is logged, and the selector then stays open because deactivation comes after
    /// the failing step.
    /// </summary>
    public void onClickResolution(int resolution){
        PrintElrevanDebugTrace("resolution:"+resolution);
        try{
            StreamResolutionType type = (StreamResolutionType)resolution;
            ValidResolution currentResolution = ((IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo()).getValdiResolution();
            // If the chosen resolution is already current, no change is requested, but the
            // selector still closes.
            if(currentResolution.Current != type)
                videoPlayController.onResolutionChange(type);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            gameObject.SetActive(false);
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    private GameObject canvasCtrlBar;
    public static void registerVideoPlayController(IVideoPlayController controller){
        UnityEngine.Debug.Log("registerVideoPlayController "+controller.GetHashCode());
        videoPlayController = controller;
    }

    public static void removeVideoPlayController(IVideoPlayController controller){
        UnityEngine.Debug.Log("removeVideoPlayController "+controller.GetHashCode());
        // Clears only if the same controller is still registered, so removing an old controller
        // does not drop a newer one.
        if (videoPlayController == controller) {
            videoPlayController = null;
        }
    }

    void Start(){
        if(initDone == false){
            try{
                // The panel stays hidden until the first resolution update fills it.
                panel.SetActive(false);
                // The parent is the control bar canvas whose PlayPanel and VolPanel children are
                // toggled in OnEnable and OnDisable.
                canvasCtrlBar = gameObject.transform.parent.gameObject;
                initResolutionIconProperty ();
                initDone = true;
                // Calls OnEnable here because the engine's first OnEnable ran before Start and
                // returned early on initDone.
                OnEnable ();
            }catch(System.Exception e){
                PrintElrevanDebugError(e.StackTrace);
            }
        }
    }

    /// <summary>
    /// The listener is registered before prepareValdiResolution is requested, so an update it
    /// raises can reach onResolutionUpdate; any failure is only logged.
    /// </summary>
    private void initYouTubeInfo(){
        try{
            YouTubeStreamInfo info = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
            info.registerListener(this);
            info.prepareValdiResolution();
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    void OnEnable () {
        if(initDone == false)return;
        // The panel is hidden again on each enable so stale icons are not shown before fresh data
        // arrives.
        panel.SetActive (false);
        initYouTubeInfo ();

        // toggle control bar visable
        canvasCtrlBar.transform.FindChild("PlayPanel").gameObject.SetActive (false);
        canvasCtrlBar.transform.FindChild("VolPanel").gameObject.SetActive (false);
    }

    void testInitMpdResolution(){
        MpmpAndroidMethodAccess.Instance.getMpdResolutionList ();
    }

    void OnDisable () {
        PrintElrevanDebugTrace ();
        // Only the info that is current at disable time loses this listener.
        YouTubeStreamInfo info = (YouTubeStreamInfo)YouTubeStreamInfoList.Instance.getCurrentInfo();
        if (info != null) {
            info.removeListener (this);
        }

        // toggle control bar visable
        canvasCtrlBar.transform.FindChild("PlayPanel").gameObject.SetActive (true);
        canvasCtrlBar.transform.FindChild("VolPanel").gameObject.SetActive (true);
    }

    void Update () {
    }
    // [Local Fields]

    public class IconProperty {
        private static Color32 iconDefaultColor = new Color32 (0xFF, 0xFF, 0xFF, 0xFF);
        private static Color32 iconHidedColor = new Color32 (50, 50, 50, 0xFF);
        private static bool DebugEnable = true;
        private GameObject displayItem;
        private Sprite defaultIcon;
        private Sprite highlightIcon;
        /// <summary>
        /// Constructing an entry activates its object and resets its Image color to opaque white.
        /// </summary>
        public IconProperty (GameObject displayItem, Sprite highlightIcon, Sprite defaultIcon) {
            this.displayItem = displayItem;
            this.highlightIcon = highlightIcon;
            this.defaultIcon = defaultIcon;
            displayItem.SetActive(true);
            displayItem.GetComponent<Image> ().color = iconDefaultColor;
        }
        /// <summary>
        /// Records the last display call, which getDisplayIconCount reads.
        /// </summary>
        private Style _style;
        // style
        public Style style{
            get { return _style; }
            set { _style = value; }
        }

        public GameObject getDisPlayItem(){
            return displayItem;
        }
        // display method
        public void highlight(){
            enableInterActive (true);
            displayHighlightStyle();
        }
        public void show(){
            enableInterActive (true);
            displayDefaultStyle();
        }
        /// <summary>
        /// A hidden icon is both deactivated and made non-interactive.
        /// </summary>
        public void hide(){
            enableInterActive (false);
            displayHidedStyle();
        }
        private void displayHidedStyle(){
            try{
                style = Style.HIDE;
                displayItem.SetActive (false);
            }catch(System.Exception e){
                PrintElrevanDebugError(e.StackTrace);
            }
        }
        private void displayDefaultStyle(){
            try{
                style = Style.DEFAULT;
                displayItem.SetActive (true);
                displayItem.GetComponent<Image> ().sprite = defaultIcon;
            }catch(System.Exception e){
                PrintElrevanDebugError(e.StackTrace);
            }
        }
        private void displayHighlightStyle(){
            try{
                style = Style.HIGHLIGHT;
                displayItem.SetActive (true);
                displayItem.GetComponent<Image> ().sprite = highlightIcon;
            }catch(System.Exception e){
                PrintElrevanDebugError(e.StackTrace);
            }
        }

        public enum Style {
            HIDE,
            DEFAULT,
            HIGHLIGHT
        }

        /// <summary>
        /// Expects both an Image and a Button on the display item.
        /// </summary>
        private void enableInterActive(bool enabled){
            displayItem.GetComponent<Image> ().raycastTarget = enabled;
            displayItem.GetComponent<Button> ().interactable = enabled;
        }
        private void PrintElrevanDebugTrace(string message = "") {
            if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
                UnityEngine.Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
            }
        }

        private void PrintElrevanDebugError(string message = "") {
            UnityEngine.Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
        }

        private void PrintElrevanDebug(string message = "") {
            if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
                UnityEngine.Debug.Log("elrevan_tag " + message);
            }
        }

        private string GetMethod(int depth) {
            return new StackTrace(true).GetFrame(depth).GetMethod().Name;
        }

        private string GetTypeName() {
            return this.GetType().ToString();
        }
        private int GetLineNumber(int depth){
            return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
        }
    }
    private enum YouTubeCallBackMessage{
        onResolutionUpdate
    }
    /// <summary>
    /// Returns null and logs when the entry cannot be built, for example when index is past the end
    /// of iconObjects.
    /// </summary>
    private PlayResolutionController.IconProperty createResolutionOption(int index){
        try{
            GameObject displayItem = iconObjects[index];
            Sprite highlightIcon = Resources.Load<Sprite>(highlightIcons[index]);
            Sprite defaultIcon = Resources.Load<Sprite>(normalIcons[index]);
            return new IconProperty(displayItem,highlightIcon,defaultIcon);
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
            return null;
        }
    }


    private void initResolutionIconProperty(){
        icons = new List<IconProperty>();
        // One entry is tried per StreamResolutionType value; failed entries are skipped, not
        // stored as null.
        for(int i = 0;i<System.Enum.GetValues(typeof(StreamResolutionType)).Length;i++){
            IconProperty option = createResolutionOption(i);
            if(option != null){
                icons.Add(option);
            }else{
                PrintElrevanDebugTrace("option is null");
            }
        }
    }
    private void setAllIconToHidedStyle(){
        foreach (IconProperty icon in icons) {
            icon.hide();
        }
    }
    /// <summary>
    /// Only children active on their own (activeSelf) are collected, in hierarchy order, for
    /// gamepad navigation.
    /// </summary>
    private void collectIconsForGamePad(){
        enabledIcons = new List<GameObject>();
        int buttonCount = panel.transform.childCount;
        for(int i = 0;i<buttonCount;i++){
            GameObject displayItem = panel.transform.GetChild(i).gameObject;
            if(displayItem.activeSelf){
                enabledIcons.Add(displayItem);
            }
        }
    }

    private void enableValidIcon(ValidResolution validResolution){
        // Reset first so that a current resolution missing from Valids leaves playingIcon null.
        playingIcon = null;
        foreach(StreamResolutionType valid in validResolution.Valids){
            showIcon(valid,validResolution);
        }
        collectIconsForGamePad();
    }

    private void showIcon(StreamResolutionType current, ValidResolution validResolution){
        try{
            System.Array resolutionType = System.Enum.GetValues(typeof(StreamResolutionType));
            // Maps the enum value to its position, e.g. the third declared value gives index 2 and
            // icons[2].
            int iconIndex = System.Array.IndexOf(resolutionType, current);
            if(current == validResolution.Current){
                icons[iconIndex].highlight();
                playingIcon = icons[iconIndex].getDisPlayItem();
            }else{
                icons[iconIndex].show();
            }
        }catch(System.Exception e){
            PrintElrevanDebugError(e.StackTrace);
        }
    }

    private void updatePanel(){
        panel.SetActive(true);
    }

    private void updateIcon(){
        // Hiding everything first keeps resolutions that are no longer valid hidden after the
        // valid ones are shown.
        setAllIconToHidedStyle();
        ValidResolution validResolution = ((IYouTubeInfo)YouTubeStreamInfoList.Instance.getCurrentInfo()).getValdiResolution();
        enableValidIcon(validResolution);
        updatePanel();
    }
    /// <summary>
    /// Counts entries whose style is not HIDE, which is the number of icons shown or highlighted.
    /// </summary>
    private int getDisplayIconCount(){
        int count = 0;
        foreach (IconProperty icon in icons) {
            if(icon.style != IconProperty.Style.HIDE){
                count ++;
            }
        }
        return count;
    }

    /// <summary>
    /// Runs on the Loom thread; only YouTubeCallBackMessage is handled, and the icon update goes
    /// back to the main thread because Unity objects are touched there.
    /// </summary>
    private void handleMessage(object message){
        if(message is YouTubeCallBackMessage){
            YouTubeCallBackMessage youtubeCallBackMessage = (YouTubeCallBackMessage)message;
            switch(youtubeCallBackMessage){
                case YouTubeCallBackMessage.onResolutionUpdate:
                    Loom.DispatchToMainThread(() => {
                        updateIcon();
                    }, false, true);
                    break;
            }
        }else{
            PrintElrevanDebugError("message format is wrong");
        }
    }

    /// <summary>
    /// The icon rebuild is handed off to another thread, while this controller's listeners are
    /// notified right away, possibly before updateIcon has run.
    /// </summary>
    public void onResolutionUpdate(YouTubeInfoUpdateBroadcaster broadcaster){
        PrintElrevanDebugTrace ();
        Loom.StartSingleThread(
            new ParameterizedThreadStart(handleMessage),
            YouTubeCallBackMessage.onResolutionUpdate,
            System.Threading.ThreadPriority.Normal,
            true);
        NotifyOnPrepareValdiResolution();
    }
    
    private void PrintElrevanDebugTrace (string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log ("elrevan_tag " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
        }
    }

    private void PrintElrevanDebugError (string message = "") {
        UnityEngine.Debug.Log ("elrevan_tag ERROR " + GetTypeName () + "#" + GetLineNumber (2) + " " + GetMethod (2) + " " + message);
    }

    private void PrintElrevanDebug (string message = "") {
        if (ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable) {
            UnityEngine.Debug.Log ("elrevan_tag " + message);
        }
    }

    private string GetMethod (int depth) {
        return new StackTrace (true).GetFrame (depth).GetMethod ().Name;
    }

    private string GetTypeName () {
        return this.GetType ().ToString ();
    }
    private int GetLineNumber(int depth){
        return new StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }

    /// <summary>
    /// Created lazily by the first registerListener; until then notification and removal return at
    /// once.
    /// </summary>
    List<PlayResolutionControllerListener> infoUpdateListeners;
    private void NotifyOnPrepareValdiResolution(){
        if (infoUpdateListeners == null) {
            return;
        }
        foreach (PlayResolutionControllerListener element in infoUpdateListeners) {
            if(element is PlayResolutionControllerListener){
                element.onResolutionUpdate(this);
            }
        }
    }
    public void registerListener(PlayResolutionControllerListener listener){
        if (infoUpdateListeners == null) {
            infoUpdateListeners = new List<PlayResolutionControllerListener> ();
        }
        // A listener that is already registered is not added again.
        if (!infoUpdateListeners.Contains (listener)) {
            infoUpdateListeners.Add (listener);
        }
        PrintElrevanDebugTrace ("listener:" + listener.GetHashCode() + " listener count:" + infoUpdateListeners.Count);
    }
    public void removeListener (PlayResolutionControllerListener listener) {
        if (infoUpdateListeners == null) {
            return;
        }
        bool removed = infoUpdateListeners.Remove (listener);
        // Removing a listener that is not registered only logs an error.
        if (!removed) {
            PrintElrevanDebugError ("Remove Listener Fail");
        }
        PrintElrevanDebugTrace ("listener count:" + infoUpdateListeners.Count);
    }
}
