/*
 * Lights minigame: the player swaps two coloured lines through Lights while spiders arrive on the
 * three lines every 8 seconds, at speeds that rise over time. Taps reach DetectLine and Switch
 * from the collider handlers or from OnScreenTouchEvent, and Switch steps its state through Free,
 * FirstLeg and Moving. Update returns the state to Free once the lights stop moving. The tutorials
 * byte runs a hint on early plays before the spawning phase, and the round ends through
 * _FinishMinigame once MiniGame stops continuing.
 */
using UnityEngine;
using System;

public class SwitchLights : MiniGame
{

	public int runningTimes;
	
	public BoxCollider[] colliders=new BoxCollider[6];
	 
	public Lights lights;

	/// <summary>
	/// Seconds since each line's last spider. A spider is sent when a timer reaches 8, so these
	/// starting values give first spawns after 8, 6 and 4 seconds.
	/// </summary>
	private float[] lastSpiderReaveledOnLine=new float[]{0,2,4};
	
	private SwitchLightsState state;
	
	/// <summary>
	/// 0 shows the hint, 1 waits for the first swap, and 2 is normal play.
	/// </summary>
	private byte  tutorials=0;

	private float time;
	
	private float totalTime;
	
	private float minSpiderSpeed;
	
	private float maxSpiderSpeed;
	
	/// <summary>
	/// Detouches since the last swap or the last tap on a spider or the jaroo; the 30th detouch
	/// shows a reminder tap.
	/// </summary>
	private int abuseTapsCount;
		
	public override void Start ()
	{
		
	}
	
	private void redLightsTouched(TouchColliderEvent ev,TouchData t)
	{
		if(GetTouch(ev) &&!lights.Moving)
			DetectLine(SpiderColor.Red);
	}
	private void blueLightsTouched(TouchColliderEvent ev,TouchData t)
	{
		if(GetTouch(ev) &&!lights.Moving)
			DetectLine(SpiderColor.Blue);
	}
	private void yellowLightsTouched(TouchColliderEvent ev,TouchData t)
	{
		if(GetTouch(ev) &&!lights.Moving)
			DetectLine(SpiderColor.Yellow);
	}
	
	private bool GetTouch(TouchColliderEvent ev)
	{
		return ev==TouchColliderEvent.Touched;
	}
	/// <summary>
	/// Switches every line of this colour, in the level's line order.
	/// </summary>
	private void DetectLine(SpiderColor color)
	{
		foreach(Line l in GameController.Main.CurrentLevel.lines)
		{
			if(l.LineColor==color)
			{
				Switch(l);
			}
		}
		
	}
	
	/// <summary>
	/// The first tap picks a line. Tapping the same line again cancels; tapping another line starts
	/// the swap, and Switch then ignores taps until Update sees the lights stop.
	/// </summary>
	private void Switch(Line line)
	{
		if(!enabled)
			return;
		if(tutorials==2&&GameController.Main.hand.enabled)
		{
			GameController.Main.hand.Deactivate();

		}
		abuseTapsCount=0;
		 
		switch (state) {
		
			case	 SwitchLightsState.Free:
				lights.FirstLegSwitch(line);
				state=SwitchLightsState.FirstLeg;
				break;
			
			case SwitchLightsState.FirstLeg: 
				if(line==lights.FirstLeg)
				{
					state=SwitchLightsState.Free;
					
					lights.CancelSwitch();
				}
				else
				{
					lights.SecondLegSwitch(line);
					state=SwitchLightsState.Moving;
				}
				break;
				
		}
	}
	
	private void RemindTutorials()
	{
		Vector3 tapPos=GameController.Main.lightsManager.CenterPoint(1);
		GameController.Main.hand.Tap(tapPos);
	}
	


	private void ShowTutorials ()
	{
		Vector3 v1=GameController.Main.lightsManager.CenterPoint(1);
		
		Vector3 v2=GameController.Main.lightsManager.CenterPoint(2);
		
		GameController.Main.hand.PointTwoPoints(v1,v2);
		
		
	}
	
	public override void Update ()
	{
		if(Gameplay.Main.Paused)
			return;

		if (state == SwitchLightsState.Moving && !lights.Moving) {
			state=SwitchLightsState.Free;
			GameController.Main.hand.Deactivate();
			if(tutorials==1){
			Gameplay.Main.ShowCorrectSign(1);
				lastSpiderReaveledOnLine[1]=8;
				tutorials=2;}
			
		}


		switch (tutorials) {
		case 0:
				
			ShowTutorials();
			tutorials = 1;
			break;

		// Every 6 seconds both speed bounds rise by 0.3, so a range of 2 to 3 becomes 2.3 to 3.3.
		case 2:

				totalTime+=Time.deltaTime;
				if(totalTime>=6)
				{ 
					minSpiderSpeed+=0.3f;
					maxSpiderSpeed+=0.3f;
					totalTime=0;
				}

			if(ContinueMinigame)
				{
				time += Time.deltaTime;
				for (int i = 0; i < 3; i++) {
					lastSpiderReaveledOnLine [i] += Time.deltaTime;
						   if (lastSpiderReaveledOnLine [i] >= 8) {
							SendSpider (i); 
							lastSpiderReaveledOnLine [i] = 0;
						}
				 
				}
			}
			else{
				// A winning player finishes once GameplayFlow reports no creature left, and a
				// losing one finishes at once. FinishMinigame disables the component, so this
				// branch and the leaderboard report run only once.
				if(UserWins)
				{
				if(!GameplayFlow.Main.IsAnyCreatureInScene)
					{	
						_FinishMinigame();
						LeaderboardManager.main.ReportElement(LeaderboardIDMap.SwitchLights,GameController.Main.hud.scoreboard.CurrentLevelScore);
					}
				}
				else {

					 	_FinishMinigame();
					LeaderboardManager.main.ReportElement(LeaderboardIDMap.SwitchLights,GameController.Main.hud.scoreboard.CurrentLevelScore);
				}
				}
		
		break;
		}
	}
	

	private void _FinishMinigame()
	{
		GameController.Main.lightsManager.ReduceLightsSize();
		GameController.Main.lightsManager.StopBlinkingAllLines();
		FinishMinigame ();
	}
	

/// <summary>
/// Counts an item even when no free spider is found, so the round still reaches its minimum.
/// </summary>
private void SendSpider (int lineIndex)
{
	if(!ContinueMinigame)
		return;
	ItemSended++;
	GoodSpider spider = FirstAvailableGoodSpider;
	if (spider != null) {
		float speed = UnityEngine.Random.Range (minSpiderSpeed, maxSpiderSpeed);
	
		spider.SetRandomColor ();
		spider.SetNewRandomSettings (lineIndex, speed);
	}
}

private GoodSpider FirstAvailableGoodSpider {
	get {
		foreach (GoodSpider c in Gameplay.Main.GoodSpiders) {
			if (!c.IsActive) {
				return c;
			}
		}
		return null;
	}
}

	/// <summary>
	/// The first three runs show the hint unless the game is a restart, and the maximum speed
	/// starts 0.5 below the setting.
	/// </summary>
	protected override void _Reset ()
	{
		runningTimes++;
		if (runningTimes<=3&&!GameController.Main.IsThisGameARestart) {
			tutorials = 0;
		} else {
			tutorials = 2;
		}
		faults = 0;
		minSpiderSpeed = Settings.Main.MinSpiderSpeed;
		maxSpiderSpeed = Settings.Main.MaxSpiderSpeed-.5f;
		enabled = true;
		state = SwitchLightsState.Free;
		if (GameController.Main.lightsManager.IsLightsInNormalsize) {
			GameController.Main.lightsManager.EnlargeLights ();
		}
	}
	
	
	/// <summary>
	/// True if any good spider or flying score is active.
	/// </summary>
	private bool IsAnyCreatureInScene {
		get {
			foreach (Spider c in Gameplay.Main.GoodSpiders) {
				if (c.IsActive)
					return true;
			}
			foreach (FlyingScore c in Gameplay.Main.flyingScores) {
				if (c.IsActive)
					return true;
			}
			return false;
		}
	}
	
	public override  void OnScreenTouchEvent (TouchEvent e, TouchData t)
	{
		if (e == TouchEvent. Detouched) {
			abuseTapsCount++;
			if ( abuseTapsCount== 30)
				RemindTutorials ();
		}else if (e == TouchEvent.Touched) {
			if (Gameplay.Main.ThingsTouched)
				return;
				
			// Picks the line whose ring is nearest the touch, measured as |distance to centre −
			// radius|; for example, a touch 400 from a centre with radius 380 scores 20. The touch
			// counts only within 350 of that line's finish point.
			int index =- 1;
			float minDis = 100000;
			for (int i = 0; i < 3; i ++) {
				float dis = Mathf.Abs ((t.TouchPos - GameController.Main.CurrentLevel.lines [i].Center).magnitude - GameController.Main.CurrentLevel.lines [i].radius);
				if (dis < minDis) {
					minDis = dis;
					index = i;
				}
			}
			float finishDis=(t.TouchPos-GameController.Main.CurrentLevel.lines[index].FinishPosition).magnitude;
			if(finishDis<=350)
			{
				DetectLine(GameController.Main.CurrentLevel.lines[index].LineColor);
			}
		}
	}
	
	public void SpiderTapped()
	{
		abuseTapsCount=0;
	}
	public void JarooTouched()
	{
		abuseTapsCount=0;
	}
}
