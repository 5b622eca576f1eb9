/*
 * Wraps a Java object created from com.galvelio.SwarmAgent in a singleton that survives scene
 * loads. Each public method calls a static helper, which calls the Java method of matching name
 * through AndroidJavaObject.Call. initSwarm passes the inspector's SwarmAppID and SwarmAppAuth.
 */
using UnityEngine;

// Galvelio agent for the Swarm Android SDK: login, dashboard, leaderboards and achievements screens, score and unlock submits.
public class SwarmAgent : MonoBehaviour {

	private static SwarmAgent _reference;
	public static SwarmAgent main
	{
		get { return _reference; }
	}

	public int SwarmAppID;
	public string SwarmAppAuth;

	private AndroidJavaObject swarm;

	void Awake()
	{
		// The first instance is kept; any later one is destroyed and returns before creating a
		// Java object.
		if(_reference == null) 
		{
			DontDestroyOnLoad(gameObject);
			_reference = this;
		}else{
			Debug.LogWarning("Singleton classes can only have 1 instances.", this);
			DestroyObject(gameObject);
			return;
		}

		swarm = new AndroidJavaObject("com.galvelio.SwarmAgent");
	}


	static void __initSwarm(int appid, string appauth)
	{
		// The static helpers reach the Java object through _reference, so they depend on the first
		// instance's Awake having run.
		_reference.swarm.Call("initSwarm", appid, appauth);
	}
	static bool __isEnabled()
	{
		return _reference.swarm.Call<bool>("isEnabled");
	}
	static bool __isLoggedIn()
	{
		return _reference.swarm.Call<bool>("isLoggedIn");
	}
	static void __showDashboard()
	{
		_reference.swarm.Call("ShowDashboard");
	}
	static void __showLeaderboards()
	{
		_reference.swarm.Call("ShowLeaderboards");
	}
	static void __showAchievements()
	{
		_reference.swarm.Call("ShowAchievements");
	}
	static void __submitScore(int leaderboardid, float score)
	{
		_reference.swarm.Call("SubmitScore", leaderboardid, score);
	}
	static void __unlockAchievement(int achievementid)
	{
		_reference.swarm.Call("UnlockAchievement", achievementid);
	}

	public void initSwarm()
	{
		__initSwarm(SwarmAppID, SwarmAppAuth);
	}
	public bool isEnabled()
	{
		return __isEnabled();
	}
	public bool isLoggedIn()
	{
		return __isLoggedIn();
	}
	public void ShowDashboard()
	{
		__showDashboard();
	}
	public void ShowLeaderboards()
	{
		__showLeaderboards();
	}
	public void ShowAchievements()
	{
		__showAchievements();
	}
	public void SubmitScore(int leaderboardid, float score)
	{
		__submitScore(leaderboardid, score);
	}
	public void UnlockAchievement(int achievementid)
	{
		__unlockAchievement(achievementid);
	}
}
