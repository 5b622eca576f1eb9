/*
 * Runs the tutorial as a step machine indexed by flow. tutorialsTextFinished performs the step for
 * the current flow and then advances flow. It is called when the help spider finishes speaking,
 * when a Delay expires in Update, or directly while flow is 0. Update and the public gameplay
 * callbacks watch webs drawn, displayed score, speed taps and cleaning, and jump flow ahead when a
 * goal is met. LockState, ForbiddenLineIndex and Acceptable tell other code what is allowed at
 * each step.
 */
using UnityEngine;

public class Tutorials : MiniGame {
		
	public Hand hand;
	public HelpSpider helpSpider;	
	
	SpiderColor[] turnColors ;
	int[] turnLines;
	int turn;		
	int flow;
		
	int desiredPoints;	
	int cleanningduty = 0;
		
	float delayTime;
	bool delay;
		
	float[] minDeg = new float[3];
	float[] maxDeg = new float[3];
	int forbiddenLineIndex;		
		
	TutorialLockState lockState;	
	public int ForbiddenLineIndex{
		get{
			return forbiddenLineIndex;
		}
	}
	public TutorialLockState LockState{
		get{
			return lockState;
		}
	}	
	
	/// <summary>
	/// Returns the center of the first active web, or Vector3.zero when none is active.
	/// </summary>
	Vector3 FirstActiveWebPos{
		get{
			foreach (Web w in Gameplay.Main.allWebs)
				if (w.IsActive)
					return w.CenterPoint;
				
			return Vector3.zero;				
		}
	}	
	
	public override void Start () {
		turnColors = new SpiderColor[] { SpiderColor.Blue , SpiderColor.Red , SpiderColor.Yellow };
		turnLines = new int[] { 2, 1, 0 };
	}

	public void Skip () {	
		
		hand.Deactivate ();	
		GameplayFlow.Main.DeactiveEveryThings ();		
		GameController.Main.minigames.TutorialsPassed ();
		FinishMinigame ();
	}
		
	void ShowHand () {
		hand.DrawLine (new Vector3(85,60,15), new Vector3(180,-60,15), true);	
	}
	
	bool goalIsReachSpiders;
	public bool GoalIsReachSpiders{
		get{
			return goalIsReachSpiders;
		}
	}
			
	void tutorialsTextFinished (bool textfinished) {
		
		// Ignores unfinished speech and any call that arrives after the component is disabled.
		if (!textfinished || !enabled)
			return;
		
		
		switch (flow) {
			
			case 0: helpSpider.Speak (tutorialsTextFinished, "Hello, I am the Help Spider. But you",
				"just call me Help Spider.");				
				break;			
			case 1: helpSpider.Speak (tutorialsTextFinished, "You have to lead each spider to its",
				"skin matching color. for example,", "lead the red spider to the red light.");				
				break;
			case 2: helpSpider.Speak (tutorialsTextFinished, 
				"Draw web threads to let spiders to", "other threads.");
				break;
			
			// This step ends the speech chain at flow 4; Update then waits for one web to be drawn
			// and for the score to reach 10.
			case 3:
				helpSpider.Silence ();
				
				LayerManager.SetLayer (Layers.Gameplay);
				goalIsReachSpiders = true;
				lockState = TutorialLockState.DrawAllowed;
				forbiddenLineIndex = 2;
			
				GameplayFlow.Main.SendSpider (SpiderColor.Red, 1, 3.0f);
				
				minDeg = new float[]{ -70, -56, 0};
				maxDeg = new float[]{ -50, -41, 0};
				
				Timer.Main.Set (1.0f, ShowHand);
				break;			
			case 5:
				LayerManager.SetLayer (Layers.Baloon);
				helpSpider.Speak (tutorialsTextFinished, "Well done, Now try this one!");
				break;
			case 6:
				helpSpider.Silence ();			
				
				LayerManager.SetLayer (Layers.Gameplay);
				hand.DrawLine (new Vector3(315,90,15), new Vector3(385,25,15), true);
				lockState = TutorialLockState.DrawAllowed;
				forbiddenLineIndex = 0;
			
				GameplayFlow.Main.SendSpider (SpiderColor.Yellow, 0, 3.0f);		
				
				minDeg = new float[]{ 0, -40.5f, -44};
				maxDeg = new float[]{ 0, -20, -20};
				break;
			case 9:
				goalIsReachSpiders = false;
				LayerManager.SetLayer (Layers.Baloon);
				helpSpider.Speak (tutorialsTextFinished, "It's boring, huh?",
					"OK then, tap on them to see how fast", "they really are.");
				// Together with the increment at the end, this moves flow from 9 to 11, so the
				// next speech callback runs case 11.
				flow++;
				break;			
			
			case 11:
				LayerManager.SetLayer (Layers.Gameplay);
				helpSpider.Silence ();			
				
				desiredPoints = 300;
				lockState = TutorialLockState.SpeedEffectAllowed;
				Transform s = GameplayFlow.Main.SendSpider (turnColors[turn], turnLines[turn], 3.0f);				
				hand.FollowAndTap (s);
				break;			
			case 15:				
				LayerManager.SetLayer (Layers.Baloon);
				helpSpider.Speak (tutorialsTextFinished, "You have a limited number of threads",
					"to draw!");					
				break;
			case 16:				
				helpSpider.Speak (tutorialsTextFinished, "But don't worry, You can always",
					"clean and reuse them using the", "broomstick.");
				break;	
			case 17:				
				helpSpider.Speak (tutorialsTextFinished, "Use the broomstick to remove some",
					"of the web threads you just drew.", "Only then you'll be able to draw", "new ones.");
				break;	
			case 18:
				LayerManager.SetLayer (Layers.Gameplay);
				helpSpider.Silence ();
				
				lockState = TutorialLockState.CleaningAllowed;
				Vector3 frompos = Gameplay.Main.jarooTransform.position;
				Vector3 toPos = FirstActiveWebPos;
				hand.DrawLine (frompos, toPos, 9.9f, false);
				break;	
			case 20:	
				Gameplay.Main.JarooReleased ();
			
				LayerManager.SetLayer (Layers.Baloon);
				helpSpider.Speak (tutorialsTextFinished, "That's it.", "Now Go have some fun!");
				break;		
			case 21:	
				helpSpider.Silence ();
				helpSpider.GoOut (null);
			
				LayerManager.SetLayer (Layers.Gameplay);
				GameController.Main.minigames.TutorialsPassed ();
				FinishMinigame ();
				break;
		}
	
		// Values that have no case here, such as 19, only advance.
		flow++;
	}
	
	/// <summary>
	/// Restarts at flow 0 with a 2.2 second delay, after which Update runs the first step.
	/// desiredPoints goes back to 200, the target checked at flow 7.
	/// </summary>
	override protected void _Reset () {		
		
		GameController.Main.hand.SetZ (10.5f);
		
		cleanningduty = turn = 0;
		
		flow = 0;
		desiredPoints = 200;
		lockState = TutorialLockState.AllLocked;
				
		Delay (2.2f);				
	
		LayerManager.SetLayer (Layers.Gameplay);
		GameController.Main.hud.Reset ();
		GameController.Main.hud.JarooMustBeInScene ();
		GameController.Main.hud.JumpIn (Gameplay.Main.SetJarooPos);	
		
		LayerManager.SetLayer(Layers.Baloon);		
		Timer.Main.Set (1.0f, HelpSpiderCome);
	}
			
	void HelpSpiderCome () {
		helpSpider.ComeForIntro (null);	
	}		
	
	void Delay (float time) {
		delay = true;
		delayTime = time;
	}
		
	public void FalseSpiders (Vector3 pos) {			
		
		// Resends the spider for the current step at flow 4 or 7; at other flows the call does
		// nothing.
		switch (flow) {
			
			case 4: GameplayFlow.Main.SendSpider (SpiderColor.Red, 1, 3.0f); break;
			case 7: GameplayFlow.Main.SendSpider (SpiderColor.Yellow, 0, 3.0f); break;
			
		}		
	}
				
	public override void OnScreenTouchEvent (TouchEvent e, TouchData t) {
		
	}
	
	public override void Update () {		
	
		if (Gameplay.Main.Paused)
			return;
		
		// While a delay runs, no goal is checked; when it expires, the step for the current flow
		// runs once.
		if (delay){
			delayTime -= Time.deltaTime;
			if(delayTime <= 0){
				tutorialsTextFinished(true);
				delay = false;
			}							
			return;
		}
		if (flow == 0)
			tutorialsTextFinished (true); 
			
		// At flow 4, drawing one web hides the hand and locks drawing; flow 7 waits for a second
		// web in the same way.
		if (flow == 4 && lockState == TutorialLockState.DrawAllowed && GameController.Main.hud.WebsRemains == 
			GameController.Main.hud.MaxWebs - 1){
			
			hand.Deactivate ();
			lockState = TutorialLockState.AllLocked;
		}
		
		if (flow == 4 && lockState == TutorialLockState.AllLocked && GameController.Main.hud.scoreboard.DisplayingScore == 10) {
			
			flow = 5;
			Delay (1);
		}
		
		if (flow == 7 && lockState == TutorialLockState.DrawAllowed && GameController.Main.hud.WebsRemains == 
			GameController.Main.hud.MaxWebs - 2){
			
			hand.Deactivate ();
			lockState = TutorialLockState.AllLocked;
		}
		
		if (flow == 7 && lockState == TutorialLockState.AllLocked && GameController.Main.hud.scoreboard.DisplayingScore == desiredPoints) {
			
			flow = 9;
			Delay (1);
		}
		
		if (GameController.Main.hud.scoreboard.DisplayingScore == desiredPoints) {
			if (flow == 12) {
				desiredPoints += 100;								
				turn++;
				if (turn == 3)
					turn = 0;
				
				Transform s = GameplayFlow.Main.SendSpider (turnColors[turn], turnLines[turn], 3.0f);
				hand.FollowAndTap (s);
			}
			else if (flow == 13) {
				flow = 15;
				Delay (1);
			}
		}			
	}	
	
	/// <summary>
	/// Only counts at flow 12; moving to 13 lets Update jump to flow 15 the next time the score
	/// equals desiredPoints.
	/// </summary>
	public void SpeedEffectDone () {
		if (flow == 12) {
			Gameplay.Main.ShowCorrectSign (hand.FollowingTransform.position, hand.FollowingTransform.position);
			hand.Deactivate ();
			flow = 13;
		}
	}
	
	public void TakeBroomstickDone () {
		hand.Deactivate ();
	}
	
	public void ReleasedBroomstick () {
		// After two cleanings, a release jumps to flow 20 once. With fewer cleanings, the hand
		// again points from jarooTransform to the first active web.
		if (cleanningduty == 2 && flow < 20) {
			flow = 20;
			Delay (1);
		}
		else if (cleanningduty < 2) {
			Vector3 frompos = Gameplay.Main.jarooTransform.position;
			Vector3 toPos = FirstActiveWebPos;
			hand.DrawLine (frompos, toPos, 9.9f, false);
		}
	}
	
	public void CleaningDone () {	
		cleanningduty++;
	}
	
	public bool Acceptable (int lineindex, float deg) {		
		return deg >= minDeg[lineindex] && deg <= maxDeg[lineindex];
	}
}
