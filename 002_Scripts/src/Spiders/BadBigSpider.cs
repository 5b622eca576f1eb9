// big bad spider class
using UnityEngine;

public class BadBigSpider : Spider {
	public NSprite sprite;
	public bool IsBig;
	public GOAnimator animator;
	public static int soundIndex = 0;
	private float lastDistance;
	public SpiderAnim gAnim;
	private int resistance;
	/// <summary>
	/// shows if the spider is smashed or not
	/// </summary>
	private bool smash;
	private float smashTime;
	/// <summary>
	/// static field that used just for effecting turning sounds
	/// better performance
	/// </summary>
	private static int smashingSoundIndex;
	
	private bool falling;
	private bool isSick;
	private bool deathInSilence;
	
	private bool pauseDonotMatter;
	public override bool IsInScene {
		get {
			if(state == SpiderState.Jumping || state == SpiderState.JumpingBack || state == SpiderState.OnWeb)
				return true;
			// C# % keeps the sign, so this maps degree into (-360, 0]: 30 becomes -330, -30 stays
			// -30, and 360 gives 0.
			float testDegree = degree % 360;
			if(testDegree > 0)
				testDegree -= 360;
			bool res;
			// On clockwise levels the spider is in the scene once it is below the line start;
			// otherwise once it is above it.
			if(GameController.Main.CurrentLevel.IsClockwise){
				res = testDegree < currentLine.StartDegree;
			}else{
				res = testDegree > currentLine.StartDegree;
			}
			return res;
		}
	}
	
	public float Degree
	{
		get{return degree;}
		set{degree = value;}
	}
	
	public override Vector2 GetSize(){
		return gAnim.walking.Size;
	}
	
	public new Transform myTransform{
		get{return base.myTransform;}
	}
	
	/// <summary>
	/// take effect comming from wind: its spin to this line and continue walking to its direction
	/// </summary>
	public override void TakeEffectByWind(){
		if(locked)
			return;
		webIDs.Clear();
		
		// Big spiders are pushed back 1.5 degrees and small ones 3. The same value bounds how far
		// outside the start a spider can be and still be pushed.
		float destructDegree = IsBig? 1.5f : 3;
		// Normalises degree in place into (-360, 0], as IsInScene does.
		if(degree > 0){
			degree %= 360;
			degree -= 360;
		}
		// Spiders further than destructDegree outside the line start are left alone.
		if(GameController.Main.CurrentLevel.IsClockwise){
			if(degree > currentLine.StartDegree + destructDegree)
				return;
		}
		else
			if(degree < currentLine.StartDegree - destructDegree)
				return;
		
		this.afterWindLineIndex = lineIndex;
		this.afterWindDegree = this.degree;
		state = SpiderState.EffectingByWind;
		
		gAnim.Wind();
		
		// On clockwise levels the push and 360 are added to get back to a positive angle; e.g. -10
		// on a big spider becomes 351.5.
		float turnAngleAmount = (freezed)? 3 : destructDegree;	// equals 3 if there is freezing power up
		if(GameController.Main.CurrentLevel.IsClockwise){
			this.afterWindDegree += turnAngleAmount;
			this.afterWindDegree += 360;
		}
		else{
			this.afterWindDegree -= turnAngleAmount;
		}
		
		// for finding the position at which it has to sit
		Vector2 desPos = GameController.Main.CurrentLevel.lines[afterWindLineIndex].GetPointOnCirlceArea(afterWindDegree);
		Vector3 desVec = new Vector3(desPos.x, desPos.y, myTransform.position.z);
		
		// The ice cube is parented to the sprite so it follows the move. WindCompleted puts it
		// back.
		if(freezed){
			iceCubeParent = iceCube.myTransform.parent;
			iceCube.myTransform.parent = sprite.transform;
		}
		
		animator.MovePosTo(desVec, new 
			ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		// spins in turn angle
		if(!currentLine.IsClockwise)
			animator.RotateZTo(afterWindDegree + 180, new 
			ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(WindCompleted)));
		else
			animator.RotateZTo(afterWindDegree, new 
			ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(WindCompleted)));
	}
	
	/// <summary>
	/// The move and the rotation both last 1 s, but only the rotation reports its end, so the new
	/// degree and line are committed here.
	/// </summary>
	void WindCompleted(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			if(freezed){
				iceCube.myTransform.parent = iceCubeParent;
			}
			else{
				gAnim.walking.PlayAnim(0);
			}
			degree = afterWindDegree;
			lineIndex = afterWindLineIndex;
			state = SpiderState.Walking;
			if(lastWeb != null)
				lastWeb.LastSpider = null;
			lastWeb = web = null;
		}
	}
	
	public override void SetColor(Color color){
		sprite.SetColor(color);
	}
	
	// SAFE called when the spider collides into anything. First sample is activated at the
	// beginning which disables it from the level, but sometimes it still happen that its
	// not disabled in time, thats when this method raises
	private void OnTriggerEnter(Collider cl){
		Contact(cl);
	}
	
	// SAFE called repeatedly when the spider collides into anything. First sample is activated at the
	// beginning which disables it from the level, but sometimes it still happen that its
	// not disabled in time, thats when this method raises
	private void OnTriggerStay(Collider cl){
		Contact(cl);
	}
	
	private void Contact(Collider cl){
		// checking if it happened to broomstick then it means that spider should be smashed
		if(cl == Gameplay.Main.jarooCollider && IsActive && !falling && !smash){
			// A broom attack starts only while the broom's animator is disabled, and never for
			// first-sample 1.
			if(!Gameplay.Main.jaroo.animator.enabled && FirstSample != 1){
				Gameplay.Main.BroomStickAttack(new Animator.HandleAnimatorEvent(Smashed1));
			}
		}
	}
	
	public override void Hitted(TouchColliderEvent ev, TouchData t){
		// FirstSample 1 ignores hits entirely. Resistance 0 means the spider is already killed.
		if(FirstSample == 1 || resistance <= 0 || !IsActive)
			return;
		if(!GameController.Main.introducer.JustIntroducing){
			// pauseDonotMatter lets one HittedToDie call through a pause; it is cleared right
			// after.
			if(!pauseDonotMatter && Gameplay.Main.Paused)
				return;
		}
		pauseDonotMatter = false;
		switch (FirstSample) {
		case 0:
			if(Gameplay.Main.GState == NormalGameplayState.Drawing || smash)
				return;
			switch (Gameplay.Main.GState) {
			case NormalGameplayState.Free:
				if(ev == TouchColliderEvent.Touched)
					Smashed(null, AnimatorEvent.Ended);
				break;
			}
			break;
		default: 
			if(!smash){
				// if its first sample then we automatically reduce hit from the level
				GameController.Main.introducer.SetHits(resistance - 1);
				Smashed(null, AnimatorEvent.Ended);
			}
			break;
		}
	}
	
	// raised when the broomstick reached the spider, turns the broom and then smashes the spider
	private void Smashed1(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			dying = true;
			// The broom spins to 360 over 0.1 s before the smash lands.
			Gameplay.Main.jaroo.animator.RotateZTo(360, new ActionSetting(0.1f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(Smashed)));
		}
	}
	
	// switches between the smashing sounds
	public static int SmashingSoundIndex{
		get{
			smashingSoundIndex++;
			if(smashingSoundIndex == 2)
				smashingSoundIndex = 0;
			return smashingSoundIndex;
		}
	}
	
	// raised either by hitting with broom stick in normal gameplay or if its firstsample
	// then it should be smashed automatically
	private void Smashed(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// sound
			if(!deathInSilence) {
				if (type == SpiderType.Bad)
					SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WormKilled);
				else if(!isSick){
					// The clip is chosen by resistance before it drops, e.g. a healthy big spider
					// plays 54 and then 53.
					SharedManager.SoundManager.PlaySFXSound(52 + resistance);		// big one // 52 refers to index in sounds file
				}
				else
					SharedManager.SoundManager.PlaySFXSound(62 + resistance);		// sick one // 62 refers to index in sounds file
			}
			
			// This hit is the last one. First-sample 2 reports to the introducer instead of
			// marking dying.
			if(resistance <= 1){
				if(FirstSample == 2)
					GameController.Main.introducer.FirstSampleDied();
				else
					this.dying = true;
			}
			gAnim.Smash();
			targetSpeed = speed;
			smash = true;
			gAnim.walking.StopAnim();
			smashTime = Settings.Main.SmashDelayTime;
			Delay(Settings.Main.SmashDelayTime);
		}
	}

	private void Start(){
		originalSize = sprite.Size;
		base.Start();
	}
	
	public override void SetNewRandomSettings(){
		// Random.Range with ints excludes the upper bound, so any valid line index can be picked.
		lineIndex = Random.Range(0, CameraMover.Main.CurrentLevel.lines.Length);
		float speed = Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
		SetNewRandomSettings(lineIndex, speed);
	}
	public override void SetNewRandomSettings(int lineIndex){
		this.lineIndex = lineIndex;
		float speed = Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
		SetNewRandomSettings(lineIndex, speed);
	}
	public override void SetNewRandomSettings(int lineIndex, float speed){
		SetNewRandomSettings(lineIndex, speed, false);
	}
	public void SetNewRandomSettings(int lineIndex, float speed, bool isSick){
		falling = pauseDonotMatter = false;
		this.lineIndex = lineIndex;
		this.speed = speed;
		this.onWebSpeed = speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
		Degree = currentLine.StartDegree;
		k = (currentLine.IsClockwise)? -1 : 1;
		state = SpiderState.Walking;
		gAnim.Reset();
		gAnim.enabled = true;
		lastWeb = null;
		this.isSick = isSick;
		// Resistance is the number of hits needed: small 1, big 2, sick big 3. A sick small spider
		// keeps 1.
		if(!IsBig)
			resistance = 1;
		else{
			resistance = 2;
			if(isSick){
				resistance = 3;
				gAnim.RedEyes();
			}
			else
				gAnim.NormalEyes();
		}
		IsLock = deathInSilence = false;
		// firstSample 0 marks an ordinary spider, so each respawn clears any first-sample role.
		firstSample = 0;
		
		Activate();
	}
	
	/// <summary>
	/// Unlike SetNewRandomSettings, this takes an explicit degree, leaves pauseDonotMatter as it
	/// was and calls ActivateNoZSetting.
	/// </summary>
	public void SetNewSettings(int lineIndex, float degrees , bool isSick, float speed){
		falling = false;
		this.lineIndex = lineIndex;
		this.speed = speed;
		this.onWebSpeed = speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
		Degree = degrees;
		k = (currentLine.IsClockwise)? -1 : 1;
		state = SpiderState.Walking;
		gAnim.Reset();
		gAnim.enabled = true;
		lastWeb = null;
		this.isSick = isSick;
		if(!IsBig)
			resistance = 1;
		else{
			resistance = 2;
			if(isSick){
				resistance = 3;
				gAnim.RedEyes();
			}
			else
				gAnim.NormalEyes();
		}
		IsLock = deathInSilence = false;
		firstSample = 0;
		
		ActivateNoZSetting();
	}
	
	public bool IsSick{
		get{return isSick;}
	}
	
	public void SetSettingsForFirstOne(float speed, bool isSick){
		// Always spawns on line index 2.
		SetNewRandomSettings(2, speed, isSick);
	}
	
	private void Update(){
		// smashing for a while if smashed
		if(smash){
			smashTime -= Time.deltaTime;
			if(smashTime <= 0){
				// Resistance drops only when the smash delay ends; until then the smash flag
				// blocks further hits.
				smash = delay = false;
				// clears resistancce
				resistance--;
				// and dies if there is
				if(resistance <= 0){
					web = lastWeb = null;
					// adding points
					if(IsBig){
						// Sick big spiders score twice the big-spider points.
						if(isSick)
							Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.BadSpiderPositivePoints[0] * 2);
						else
							Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.BadSpiderPositivePoints[0]);
					}
					else
						Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.BadSpiderPositivePoints[1]);
					// for final minigame
					if(GameController.Main.minigames.IsFinalMinigame){
						// The cast requires the current minigame to be a Final whenever
						// IsFinalMinigame is true.
						Final f = (Final) GameController.Main.minigames.CurrentMiniGame;
						f.BadSpiderKilled();
					}
					IsLock = true;
					if(GameController.Main.CurrentLevel.IsClockwise)
						animator.RotateZTo(360, new ActionSetting(0.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
					else
						animator.RotateZTo(0, new ActionSetting(0.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
					if(freezed){
						freezed = false;
						iceCube.Deactivate();
					}
					
					NowFall(null, AnimatorEvent.Ended);
				}
				else{
					gAnim.UnSmash();
					// animates again
					if(!freezed && state == SpiderState.Walking && !Gameplay.Main.Paused)
						gAnim.StartWalking();
				}
			}
		}
		base.Update();
	}
	
	public bool IsFalling
	{
		get{return falling;}
	}
	
	private void NowFall(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// this goes down and then meet its deactivator
			falling = true;
			// The kill counters are bumped here, once per death.
			GameController.Main.BadSpidersKilled++;
			if(!IsBig)
				GameController.Main.NormalBadKilled++;
			else if(isSick)
				GameController.Main.sickBadKilled++;
			else
				GameController.Main.bigBadKilled++;
			// The spider falls to y = -600 in 0.8 s, and then Deactivate runs.
			Vector3 dest = new Vector3(myTransform.position.x, -600, myTransform.position.z);
			float time = 0.8f;
			animator.MovePosTo(dest, new ActionSetting(time, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(Deactivate)));
		}
	}
	public override void TurnAround(float wait, float targetSpeed){
		targetSpeedAfterTurnAround = targetSpeed;
		// Waits the given seconds on Timer before turning. The new speed is applied only when the
		// turn finishes.
		Timer.Main.Set(wait, new Lock.breakingFinished(TurnAround));
	}
	private void TurnAround(){
		state = SpiderState.TurnAround;
		reverse = true;
		animator.RotateZTo(degree, new ActionSetting(0.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(TurnAroundCompleted)));
	}
	private void TurnAroundCompleted(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			speed = targetSpeedAfterTurnAround;
			state = SpiderState.Walking;
		}
	}
	public void JumpingFinished(){
		State = SpiderState.OnWeb;
		gAnim.StopWalking();
	}
	
	protected override void ReachedWeb(){
		if(FirstSample == 1)
			return;
		web.ResetLevel();
		State = SpiderState.Jumping;
		gAnim.Jump();
	}
	
	protected override void JumpingBehavior(){
	}

	protected override void ReachedEnd(){
		if(IsBig){
			if(isSick)
				GameController.Main.sickBadSurvived++;
			else
				GameController.Main.bigBadSurvived++;
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.BigSpiderCrossed);
		}
		else{
			GameController.Main.normalBadSurvived++;
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.NormalSpiderCrossed);
		}
		// Crossing costs points only outside minigames. In any minigame other than Final it counts
		// as a fault on this line.
		if(GameController.Main.minigames.IsActive){
			if(GameController.Main.minigames.CurrentMinigameType != MiniGameType.Final)
				GameController.Main.minigames.CurrentMiniGame.Fault(lineIndex, true);
		}else{
			int amount = (IsBig)? SettingsPoints.Main.BadSpiderNegativePoints[0] : SettingsPoints.Main.BadSpiderNegativePoints[1];
			Gameplay.Main.FlyScore(myTransform.position, amount);
		}
	}

	protected override void OnWebBehavior(){}
	
	public void GetJumpingPoint(out Vector2 targetJumpingPoint, out Vector2 endPoint){
		web.GetJumpingPoint(lineIndex, out targetJumpingPoint, out endPoint);
	}
	
	public float CalculateTargetDegree(){
		return web.CalculateTargetDegree(myTransform.position, lineIndex);
	}
	public Vector2 GetCenterOfWeb(){
		return web.CenterPoint;
	}
	public override void DisableAnimator(){
		gAnim.DisableAnimator();
		gAnim.enabled = false;
	}
	
	public void HittedToDie(){
		deathInSilence = true;
		// Forces a silent one-hit kill that works while paused. Hitted's other checks (FirstSample
		// 1, gameplay state, an ongoing smash) still apply.
		resistance = 1;
		pauseDonotMatter = true;
		Hitted(TouchColliderEvent.Touched, new TouchData());
	}
	
	public void RefreshFace(){
		gAnim.UnSmash();
	}
	
	public void Sickness(bool isSick){
		if(isSick)
			gAnim.RedEyes();
		else
			gAnim.NormalEyes();
	}
}
