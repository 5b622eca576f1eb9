/*
 * Holds seven leaderboard entries as static read-only string properties: for each, an ID property
 * returning a numeric string and a name property returning the entry's name. Nothing links a pair
 * in code beyond their matching names, so callers must pick both sides.
 */
using UnityEngine;

public static class LeaderboardIDMap  {
	
	public static string EvilsAttackID
	{
		get{ return "2201";}
	}
	public static string EvilsAttack
	{
		get{ return "EvilsAttack";}
	}


	public static string CurrentScoreID
	{
		get{ return "2195";}
	}
	public static string CurrentScore
	{
		get{ return "CurrentScore";}
	}


	public static string GameFinishID
	{
		get{ return "2197";}
	}
	public static string GameFinish
	{
		get{ return "GameFinish";}
	}
	

	public static string BroomStickID
	{
		get{ return "2207";}
	}
	public static string BroomStick
	{
		get{ return "BroomStick";}
	}

	public static string AllStarsID
	{
		get{ return "2199";}
	}
	public static string AllStars
	{
		get{ return "AllStars";}
	}

	public static string SwitchLightsID
	{
		get{ return "2203";}
	}
	public static string SwitchLights
	{
		get{ return "SwitchLights";}
	}

	public static string CandiesID
	{
		get{ return "2205";}
	}
	public static string Candies
	{
		get{ return "Candies";}
	}
}
