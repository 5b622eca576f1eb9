/*
 * Selects and drives the current minigame. miniGames is indexed by (int)MiniGameType,
 * CheckForMiniGame maps a wave index to a type and level, and ActivateMinigame enables and resets
 * that minigame. It also records whether the tutorials are done. The component's enabled flag
 * doubles as IsActive, so the tutorial and final checks read false once it is turned off.
 */
using UnityEngine;

public  class MiniGames : MonoBehaviour
{
	public bool IsActive {
		get { return enabled;}
		set { enabled = value;}
	}

	public int[] EvilsMiniGameWaves;
	
	public int[] StarsMiniGameWaves;
	
	public int[] CandyMiniGameWaves;
	
	public int[] LightsMiniGameWaves;
	
	public int[] BroomStickMinigameWaves;
	
	private bool tutorialsFinished;
	
	public InitTutorials tutorials;
	
	public CandyMinigame candyMinigame;
	
	public SwitchLights lightsMinigame;
	
	public AllStars starsMinigame;
	
	public BroomStick broomStickMinigame;
	
	
	
	private MiniGameType type;
	
	 
	
	/// <summary>
	/// Must hold each minigame at the index of its MiniGameType, because CurrentMiniGame reads it
	/// by type.
	/// </summary>
	public MiniGame[] miniGames=new MiniGame[6];
	
	public bool TutorialsFinished
	{
		get{ 
			return tutorialsFinished;
		}
	}
	/// <summary>
	/// Every assigned minigame and this manager begin disabled until a wave selects one.
	/// </summary>
	void Start ()
	{
		foreach(MiniGame m in miniGames)
		{
			if(m!=null)
			m.enabled=false;
		}
		IsActive=false;
	}
	
	public void TutorialsPassed()
	{
		tutorialsFinished=true;
	}
	
	public bool IsTutorials{
		get { return IsActive && type==MiniGameType.InitTutorials;}
	}

	/// <summary>
	/// True while the final minigame runs but has stopped taking new rounds.
	/// </summary>
	public bool IsFinalMinigameEnding {
		get { return IsActive && type == MiniGameType.Final && !miniGames[(int)MiniGameType.Final].ContinueMinigame; }
	}

	public bool IsFinalMinigame {
		get { return IsActive && type == MiniGameType.Final; }
	}
	
	public MiniGameType CurrentMinigameType
	{
		get{ return type;}
	}
	
	public MiniGame CurrentMiniGame{
		get
		{
			return miniGames[(int)type];
		}
	}

	public void ActivateMinigame ( MiniGameType type)
	{
		this . type = type;
		ActivateMinigame ();
		
	}

	/// <summary>
	/// Uses the stored type. It unpauses gameplay and enables the minigame before calling its
	/// Reset; a musicIndex of -1 leaves the current music playing.
	/// </summary>
	public void ActivateMinigame ()
	{
		Gameplay.Main.Paused = false;
		GameController.Main.hud.scoreboard.CurrentWaveStarted ();

		if(CurrentMiniGame.musicIndex!=-1)
		{ GameController.PlayMusic ((BackGroundMusic)CurrentMiniGame.musicIndex);}
		CurrentMiniGame.enabled=true;
		CurrentMiniGame.Reset();
	}
	
	public void DeactiveCurrentMinigame()
	{
		CurrentMiniGame.enabled=false;
	}
	
	/// <summary>
	/// Lookup only: it returns the first list holding waveIndex, checked in the order evils, stars,
	/// candy, lights, broomstick, and changes no state. With no match, type is InitTutorials and
	/// the result is false.
	/// </summary>
	public bool CheckForMiniGame (int waveIndex ,out  MiniGameType type)
	{
		for (int i = 0; i < EvilsMiniGameWaves.Length; i++) {
			if (waveIndex == EvilsMiniGameWaves [i]) {
				type = MiniGameType.AllEvils;
				return true;
			}
		}
		for (int i = 0; i < StarsMiniGameWaves.Length; i++) {
			if (waveIndex == StarsMiniGameWaves [i]) {
				type = MiniGameType.AllStars;
				return true;
			}
		}
		for (int i = 0; i < CandyMiniGameWaves.Length; i++) {
			if (waveIndex == CandyMiniGameWaves [i]) {
				type = MiniGameType.Candy;
				return true;
			}
		}
		for (int i = 0; i < LightsMiniGameWaves.Length; i++) {
			if (waveIndex == LightsMiniGameWaves [i]) { 
				type = MiniGameType.Lights;
				return true;
			}
		}
		for (int i = 0; i < BroomStickMinigameWaves.Length; i++) {
			if (waveIndex == BroomStickMinigameWaves [i]) { 
				type = MiniGameType.BroomStick;
				return true;
			}
		}
		type = MiniGameType.InitTutorials;
		return false;
	}
	

	/// <summary>
	/// Selects a minigame for a wave and marks this manager active: wave 0 is the tutorial, wave 50
	/// is the final at level 0, and otherwise the first matching list in the order above is used.
	/// The level is the position in that list; for example, with StarsMiniGameWaves {5, 12}, wave
	/// 12 gives AllStars level 1. In minigame-only play the level is left unchanged.
	/// </summary>
	public bool CheckForMiniGame (int waveIndex)
	{ 

		// Cleared first, so a wave with no minigame leaves the manager inactive.
		IsActive=false;
		if(waveIndex==0) //Initial tutorials
									{ 
			type=MiniGameType.InitTutorials;
			IsActive=true;
			return true;
		}

		if (waveIndex == 50) {
			type = MiniGameType.Final;
			IsActive = true;
			CurrentMiniGame.Level=0;
			return true;
		}

		for (int i = 0; i < EvilsMiniGameWaves.Length; i++) {
			if (waveIndex == EvilsMiniGameWaves [i]) {
				type = MiniGameType.AllEvils;
				IsActive = true;
				if(!GameController.Main.JustMinigame)
				CurrentMiniGame.Level = i;
				return true;
			}
		}
		for (int i = 0; i < StarsMiniGameWaves.Length; i++) {
			if (waveIndex == StarsMiniGameWaves [i]) {
				type = MiniGameType.AllStars;
				IsActive = true;
				if(!GameController.Main.JustMinigame)
				CurrentMiniGame.Level = i;
				return true;
			}
		}
		for (int i = 0; i < CandyMiniGameWaves.Length; i++) {
			if (waveIndex == CandyMiniGameWaves [i]) {
				type = MiniGameType.Candy;
				IsActive = true;
				if(!GameController.Main.JustMinigame)
				CurrentMiniGame.Level = i;
				return true;
			}
		}
		for (int i = 0; i < LightsMiniGameWaves.Length; i++) {
			if (waveIndex == LightsMiniGameWaves [i]) {
				type = MiniGameType.Lights;
				IsActive = true;
				if(!GameController.Main.JustMinigame)
				CurrentMiniGame.Level = i;
				return true;
			}
		}
		for (int i = 0; i < BroomStickMinigameWaves.Length; i++) {
			if (waveIndex == BroomStickMinigameWaves [i]) { 
				type = MiniGameType.BroomStick;
				IsActive = true;
				if(!GameController.Main.JustMinigame)
				CurrentMiniGame.Level = i;
				return true;
			}
		}

		return false;
	}
	public void TutorialsNeeded ()
	{
		tutorialsFinished = false;
	}
	
	public void NoTutorials ()
	{
		tutorialsFinished = true;
	}

	/// <summary>
	/// Stops the counter only if it is currently running.
	/// </summary>
	public void DeactivateCounter ()
	{
		if (GameController.Main.counting.enabled) {
			GameController.Main.counting.Deactivate();
		}
	}
}
