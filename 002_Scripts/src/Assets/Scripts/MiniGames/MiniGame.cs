/*
 * Base for every minigame: it holds the fault count and sent-item count that decide when a round
 * stops, routes faults reported by gameplay, and runs the shared ending. MiniGames calls Reset
 * when it activates a minigame, which clears these counters and then calls the subclass _Reset.
 * Subclasses then raise ItemSended, report Fault and call FinishMinigame.
 */
using UnityEngine;
public abstract class MiniGame : MonoBehaviour
{
	public string Title;
	
	public bool DrawLinesAllowed;
	
	public bool BroomStickIsNecessary;
		
	public int[] minimumItem;
	
	public int musicIndex;
	
	private int level;
	
	public int Level
	{
		get{ 
			return level;
		}
		set{ 
			level=value;
		}
	}
	
	protected int faults;
	
	/// <summary>
	/// In minigame-only play this is always false; otherwise the player wins with fewer than 3
	/// faults.
	/// </summary>
	public bool UserWins
	{
		get
		{
			if(GameController.Main.JustMinigame)
				return false;
			return faults<3;
		}
	}
	
	private int itemSended;

	/// <summary>
	/// Setting this recomputes continueMinigame. The round goes on while fewer than
	/// minimumItem[level] items have been sent, so a minimum of 10 stops it after the tenth; in
	/// minigame-only play it never stops here. level must be a valid index into minimumItem.
	/// </summary>
	protected int ItemSended
	{ 
		get
		{
		return itemSended;
		}
		set
		{
			itemSended=value;
			continueMinigame=itemSended<minimumItem[level]||GameController.Main.JustMinigame;
		}
	}
	
	protected bool continueMinigame;
	
	public bool ContinueMinigame
	{
		get
		{
			return continueMinigame;
		}
	}
	/// <summary>
	/// Each of the first three faults shows its own wrong sign at pos, and the third fault also
	/// stops the round.
	/// </summary>
	protected void FaultHappedned(Vector3 pos)
	{
		
		faults++;
		if(faults<=3)
			Gameplay.Main.minigameWrongSigns[faults-1]. Activate(pos);
		if(faults==3)
		{ 
			ChancesFinished();
		}
	}
	
	private Vector3 FaultPosFromFinish(int lineIndex)
	{
		
		Line line=GameController.Main.CurrentLevel.lines[lineIndex];
		return line.GetPointOnCirlceArea(line. FinishDegreeForItems);
	}
	
	private Vector3 FaultPosFromStart(int lineIndex)
	{
		
		Line line=GameController.Main.CurrentLevel.lines[lineIndex];
		return line.GetPointOnCirlceArea(line. StartDegreeForItems);
	}
	
	
	public abstract void Start();
	
	public abstract void Update ();
	
	public abstract void OnScreenTouchEvent(TouchEvent e,TouchData t);
	
	protected abstract void _Reset();

	/// <summary>
	/// Assigning ItemSended runs its setter, so minimumItem[level] must be valid; continueMinigame
	/// is then forced true before the subclass reset runs.
	/// </summary>
	public void Reset()
	{
		faults=ItemSended=0;
		continueMinigame=true;
		 _Reset();
	}
	
	public void ChancesFinished()
	{
		continueMinigame=false;
	}
	
	/// <summary>
	/// In the tutorial a fault only resends the spider through FalseSpiders and is not counted; in
	/// AllStars it also plays FalseNote before counting.
	/// </summary>
	public void Fault(Vector3 pos)
	{
		if(GameController.Main.minigames.CurrentMinigameType==MiniGameType.InitTutorials)
			GameController.Main.minigames.tutorials.FalseSpiders(pos);
		else
		{
		if(GameController.Main.minigames.CurrentMinigameType==MiniGameType.AllStars)
			GameController.Main.minigames.starsMinigame.FalseNote();
		FaultHappedned(pos);
		}
	}
	
	/// <summary>
	/// Same routing, with the wrong sign placed at the line's finish point or start point.
	/// </summary>
	public void Fault(int lineIndex,bool finish)
	{
		if(GameController.Main.minigames.CurrentMinigameType==MiniGameType.InitTutorials)
			GameController.Main.minigames.tutorials.FalseSpiders(finish ? FaultPosFromFinish(lineIndex) : FaultPosFromStart(lineIndex));
		else
		{
			if(GameController.Main.minigames.CurrentMinigameType==MiniGameType.AllStars)
			GameController.Main.minigames.starsMinigame.FalseNote();
		if(finish)
		FaultHappedned(FaultPosFromFinish(lineIndex));
		else
		FaultHappedned(FaultPosFromStart(lineIndex));
		}
		
	}
	
	public void Jaroohelper()
	{
		GameController.Main.hud.BringOutMinigamesSignsAndBringBackJaroo();
	}
	/// <summary>
	/// Shared ending. It pauses gameplay and disables this component, which stops Unity from
	/// calling its Update. The tutorial and the final minigame hand back to GameplayFlow, while the
	/// others unlock, show the end tablet with time and score, and store a high score. Every
	/// non-tutorial minigame also pauses the music and brings the jaroo back after 1 second.
	/// </summary>
	public void FinishMinigame()
	{
		if(GameController.Main.JustMinigame)
		{
			GameController.Main.justMinigamePlayed
						[(int)GameController.Main.minigames.CurrentMinigameType]=true;
			GameController.Main.CheckForMinigameStat();
		}
		Gameplay.Main.Paused=true;
		
		if(GameController.Main.minigames.CurrentMinigameType!=MiniGameType.InitTutorials)
		{
			GameController.PauseMusic();
			if(!UserWins)
			{
				SharedManager.SoundManager.PlaySFXOneShot(5);
			
			}
			Timer.Main.Set(1,Jaroohelper);
		}
		enabled=false;
		if( GameController.Main.minigames.CurrentMinigameType == MiniGameType.InitTutorials|| GameController.Main.minigames.CurrentMinigameType == MiniGameType.Final)
		{
			GameplayFlow.Main.MiniGameFinished();
		}
		else{

		GameController.Main.UnlockCurrentMinigame();
		GameController.Main.hud.JumpOut(null);
		GameController.Main.endminigameTablet.ComeIn((int)GameController.Main.hud.scoreboard.CurrentLevelTime,
			GameController.Main.hud.scoreboard.CurrentLevelScore);
		}
		if(  GameController.Main.minigames.CurrentMinigameType != MiniGameType.InitTutorials){

		GameplayFlow.Main. SetMinigameHighScore((int)GameController.Main.hud.scoreboard.
		                                           CurrentLevelTime,GameController.Main.hud.scoreboard.CurrentLevelScore);
		}
		GameController.Main.CheckForMinigames();
	}
}
