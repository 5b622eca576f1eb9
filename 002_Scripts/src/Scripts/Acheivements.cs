using UnityEngine;

// The achievement store: keeps each achievement's percent in PlayerPrefs and reports the unlocks to Swarm.
public class Acheivements : MonoBehaviour
{
	string Key(AchievementIDs id)
	{
		return "Achievement" + (int)id;
	}

	public bool isAchievementUnlocked(AchievementIDs id)
	{
		return PlayerPrefs.GetInt(Key(id), 0) >= 100;
	}

	public void ReportAhievement(AchievementIDs id, int percent)
	{
		PlayerPrefs.SetInt(Key(id), percent);

		if (percent >= 100)
			SwarmAgent.main.UnlockAchievement((int)id);
	}

	public void ResetSavedData()
	{
		for (int i = 0; i < (int)AchievementIDs.LAST_ACHIEV_ID; i++)
			PlayerPrefs.DeleteKey(Key((AchievementIDs)i));
	}
}
