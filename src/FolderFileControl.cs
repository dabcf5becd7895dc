/*
 * Groups every entry of LocalFileInfoList.Instance by the directory part of its path, in a static
 * map from folder path to the list positions of that folder's files. The private constructor
 * builds the map on first use of Instance, and ReInitFolderVideoControl rebuilds it when the file
 * list changes. FolderList and FileList each replace the shared FolderInfoList with a fresh
 * InfoList of folder or file entries, and GetCurrentList hands that list back later. The remaining
 * lookups read a folder's first file or build its title with a file count.
 */
using UnityEngine;
using System.Collections.Generic;
using ElrevanAppTvSdk;
using ElrevanVrSdk;
public class FolderFileControl{
	bool IsFolderMode = true;
	InfoList FolderInfoList; 
	public int lastFolderCurrentPage;
	/// <summary>
	/// Static, so every user of the class shares one map. Keys keep their trailing slash, and
	/// values hold indices into LocalFileInfoList.Instance in ascending order.
	/// </summary>
	public static Dictionary<string,List<int>> AllIndexList = new Dictionary<string,List<int>>();
	private static FolderFileControl instance;

	//convert to singleton
	private FolderFileControl(){
		ReInitFolderVideoControl();
		Debug.Log("Construct the class!!");
	}
	public static FolderFileControl Instance{
		get{
			if (instance == null) {
				Debug.Log("Instance ");
				instance = new FolderFileControl();
			}
			return instance;
		}
	}
	public int Count{
		get{ return AllIndexList.Count;}
	}
	public bool FolderMode{
		get{return IsFolderMode;}
		set{ IsFolderMode = value;}
	}

	//Regenerate new folder path hierachy(folder path,video Index) again
	public void ReInitFolderVideoControl(){
		InfoList videoInfoList = LocalFileInfoList.Instance;
		AllIndexList.Clear();
		for (int i=0; i < videoInfoList.getCount(); i++) 
		{
			string path = videoInfoList.getFilePath(i,false);
			// Keeping the slash makes the key a prefix of each file path, e.g.
			// "/sdcard/Movies/a.mp4" gives "/sdcard/Movies/". A path with no slash gives index 0
			// and so an empty key.
			int index = path.LastIndexOf("/")+1;
			string folderPath = path.Substring(0, index);
			if (AllIndexList.ContainsKey(folderPath)) {
				AllIndexList[folderPath].Add(i); 
			} else {
				var list = new List<int> (); 
				list.Add (i);
				AllIndexList.Add (folderPath, list);
			}
		}
	}
	public Dictionary<string, List<int>>.KeyCollection AllFolderPath{
		get{ return AllIndexList.Keys;}
	}
	public Dictionary<string, List<int>>.ValueCollection AllVideoIndex{
		get{ return AllIndexList.Values; }
	}
	public InfoList GetCurrentList(){
		// Null until FolderList or FileList has been called at least once.
		if (FolderInfoList == null) {
			Debug.Log ("Folder Infomation is null!!");
			return null;
		}
		return FolderInfoList;
	}

	//Regenerate folder InfoList by folde key 
	public InfoList FolderList(){
		FolderInfoList= new InfoList ();
		foreach (string key in AllIndexList.Keys) {
			LocalFileInfo folderInfo = new LocalFileInfo (key, true);
			FolderInfoList.add (folderInfo);
		}
		return FolderInfoList;
	}

	//Regenerate file InfoList by video Index
	public InfoList FileList(string key){
		FolderInfoList = new InfoList ();
		// The indexer throws KeyNotFoundException for a key that is not in the map.
		List<int> filelist = AllIndexList [key];
		foreach( int index in filelist )
		{
			string path = LocalFileInfoList.Instance.getFilePath(index,false);
			LocalFileInfo fileInfo = new LocalFileInfo (path,false);
			FolderInfoList.add (fileInfo);
		}
		return FolderInfoList;
	}
	public string GetFirstFilePath(string Key){
		string path = string.Empty;
		if (AllIndexList.ContainsKey (Key)) {
			foreach (var index in AllIndexList[Key]) {
				path= LocalFileInfoList.Instance.getFilePath (index,false);
				break;
			}
		}
		return path;
	}
	public IVideoInfo GetFirstFileInfo(string Key){
		if (AllIndexList.ContainsKey (Key)) {
			foreach (var index in AllIndexList[Key]) {
				return LocalFileInfoList.Instance.getVideoInfo(index,false);
			}
		}
		return null;
	}
	public string GetFolderTitle(string Key){
		// Trace for "/sdcard/Movies/" holding three files: Index = 14 - 1 = 13, folderpath =
		// "/sdcard/Movie" and Index2 = 7. Substring(8, 6) then gives "Movies", and the title is
		// "Movies(3)".
		int Index = Key.LastIndexOf ("/")-1;
		string folderpath = Key.Substring (0, Index);
		int Index2 = folderpath.LastIndexOf("/");
		string title = Key.Substring ( Index2+1,Index-Index2 ) + "(" +AllIndexList [Key].Count.ToString() +")";
		return title;
	}
}
