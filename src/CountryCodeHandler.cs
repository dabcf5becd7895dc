/*
 * Keeps the app's chosen country as one lazily created shared instance. It is backed by a fixed
 * table of code and name pairs and by a code saved in PlayerPrefs. On construction it copies the
 * larger table into CodeTable and restores the saved choice by matching its code. AutoDetectCode
 * gets a two-letter code from either Unity's system language, through a language-to-code map, or
 * the Android device locale, depending on a configured mode. It then settles on a table entry,
 * falling back to "US" and then to the first entry, and writes every choice made through
 * auto-detect or setCodeNow straight back to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 用來記錄country code等等，會將相關資料儲存起來
/// </summary>
public class CountryCodeHandler {
    private static readonly CountryCodeInfo[] CountryRankA = new CountryCodeInfo[]{
        new CountryCodeInfo("TW", "Taiwan"),
        new CountryCodeInfo("US", "U.S.A"),
        new CountryCodeInfo("GB", "U.K."),
        new CountryCodeInfo("IN", "India"),
        new CountryCodeInfo("ID", "Indonesia"),
        new CountryCodeInfo("PH", "Philippines"),
        new CountryCodeInfo("KR", "Korea"),
        new CountryCodeInfo("ES", "Spain"),
        new CountryCodeInfo("MY", "Malaysia"),
        new CountryCodeInfo("DE", "Germany"),
        new CountryCodeInfo("AU", "Australia")
    };
    /// <summary>
    /// Source of CodeTable. Lookups use exact, case-sensitive string comparison, so codes must stay
    /// in the same upper-case two-letter form as the saved code, the language map values and the
    /// device locale country.
    /// </summary>
    private static readonly CountryCodeInfo[] CountryYouTubeOfficial = new CountryCodeInfo[]{
        new CountryCodeInfo("DZ", "Algeria"),
        new CountryCodeInfo("AR", "Argentina"),
        new CountryCodeInfo("AU", "Australia"),
        new CountryCodeInfo("AT", "Austria"),
        new CountryCodeInfo("AZ", "Azerbaijan"),
        new CountryCodeInfo("BH", "Bahrain"),
        new CountryCodeInfo("BY", "Belarus"),
        new CountryCodeInfo("BE", "Belgium"),
        new CountryCodeInfo("BA", "Bosnia and Herzegovina"),
        new CountryCodeInfo("BR", "Brazil"),
        new CountryCodeInfo("BG", "Bulgaria"),
        new CountryCodeInfo("CA", "Canada"),
        new CountryCodeInfo("CL", "Chile"),
        new CountryCodeInfo("CO", "Colombia"),
        new CountryCodeInfo("HR", "Croatia"),
        new CountryCodeInfo("CZ", "Czech Republic"),
        new CountryCodeInfo("DK", "Denmark"),
        new CountryCodeInfo("EG", "Egypt"),
        new CountryCodeInfo("EE", "Estonia"),
        new CountryCodeInfo("FI", "Finland"),
        new CountryCodeInfo("FR", "France"),
        new CountryCodeInfo("GE", "Georgia"),
        new CountryCodeInfo("DE", "Germany"),
        new CountryCodeInfo("GH", "Ghana"),
        new CountryCodeInfo("GR", "Greece"),
        new CountryCodeInfo("HK", "Hong Kong"),
        new CountryCodeInfo("HU", "Hungary"),
        new CountryCodeInfo("IS", "Iceland"),
        new CountryCodeInfo("IN", "India"),
        new CountryCodeInfo("ID", "Indonesia"),
        new CountryCodeInfo("IQ", "Iraq"),
        new CountryCodeInfo("IE", "Ireland"),
        new CountryCodeInfo("IL", "Israel"),
        new CountryCodeInfo("IT", "Italy"),
        new CountryCodeInfo("JP", "Japan"),
        new CountryCodeInfo("JO", "Jordan"),
        new CountryCodeInfo("KZ", "Kazakhstan"),
        new CountryCodeInfo("KE", "Kenya"),
        new CountryCodeInfo("KW", "Kuwait"),
        new CountryCodeInfo("LV", "Latvia"),
        new CountryCodeInfo("LB", "Lebanon"),
        new CountryCodeInfo("LY", "Libya"),
        new CountryCodeInfo("LT", "Lithuania"),
        new CountryCodeInfo("LU", "Luxembourg"),
        new CountryCodeInfo("MK", "Macedonia"),
        new CountryCodeInfo("MY", "Malaysia"),
        new CountryCodeInfo("MX", "Mexico"),
        new CountryCodeInfo("ME", "Montenegro"),
        new CountryCodeInfo("MA", "Morocco"),
        new CountryCodeInfo("NP", "Nepal"),
        new CountryCodeInfo("NL", "Netherlands"),
        new CountryCodeInfo("NZ", "New Zealand"),
        new CountryCodeInfo("NG", "Nigeria"),
        new CountryCodeInfo("NO", "Norway"),
        new CountryCodeInfo("OM", "Oman"),
        new CountryCodeInfo("PK", "Pakistan"),
        new CountryCodeInfo("PE", "Peru"),
        new CountryCodeInfo("PH", "Philippines"),
        new CountryCodeInfo("PL", "Poland"),
        new CountryCodeInfo("PT", "Portugal"),
        new CountryCodeInfo("PR", "Puerto Rico"),
        new CountryCodeInfo("QA", "Qatar"),
        new CountryCodeInfo("RO", "Romania"),
        new CountryCodeInfo("RU", "Russia"),
        new CountryCodeInfo("SA", "Saudi Arabia"),
        new CountryCodeInfo("SN", "Senegal"),
        new CountryCodeInfo("RS", "Serbia"),
        new CountryCodeInfo("SG", "Singapore"),
        new CountryCodeInfo("SK", "Slovakia"),
        new CountryCodeInfo("SI", "Slovenia"),
        new CountryCodeInfo("ZA", "South Africa"),
        new CountryCodeInfo("KR", "South Korea"),
        new CountryCodeInfo("ES", "Spain"),
        new CountryCodeInfo("LK", "Sri Lanka"),
        new CountryCodeInfo("SE", "Sweden"),
        new CountryCodeInfo("CH", "Switzerland"),
        new CountryCodeInfo("TW", "Taiwan"),
        new CountryCodeInfo("TZ", "Tanzania"),
        new CountryCodeInfo("TH", "Thailand"),
        new CountryCodeInfo("TN", "Tunisia"),
        new CountryCodeInfo("TR", "Turkey"),
        new CountryCodeInfo("US", "U.S.A"),
        new CountryCodeInfo("UG", "Uganda"),
        new CountryCodeInfo("UA", "Ukraine"),
        new CountryCodeInfo("AE", "United Arab Emirates"),
        new CountryCodeInfo("GB", "United Kingdom"),
        new CountryCodeInfo("VN", "Vietnam"),
        new CountryCodeInfo("YE", "Yemen"),
        new CountryCodeInfo("ZW", "Zimbabwe")
    };
    /// <summary>
    /// Key= SystemLanguage Value=Country Code
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> COUTRY_CODES = new Dictionary<SystemLanguage, string>(){
        {SystemLanguage.Afrikaans, "ZA"},
        {SystemLanguage.Arabic, "SA"},
        {SystemLanguage.Basque, "ES"},
        {SystemLanguage.Belarusian, "BY"},
        {SystemLanguage.Bulgarian, "BG"},
        {SystemLanguage.Catalan, "ES"},
        {SystemLanguage.Chinese, "TW"},
        {SystemLanguage.Czech, "CZ"},
        {SystemLanguage.Danish, "DK"},
        {SystemLanguage.Dutch, "BE"},
        {SystemLanguage.English, "US"},
        {SystemLanguage.Estonian, "EE"},
        {SystemLanguage.Faroese, "DK"},
        {SystemLanguage.Finnish, "FI"},
        {SystemLanguage.French, "FR"},
        {SystemLanguage.German, "DE"},
        {SystemLanguage.Greek, "GR"},
        {SystemLanguage.Hebrew, "IL"},
        {SystemLanguage.Hungarian, "HU"},
        {SystemLanguage.Icelandic, "IS"},
        {SystemLanguage.Indonesian, "ID"},
        {SystemLanguage.Italian, "IT"},
        {SystemLanguage.Japanese, "JP"},
        {SystemLanguage.Korean, "KR"},
        {SystemLanguage.Latvian, "LV"},
        {SystemLanguage.Lithuanian, "LT"},
        {SystemLanguage.Norwegian, "NO"},
        {SystemLanguage.Polish, "PL"},
        {SystemLanguage.Portuguese, "PT"},
        {SystemLanguage.Romanian, "RO"},
        {SystemLanguage.Russian, "RU"},
        {SystemLanguage.SerboCroatian, "RS"},
        {SystemLanguage.Slovak, "SK"},
        {SystemLanguage.Slovenian, "SI"},
        {SystemLanguage.Spanish, "ES"},
        {SystemLanguage.Swedish, "SE"},
        {SystemLanguage.Thai, "TH"},
        {SystemLanguage.Turkish, "TR"},
        {SystemLanguage.Ukrainian, "UA"},
        {SystemLanguage.Vietnamese, "VN"},
        {SystemLanguage.ChineseSimplified, "TW"},
        {SystemLanguage.ChineseTraditional, "TW"},
        {SystemLanguage.Unknown, "US"},
    };
    /// <summary>
    /// Built on the first read of Instance; because construction reads PlayerPrefs, that first read
    /// also restores the saved country.
    /// </summary>
    private static CountryCodeHandler instance;
    public static CountryCodeHandler Instance{
        get{
            if(instance == null){
                instance = new CountryCodeHandler();
            }
            return instance;
        }
    }
    /// <summary>
    /// Stays null when nothing saved matches the table; getCurrentIndex and isCurrentSetting
    /// dereference it, so a selection must exist before they are called.
    /// </summary>
    private CountryCodeInfo codeNow;
    public CountryCodeInfo CodeNow{
        get{
            return codeNow;
        }
        // Unlike setCodeNow and auto-detect, this setter does not write to PlayerPrefs, so the
        // value is lost on the next launch.
        set{ codeNow = value; }
    }
    
    private List<CountryCodeInfo> codeTable;
    /// <summary>
    /// Returns the live list rather than a copy, so a caller that edits it changes every later
    /// lookup and index.
    /// </summary>
    public List<CountryCodeInfo> CodeTable{
        get{
            return codeTable;
        }
    }
    
    /// <summary>
    /// Cached Android activity, filled lazily by getActivityContext and reused by later
    /// device-locale reads.
    /// </summary>
    private AndroidJavaObject mContext = null;
    private CountryCodeHandler(){
        // Must run before ReadCountryCode, which searches CodeTable; in the other order the search
        // would hit a null list.
        this.codeTable = new List<CountryCodeInfo>(CountryCodeHandler.CountryYouTubeOfficial); 
        
        // ReadCountryCode returns null when the saved code is missing or not in the table, leaving
        // codeNow unset until auto-detect or setCodeNow runs.
        codeNow = ReadCountryCode();
        if(codeNow != null)
            PrintElrevanDebugTrace("codeNow:" + codeNow.Code);
    }
    
    /// <summary>
    /// Reads UnityPlayer.currentActivity through JNI. On failure it logs the stack trace and
    /// returns whatever mContext already held, which is null on a first failed call.
    /// </summary>
    private AndroidJavaObject getActivityContext(){
        try{
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
                this.mContext = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
            }    
        }catch(Exception e){
            PrintElrevanDebugError(e.StackTrace);
        }
        return this.mContext;
    }
    
    /// <summary>
    /// Returns an empty string off Android or on any failure; no table entry has an empty code, so
    /// codeNowSetupByAutoDetect then falls back to "US".
    /// </summary>
    private string getCountryCodeFromAndroidDevice(){
    	string cc = string.Empty;
    	PrintElrevanDebugTrace("Application.platform:" + UnityEngine.Application.platform);
    	if(UnityEngine.Application.platform != RuntimePlatform.Android){
    		PrintElrevanDebugError("This is not an Android platform");
    		return cc;	
    	}
        // If fetching the activity fails, mContext stays null and the call chain below throws; the
        // catch leaves cc empty.
        if(this.mContext == null)
            this.getActivityContext();
        
        try{
            // Equivalent to Activity.getResources().getConfiguration().locale.getCountry(), the
            // country part of the current locale, which can be empty when the locale names no
            // country.
            cc = this.mContext.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration").Get<AndroidJavaObject>("locale").Call<string> ("getCountry");
            PrintElrevanDebugTrace("cc:" + cc);
        }catch(Exception e){
            // Unlike errors in getActivityContext, this failure goes to the trace logger, which
            // prints only when both debug flags are on.
            PrintElrevanDebugTrace(e.StackTrace);
        }
        return cc;
    }
    
    /// <summary>
    /// 用Unity的systemLanguage來決定國家
    /// </summary>
    /// <returns>The code by system language.</returns>
    private string AutoDetectCodeBySystemLanguage(){
    	string cc;
    	SystemLanguage type;
    	// In test mode the language comes from a VideoInfoEventHandler on a scene object named
    	// "EventHandler" instead of the device; if that object is absent, GameObject.Find gives
    	// null and the next call throws.
    	if(ElrevanDefines.CountryCodeDefine.LanguageTest == true){
    		type = GameObject.Find("EventHandler").GetComponent<VideoInfoEventHandler>().language;
    	}else{
	       	type = Application.systemLanguage;
    	}
        // Languages with no key in the map use the value for SystemLanguage.Unknown, "US".
        // Chinese, ChineseSimplified and ChineseTraditional all map to "TW".
        if(!COUTRY_CODES.TryGetValue(type, out cc)){
               cc = COUTRY_CODES[SystemLanguage.Unknown];
        }
  		PrintElrevanDebugTrace("language:" + type + " LanguageToCode:" + cc);		
        return cc; 
    }
    
    /// <summary>
    /// If the configured mode matches neither branch, ccode stays empty and the selection falls
    /// back to "US"; either way the result is saved.
    /// </summary>
    public void AutoDetectCode(){
        string ccode = string.Empty;
        if(ElrevanDefines.CountryCodeDefine.autoDetectType == ElrevanDefines.CountryCodeDefine.AutoDetectType.Unity_System_Language){
	        ccode = AutoDetectCodeBySystemLanguage();
        }else if(ElrevanDefines.CountryCodeDefine.autoDetectType == ElrevanDefines.CountryCodeDefine.AutoDetectType.Android_Device_Country_Code){
        	ccode = getCountryCodeFromAndroidDevice();
        }
        this.codeNowSetupByAutoDetect(ccode);  
    }
    
    /// <summary>
    /// Tries three steps in order: an exact code match, then the "US" entry, then CodeTable[0]. For
    /// example, a device country of "CN" has no entry, so codeNow becomes the "US" entry. The last
    /// step throws on an empty table.
    /// </summary>
    private void codeNowSetupByAutoDetect(string code){
        foreach(CountryCodeInfo c in CodeTable){
            if(c.Code.Equals(code)){
                PrintElrevanDebugTrace("code:" + c.Code + " name:" + c.Name);
                this.codeNow = c;
                this.StoreCountryCode(this.codeNow);
                return;
            }
        }
        foreach(CountryCodeInfo c in CodeTable){
            if(c.Code.Equals("US")){
                PrintElrevanDebugTrace("code:" + c.Code + " name:" + c.Name);
                this.codeNow = c;
                this.StoreCountryCode(this.codeNow);
                return;       
            }
        }
        this.codeNow = CodeTable[0];
        this.StoreCountryCode(this.codeNow);
    }
    /// <summary>
    /// Index is absolute within CodeTable. An out-of-range index logs an error and returns false
    /// without changing codeNow or PlayerPrefs.
    /// </summary>
    public bool setCodeNow(int index){
    	PrintElrevanDebugTrace("index:" + index + " CodeTable.Count:" + CodeTable.Count);
        if(0<=index && index < CodeTable.Count){
            this.codeNow = CodeTable[index];
            StoreCountryCode(this.codeNow); 
            return true;
        }else{
            PrintElrevanDebugError("index is out of range");
            return false;
        }
    }
    /// <summary>
    /// Saves only the code, not the name, and neither updates codeNow nor calls PlayerPrefs.Save.
    /// Passing null throws at the first trace line, even with logging off.
    /// </summary>
    public void StoreCountryCode(CountryCodeInfo code){
    	PrintElrevanDebugTrace("set code:" + code.Code);
        PlayerPrefs.SetString(ElrevanDefines.CountryCodeDefine.PrefabsKeyCountryCode, code.Code);
        PrintElrevanDebugTrace("set CountryCode:" + code.Code);      
    }
    
    /// <summary>
    /// Linear search that returns the first table entry whose code equals the saved string.
    /// </summary>
    public CountryCodeInfo ReadCountryCode(){
        string ccode = PlayerPrefs.GetString(ElrevanDefines.CountryCodeDefine.PrefabsKeyCountryCode);
        PrintElrevanDebugTrace("get CountryCode:" + ccode);
        
        foreach(CountryCodeInfo code in CodeTable){
            if(code.Code.Equals(ccode)){
                PrintElrevanDebugTrace("match code is: " + code.Code + " name:" + code.Name);
                return code;
            }
        }
        PrintElrevanDebugError("No match country code in table with PlayerPrefs stored");
        return null;
    }
    
    /// <summary>
    /// True for any non-empty saved string, even one with no table entry, so this can be true while
    /// ReadCountryCode returns null.
    /// </summary>
    public bool isCodeStorageInitialize(){
    	PrintElrevanDebugTrace("PlayerPrefs \"CountryCode\" is \"\"?" + (PlayerPrefs.GetString(ElrevanDefines.CountryCodeDefine.PrefabsKeyCountryCode) == string.Empty));
        return PlayerPrefs.GetString(ElrevanDefines.CountryCodeDefine.PrefabsKeyCountryCode) == string.Empty? false : true;
    }
    
    public int getCurrentIndex(){
    	// The trace message is built before the debug check inside the logger, so a null codeNow
    	// throws here even when logging is off.
    	PrintElrevanDebugTrace("codeTable.count:" + codeTable.Count + " indexof:" + codeTable.IndexOf(this.codeNow) + " code:" + this.codeNow.Code);
        // Gives -1 when codeNow is not in the table, for example after the CodeNow setter assigned
        // an object from elsewhere.
        return this.codeTable.IndexOf(this.codeNow);
    }
    
    public bool isCurrentSetting(CountryCodeInfo arg){
    	PrintElrevanDebugTrace("arg:" + arg.Code + " codeNow.Code:" + codeNow.Code);
        // Matches by code string, so a different CountryCodeInfo object with the same code still
        // counts as the current setting.
        return arg.Code.Equals(this.codeNow.Code);
    }
    
    /// <summary>
    /// Trace output needs both this flag and ElrevanDefines.DEBUG_LOG_ENABLE;
    /// PrintElrevanDebugError prints regardless of either.
    /// </summary>
    private static bool DebugEnable = false;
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
    /// <summary>
    /// Each call builds a full stack trace with file information, so logging costs two stack walks
    /// per message.
    /// </summary>
    private string GetMethod(int depth){
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetMethod().Name;
    }
    private string GetTypeName(){
        return GetType().ToString();
    }
    private int GetLineNumber(int depth){
        return new System.Diagnostics.StackTrace(true).GetFrame(depth).GetFileLineNumber();
    }
}
