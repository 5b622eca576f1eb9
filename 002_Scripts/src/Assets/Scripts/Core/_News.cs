/*
 * Asks a remote news endpoint at startup whether there is news newer than the last-seen stamp and
 * keeps the answer in GotNews. MarkNewsVisited then saves the latest stamp in PlayerPrefs and
 * opens the news page in a window sized for the platform. Awake only stores the instance in main,
 * so it must run before other scripts read main. The request callback runs later and fills GotNews
 * and LatestAppNews, which MarkNewsVisited uses.
 */
using UnityEngine;

public class _News : MonoBehaviour {

	private static _News refrence;

	public static _News main{
		get { return refrence; }
	}
	public Transform NewsBadge;

	/// <summary>
	/// PlayerPrefs key for the stamp of the last news the player opened; it is sent with every
	/// check and replaced by LatestAppNews on a visit.
	/// </summary>
	public static string PPPLastNews = "PPNewsVisited";
	private bool got_news = false;
	private string LatestAppNews;
	
	// Use this for initialization
	void Awake () {
		refrence = this;
	}

	void Start () {
		CheckForNews();


	}

	public void CheckForNews()
	{
		// With no saved stamp a fixed old default is sent, so a first run is compared against a
		// date older than any news.
		string LastNews =  PlayerPrefs.GetString(PPPLastNews,"2010-01-01 12:12:21");
		URLConnection.main.RequestASyncData( "http://news.example/online_data/news.php?job=any&appid=" 
		                                   + SharedManager.main.AppStoreID + "&news=" + LastNews + "&uid=" 
		                                   + SystemInfo.deviceUniqueIdentifier ,
		                                   (ev, data) => 
		                                     {
												if(ev == URLConnectionEvent.ConnectionCompleted)
												{
													Debug.Log("News Responde: " + data);
													// Any reply beginning with "yes" counts as news; any
													// other reply sets GotNews to false.
													GotNews = data.StartsWith("yes");
													if(GotNews){
														// Takes the text between the first <latest> and
														// </latest> tags; for "yes<latest>X</latest>" start
														// is 3+8 = 11 and end is 12, so LatestAppNews
														// becomes "X".
														int start = data.IndexOf("<latest>", 0) + "<latest>".Length;
														int end = data.IndexOf("</latest>", 0);
														LatestAppNews = data.Substring(start, end - start);
														Debug.Log ("Latest News Found On: " + LatestAppNews);
													}
												}
		                                     });
	}
	public void MarkNewsVisited()
	{
		// The stamp is saved only when a check reported news, so opening the page without news
		// leaves the stored stamp as it was.
		if(GotNews)
		{
			GotNews = false;
			PlayerPrefs.SetString(PPPLastNews, LatestAppNews);
		}
		XcodeBridge.main.OpenURL("http://news.example/online_data/news.php?job=open&appid=" + SharedManager.main.AppStoreID + "&uid=" + SystemInfo.deviceUniqueIdentifier,
		                         "SpiderWay News & Events",
		                         NewsWindowRect);
	}

	public Rect NewsWindowRect{
		get{

			// iOS uses fixed windows centred horizontally: 350x280 at x = (480-350)/2 = 65, or on
			// iPad 600x400 at x = (1024-600)/2 = 212.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Rect iwindow = new Rect(0.5f*(480.0f-350.0f),20.0f, 350.0f, 280.0f);
				if(SharedManager.Device.iPadDevice){
					iwindow = new Rect(0.5f*(1024.0f-600.0f),180.0f+4.0f,600f, 400.0f);
				}
				return iwindow;

			}else if(Application.platform == RuntimePlatform.Android){
				// Android takes two thirds of the display and centres it; a 1200x900 display gives
				// an 800x600 window at (200,150).
				Vector2 size = new Vector2(AndroidDisplay.WidthPixels, AndroidDisplay.HeightPixels);
				Vector2 scale = (size*2.0f)/3.0f;
				return new Rect((size.x - scale.x) *0.5f, (size.y - scale.y)*0.5f,scale.x, scale.y);
			}



			// Every other platform gets an empty rectangle.
			return new Rect(0,0,0,0);
		}
	}

	public bool GotNews{
		get { return got_news; }
		set {
			got_news = value;
		}
	}
}
