/*
 * Describes ad banners and drives an Android-side ad object through JNI calls. AdmobBanner holds
 * each banner's settings and turns a magnet (screen edge or corner) into a pixel position.
 * AdmobAgent is a singleton that persists across scenes. In Awake it creates the Java object,
 * initializes it with its GameObject name, then registers and configures every entry in AdBanners
 * and enables those marked for autoload. Later calls find banners by Name and forward to the Java
 * object. Events arrive as JSON at Droid_AdmobBannerEvent and are raised again through
 * onAdmobBannerEvent. The static helpers all go through _reference, so Awake must run first.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Per-banner settings edited in the Inspector; Name is the key for every lookup and native call,
/// and findBanner returns the first banner with a matching name.
/// </summary>
[Serializable]
public class AdmobBanner{
	public string Name;
	public Vector2 Position;
	public AdmobBannerSize Size;
	public Vector2 SmartBannerSize;
	public string BannerID;
	public int RefreshRate = 60;
	public bool AutoRefresh = true;
	public BannerPositionMagnet Magnet;
	public bool AutoloadOnStart;

	/// <summary>
	/// Constructors without a position set the magnet to TopCenter so that CalculatePosition places
	/// the banner; the one taking a position sets None so that the given position is kept.
	/// </summary>
	public AdmobBanner(string name, string bannerid)
	{
		this.Name = name;
		this.BannerID = bannerid;
		this.Size = AdmobBannerSize.Banner;
		this.Magnet = BannerPositionMagnet.TopCenter;
	}
	public AdmobBanner(string name, string bannerid, AdmobBannerSize size)
	{
		this.Name = name;
		this.BannerID = bannerid;
		this.Size = size;
		this.Magnet = BannerPositionMagnet.TopCenter;
	}
	public AdmobBanner(string name, string bannerid, AdmobBannerSize size, Vector2 position)
	{
		this.Name = name;
		this.BannerID = bannerid;
		this.Size = size;
		this.Position = position;
		this.Magnet = BannerPositionMagnet.None;
	}
	/// <summary>
	/// Position stays zero here and is filled in by CalculatePosition unless magnet is None.
	/// </summary>
	public AdmobBanner(string name, string bannerid, AdmobBannerSize size, BannerPositionMagnet magnet)
	{
		this.Name = name;
		this.BannerID = bannerid;
		this.Size = size;
		this.Magnet = magnet;
	}


	/// <summary>
	/// Both flags are asked of the native side through the agent singleton on every read and are
	/// not cached here.
	/// </summary>
	public bool isActive{
		get{ return AdmobAgent.instance.isBannerActive(Name);  }
	}
	public bool isVisible{
		get{ return AdmobAgent.instance.isBannerVisible(Name);  }
	}
	/// <summary>
	/// Set to the error text of a failed-ad event just before listeners are told.
	/// </summary>
	public string LastErrorMessage{get;set;}

	/// <summary>
	/// ls means landscape. On iOS the screen size is fixed per device in points and swapped for
	/// landscape; on Android it is the display's pixel size; every other platform keeps a zero
	/// size.
	/// </summary>
	public void CalculatePosition(bool ls)
	{
		if(Magnet == BannerPositionMagnet.None)return;

		Vector2 ScreenSize = Vector2.zero;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(SystemInfo.deviceModel.Contains("iPad")){
				ScreenSize = new Vector2(768.0f, 1024.0f); 
			}else {
				ScreenSize = new Vector2(320.0f, 480.0f); 
			}
			if(ls){
				float width = ScreenSize.x;
				ScreenSize.x = ScreenSize.y;
				ScreenSize.y = width;
			}
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			ScreenSize = new Vector2(AndroidDisplay.WidthPixels, AndroidDisplay.HeightPixels); 
		}


		// A zero SmartBannerSize is filled once from the Android display width, with a height of
		// 32 for SmartLandscape or 50 otherwise, and is then kept for later calls.
		if( SmartBannerSize == Vector2.zero )SmartBannerSize = new Vector2(AndroidDisplay.WidthPixels, Size == AdmobBannerSize.SmartLandscape ? 32.0f : 50.0f);
		Vector2 bannerSize = (Size == AdmobBannerSize.SmartLandscape || Size == AdmobBannerSize.SmartPortrait ) ? SmartBannerSize :   BannerSize(ls,Size);
		
		
		// Example: a 320x50 Banner with a BottomRight magnet on a portrait 320x480 iPhone gets y =
		// 480-50 = 430 and x = 320-320 = 0; with TopCenter on a landscape iPad (1024x768) it gets
		// x = (1024-320)/2 = 352 and y = 0.
		if(Magnet == BannerPositionMagnet.BottomCenter || 
		   Magnet == BannerPositionMagnet.BottomLeft   || 
		   Magnet == BannerPositionMagnet.BottomRight)
		{
			Position.y = ScreenSize.y - bannerSize.y;
		}else{
			Position.y = 0.0f;


		}
		
		if(Magnet == BannerPositionMagnet.BottomCenter || 
		   Magnet == BannerPositionMagnet.TopCenter)
		{
			Position.x = (ScreenSize.x-bannerSize.x) / 2.0f;
		}else if(Magnet == BannerPositionMagnet.BottomLeft||
		   		 Magnet == BannerPositionMagnet.TopLeft)
		{
			Position.x = 0.0f;
		}else {
			// Every magnet not handled above is aligned to the right edge.
			Position.x = ScreenSize.x - bannerSize.x;
		}
		Debug.Log("Banner " + Name + " is in position: " + Position);
	}
	
	/// <summary>
	/// Standard formats have fixed sizes. Smart sizes are known only on iOS, split by whether the
	/// model name starts with iPh or iPo. On other platforms smart sizes, like any unlisted size,
	/// return Vector2.zero. ls does not change the result.
	/// </summary>
	public static Vector2 BannerSize(bool ls, AdmobBannerSize size)
	{
		switch(size)
		{
		case AdmobBannerSize.Banner:
			return new Vector2(320.0f, 50.0f);
		case AdmobBannerSize.FullBanner:
			return new Vector2(468.0f, 60.0f);
		case AdmobBannerSize.MediumRectangle:
			return new Vector2(300.0f, 250.0f);
		case AdmobBannerSize.Leaderboard:
			return new Vector2(728.0f, 90.0f);
		case AdmobBannerSize.SmartLandscape:
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				if(SystemInfo.deviceModel.StartsWith("iPh") ||
				   SystemInfo.deviceModel.StartsWith("iPo")){
					return new Vector2(480.0f, 32.0f);
				}else{
					return new Vector2(1024.0f, 90.0f);
				}

			}
			break;
		case AdmobBannerSize.SmartPortrait:
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				if(SystemInfo.deviceModel.StartsWith("iPh") ||
				   SystemInfo.deviceModel.StartsWith("iPo")){
					return new Vector2(320.0f, 50.0f);
				}else{
					return new Vector2(768.0f, 90.0f);
				}
				
			}
			break;
		}
		return Vector2.zero;
	}
}

/// <summary>
/// Singleton bridge between banner settings and the native ad object, with the Inspector-set
/// orientation flag and banner list it uses when placing banners.
/// </summary>
public class AdmobAgent : GalvelioPlugin {

	public delegate void HandleAdmobBannerEvent(AdmobBanner banner, AdmobBannerEvent ev);
	
	public event HandleAdmobBannerEvent onAdmobBannerEvent;

	private static AdmobAgent _reference;
	public static AdmobAgent instance
	{
		get { return _reference; }
	}

	private AndroidJavaObject admob;
	
	public bool UseCoreLocation;
	
	public bool isLandscape;
	public AdmobBanner[] AdBanners;

	void Awake()
	{
		// The first instance survives scene loads; any later instance destroys its own GameObject
		// and returns before touching the native side.
		if(_reference == null) 
		{
			DontDestroyOnLoad(gameObject);
			_reference = this;
		}else{
			Debug.LogWarning("Singleton classes can only have 1 instances.", this);
			DestroyObject(gameObject);
			return;
		}

		// The Java object must exist and be initialized before any banner is created, because
		// every static helper below calls through it.
		admob = new AndroidJavaObject("com.galvelio.AdmobAgent");
		__initGalvelioAdmob();
		// Positions are resolved before CreateBanner so that banners using a magnet are created at
		// their computed coordinates; only banners with AutoloadOnStart are enabled here.
		for( int i = 0; i < AdBanners.Length; i++)
		{
			AdBanners[i].CalculatePosition(isLandscape);
			__createBanner(AdBanners[i].Name, AdBanners[i].BannerID, AdBanners[i].Position.x, 
			               AdBanners[i].Position.y, (int)AdBanners[i].Size, AdBanners[i].RefreshRate);
		    __setAutoRefresh(AdBanners[i].Name, AdBanners[i].AutoRefresh);
			if(AdBanners[i].AutoloadOnStart){
				__setEnabled(AdBanners[i].Name, true);
			}
		}
	}

	void Start()
	{
		SetRequestLocationWithGPS();
	}


	static void __initGalvelioAdmob()
	{
		_reference.admob.Call("initAdmob",_reference.gameObject.name);
	}
	static void __createBanner(string name, string id,float x, float y, int size, int rate)
	{
		// Coordinates are cut to whole pixels for the native call; 352.7 becomes 352.
		_reference.admob.Call("CreateBanner", name, id, (int)x, (int)y, size, rate);
	}
	static void __setEnabled(string banner, bool status)
	{
		_reference.admob.Call("SetBannerStatus", banner, status);
	}
	static void __setAutoRefresh(string banner, bool status)
	{
		_reference.admob.Call("SetBannerAutoRefresh", banner, status);
	}
	static void __setVisible(string banner, bool status)
	{
		_reference.admob.Call("SetBannerVisible", banner, status);
	}
	static void __setPosition(string banner, int x, int y)
	{
		_reference.admob.Call("SetBannerPosition",banner, x, y);
	}
	static void __setGender(int gender)
	{
		_reference.admob.Call("SetGender",gender);
	}
	static void __setBirthday(string birthday)
	{
		_reference.admob.Call("SetBirthday",birthday);
	}
	static void __setLocationWithDescription(string location)
	{
		_reference.admob.Call("SetLocation",location);
	}
	static void __setLocationWithGPS()
	{
		_reference.admob.Call("SetLocationWithGPS");
	}
	static void __refreshAllActiveBanners()
	{
		_reference.admob.Call("RefreshAllActiveBanners");
	}
	static bool __isVisible(string name)
	{
		return _reference.admob.Call<bool>("isBannerVisible",name);
	}
	static bool __isActive(string name)
	{
		return _reference.admob.Call<bool>("isBannerActive",name);
	}

	/// <summary>
	/// Unknown names are logged by findBanner and then ignored; the two queries below skip this
	/// lookup and pass any name straight to the native side.
	/// </summary>
	public void SetBannerVisible(string name, bool visible){
		AdmobBanner bnr = findBanner(name);
		if(bnr != null){
			__setVisible(name, visible);
		}
	}
	public bool isBannerVisible(string name){
		return __isVisible(name);
	}
	public bool isBannerActive(string name)
	{
		return __isActive(name);
	}
	public void SetBannerAutoRefresh(string name, bool status)
	{
		AdmobBanner bnr = findBanner(name);
		if(bnr != null){
			__setAutoRefresh(name, status);
		}
	}
	public void SetBannerStatus(string name, bool active)
	{
		AdmobBanner bnr = findBanner(name);
		if(bnr != null){
			__setEnabled(bnr.Name, active);
		}
	}
	/// <summary>
	/// Explicit coordinates clear the magnet, so a later CalculatePosition returns early and keeps
	/// these coordinates.
	/// </summary>
	public void SetBannerPosition(string name, int x, int y)
	{
		AdmobBanner bnr = findBanner(name);
		if(bnr != null){
			bnr.Position = new Vector2(x, y);
			bnr.Magnet = BannerPositionMagnet.None;
			__setPosition(name, x, y);
			Debug.Log("Setting Banner: " + name + " to position: " + bnr.Position);
		}
	}
	/// <summary>
	/// Recomputes the position from the new magnet using the agent's current isLandscape flag
	/// before sending it to the native side.
	/// </summary>
	public void SetBannerPosition(string name, BannerPositionMagnet magnet)
	{
		AdmobBanner bnr = findBanner(name);
		if(bnr != null){
			bnr.Magnet = magnet;
			bnr.CalculatePosition(isLandscape);
			__setPosition(name, (int)bnr.Position.x, (int)bnr.Position.y);
			Debug.Log("Setting Banner: " + name + " to position: " + bnr.Position);
		}
	}
	public Vector2 GetBannerPosition(string name)
	{
		AdmobBanner bnr = findBanner(name);
		// (-1,-1) marks a name that matches no banner.
		return bnr == null ? new Vector2(-1.0f, -1.0f) : bnr.Position;
	}
	public AdmobBannerSize GetBannerSize(string name)
	{
		AdmobBanner bnr = findBanner(name);
		// An unknown name reports the Banner size.
		return bnr == null ? AdmobBannerSize.Banner : bnr.Size;
	}
	private AdmobBanner findBanner(string name)
	{
		foreach(AdmobBanner bnr in AdBanners)
		{
			if(bnr.Name == name){
				return bnr;
			}
		}
		Debug.LogWarning("Banner: " + name + " could not be found!");
		return null;
	}
	public void RefreshAllActiveBanners()
	{
		__refreshAllActiveBanners();
	}

	public void SetRequestLocationWithGPS()
	{
		__setLocationWithGPS();
	}

	/// <summary>
	/// The birthday is passed on as given. Gender maps "male"/"Male" to 10, "female"/"Female" to
	/// 20, and anything else, including other casings, to 0.
	/// </summary>
	public void SetRequestOptions(string birthday, string gender)
	{
		Birthday = birthday;
		__setBirthday(birthday);

		if(gender == "male" || gender == "Male"){
			Gender = gender;
			__setGender(10);
		}else if(gender == "female" || gender=="Female"){
			Gender = gender;
			__setGender(20);
		}else {
			Gender = "Uknown";
			__setGender(0);
		}

		Debug.Log("set: " + birthday + " <> " + gender);

	}

	/// <summary>
	/// Applies birthday and gender first, then the free-text location.
	/// </summary>
	public void SetRequestOptions(string birthday, string gender, string location)
	{
		SetRequestOptions(birthday, gender);
		this.Location = location;
		__setLocationWithDescription(location);

	}

	public string Gender{
		get;
		private set;
	}
	public string Birthday{
		get;
		private set;
	}
	public string Location{
		get;
		private set;
	}


	public override string Version {
		get {
			return "1.0";
		}
	}
	
	public override string DeveloperName {
		get {
			return "Jordan Sample";
		}
	}
	
	public override string Description {
		get {
			return "Admob Advertisement.";
		}
	}
	
	public override string PluginName {
		get {
			return "Admob";
		}
	}

	/// <summary>
	/// Raises the event only when there is a listener and the banner name is known; the int id is
	/// cast directly to AdmobBannerEvent.
	/// </summary>
	private static void iOS_AdmobBannerEvent(string banner, int eventid)
	{
		if(_reference.onAdmobBannerEvent != null){
			AdmobBanner bnr = _reference.findBanner(banner);
			if(bnr != null){
				_reference.onAdmobBannerEvent(bnr,(AdmobBannerEvent)eventid);
			}
		}
	}
	/// <summary>
	/// The error is stored on the banner even when nobody listens, then reported as FaildReceiveAd.
	/// </summary>
	private static void iOS_AdmobBannerError(string banner, string error)
	{
		AdmobBanner bnr = _reference.findBanner(banner);
		if(bnr != null){
			bnr.LastErrorMessage = error;
			if(_reference.onAdmobBannerEvent != null){
				_reference.onAdmobBannerEvent(bnr, AdmobBannerEvent.FaildReceiveAd);
			}
		}
	}

#region Android Protocol
	/// <summary>
	/// Reads the keys Banner and Event, plus Error on a failure or BannerWidth and BannerHeight on
	/// a received ad; a missing Event becomes 1. Parse and cast exceptions are caught and logged,
	/// so a malformed message is dropped.
	/// </summary>
	void Droid_AdmobBannerEvent(string json_data)
	{
		Debug.Log("Droid Banner Event: " + json_data);
		Hashtable hash = (Hashtable)MiniJSON.JsonDecode(json_data);
		if(hash != null)
		{
			try{
				string banner = hash.Contains("Banner")      ? hash["Banner"].ToString(): "UNKNOWN";
				int evt     = hash.Contains("Event")       ? int.Parse(hash["Event"].ToString()) : 1;
				
				Debug.Log("Event: " + (AdmobBannerEvent)evt + " for banner: " + banner);
				if(evt == (int)AdmobBannerEvent.FaildReceiveAd){
					string error 	= hash.Contains("Error")     ? hash["Error"].ToString(): "UNKNOWN";
					// A failure schedules a retry in 20 seconds before the failure is reported to
					// listeners.
					StartCoroutine(waitAndRequestForNewAdvertise(banner, 20.0f));
					iOS_AdmobBannerError (banner,error);
				}else{
					if(evt == (int)AdmobBannerEvent.DidReceiveAd)
					{
						int width = int.Parse( hash["BannerWidth"].ToString() );
						int height = int.Parse( hash["BannerHeight"].ToString() );
						Debug.Log("Banner Received With Size: " + width + " : " + height);
					}
					iOS_AdmobBannerEvent(banner, evt);
				}
			}catch(Exception exp)
			{
				Debug.Log("Exp: " +  exp.Message + " :: " + exp.StackTrace);
			}
		}
	}
	/// <summary>
	/// After the wait the banner is enabled again only if the native side still reports it active,
	/// so a banner switched off during the wait stays off.
	/// </summary>
	System.Collections.IEnumerator waitAndRequestForNewAdvertise(string banner, float wait)
	{
		yield return new WaitForSeconds(wait);
		AdmobBanner bnr = findBanner( banner );
		if(bnr != null){
			if( bnr.isActive	){
				SetBannerStatus(bnr.Name, true);
			}
		}
	}
#endregion
}
