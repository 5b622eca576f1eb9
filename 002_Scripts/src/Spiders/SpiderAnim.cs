/*
 * Drives the look of a big spider: eye blinking, wandering eye dots, freezing on pause, squash and
 * stretch, and a three-step jump onto a web. It reads the BadBigSpider on the same object for its
 * state, freeze flag, sprite and animators, and calls that script's JumpingFinished once a landing
 * ends. Start caches three size sets, the jState setter switches feet sprites, sizes and eye frame
 * for each step, and Update times each step with jumpingTime. Jump starts the sequence and Reset
 * returns the spider to walking.
 */
using UnityEngine;

/// <summary>
/// This class is linked to prefab of [GSpider_regular Normal Spider]
/// </summary>
public class SpiderAnim : MonoBehaviour {


	public float AwakeTime;
	public float SleepTime;
	public NSpriteBase beforeJumpFeet;
	public NSpriteBase inAirFeet;
	public ASprite walking;
	public Transform[] faceTransform;
	public FSprite LeftEye, RightEye;

	public NSpriteBase LeftDot, RightDot;
	public GOAnimator DotPivot;
	public Transform DotPivotTrns;
	public float BlinkTime = 5;
	public float BlinkMaxSleep = 8f;
	
	public NSpriteBase beatenBody, beatenFeet;
	
	public BadBigSpider mainScript;

	Transform myTransform;

	/// <summary>
	/// Three sets, one per SizeType, each holding the body size at [0] and the eye size at [1].
	/// </summary>
	Vector2[][] sizes = new Vector2[3][];

	float time, walkingTime, jumpingTime;
	float difference;
	float k;
	float jumpDegree;
	GoodSpiderJumpingState jstate;

	SizeType currentSizeType;
	
	GoodSpiderJumpingState jState
	{
		get{
			return jstate;
		}
		set{
			jstate = value;
			// The setter also zeroes jumpingTime, so each step is timed from the moment it is
			// entered.
			switch(jstate)
			{
				case GoodSpiderJumpingState.None:
					beforeJumpFeet.Visible = false;
					walking.Visible = true;
					
					SetSizes(SizeType.Normal);
					CurrentEyesFrame = 0;
					break;
				case GoodSpiderJumpingState.PrepareForJump: case GoodSpiderJumpingState.Landing:
					SetSizes(SizeType.Prepare);
					
					walking.Visible = inAirFeet.Visible = false;
					beforeJumpFeet.Visible = true;
					CurrentEyesFrame = 3;
					break;
				case GoodSpiderJumpingState.Jumping:
					beforeJumpFeet.Visible = false;
					inAirFeet.Visible = true;
					
					SetSizes(SizeType.Jumping);
					CurrentEyesFrame = 0;
					break;
			}
			
			jumpingTime = 0f;
		}
	}

	void SetSizes(SizeType sizeType){
		
		// The face parts shift only when entering or leaving Jumping, so each shift is undone by
		// the opposite one; this loop needs at least four faceTransforms when the spider is big.
		if(currentSizeType != SizeType.Jumping && sizeType == SizeType.Jumping){
			if(mainScript.IsBig){
				for(int i=0; i<4; i++){
					faceTransform[i].Translate(Vector3.down * faceMove.y);
					if(i < 2){
						faceTransform[i].Translate(Vector3.left * faceMove.x);
					}else{
						faceTransform[i].Translate(Vector3.right * faceMove.x);
					}
					
				}
			}
		}
		if(currentSizeType == SizeType.Jumping && sizeType != SizeType.Jumping){
			if(mainScript.IsBig){
				for(int i=0; i<4; i++){
					faceTransform[i].Translate(Vector3.up * faceMove.y);
					if(i < 2){
						faceTransform[i].Translate(Vector3.right * faceMove.x);
					}else{
						faceTransform[i].Translate(Vector3.left * faceMove.x);
					}
				}
			}
		}
		

		currentSizeType = sizeType;
		// The SizeType's integer value indexes sizes, so it must be 0, 1 or 2 to match the sets
		// built in Start.
		int index = (int)sizeType;
		mainScript.sprite.Size = sizes[index][0];
		LeftEye.Size = RightEye.Size = sizes[index][1];
	}
	
	int eyesFrameIndex;
	Transform lookat;

	bool eye_closed;
	float last_change;
	float change_sleep;
	float last_play;
	float pause_time;
	bool lastPaused;
	
	public Vector2 FreeLookBounds = new Vector2(10f,10f);

	public Vector2 faceMove;
	
	int CurrentEyesFrame{
		set{
			eyesFrameIndex = value;
			LeftEye.CurrentFrame = RightEye.CurrentFrame = eyesFrameIndex;
			// Frame 1 is the closed-eye frame: sick big spiders show the sick colour while the
			// eyes are closed and red eyes otherwise, and the dots are hidden on that frame.
			if(mainScript.IsBig && mainScript.IsSick)
			{
				if(eyesFrameIndex == 1)
				{
					LeftEye.SetColor(Settings.Main.SickSpiderColor);
					RightEye.SetColor(Settings.Main.SickSpiderColor);
				}
				else
				{
					LeftEye.SetColor(Color.red);
					RightEye.SetColor(Color.red);
				}
					
				
			}
			if(LeftDot != null)
				RightDot.Visible = LeftDot.Visible = (eyesFrameIndex == 1 ? false : true);
		}
	}

	public void Wind()
	{
		eye_closed = true;
		CurrentEyesFrame = 1;
		// Shifts last_change so that the closed-eyes branch of Update reopens the eyes after
		// SpiderWindTime; with change_sleep 3, wind time 5 and now 10, last_change is 12 and the
		// eyes open once Time.time - 12 > 3, that is after 15.
		last_change = Time.time + (Settings.Main.SpiderWindTime - change_sleep);
	}

	void Start(){
		// The first open-eye span is drawn from the BlinkMaxSleep range, the same range used after
		// each reopening.
		change_sleep = Random.Range(BlinkMaxSleep/2,BlinkMaxSleep);
		if(!DotPivotTrns && DotPivot)
			DotPivotTrns = DotPivot.transform;

		eye_closed = false;

		myTransform = this.transform;
		mainScript = GetComponent<BadBigSpider>();
		
		sizes[0] = new Vector2[2]; 											
		Vector2 original = mainScript.sprite.Size;						
		sizes[0][0] = original;							
		sizes[0][1] = LeftEye.Size; 									
		
		sizes[1] = new Vector2[2];
		// Prepare size squashes the sprite: a 100 by 100 body becomes 115 by 79.
		for(int i=0; i<2; i++){
			sizes[1][i] = new Vector2(sizes[0][i].x * 1.15f, sizes[0][i].y * 0.79f);
		}
		
		sizes[2] = new Vector2[2];
		for(int i=0; i<2; i++){
			// Jump size stretches evenly: 100 by 100 becomes 147 by 147.
			sizes[2][i] = sizes[0][i] * 1.47f;
		}
		
		// The spider stays idle until it is enabled again.
		enabled = false;
	}
	
	void Update(){

		if(Gameplay.Main.Paused || mainScript.freezed)
		{
			//if spider paused just one time do nothing
			if(!lastPaused)
			{
				StopWalking();
				mainScript.animator.enabled = mainScript.sprite.animator.enabled = false;
				lastPaused = true;
			}
			return;
		}
		else if(lastPaused)
		{
			mainScript.animator.enabled = mainScript.sprite.animator.enabled = true;
			// Walking restarts only if the spider is still walking, so a jump that was frozen
			// midway is not overridden by the walk animation.
			if(mainScript.State == SpiderState.Walking)
				StartWalking();
			lastPaused = false;
		}
		
		if(jState ==  GoodSpiderJumpingState.None)
		{
			//not jumping now:
			if(mainScript.FirstSample == 0){
				if(!eye_closed){
					if(Time.time - last_change > change_sleep){
						last_change = Time.time;
						// While open, change_sleep ends up as the closed span from the BlinkTime
						// range; on reopening it becomes the open span from the BlinkMaxSleep
						// range.
						change_sleep = Random.Range(BlinkTime/2,BlinkTime);
					
						eye_closed = true;
						CurrentEyesFrame = 1;
					}else{
						if(DotPivot){
							if(!lookat){
								if(Time.time - last_play > pause_time){
									last_play = Time.time;
									float random = Random.Range(1f,2f);
									// The dot move lasts random seconds and the next one waits
									// that long plus 1 to 2 seconds, so moves never overlap.
									pause_time = Random.Range(1f,2f) + random;
									
									Vector2 random_point = new Vector2(Random.Range(-FreeLookBounds.x, FreeLookBounds.x),  Random.Range(-FreeLookBounds.y, FreeLookBounds.y));
                                    DotPivot.MoveTo(new Vector3(random_point.x, random_point.y), new ActionSetting(random, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
                                }
							}
						}
					}
				}else{
					if(Time.time - last_change > change_sleep){
						last_change = Time.time;
						change_sleep = Random.Range(BlinkMaxSleep/2,BlinkMaxSleep);
					
						eye_closed = false;
						CurrentEyesFrame = 0;
					}
				}
			}

		}
		else
		{
			jumpingTime += Time.deltaTime;
			switch(jState)
			{
				case GoodSpiderJumpingState.Landing:
					if(jumpingTime >= Settings.Main.SpiderPreparingTime)
					{
						
						jState = GoodSpiderJumpingState.None;
						mainScript.JumpingFinished();
						jumpingTime = 0f;
					}
					break;
				case GoodSpiderJumpingState.PrepareForJump:
					if(jumpingTime >= Settings.Main.SpiderPreparingTime)
					{
						jState = GoodSpiderJumpingState.Jumping;
						
						// WebToBottom throws when the spider has no web, so Jump must only be
						// called once a web is set.
						targetJumpingPoint = mainScript.web.CenterPoint;
						
						if(mainScript.WebToBottom())
							jumpDegree = mainScript.web.firstDegree + 90f;
						else
							jumpDegree = mainScript.web.firstDegree - 90f;
						
						// Wraps negative angles: a firstDegree of 30 on a web that does not lead
						// to the bottom gives -60, stored as 300.
						if(jumpDegree < 0f)
							jumpDegree += 360f;
						
						// Starts from the squashed prepare size, then SetAllSizes scales body and
						// eyes toward the jump size.
						mainScript.sprite.Size = sizes[1][0];
						
						SetAllSizes();
						Vector3 target = new Vector3(targetJumpingPoint.x, targetJumpingPoint.y, myTransform.position.z);
						mainScript.animator.MovePosTo(target, new ActionSetting(Settings.Main.SpiderJumpingTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));
						
						mainScript.animator.RotateZTo(jumpDegree,  new ActionSetting(Settings.Main.SpiderJumpingTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, NextLevel));
					}
					break;
				case GoodSpiderJumpingState.Jumping:
					if(jumpingTime >= Settings.Main.SpiderJumpingTime)
					{
						
						mainScript.sprite.animator.StopScale();
						// Stopping the animators before the rotation callback runs could leave the
						// rotation unfinished, so the final angle is set directly here.
						mainScript.animator.StopAll();
						
						jState = GoodSpiderJumpingState.Landing;
						
						myTransform.rotation = Quaternion.AngleAxis(jumpDegree, Vector3.forward);
					}
					break;
			}
		}
	}
	
	void NextLevel(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// Snaps to the exact target angle once the rotate animation ends.
			myTransform.rotation = Quaternion.AngleAxis(jumpDegree, Vector3.forward);
		}
		
	}
	
	void SetAllSizes() {
		mainScript.sprite.animator.ScaleTo(sizes[2][0], new ActionSetting(Settings.Main.SpiderJumpingTime/2f, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		LeftEye.animator.ScaleTo(sizes[2][1], new ActionSetting(Settings.Main.SpiderJumpingTime/2f, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		RightEye.animator.ScaleTo(sizes[2][1], new ActionSetting(Settings.Main.SpiderJumpingTime/2f, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		
	}
	
	public Vector2 StartPoint{
		get{
			return targetJumpingPoint;
		}
	}
	
	Vector2 targetJumpingPoint, landingPoint;

	public Vector2 EndPoint;
	
	
	float distanceToJumpingPoint;


	public void Jump(){
		jState = GoodSpiderJumpingState.PrepareForJump;
	}
	
	public void LookAt(Transform trans){
	}
	
	public void FreeLook(){
		lookat = null;
	}

	public void StopWalking(){
		walking.StopAnim ();
	}
	
	public void StartWalking(){
		walking.ResumeAnim ();
	}
	
	public void DisableAnimator() {
		mainScript.sprite.animator.StopAll();
		mainScript.animator.StopAll();	
		LeftEye.animator.StopScale();
		RightEye.animator.StopScale();
	}

	public void Smash(){

		// Hides the normal body, eyes and walking feet and shows the beaten sprites instead.
		RightEye.Visible = LeftEye.Visible = walking.Visible = mainScript.sprite.Visible = false;
		if(LeftDot != null)
			LeftDot.Visible = RightDot.Visible = false;
		
		beatenBody.Visible = true;
		beatenFeet.Visible = true;
		
		StopWalking();
	}

	public void Reset(){
		inAirFeet.Visible = beforeJumpFeet.Visible = false;
		walking.Visible = true;

		walking.PlayAnim (0);
		// Setting None restores the normal sizes and the open-eye frame.
		jState = GoodSpiderJumpingState.None;
		StartWalking ();
		UnSmash ();
	}

	public void UnSmash(){
		RightEye.Visible = LeftEye.Visible = walking.Visible = mainScript.sprite.Visible = true;

		// Reapplies the stored eye frame so that dot visibility and sick-spider eye colours are
		// restored after a smash.
		CurrentEyesFrame = eyesFrameIndex;

		beatenBody.Visible = false;
		beatenFeet.Visible = false;
	}

	public void NormalEyes()
	{
		LeftEye.SetColor(Color.white);
		RightEye.SetColor(Color.white);
		mainScript.sprite.SetColor(Color.white);

		beatenBody.SetColor(Color.white);
	}

	public void RedEyes()
	{
		LeftEye.SetColor(Color.red);
		RightEye.SetColor(Color.red);
		Color c = Settings.Main.SickSpiderColor;
		// Body and beaten body both take the sick colour, while the eyes turn red.
		mainScript.sprite.SetColor(c);

		beatenBody.SetColor(c);
	}
}
