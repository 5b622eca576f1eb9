/*
 * Fills one details panel for a minigame: it shows the matching icon, then either the title, high
 * score and best time from GameplayFlow, or a locked message.
 */
using UnityEngine;

public class MinigameDetailsTablet : MonoBehaviour {

	public TextMesh minigameTitle;
	public TextMesh highscore;
	public TextMesh besttime;
	public GameObject[] icons;
	public GameObject playButtonGameObject;
	
	public void Activate (MiniGameType minigame, bool locked) {
		
		for (int i = 0; i < icons.Length; i++)
			icons[i].SetActiveRecursively(i == (int)minigame);
		
		// The icon for Final is picked before this remap, but its title and records come from the
		// BroomStick entry.
		if (minigame == MiniGameType.Final)
			minigame = MiniGameType.BroomStick;
		
		minigameTitle.text = GameController.Main.minigames.miniGames[(int)minigame].Title;		
		if (!locked) {
			highscore.text = "highest score: " + GameplayFlow.Main.GetMinigameHighScore(minigame);
			float bestTime = GameplayFlow.Main.GetMinigameBestTime(minigame);
			// Example: 125.7 seconds shows as 2 min 5 sec, with the fraction truncated.
			int minute = (int)(bestTime/60);
			int second = (int)(bestTime%60);
			besttime.text = string.Format("best time: {0} min {1} sec", minute, second);
		}
		else {
			highscore.text = "This minigame is still locked.";
			besttime.text = "Unlock it by progress in main game.";
		}
	}
}
