/*
 * Singleton, kept across scenes, that forwards session, user-info and story-sharing requests to an
 * Android-side Facebook object. Each request stores its callback under a new integer handle and
 * passes that id to native code. When native code reports back through Droid_FacebookAgentEvent as
 * JSON, the matching callback runs once and is removed. A GrabbedUserInfo result also fills Name,
 * Location, Birthday and Gender. Awake must create the Java object before any request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FacebookAgent : MonoBehaviour {
	
	private static FacebookAgent _reference;
	public static FacebookAgent instance
	{
		get { return _reference; }
	}

	public delegate void HandleFacebookAgentEvent(FacebookAgentEvent e, string data);

	public string AndroidFacebookAppID;
	
	private AndroidJavaObject facebook;
	
	public string[] Permissions;

	


	
	/// <summary>
	/// Pending callbacks keyed by handle id; handle_indexer only grows, so each request gets an id
	/// not used before.
	/// </summary>
	private Dictionary<int,HandleFacebookAgentEvent> handles = new Dictionary<int, HandleFacebookAgentEvent>();
	private int handle_indexer = 0;

	void Awake()
	{
		if(_reference == null) 
		{
			DontDestroyOnLoad(gameObject);
			_reference = this;
		}else{
			Debug.LogWarning("Singleton classes can only have 1 instances.", this);
			DestroyObject(gameObject);
			return;
		}

		// The app id and this GameObject's name are handed to the native side at init.
		facebook = new AndroidJavaObject("com.galvelio.FacebookAgent");
		facebook.Call("initFacebookAgent",AndroidFacebookAppID, gameObject.name);
	}
	
	static void __openSession(int hid, string jsonpermissions)
	{
		_reference.facebook.Call("OpenSession", hid, jsonpermissions);
	}
	static void __closeSession(int hid)
	{
		_reference.facebook.Call("CloseSession", hid);
	}
	static void __grabUserInfo(int hid)
	{
		_reference.facebook.Call("GrabUserInfo", hid);
	}
	static bool __isSessionOpen()
	{
		return _reference.facebook.Call<bool>("isSessionOpen");
	}
	static void __shareStory(int hid, string jsonparams)
	{
		_reference.facebook.Call("ShareStory",hid, jsonparams);
	}
	static void __tryOpenningSession(int hid)
	{
		_reference.facebook.Call("TryOpenningSession", hid);
	}
	
	public void OpenSession(HandleFacebookAgentEvent handle)
	{
		// Permissions are sent as a JSON array string.
		ArrayList items = new ArrayList(Permissions);
		__openSession(makeHandler(handle), MiniJSON.JsonEncode(items) );
	}
	public void CloseSession(HandleFacebookAgentEvent handle)
	{
		__closeSession(makeHandler(handle));
	}
	public void GrabUserInfo(HandleFacebookAgentEvent handle)
	{
		__grabUserInfo(makeHandler(handle));
	}
	public void ShareStory(string title, string link,string picture_url, string caption, string description, HandleFacebookAgentEvent handle)
	{
		// Story fields are sent as one JSON object with the keys name, link, picture, caption and
		// description.
		Hashtable hash = new Hashtable();
		hash["name"] = title;
		hash["link"] = link;
		hash["picture"] = picture_url;
		hash["caption"] = caption;
		hash["description"] = description;

		__shareStory(makeHandler(handle), MiniJSON.JsonEncode(hash));

	}
	public void TryOpenningSession(HandleFacebookAgentEvent handle)
	{
		__tryOpenningSession(makeHandler(handle));
	}

	public bool isSessionOpen{
		get{ return __isSessionOpen();   }
	}

	public string Name{
		private set;
		get;
	}
	public string Location{
		private set;
		get;
	}
	public string Birthday{
		private set;
		get;
	}
	public string Gender{
		private set;
		get;
	}

	void OnApplicationPause(bool pause)
	{
	}


	/// <summary>
	/// Returns the id just stored: with handle_indexer at 3 the callback is stored under 3 and the
	/// counter becomes 4. A null callback is stored too and is simply not invoked later.
	/// </summary>
	int makeHandler(HandleFacebookAgentEvent handle)
	{
		handles.Add(handle_indexer, handle);
		handle_indexer++;
		return handle_indexer-1;
	}
	static void iOS_FacebookAgentEvent(int hid, int eid, string data)
	{
		// Unknown ids are only logged; a known id is removed after one event, so a second event
		// for the same id is only logged.
		if(	_reference.handles.ContainsKey(hid) ){
			if(eid == (int)FacebookAgentEvent.GrabbedUserInfo){
				Hashtable hash = (Hashtable)MiniJSON.JsonDecode(data);
				_reference.Name = hash.ContainsKey("name") ? hash["name"].ToString() : string.Empty;
				// Location is the name field of the nested location object; keys that are absent
				// give empty strings.
				_reference.Location = hash.ContainsKey("location") ? ((Hashtable)hash["location"])["name"].ToString() : string.Empty;
				_reference.Birthday = hash.ContainsKey("birthday") ? hash["birthday"].ToString() : string.Empty;
				_reference.Gender   = hash.ContainsKey("gender")   ? hash["gender"].ToString()   : string.Empty;
				Debug.Log("Facebook Agent User: " + _reference.Name + " , " + _reference.Location + " , " + _reference.Birthday + " , " + _reference.Gender);
			}
			HandleFacebookAgentEvent hfae =  _reference.handles[hid];
			if( hfae != null){
				hfae((FacebookAgentEvent)eid, data);
			}
			_reference.handles.Remove(hid);

		}else{
			Debug.Log("Facebook Handle with ID: " + hid + " could not be found!");
		}
	}
	void Droid_FacebookAgentEvent(string jsondata)
	{
		Debug.Log("Android Facebook Event: " + jsondata);
		// Expects numeric ID (event) and HandleID fields; Data is optional and defaults to an
		// empty string.
		Hashtable hash = (Hashtable)MiniJSON.JsonDecode(jsondata);
		int evt = int.Parse(hash["ID"].ToString());
		int hid = int.Parse(hash["HandleID"].ToString());
		string data = hash.Contains("Data")? hash["Data"].ToString() : string.Empty;
		iOS_FacebookAgentEvent(hid, evt, data);
	}
}
