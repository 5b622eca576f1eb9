/*
 * Sends asynchronous URL requests through a Java bridge object and routes each reply to the
 * callback registered for that request. RequestASyncData gives each request an integer id, stores
 * its callback in handles, and calls getAsynchData on the bridge. Droid_URLConnection_Responde
 * decodes a JSON reply and passes it to iOS_URLConnection_Responde, which looks up the callback,
 * drops it on a final event and invokes it. Awake must run before any request, because it sets the
 * static reference and creates the bridge.
 */
using UnityEngine;
using System.Collections;


public class URLConnection : MonoBehaviour {
	
	public delegate void HandleASyncDataEvent(URLConnectionEvent ev, string data);
	
	private static URLConnection refrence;
	
	/// <summary>
	/// Maps each request id to its callback; an entry is removed only when that request reports
	/// completion or failure.
	/// </summary>
	private Hashtable handles = new Hashtable();
	private int handles_id_counter = 0;
	
	private AndroidJavaObject bridge;
	
	
	
	public static URLConnection main
	{
		get{return refrence;}
	}
	
	
	
	static void __getAsynchData(string url, int handle_id)
	{
		refrence.bridge.Call("getAsynchData", url, handle_id);
	}
	
	
	
	void Awake()
	{
		refrence = this;
		
		bridge = new AndroidJavaObject("nemo.Unity3DURLConnection");
		
	}
	
	
	public void RequestASyncData(string url, HandleASyncDataEvent handle)
	{
		
		// Post-increment: the first request gets id 0, the next gets 1, and so on.
		int request_handle = handles_id_counter++;
		// The callback is stored before the bridge call so that it exists when a reply comes back;
		// if the call throws, it is removed again and the callback gets ConnectionFailed with the
		// exception message.
		handles.Add(request_handle, handle);
		
		try
		{
			URLConnection.__getAsynchData(url, request_handle);
		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.Message);
			handles.Remove(request_handle);
			if(handle != null)
				handle(URLConnectionEvent.ConnectionFailed, e.Message);
		}	
	}
	
	
	static void iOS_URLConnection_Responde(int event_id, string data, int handle_id)
	{		
		// The Hashtable indexer returns null for an unknown id, so a reply for a finished request
		// calls no callback.
		HandleASyncDataEvent passto = refrence.handles[handle_id] as HandleASyncDataEvent;
		// Other event ids leave the entry in place, so one request can deliver several events
		// before it ends.
		if(event_id == (int)URLConnectionEvent.ConnectionCompleted || event_id == (int)URLConnectionEvent.ConnectionFailed)
			refrence.handles.Remove(handle_id);
		
		if(passto != null)
		{
			passto( (URLConnectionEvent)event_id, data);
		}
	}
	
	
	void Droid_URLConnection_Responde(string args)
	{
		
		Debug.Log("URLConnection::: " + args);
		
		// The reply must be a JSON object with Event, Response and ID keys; Event and ID must
		// parse as integers.
		Hashtable dict = (Hashtable)MiniJSON.JsonDecode(args);	
		
		iOS_URLConnection_Responde( int.Parse( dict["Event"].ToString() ), dict["Response"].ToString(), int.Parse(dict["ID"].ToString()) );
	}

}
