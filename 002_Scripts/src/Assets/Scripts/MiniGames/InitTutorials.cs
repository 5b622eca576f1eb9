/*
 * Runs the opening tutorial as a numbered step machine held in flow. Each Help Spider speech calls
 * tutorialsTextFinished when it ends, and that method acts on the current step and then advances
 * flow. Update moves flow forward on game events, such as a web being used up or the displayed
 * score reaching a target. The lessons cover drawing threads for a red and a yellow spider,
 * tapping spiders, and clearing webs with the broomstick, and then FinishMinigame ends the
 * tutorial. Gameplay reads LockState, ForbiddenLineIndex, GoalIsReachSpiders and Acceptable, and
 * calls FalseSpiders, SpeedEffectDone, CleaningDone and ReleasedBroomstick back into the steps.
 */
using UnityEngine;
public class InitTutorials : MiniGame
{
	private float delayTime;
	
	private bool delay;

	public Hand hand;
	
	public Transform skipButtonTransform;
	
	public HelpSpider helpSpider;
	
	public NSpriteBase skipButtonSprite;
	
	private Vector3 skipButtonDefaultPos;
	
	/// <summary>
	/// Per-line angle window for an acceptable thread, indexed by line and paired with maxDeg. It
	/// is set at steps 3 and 6 and read by Acceptable; a line whose min and max are both 0 accepts
	/// only an angle of exactly 0.
	/// </summary>
	private float[] minDeg=new float[3] ;
	
	private float[] maxDeg=new float[3] ;
	
	private SpiderColor[] turnColors;
	
	private int[] turnLines;
	
	private int turn=0;
	
	private int forbiddenLineIndex;
	
	/// <summary>
	/// Set while the skip button fades out, so that only the end of that fade resets the scoreboard
	/// in TakeOutFinished; TakeInSkipButton clears it, so the end of a fade-in does nothing.
	/// </summary>
	private bool takeout;
	
	private TutorialLockState lockState=TutorialLockState.AllLocked;
	
	private ActionSetting fadeSetting;
	
	public int ForbiddenLineIndex
	{
		get
		{ 
			return forbiddenLineIndex;
		}
	}
	
	public void TakeOutSkipButton()
	{
		takeout=true;
		LayerManager.SetLayer(Layers.Gameplay);
		skipButtonSprite.animator.FadeTo(0,fadeSetting);
	}
	
	/// <summary>
	/// Shared end handler for both fades built with fadeSetting. When a fade-out ends it sets the
	/// score to 0, takes the best score from the first wave, shows the scoreboard and moves the
	/// button back to the spot recorded in Start.
	/// </summary>
	private void TakeOutFinished(object sender,AnimatorEvent ev)
	{
		if((ev==AnimatorEvent.Ended)&&takeout)
		{
			GameController.Main.hud.scoreboard.SetScore(0);
			GameController.Main.hud.scoreboard.BestScore=GameplayFlow.Main.waves[0].BestPoints;
			GameController.Main.hud.scoreboard.SetVisibleOn();
			skipButtonTransform.position=skipButtonDefaultPos;
		}
	}
	
	public void TakeInSkipButton()
	{
		// Places the button 220 units right of and 30 units below the HUD web icon, keeping the
		// button's own z.
		skipButtonTransform.position=new Vector3(GameController.Main.hud.webIconTransform.position.x+220,GameController.Main.hud.webIconTransform.position.y-30,skipButtonTransform.position.z);
		takeout=false;
		skipButtonSprite.animator.FadeTo(1,fadeSetting);
	}
	
	/// <summary>
	/// Ends the tutorial at once from any step: it runs the same closing calls as step 21, and also
	/// stops the hand and deactivates the gameplay objects.
	/// </summary>
	public void Skip()
	{
		hand.Deactivate();
		helpSpider.Silence();
		GameplayFlow.Main.DeactiveEveryThings();
		TakeOutSkipButton();
		helpSpider.GoOut(null);
		GameController.Main.minigames.TutorialsPassed();
		FinishMinigame();
	}
	
	public TutorialLockState LockState
	{
		get
		{
			return lockState;
		}
	}
	
	private bool goalIsReachSpiders;
	
	public bool GoalIsReachSpiders
	{
		get
		{
			return goalIsReachSpiders;
		}
	}
	
	public override void Start ()
	{ 
		turnColors=new SpiderColor[] {
			SpiderColor.Blue,SpiderColor.Red,SpiderColor.Yellow};
		turnLines=new int[] {
			2, 1,0};
		skipButtonDefaultPos=skipButtonTransform.position;
		// fadeSetting is only built here, so Start must run before the skip button is faded in or
		// out.
		fadeSetting=new ActionSetting(1,1,false,EaseMode.CubicOut,AnimatorEndAct.Nothing,new Animator. HandleAnimatorEvent (TakeOutFinished));
	}
	
	/// <summary>
	/// Current tutorial step. Values with no case in tutorialsTextFinished are waiting states that
	/// Update or the callbacks below move on: 4 and 7 wait for a thread and a score, 12 and 13
	/// cover the tapping lesson, and 19 covers cleaning.
	/// </summary>
	private int flow;
	
	/// <summary>
	/// Score at which the tapping lesson sends its next spider. It starts at 30, following the
	/// scores of 10 and 20 that the two thread lessons wait for.
	/// </summary>
	private int desiredPoints;
	
	/// <summary>
	/// Counts CleaningDone calls; the broomstick lesson ends once this reaches 2.
	/// </summary>
	private int cleanningduty=0;
	
	/// <summary>
	/// Speech callback and step runner. It is ignored if the text did not finish or the component
	/// is disabled; otherwise it runs the case for flow and then adds 1. Cases that speak pass this
	/// method as the callback, so the next step starts when that text ends.
	/// </summary>
	private void tutorialsTextFinished (bool textfinished)
	{
		if (textfinished&&enabled) {
			switch (flow) {
			case 0:
				helpSpider.Speak (tutorialsTextFinished, 
							"Hello, I am Help Spider. But you",
							"just call me Help Spider.",
							"My job is helping you. Just help.",
							"Nothing else. Believe me. Ok?"
							);
				break;

			case 1: 
				helpSpider.Speak (tutorialsTextFinished, 
								"You must lead each spider to its",
								"matching color, for example, lead",
								"the red spider to the red sparkling",
								"destination.");
				break; 

			
			case 2: 
				helpSpider.Speak (tutorialsTextFinished, 
								"Draw web threads to let spiders",
								"to other threads.");
				break;
				
			case 3:
				goalIsReachSpiders=true;
				helpSpider.Silence ();
				LayerManager.SetLayers (Layers.Gameplay,Layers.SkipTutorialsButton);
				// The hand shows the stroke to draw; its z of 15 matches the hand z set in _Reset.
				hand.DrawLine (new Vector3 (85, 60, 15), new Vector3 (180, -60, 15), true);
				lockState=TutorialLockState.DrawAllowed;
				forbiddenLineIndex=2;
				GameplayFlow.Main.SendSpider (SpiderColor.Red, 1,3);
				minDeg=new float[3]{-70,-56,0};
				maxDeg=new float[3]{-50,-41,0};
				break;
			
			case 5:
				helpSpider.Speak (tutorialsTextFinished, 
									"Well done, Now try this one!");
				break;
			
			case 6:
				helpSpider.Silence ();
				LayerManager.SetLayers (Layers.Gameplay,Layers.SkipTutorialsButton);
					hand.DrawLine (new Vector3 (315, 90, 15), new Vector3 (385, 25, 15), true);
				lockState=TutorialLockState.DrawAllowed;
				forbiddenLineIndex=0;
				GameplayFlow.Main.SendSpider (SpiderColor.Yellow, 0,3);
				minDeg=new float[3]{0,-40.5f,-44};
				maxDeg=new float[3]{0,-20,-20};
				break;
				
			case 8:
					goalIsReachSpiders=false;
					helpSpider.Speak (tutorialsTextFinished, 
								"Oh, my God. You made it!");
				break;
				
			case 9:
				helpSpider.Speak (tutorialsTextFinished, 
								"It is boring, huh?",
								"OK then, tap on them to see how"," fast they really are.");
				// Together with the increment after the switch, this moves flow from 9 to 11, so
				// the end of this speech runs case 11 directly.
				flow++;//magic
				break;
				
			case 10:
				helpSpider.Speak (tutorialsTextFinished, 
								"Be careful. Tap them after they",
								"were in the correct path."
								);
				break;
				
			case 11:
				helpSpider.Silence ();
				desiredPoints=30;
				LayerManager.SetLayers(Layers.Gameplay,Layers.SkipTutorialsButton);
				lockState=TutorialLockState.SpeedEffectAllowed;
				Transform t=GameplayFlow.Main.SendSpider (turnColors [turn], turnLines [turn], 3);
				hand.FollowAndTap (t);
				break;
				
			case 14:
				helpSpider.Speak (tutorialsTextFinished, 
								"Good one. Now I am going to tell",
								"you a secret. Hushshsh...!");
				break;
				
			case 15:
				helpSpider.Speak (tutorialsTextFinished, 
								"You have a limited number of","threads to draw!");
				break;
				
			case 16:
				helpSpider.Speak (tutorialsTextFinished, 
								"But dont worry, You can always",
								"clean and re-use them by using",
								"the broomstick.");
				// Jumps to 18 in the same way, so the end of this speech starts the cleaning
				// lesson.
				flow++;//magic
				break;
				
			case 18:
				helpSpider.Silence ();
				LayerManager.SetLayers (Layers.Gameplay,Layers.SkipTutorialsButton);
				lockState=TutorialLockState.CleaningAllowed;
				// Hints a stroke from the broomstick holder to the first active web.
				hand.DrawLine (Gameplay.Main.jarooTransform.position,
					FirstActiveWebPos , true);
				break;
				
			case 20:
				Gameplay.Main.JarooReleased();
				helpSpider.Speak (tutorialsTextFinished, 
								"That's it.",
								"Go on and have some fun!");
				break;	
			case 21:
				helpSpider.Silence ();
				TakeOutSkipButton();
				helpSpider.GoOut(null);
				GameController.Main.minigames.TutorialsPassed();
				FinishMinigame();
				break;		
			}
			flow++;
		}
	}
	
	/// <summary>
	/// Restarts at step 0 with a 2.2 second hold before the first speech, and brings in the skip
	/// button and the Help Spider after 1 second.
	/// </summary>
	protected override void _Reset ()
	{
		GameController.Main.hand.SetZ(15);
		flow=cleanningduty=turn=0;
		desiredPoints=30;
		lockState=TutorialLockState.AllLocked;
		Delay (2.2f);
		LayerManager.SetLayers (Layers.Baloon,Layers.SkipTutorialsButton);
		GameController.Main.hud.Reset ();
		GameController.Main.hud.JarooMustBeInScene();
		GameController.Main.hud.JumpIn (Gameplay.Main. SetJarooPos);
		Timer.Main.Set (1, HelpSpiderCome);
	}
	
	private void HelpSpiderCome()
	{
		TakeInSkipButton();
		helpSpider.ComeForIntro(null);
	}
	
	/// <summary>
	/// While delay is set, Update only counts the time down and does nothing else.
	/// </summary>
	private void Delay (float time)
	{
		delay = true;
		delayTime = time;
	}

	/// <summary>
	/// Called through MiniGame.Fault. At steps 4 and 7 a failed spider is sent again on the same
	/// line instead of being counted as a fault.
	/// </summary>
	public void FalseSpiders (Vector3 pos )
	{
		switch (flow) {
		case 4: 
			GameplayFlow.Main.SendSpider (SpiderColor.Red, 1,3);
			break;
		case 7:

			GameplayFlow.Main.SendSpider (SpiderColor.Yellow, 0,3);
			break;
		}
	}
	
	public override void OnScreenTouchEvent (TouchEvent e, TouchData t)
	{
	}
	
	public override void Update ()
	{
		if (Gameplay.Main.Paused)
			return;
		if (delay) {
			delayTime -= Time.deltaTime;
			if (delayTime <= 0)
				delay = false;
			return;
		}
		// Starts the first speech once the opening delay has run out.
		if (flow == 0) {
			tutorialsTextFinished (true);
		}
		// These steps are set by the score checks below and reached after a 1 second delay; they
		// switch back to the speech layer and run the next speech.
		if (flow == 5 || flow == 8 || flow == 14 || flow == 20) {
			LayerManager.SetLayers (Layers.Baloon,Layers.SkipTutorialsButton);
			tutorialsTextFinished (true);
		}
		// One web used up means the thread was drawn, so the hand stops and drawing is locked. The
		// score check below needs this lock, so step 4 ends only after a thread is drawn and the
		// score shows 10.
		if (flow == 4 && lockState == TutorialLockState.DrawAllowed && GameController.Main.hud.WebsRemains == GameController.Main.hud.MaxWebs - 1) {
			hand.Deactivate ();
			lockState = TutorialLockState.AllLocked;
		}
		if ((flow == 4) && lockState == TutorialLockState.AllLocked && GameController.Main.hud.scoreboard.DisplayingScore == 10) {
			flow = 5;
			Delay (1);
		}
		
		// Same check for the second lesson: two webs used in all, and then a score of 20 ends it.
		if (flow == 7 && lockState == TutorialLockState.DrawAllowed && GameController.Main.hud.WebsRemains == GameController.Main.hud.MaxWebs - 2) {
			hand.Deactivate ();
			lockState = TutorialLockState.AllLocked;
		}
		if ((flow == 7) && lockState == TutorialLockState.AllLocked && GameController.Main.hud.scoreboard.DisplayingScore == 20) {
			flow = 8;
			Delay (1);
		}
		if (GameController.Main.hud.scoreboard.DisplayingScore == desiredPoints) {
			
			if (flow == 12) {
				desiredPoints += 10;
				turn++;
				if (turn == 3) {
					turn = 0;
				}
				Transform t = GameplayFlow.Main.SendSpider (turnColors [turn], turnLines [turn], 3);
				hand.FollowAndTap (t);
			} else if (flow == 13) {
				flow = 14;
				Delay (1);
			}
		}
	}



	/// <summary>
	/// Called when a tap speeds a spider up. During step 12 it shows a correct sign at the followed
	/// spider, stops the hand and moves flow to 13.
	/// </summary>
	public void SpeedEffectDone()
	{
		
		if (flow == 12) {
			Gameplay.Main.ShowCorrectSign (hand.FollowingTransform.position,hand.FollowingTransform.position);
			
			hand.Deactivate ();
			
			flow = 13;
		}
		
		
	}

	public void TakeBroomstickDone()
	{
	
		
		hand.Deactivate();
	}
	
	/// <summary>
	/// Centre of the first active web in Gameplay.Main.allWebs, or Vector3.zero when no web is
	/// active.
	/// </summary>
	private Vector3 FirstActiveWebPos{
		
		get
		{
			
			foreach (Web web in Gameplay.Main.allWebs) {
				if(web.IsActive)
				{
					return web.CenterPoint;
				}
					
			}
			return Vector3.zero;
		}
	} 
	
	
	/// <summary>
	/// After two cleanings it jumps to step 20 with a 1 second delay, only if flow is still below
	/// 20. With fewer cleanings it shows the cleaning hint again on the next active web.
	/// </summary>
	public void ReleasedBroomstick ()
	{  
		if (cleanningduty == 2) {
				if(flow<20)
				{
			flow = 20;
			Delay (1);
			}
				
		} else if(cleanningduty<2)
		{
			hand.DrawLine (Gameplay.Main.jarooTransform.position,FirstActiveWebPos,true);
		}
	}
	
	
	
	public void CleaningDone ()
	{
		
		
		cleanningduty++;

	}
	
	public bool Acceptable(int lineindex,float deg)
	{
		return deg>=minDeg[lineindex]&&deg<=maxDeg[lineindex];
		
	}
}
