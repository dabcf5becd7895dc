/*
 * Describes one local file or folder entry by its path, a display title and a lazily loaded
 * thumbnail. A thumbnail request goes to LocalFileSearch once, guarded by isThumbnailSearching,
 * and the result arrives through SetThumbnail. In folder mode with a local source type selected, a
 * folder entry borrows its first file's thumbnail from FolderFileControl and forwards later
 * thumbnails to that file's info.
 */
using UnityEngine;

public class LocalFileInfo : IVideoInfo {
    private Texture2D thumbnail;
    private bool isThumbnailSearching;
    private string filePath;
    public string FilePath
    {
        get { return filePath; }
        set { filePath = value; }
    }
    private IVideoInfo firstFileVideoInfo = null;
    private string title;
    public string Title
    {
        get { return title; }
        set { title = value; }
    }
    private static AndroidJavaObject javaObj = null;
    private static bool DebugEnable = false;
    
    public LocalFileInfo(string s)
    {
        this.isThumbnailSearching = false;
        this.FilePath = s;
        // The title is the text after the last "/"; with no slash, LastIndexOf gives -1 and the
        // whole string is kept.
        this.Title = s.Substring(s.LastIndexOf("/") + 1);
    }
    public LocalFileInfo(string s,bool isFolder){
        if(isFolder){
            this.isThumbnailSearching = false;
            this.FilePath = s;

            // Assumes a folder path ending in "/". For "/a/b/Movies/", the last slash is at 11 and
            // k is 10, cutpath is "/a/b/Movie" with its last slash at 4, and the title becomes
            // "Movies" plus the file count. The path must be a key in AllIndexList.
            int k =s.LastIndexOf("/")-1;
            string cutpath = s.Substring(0,k);
            int j =cutpath.LastIndexOf("/");

            this.Title = s.Substring(j+1,k-j)+"("+FolderFileControl.AllIndexList[s].Count.ToString()+")";
        }else{
            this.isThumbnailSearching = false;
            this.FilePath = s;
            this.Title = s.Substring(s.LastIndexOf("/") + 1);
        }
    }
    private void redirectTo1stFileThumbnail()
    {
        IVideoInfo firstFile = FolderFileControl.Instance.GetFirstFileInfo(this.FilePath);
        if (firstFile != null)
        {
            this.thumbnail = firstFile.GetThumbnail();
            this.firstFileVideoInfo = firstFile;
        }
    }
    public Texture2D GetThumbnail(){
        if (FolderFileControl.Instance.FolderMode && (SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_ALL || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_VIDEO || SourceList.Instance.CurrentData.sourceType == SourceList.SourceType.LOCAL_PHOTO))
        {
            // Runs on every call, so the thumbnail is refreshed from the first file's info
            // whenever it is requested.
            redirectTo1stFileThumbnail();
            if (this.thumbnail == null && !this.isThumbnailSearching)
            {
                this.isThumbnailSearching = true;
                // A search starts only while no thumbnail exists and none is pending; the flag
                // stays set until SetThumbnail clears it.
                LocalFileSearch.Instance.SearchThumbnail(FolderFileControl.Instance.GetFirstFilePath(this.FilePath));
            }
        }
        else
        {
            if (this.thumbnail == null && !this.isThumbnailSearching)
            {
                this.isThumbnailSearching = true;
                LocalFileSearch.Instance.SearchThumbnail(this.FilePath);
            }
        }
        return this.thumbnail;
    }
    public void SetThumbnail(Texture2D aTexture2D){
        // Clearing the flag lets a later GetThumbnail request a new search if the texture passed
        // in is null.
        this.isThumbnailSearching = false;
        if (FolderFileControl.Instance.FolderMode && firstFileVideoInfo != null)
        {
            // In folder mode the texture is also pushed to the first file's info, so the folder
            // and its first file show the same thumbnail.
            firstFileVideoInfo.SetThumbnail(aTexture2D);
        }
        this.thumbnail = aTexture2D;
    }
    public string GetTitle(){
       return  this.Title;
    }
    public string GetFilePath(){
       return  this.FilePath;
    }
    
    private void PrintElrevanDebugTrace(string message = ""){
        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }
    private void PrintElrevanDebugError(string message = ""){
        Debug.Log("elrevan_tag ERROR " + GetTypeName() + "#" + GetLineNumber(2) + " " + GetMethod(2) + " " + message);
    }
    private void PrintElrevanDebug(string message = ""){
        if(ElrevanDefines.DEBUG_LOG_ENABLE && DebugEnable)
            Debug.Log("elrevan_tag " + message);
    }
    private string GetMethod(int depth){
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    private string GetTypeName(){
        return this.GetType().ToString();
    }
    private int GetLineNumber(int depth){
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
