/*
 * Acts as the central singleton that requires and caches the finger, sound and device managers and
 * the main camera's Camera2D. Other code reaches these through static properties, which read the
 * instance set in Awake, so they cannot be used before Awake has run. It counts app launches in
 * PlayerPrefs and pauses or resumes the game either on request or when the application is paused,
 * optionally freezing Time.timeScale. It passes UI events on to subscribers and builds the store,
 * rating and search URLs for each platform.
 */
using UnityEngine;


[RequireComponent(typeof(FingerManager))]
[RequireComponent(typeof(SoundManager))]
[RequireComponent(typeof(DeviceManager))]
[RequireComponent(typeof(XcodeBridge))]
public class SharedManager : MonoBehaviour {
	

	public delegate void HandleGamePause();
	public delegate void HandleGameResume();
	public delegate void HandleUIEvent(UIEvent ev, UIEventType type);
	
	public event HandleGamePause OnGamePause;
	public event HandleGameResume OnGameResume;
	public event HandleUIEvent OnUIEvent;
	
	/// <summary>
	/// The first instance to wake becomes the singleton; later ones log an error and never replace
	/// it.
	/// </summary>
	private static SharedManager _refrence = null;
	
	public bool TimeScalePause;
	public bool PauseOnFocuseLost = true;
	public bool SaveCalibrationSetting;
	
	public string AppName;
	public string LiteVersionStoreID;
	public string FullVersionStoreID;
	public string FacebookPage;
	public bool isFullVersion;
	
	public string AndroidFullVersionID;
	public string AndroidLiteVersionID;
	
	private bool _paused = false;
	/// <summary>
	/// Set only when the application pause happened while the game was running, so resuming undoes
	/// only pauses made by this code.
	/// </summary>
	private bool _waspaused = false;
	/// <summary>
	/// Time scale saved by SetPause(true) and restored by SetPause(false).
	/// </summary>
	float _time_scale;
	
	private int   _run_count;
	
	private Camera2D _2dcam;
	private DeviceManager _device;
	private FingerManager _finger;
	private SoundManager _sound;
	
	public static SharedManager main
	{
		get{return _refrence;}
	}
	
	
	public static SharedManager getSingleton()
	{return _refrence;}
	
	
	public static Camera2D Main2DCamera
	{
		get{return _refrence._2dcam;}
	}
	
	
	public static DeviceManager Device
	{
		get{return _refrence._device;}
	}
	
	
	public static FingerManager TouchManager
	{
		get{return _refrence._finger;}
	}
	
	
	public static SoundManager SoundManager
	{
		get{return _refrence._sound;}
	}
	
	
	/// <summary>
	/// Static entry point; it forwards to subscribers on the singleton instance and does nothing if
	/// there are none.
	/// </summary>
	public static void RecieveUIEvent(UIEvent ev, UIEventType type)
	{
		if(_refrence.OnUIEvent != null)
		{
			_refrence.OnUIEvent(ev, type);
		}
	}
	
	public string AppStoreID
	{
		get
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// iOS and Android each pick their own full or lite id; any other platform gets
				// "UNKNOWN".
				return isFullVersion==true?FullVersionStoreID:LiteVersionStoreID;
			}
			else
				if(Application.platform == RuntimePlatform.Android)
			{
				return isFullVersion==true?AndroidFullVersionID:AndroidLiteVersionID;
			}
			
			return "UNKNOWN";
		}
	}
	
	
	
	
	
	void Awake()
	{
		if(_refrence == null)
		{
			_refrence = this;
		}
		else
			{
			Debug.LogError("Multiply refrences for a singleton class GameManager not allowed!", this);
		}
		
		
		// The count is read before it is incremented. For example, a stored 3 gives _run_count 3
		// and stores 4, so the first launch reads 0.
		_run_count = PlayerPrefs.GetInt("RunCount", 0);
		PlayerPrefs.SetInt("RunCount", _run_count + 1);
		
		
		if(Application.isEditor == false) 
		{
			Application.targetFrameRate = 60;
		}
		
		// Camera.main is the camera tagged MainCamera; the cast gives null if it has no Camera2D.
		_2dcam = Camera.main.GetComponent(typeof(Camera2D)) as Camera2D;
		
		_sound  = GetComponent(typeof(SoundManager)) as SoundManager;
		_finger = GetComponent(typeof(FingerManager)) as FingerManager;
		_device = GetComponent(typeof(DeviceManager)) as DeviceManager;
		
	}
	

	void OnApplicationPause(bool state)
	{
		// Example: the game is running and the app goes to the background, so the game is paused
		// and then resumed on return. If the player had already paused, neither branch acts and
		// the game stays paused. _waspaused is tracked even when PauseOnFocuseLost is false.
		if(state == true)
		{ 
			//app is paused (a game paused already stays as it is)
			if(_paused == false)
			{
				_waspaused = true;
				if(PauseOnFocuseLost == true)
					SetPause(true);
			}
		}
		else
		{
			//app is resumed!
			if(_waspaused == true)
			{
				_waspaused = false;
				if(PauseOnFocuseLost == true)
					SetPause(false);
			}
		}
	}
	
	
	
	
	public void PopupRateApplication()
	{
		// The second argument is true on devices that iPadDevice does not report as tablets.
		XcodeBridge.main.ShowRateMessage(AppName, !Device.iPadDevice);
	}
	
	
	
	public bool isFirstRun()
	{
		return _run_count == 0;
	}
	
	
	public int getAppRunCount()
	{
		return _run_count;
	}
	
	
	public bool isGamePaused()
	{
		return _paused;
	}
	
	
	public void SetPause(bool state)
	{
		if(state == true)
		{
			//set game in pause mode
			_paused = true;
			if(TimeScalePause == true)
			{
				// The current scale is saved before it is zeroed so that resuming can restore it,
				// even if it was not 1.
				_time_scale = Time.timeScale;
				Time.timeScale = 0;
			}
			
			if(OnGamePause != null)
				OnGamePause();
			
		}
		else
		{
			//set game resume mode!
			_paused = false;
			if(TimeScalePause == true)
			{
				// Restores the value saved by the last SetPause(true).
				Time.timeScale = _time_scale;
			}
			if(OnGameResume != null)
				OnGameResume();
		}
	}
	
	
	
	public void SaveInternalSettings()
	{
		SoundManager.SaveSoundSettings();
		// The calibration is written only when SaveCalibrationSetting is on; sound settings are
		// always saved.
		if(SaveCalibrationSetting == true)
			Device.SaveCalibration();
	}
	
	
	
	
	public void OpenFacebookPage()
	{
		Application.OpenURL("http://m.facebook.com/" + FacebookPage);
	}
	
	public void OpenAppRatePage()
	{
		// Uses the platform-specific AppStoreID; on other platforms no page is opened.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + AppStoreID);
		else
			if(Application.platform == RuntimePlatform.Android)
			Application.OpenURL("market://details?id=" + AppStoreID);
	}
	
	
	public void OpenAppRatePage(string appid)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=" + appid);
		else
			if(Application.platform == RuntimePlatform.Android)
			Application.OpenURL("market://details?id=" + appid);
	}
	
	
	
	public void OpenAppStorePage(string id)
	{
		Application.OpenURL(GetAppStorePage(id));
	}
	
	
	
	public string GetAppStorePage(string id)
	{
		// Returns "UNKNOWN" off iOS and Android, and OpenAppStorePage then passes that string to
		// Application.OpenURL.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			return "http://itunes.apple.com/app/id" + id;
		else
			if(Application.platform == RuntimePlatform.Android)
			return "market://details?id=" + id;
		
		return "UNKNOWN";
	}
	
	
	
	
	public void OpenAppStorePage()
	{
		OpenAppStorePage(AppStoreID);
	}
	
	public void OpenFullVersionAppStorePage()
	{
		OpenAppStorePage(FullVersionStoreID);
	}
	
	
	public string GetFullVersionAppStorePage()
	{
		return GetAppStorePage(FullVersionStoreID);
	}
	
	
	public string GetLiteVersionAppStorePage()
	{
		return GetAppStorePage(LiteVersionStoreID);
	}
	
	
	
	
	public void SearchAppStore(string search)
	{
		// The search text is escaped with Uri.EscapeDataString, so spaces and symbols are
		// percent-encoded before they go into the query.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL("itms-apps://ax.search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=" + System.Uri.EscapeDataString(search));
		else
			if(Application.platform == RuntimePlatform.Android)
			Application.OpenURL("market://search?q=" + System.Uri.EscapeDataString(search));
	}
	
	
	public void OpenFullVersionGiftPage()
	{
		// Only iOS opens this page; other platforms do nothing.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL("http://solderex.example/online_data/giftapp.php?appid="+FullVersionStoreID);
	}
	
}
