/*
 * Turns a leaderboard name into its numeric id and submits a score under it through
 * SwarmAgent.main. The single instance can be reached through the static main once its Awake has
 * run.
 */
using UnityEngine;

// Posts scores to the online leaderboards: a LeaderboardIDMap name goes to Swarm under its numeric id.
public class LeaderboardManager : MonoBehaviour {

	private static LeaderboardManager refrence;

	public static LeaderboardManager main{
		get { return refrence; }
	}

	void Awake () {
		refrence = this;
	}

	public void ReportElement(string leaderboardName, int score)
	{
		string id = IDOf(leaderboardName);
		// IDOf returns null for a name it doesn't know, and int.Parse(null) then throws
		// ArgumentNullException before anything is submitted.
		SwarmAgent.main.SubmitScore(int.Parse(id), score);
	}

	private static string IDOf(string leaderboardName)
	{
		if(leaderboardName == LeaderboardIDMap.EvilsAttack)	return LeaderboardIDMap.EvilsAttackID;
		if(leaderboardName == LeaderboardIDMap.CurrentScore)	return LeaderboardIDMap.CurrentScoreID;
		if(leaderboardName == LeaderboardIDMap.GameFinish)	return LeaderboardIDMap.GameFinishID;
		if(leaderboardName == LeaderboardIDMap.BroomStick)	return LeaderboardIDMap.BroomStickID;
		if(leaderboardName == LeaderboardIDMap.AllStars)	return LeaderboardIDMap.AllStarsID;
		if(leaderboardName == LeaderboardIDMap.SwitchLights)	return LeaderboardIDMap.SwitchLightsID;
		if(leaderboardName == LeaderboardIDMap.Candies)	return LeaderboardIDMap.CandiesID;
		return null;
	}
}
