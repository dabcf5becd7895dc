/*
 * Holds a flat list of IVideoInfo entries and pages over it using a PageInfo with items per page
 * (6 by default) and a zero-based current page. Page-relative positions become list indexes by
 * adding CurrentPage * ItemPerPage, both in the CurrentIndex setter and in lookups that take an
 * IsCurrentPage flag. Most lookups past the end return null or an empty string instead of
 * throwing, and page moves stop at the first and last page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 透過這個class來處理video list 的播放清單
/// </summary>

public class InfoList {
    private static bool DebugEnable = false;

    private SourceList.SourceType mediaType;
    private int currentIndex;
    public int CurrentIndex{
        get{ return currentIndex;}
        // The setter takes a position within the current page, but the getter returns the absolute
        // index. With 6 per page on page 2, setting 3 stores 15, so assigning CurrentIndex back to
        // itself adds the offset twice.
        set{ currentIndex = GetCurrentPage() * aPageInfo.ItemPerPage + value;}
    }
    /// <summary>
    /// 取得目前選取影片的資訊，包含書名與路徑
    /// </summary>
    /// <returns>The current info.</returns> 
    public IVideoInfo getCurrentInfo(){
        try{
            // A negative or too-large index throws ArgumentOutOfRangeException here, which is
            // caught, logged unconditionally and turned into null.
            return this.videoList[this.currentIndex];
        }catch(Exception e){
            PrintElrevanDebugError(e.StackTrace);
            return null;
        }
    }
    public PageInfo aPageInfo;
    
    /// <summary>
    /// 儲存video Info用的list
    /// </summary>
    /// <value>The video list.</value>
    public List<IVideoInfo> videoList;
    public InfoList(){
        videoList = new List<IVideoInfo>();
        PrintElrevanDebugTrace("ItemPerPage = 6");
        // Starts with 6 items per page on page 0. An ItemPerPage of 0 would make GetTotalPage
        // divide by zero.
        this.aPageInfo = new InfoList.PageInfo(6, 0);
        PrintElrevanDebugTrace("aPageInfo.CurrentPage:" + aPageInfo.CurrentPage + " aPageInfo.ItemPerPage:" + aPageInfo.ItemPerPage);
    }
    public class PageInfo{
        /// <summary>
        /// The parameter defaults give ItemPerPage 0, which paging cannot use; InfoList always
        /// passes 6.
        /// </summary>
        public PageInfo(int ItemPerPage = 0, int CurrentPage = 0){
            this.ItemPerPage = ItemPerPage;
            this.CurrentPage = CurrentPage;
        }
        private int itemPerPage;
        private int currentPage;
        
        public int ItemPerPage{
            get{ return itemPerPage;}
            set{ itemPerPage = value;}
        }
        public int CurrentPage{
            get{ return currentPage;}
            set{ currentPage = value;}
        }
    }
    /// <summary>
    /// 註冊一個新的video info to "VideoList"
    /// </summary>
    /// <param name="it">IT.</param>
    public void add(IVideoInfo it)
    {
        videoList.Add(it);
    }
    public void add(List<IVideoInfo> list)
    {
        videoList.AddRange(list);
    }
    /// <summary>
    /// 清空 "VideoList"
    /// </summary>
    public void clear()
    {
        videoList.Clear();
        // Asks Unity to release assets no longer referenced, such as thumbnails of the entries
        // just removed; the unload runs asynchronously.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 取得特定Index的影片資訊
    /// </summary>
    /// <returns>The video info.</returns>
    /// <param name="Index">Index.</param>
    public IVideoInfo getVideoInfo(int Index, bool IsCurrentPage)
    {
        PrintElrevanDebugTrace("IsCurrentPage:" + IsCurrentPage + " Index:" + Index);
        // With 6 per page on page 1, Index 2 becomes 8. Only the upper bound is checked, so a
        // negative result throws.
        Index = IsCurrentPage ? ((GetCurrentPage() * this.aPageInfo.ItemPerPage) + Index) : Index;
        PrintElrevanDebugTrace("videoList.Count:" + videoList.Count + " Index:" + Index);
        if(videoList.Count > Index){
            return videoList[Index];
        }
        else
            return null;
    }
    /// <summary>
    /// Linear, exact and case-sensitive comparison of stored file paths.
    /// </summary>
    public bool isContain(string filepath){
        PrintElrevanDebugTrace("tar:" + filepath);
        foreach(IVideoInfo it in this.videoList){
            if(it.GetFilePath().Equals(filepath)){
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 取得目前影片資訊的title
    /// </summary>
    /// <returns>The title.</returns>
    public string getTitle()
    {
        IVideoInfo info = getCurrentInfo();
        if (info == null)
            return string.Empty;
        else
            return info.GetTitle();
    }
    public string getTitle(int index)
    {
        IVideoInfo info = getVideoInfo(index, true);
        if (info == null)
            return string.Empty;
        else
            return info.GetTitle();
    }
    /// <summary>
    /// 取得目前影片的檔名
    /// </summary>
    /// <returns>The file path.</returns>
    public string getFilePath()
    {
        // Uses the absolute currentIndex and checks only the upper bound.
        if(this.videoList.Count > this.currentIndex)
            return this.videoList[this.currentIndex].GetFilePath();
        else
            return null;
    }
    public string getFilePath(int Index, bool IsCurrentPage)
    {
        PrintElrevanDebugTrace("IsCurrentPage:" + IsCurrentPage + " Index:" + Index);
        Index = IsCurrentPage ? ((GetCurrentPage() * this.aPageInfo.ItemPerPage) + Index) : Index;
        PrintElrevanDebugTrace("videoList.Count:" + videoList.Count + " Index:" + Index);
        if (this.videoList.Count > Index)
            return this.videoList[Index].GetFilePath();
        else
            return null;
    }

    /// <summary>
    /// 取得目前影片的縮圖
    /// </summary>
    /// <returns>The thumbnail.</returns>
    public Texture2D getThumbnail()
    {
        IVideoInfo info = getCurrentInfo();
        if (info == null)
            return null;
        else
            return info.GetThumbnail();
    }
    /// <summary>
    /// 取得特定Index影片的縮圖
    /// </summary>
    /// <returns>The thumbnail.</returns>
    public Texture2D getThumbnail(int Index)
    {
        // Takes an absolute list index, unlike the overload that has an isCurrentPage flag.
        if (this.videoList.Count > Index)
            return this.videoList[Index].GetThumbnail();
        else
            return null;
    }
    public Texture2D getThumbnail(int index, bool isCurrentPage)
    {
        IVideoInfo info = getVideoInfo(index, isCurrentPage);
        if (info == null)
            return null;
        else
            return info.GetThumbnail();
    }
    
    //pagination 
    public int getCount(){
        return this.videoList.Count;
    }
    public int GetTotalPage(){
        // Ceiling division: 13 items at 6 per page gives 2 with remainder 1, so 3 pages; an empty
        // list gives 0 pages.
        return ( (this.videoList.Count % this.aPageInfo.ItemPerPage) == 0) ? 
                (this.videoList.Count / this.aPageInfo.ItemPerPage) : 
                ((this.videoList.Count / this.aPageInfo.ItemPerPage) + 1);
    }
    public int GetCurrentPage(){
        return this.aPageInfo.CurrentPage;
    }
    public int SetCurrentPage(int index){
        // Not clamped, so a page past the end makes later page lookups return empty results or
        // null.
        return this.aPageInfo.CurrentPage = index;
    }
    public bool IsAtFinalPage(){
        // An empty list counts as both the first and the final page, so neither move method
        // changes the page.
        return ((GetTotalPage() == 0) || (aPageInfo.CurrentPage == (GetTotalPage() - 1)))? true : false;
    }
    public bool IsAtFirstPage(){
        return ((GetTotalPage() == 0) || (aPageInfo.CurrentPage == 0)) ? true : false;
    }
    public void SetItemPerPage(int count){
        this.aPageInfo.ItemPerPage = count;
    }
    public int GetItemPerPage(){
        return this.aPageInfo.ItemPerPage;
    }
    public int MoveToNextPage(){
        // With 13 items (3 pages), moving from page 2 stays on page 2, while moving from page 1
        // reaches page 2.
        aPageInfo.CurrentPage = IsAtFinalPage() ? aPageInfo.CurrentPage : aPageInfo.CurrentPage + 1;
        return aPageInfo.CurrentPage;
    }
    public int MoveToPreviousPage(){
        aPageInfo.CurrentPage = IsAtFirstPage() ? aPageInfo.CurrentPage : aPageInfo.CurrentPage - 1;
        return aPageInfo.CurrentPage;
    }
    public int GetStartIndexOfCurrentPage(){
        return (aPageInfo.CurrentPage * this.aPageInfo.ItemPerPage);
    }
    private int IsIndexOutOfRange(int index){
        // Returns -1 when the index is inside the list. Any other value means out of range, and
        // callers compare only against -1.
        return (index < this.videoList.Count)? -1 : (this.videoList.Count > 0 ? this.videoList.Count - 1 : 0);
    }
    private int IsIndexOutOfRange(int start, int count){
        if(start < 0 || count <= 0){ 
            return 0;
        }
        // When the span overruns the list, returns how many items remain from start. For 13 items
        // with start 12 and count 6, 18 > 13 gives 1, so the last page holds one item.
        return ((start + count) <= this.videoList.Count)? -1: (this.videoList.Count > 0 ? this.videoList.Count - start : 0);
    }
    public List<IVideoInfo> GetItemByPage(int PageIndex){
        List<IVideoInfo> result = new List<IVideoInfo>();
        int start = aPageInfo.ItemPerPage * PageIndex;
        int IoORStart;
        int IoORCount;
        
        if((IoORStart = IsIndexOutOfRange(start)) != -1){
            return result;
        }
        int count = aPageInfo.ItemPerPage;
        if(( IoORCount = IsIndexOutOfRange(start, count)) != -1){
            count = IoORCount;
        }
        // GetRange returns a new list, so changing it leaves videoList untouched, though the
        // IVideoInfo objects themselves are shared.
        result = this.videoList.GetRange(start, count);
        return result;
    }
    public List<IVideoInfo> GetItemByPage(){
        return GetItemByPage(this.aPageInfo.CurrentPage);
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
