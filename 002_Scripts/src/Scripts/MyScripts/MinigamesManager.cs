/*
 * Drives a board of five minigame slots and some blinking eyes. Refresh reads each slot's lock
 * state from achievements 34 to 38 in order, shows its icon, enables its collider only when
 * unlocked and writes its texts. Update then toggles each eye on its own period.
 */
using UnityEngine;

public class MinigamesManager : MonoBehaviour {
	
	public TextMesh[] minigameTitle;
	public TextMesh[] highscore;
	public TextMesh[] besttime;
	public GameObject[] icons;		
	public GameObject playButtonGameObject;
	public BoxCollider[] minigameColliders;
	public GameObject[] eyes;
	public float[] eyesStayDurations;
	
	float[] timers;
	bool[] isLock = new bool[5];
	
	public bool IsActive{
		get{
			return enabled;
		}
	}
	
	void Start () {	
		// The timers are sized from eyes, so eyesStayDurations needs at least as many entries.
		timers = new float[eyes.Length];
	}
	
	public void Refresh () {
		
		LayerManager.SetLayer(Layers.None);
		
		int firstAchievemntID = 34;		
		for (int i = 0; i <= 4; i++) {
			isLock[i] = GameController.Main.IsAchivementLocked((AchievementIDs)(firstAchievemntID + i));
			icons[i].SetActiveRecursively(!isLock[i]);
			SetDetails((MiniGameType)i, isLock[i]);
		}	
		
		enabled = true;
	}
	
	void SetDetails (MiniGameType minigame, bool locked) {
		
		// The slot index is taken before Final is remapped, so the Final slot keeps its own texts
		// and collider while showing BroomStick's data.
		int index = (int)minigame;
		if (minigame == MiniGameType.Final)
			minigame = MiniGameType.BroomStick;
		
		minigameColliders[index].enabled = !locked;
		if (!locked) {
			minigameTitle[index].text = GameController.Main.minigames.miniGames[(int)minigame].Title;

			highscore[index].text = "highest score: " + GameplayFlow.Main.GetMinigameHighScore(minigame);
			
			float bestTime = GameplayFlow.Main.GetMinigameBestTime(minigame);
			int minute = (int)(bestTime/60);
			int second = (int)(bestTime%60);
			besttime[index].text = string.Format("best time: {0} min {1} sec", minute, second);
		}
		else {
			minigameTitle[index].text = "Locked Minigame";
			highscore[index].text = "This minigame is locked.";
			// Example: slot 0 reads level 9, and slot 4 reads level 49.
			besttime[index].text = string.Format("Unlock it after level {0}.", (index + 1)*10 - 1);
		}
	}
	
	void Update () {
		
		for (int i = 0; i < timers.Length; i++) {
			
			timers[i] += Time.deltaTime;
			// When a timer reaches its duration, that eye flips its active state and the timer
			// restarts at zero.
			if (timers[i] >= eyesStayDurations[i]) {
				
				eyes[i].SetActiveRecursively(!eyes[i].active);
				timers[i] = 0f;
			}
		}
	}
}
