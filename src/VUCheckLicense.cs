/*
 * Wraps an Android Java license-check plugin behind a lazily created singleton. SetCheckCallback
 * stores the Unity object and method names the plugin should message, so it must run before
 * StartCheck for them to be passed on. StartCheck does nothing outside Android. On Android it
 * fetches the current Unity activity and the plugin instance, caches both, hands over the activity
 * and callback names, and calls doCheck. StopCheck calls the plugin's destroy.
 */
using UnityEngine;

public class VUCheckLicense
{
	/// <summary>
	/// Gates every PrintDebug message.
	/// </summary>
	static bool DebugEnable=false;

	AndroidJavaObject mActivityObject = null;
	AndroidJavaObject mLicensseCheckObject = null;
	string mCallbackObject = string.Empty;
	string mCallbackMethod = string.Empty;

	static VUCheckLicense instance = null;
	/// <summary>
	/// Created on first access. It is a plain class rather than a MonoBehaviour, so it does not
	/// depend on any scene object.
	/// </summary>
	public static VUCheckLicense Instance
	{
		get
		{
			if(instance == null)  
			{  
				instance = new VUCheckLicense();
			}  
			return instance;
		}
	}
	
	// ------------------------------------------
	// private function
	// ------------------------------------------

	bool GetActivityContext()
	{
		bool ret = false;
		
		// get current unity activity
		if( mActivityObject == null ){
			try {
				using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
					mActivityObject = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
					if (mActivityObject==null) {
						PrintDebug( "currentActivity = null" );
					}else{
						ret =true;
						PrintDebug( "currentActivity = type:" + mActivityObject.GetType() + " class:" + mActivityObject.GetRawClass() );
					}
				}
			} catch (AndroidJavaException ex) {
				mActivityObject = null;
				PrintDebug( "Exception while getting the Activity: " + ex );
			}
		}else{
			ret = true;
		}
		return ret;
	}


	// ------------------------------------------
	// public function
	// ------------------------------------------
	public void SetCheckCallback( string objectName, string callbackName )
	{
		mCallbackObject = objectName;
		mCallbackMethod = callbackName;
	}

	public void StartCheck()
	{
		PrintDebug ("StartCheck() Object = " + mCallbackObject + ", Method = " + mCallbackMethod );

		// check running platform
		var runningPlatform = Application.platform;
		if ( runningPlatform != RuntimePlatform.Android) {
			PrintDebug ("not running in android runtime");
			return;
		}

		// get unity activity context
		GetActivityContext();
		// The return value of GetActivityContext is not used; the field is checked directly
		// instead.
		if( mActivityObject == null ){
			PrintDebug( "mActivityObject is null" );
			return;
		}

		// get licensecheck instance
		if( mLicensseCheckObject == null ){
			try {
				using (var checkLicenseClass = new AndroidJavaClass ("com.zalvonia.vr.plugin.licensecheck.LicenseCheck")) {
					mLicensseCheckObject = checkLicenseClass.CallStatic<AndroidJavaObject>("getInstance");
					if( mLicensseCheckObject == null ){
						PrintDebug( "licensecheck instance = null" );
					}else{
						PrintDebug( "licensecheck instance = type:" + mLicensseCheckObject.GetType() + " class:" + mLicensseCheckObject.GetRawClass() );
					}
				}
			} catch (AndroidJavaException ex) {
				mActivityObject = null;
				PrintDebug( "Exception while getting licensecheck instance: " + ex );
			}
		}

		// The activity is handed over before the callback names and before doCheck.
		if( mLicensseCheckObject != null ){
			// set unity activity context
			mLicensseCheckObject.Call ("setUnityActivity", mActivityObject);
			// callback message infomation
			if( !string.IsNullOrEmpty(mCallbackObject) && !string.IsNullOrEmpty(mCallbackMethod) ){
				mLicensseCheckObject.Call ("setUnityMessageParameter", mCallbackObject, mCallbackMethod); 
			}
			// start checking license
			bool ret = mLicensseCheckObject.Call<bool> ("doCheck");
			// The result of doCheck is only logged.
			PrintDebug ("doCheck() = " + ret);
		}
	}
	/// <summary>
	/// Keeps the Java reference after destroy, so a later StartCheck reuses the same object.
	/// </summary>
	public void StopCheck()
	{
		PrintDebug ("StopCheck()");
		
		if( mLicensseCheckObject != null ){
			// stop checking license
			mLicensseCheckObject.Call ("destroy");
		}
	}

	void PrintDebug(string message){
		if (DebugEnable) {
			Debug.Log ("vu_tag DEBUG " + message);
		}
	}
}
