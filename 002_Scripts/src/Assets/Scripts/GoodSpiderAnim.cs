/*
 * Drives a spider's face, feet and body sizes each frame from two state machines: an eye cycle
 * that steps the eye frames toward 3, holds them there, then reopens them, and a jump sequence of
 * preparing, flying and landing. Jump starts the sequence. Update then advances it on its own
 * timer, gets the target point from the GoodSpider component, animates the move and rotation, and
 * calls JumpingFinished once landed. Walking frames set CurrentDeg, and EndPoint exposes the web
 * end point. Start must run before any size change, since it fills the size table from the
 * sprites' current sizes.
 */
using UnityEngine;


public class GoodSpiderAnim : MonoBehaviour {
	
	public float AwakeTime;
	public float SleepTime;
	
	public FSprite rightEye;
	public FSprite leftEye;
	public FSprite walking;
	
	public NSpriteBase rightDot;
	public NSpriteBase leftDot;
	public NSpriteBase beforeJumpFeet;
	public NSpriteBase inAirFeet;
	public NSpriteBase mouth;
	public NSpriteBase windMouth;
	
	
	GoodSpider mainScript;
	
	public float frameTime;
	int eyesFrameIndex;
	
	float time;
	
	
	GoodSpiderAnimState state = GoodSpiderAnimState.Awake;
	
	
	int walkingFrameIndex = -1;
	
	
	public float walkingFrameTime;
	float walkingTime;
	
	float jumpingTime;
	
	
	float difference;
	float k;
	
	
	float jumpDegree;
	/// <summary>
	/// Size table indexed by (int)SizeType; each row holds body, left eye, right eye and mouth
	/// sizes, filled in Start.
	/// </summary>
	Vector2[][] sizes = new Vector2[4][];
	
	GoodSpiderJumpingState jstate;
	public GoodSpiderJumpingState jState {
		get {
			return jstate;
		}
		// Every assignment, even to the same state, resets jumpingTime, so each jump phase is
		// timed from its own start. None brings back the walking feet and schedules CheckForEyes
		// 0.1 seconds later; PrepareForJump and Landing share the crouched feet and eye frame 3.
		set {
			jstate = value;
			switch (jstate) {
				case GoodSpiderJumpingState.None:
					beforeJumpFeet.Visible = inAirFeet.Visible = false;
					walking.Visible = true;
					SetSizes(SizeType.Normal);
					CurrentEyesFrame = 0;
					Timer.Main.Set(0.1f, CheckForEyes);
					break;
				case GoodSpiderJumpingState.PrepareForJump:
				case GoodSpiderJumpingState.Landing:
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
			
			
			jumpingTime = 0;
		}
	}
	
	
	/// <summary>
	/// Called from Timer after a return to None: the eyes stay at frame 3 only if the cycle is in
	/// Sleep; otherwise they reopen at frame 0.
	/// </summary>
	void CheckForEyes () {
		if (state == GoodSpiderAnimState.Sleep)
			CurrentEyesFrame = 3;
		else
			CurrentEyesFrame = 0;
	}
	
	
	SizeType currentSizeType;
	/// <summary>
	/// The spider sizes according to it's state.
	/// </summary>
	/// <param name='sizeType'>
	/// Size type.
	/// </param>
	void SetSizes(SizeType sizeType) {
		
		// Only a switch between Normal and Prepare changes anything. Any other request, Jumping
		// included, is ignored, and currentSizeType keeps its value. Running scale animations are
		// stopped first so they can't override the sizes set here.
		if ((currentSizeType == SizeType.Normal && sizeType == SizeType.Prepare) ||
			(currentSizeType == SizeType.Prepare && sizeType == SizeType.Normal)) {
			
			leftEye.animator.StopScale();
			rightEye.animator.StopScale();
			mainScript.sprite.animator.StopScale();
			
			currentSizeType = sizeType;
			
			int sizeTypeIndex = (int)sizeType;
			
			mainScript.sprite.Size = sizes[sizeTypeIndex][0];
			leftEye.Size = sizes[sizeTypeIndex][1];
			rightEye.Size = sizes[sizeTypeIndex][2];
			mouth.Size = sizes[sizeTypeIndex][3];
		}
	}
	
	
	
	int CurrentEyesFrame {
		set {
			eyesFrameIndex = value;
			rightEye.CurrentFrame = leftEye.CurrentFrame = eyesFrameIndex;
			// The eye dots are hidden only at frame 3.
			rightDot.Visible = leftDot.Visible = eyesFrameIndex != 3;
		}
	}
	
	
	/// <summary>
	/// To align webs with the feet
	/// </summary>
	public float CurrentDeg {
		get {
			return currentDeg;
		}
	}
	
	
	
	
	int WalkingFrameIndex {
		get{
			return walkingFrameIndex;
		}
		set {
			walkingFrameIndex = value;
			
			// Maps the eight walking frames to a foot angle, so over one cycle currentDeg runs
			// -10, -5, 0, 5, 10, 5, 0, -5. Values outside 0..7, such as -1, leave it unchanged.
			switch (walkingFrameIndex) {
				case 1: case 7:
					currentDeg = -5;
					break;
				case 2: case 6:
					currentDeg = 0;
					break;
				case 3: case 5:
					currentDeg = 5;
					break;
				case 0:
					currentDeg = -10;
					break;
				case 4:
					currentDeg = 10;
					break;
			}
		
		}
	}
	
	
	// Use this for initialization
	void Start () {
		
		myTransform = transform;
		mainScript = GetComponent<GoodSpider>();
		
		// Row 0 is the size at start. Row 1 is squashed (x 1.15, y 0.79), row 2 is 1.2 times row 0
		// and row 3 is twice it. A 100 by 100 body gives 115 by 79, 120 by 120 and 200 by 200.
		sizes[0] = new Vector2[4];
		sizes[0][0] = mainScript.sprite.Size;
		sizes[0][1] = leftEye.Size;
		sizes[0][2] = rightEye.Size;
		sizes[0][3] = mouth.Size;
		
		sizes[1] = new Vector2[4];
		sizes[2] = new Vector2[4];
		sizes[3] = new Vector2[4];
		
		for (int i = 0; i < 4; i++) {
			sizes[1][i] = new Vector2(sizes[0][i].x * 1.15f, sizes[0][i].y * 0.79f);
			sizes[2][i] = sizes[0][i] * 1.2f;
			sizes[3][i] = sizes[0][i] * 2f;
		}
	
	}
	
	
	
	
	
	
	/// <summary>
	/// For landingPosition of web.
	/// </summary>
	public Vector2 EndPoint {
		get {
			return endPoint;
		}
	}
	
	Vector2 endPoint = Vector2.zero;
	
	Vector2 targetJumpingPoint;
	Vector2 landingPoint;
	
	
	
	float thisJumpPrepareTime;
	bool lastPaused;
	bool animatorEnabled;
	
	
	// Update is called once per frame
	void Update () {
	
		// On the first paused or frozen frame, the body animator's enabled flag is saved and the
		// animator switched off. On the first frame after, the saved flag is restored, so an
		// animator that was already off stays off.
		if (Gameplay.Main.Paused || mainScript.freezed) {
			if (!lastPaused) {
				animatorEnabled = mainScript.sprite.animator.enabled;
				mainScript.sprite.animator.enabled = false;
				lastPaused = true;
			}
			return;
		}
		else if (lastPaused) {
			mainScript.sprite.animator.enabled = animatorEnabled;
			lastPaused = false;
		}
		
		
		if (jState == GoodSpiderJumpingState.None) {
		
			time += Time.deltaTime;
			// Calm cycle: Awake lasts AwakeTime, and Sleeping steps the eye frame once per
			// frameTime until it reaches 3. Sleep then lasts SleepTime, and Awaking reopens the
			// eyes after one more frameTime.
			if (!Gameplay.Main.ItIsWind && mainScript.state != SpiderState.EffectingByWind) {
			if (windMouth.Visible)
				UnWind();
			switch (state) {
				case GoodSpiderAnimState.Sleep:
					if (time >= SleepTime) {
						if (!Gameplay.Main.ItIsWind) {
							state = GoodSpiderAnimState.Awaking;
							time = 0;
						}
					}
					break;
				
				case GoodSpiderAnimState.Awaking:
					if (time >= frameTime) {
						if (!Gameplay.Main.ItIsWind) {
							CurrentEyesFrame = 0;
							state = GoodSpiderAnimState.Awake;
							time = 0;
						}
					}
					break;
					
				
				case GoodSpiderAnimState.Awake:
					if (time >= AwakeTime) {
						state = GoodSpiderAnimState.Sleeping;
						time = 0;
					}
					break;
				
				case GoodSpiderAnimState.Sleeping:
					if (time >= frameTime) {
						// From frame 0 this shows 1, 2 and 3 at frameTime intervals, then enters
						// Sleep.
						CurrentEyesFrame = eyesFrameIndex += 1;
						if (eyesFrameIndex >= 3) {
							state = GoodSpiderAnimState.Sleep;
						}
						time = 0;
					}
					break;
			}
			}
			
			// In wind the eyes flick between frames 2 and 3 in 0.1 second steps, with Sleep held
			// for mainScript.KWind seconds.
			if (Gameplay.Main.ItIsWind && mainScript.state != SpiderState.EffectingByWind)
			switch (state) {
				case GoodSpiderAnimState.Sleep:
					if (time >= mainScript.KWind) {
						CurrentEyesFrame = 2;
						state = GoodSpiderAnimState.Awaking;
						time = 0;
					}
					break;

				case GoodSpiderAnimState.Awaking:
					if (time >= 0.1f) {
						CurrentEyesFrame = 3;
						state = GoodSpiderAnimState.Awake;
						time = 0;
					}
					break;

				
				case GoodSpiderAnimState.Awake:
					if (time >= 0.1f) {
						state = GoodSpiderAnimState.Sleeping;
						CurrentEyesFrame = 2;
						time = 0;
					}
					break;

				case GoodSpiderAnimState.Sleeping:
					if (time >= 0.1f) {
						CurrentEyesFrame = 3;
						state = GoodSpiderAnimState.Sleep;
						time = 0;
					}
					break;
			}
			
			
			// After frame 7 the index goes back to -1, so the next tick shows frame 0 again.
			walkingTime += Time.deltaTime;
			if (walkingTime >= walkingFrameTime) {
				WalkingFrameIndex ++;
				walking.CurrentFrame = WalkingFrameIndex;
				if (WalkingFrameIndex == 7) {
					WalkingFrameIndex = -1;
				}
				walkingTime = 0;
			}
			
		}
		else {
			
			// Wind cancels a jump in any phase and returns straight to walking.
			if (mainScript.State == SpiderState.EffectingByWind) {
				jState = GoodSpiderJumpingState.None;
				return;
			}
			
			
			jumpingTime += Time.deltaTime;
			switch (jState) {
				case GoodSpiderJumpingState.PrepareForJump:
					// At maximum speed thisJumpPrepareTime is zero, so the jump leaves on the
					// first update after Jump.
					if (jumpingTime >= thisJumpPrepareTime) {
						jState = GoodSpiderJumpingState.Jumping;
						if (mainScript.State == SpiderState.Jumping) {
							// While jumping, both the target and the web end point come from
							// mainScript. Otherwise only the landing point is fetched, and
							// endPoint keeps its last value.
							mainScript.GetJumpingPoint(out targetJumpingPoint, out endPoint);
						}
						else {
							mainScript.getLandingPoint(out targetJumpingPoint);
						}
						
						
						Line line = mainScript.currentLine;
						if (mainScript.WebToBottom()) {
							if (mainScript.state == SpiderState.Jumping)
								jumpDegree =  mainScript.web.firstDegree + 90;
							else {
								jumpDegree = (mainScript.web.TargetDegree(mainScript.lineIndex));
								if (!line.IsClockwise) jumpDegree += 180;
							}
						}
						else {
							if (mainScript.state == SpiderState.Jumping)
								jumpDegree = mainScript.web.firstDegree - 90;
							else {
								jumpDegree = (mainScript.web.TargetDegree(mainScript.lineIndex));
								if (!line.IsClockwise) jumpDegree += 180;
							}
						}
					
						
						// Wraps a negative angle into range: -30 becomes 330.
						if (jumpDegree < 0) jumpDegree += 360;
						
						
						mainScript.sprite.Size = sizes[1][0];
						
						SetAllSizes();

						Vector3 target = new Vector3(targetJumpingPoint.x, targetJumpingPoint.y, myTransform.position.z);
						
						mainScript.sprite.animator.MovePosTo(target, new ActionSetting(Settings.Main.SpiderJumpingTime, 1, false,  EaseMode.Linear, AnimatorEndAct.Nothing, null));
						
						// Keeps the rotation target from falling below currentDeg: a target of 3
						// with currentDeg 5 becomes 363.
						if (jumpDegree < currentDeg) jumpDegree += 360;
						
						mainScript.sprite.animator.RotateZTo(jumpDegree, new ActionSetting(Settings.Main.SpiderJumpingTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));
					}
					break;
				
				case GoodSpiderJumpingState.Jumping:
					if (jumpingTime >= Settings.Main.SpiderJumpingTime) {
						
						// At the end of the flight the animations are stopped and the position and
						// rotation set exactly, so the final pose doesn't depend on where the
						// animations stood in the last frame.
						mainScript.sprite.animator.StopAll();
						jState = GoodSpiderJumpingState.Landing;
						
						myTransform.position = new Vector3(targetJumpingPoint.x, targetJumpingPoint.y, myTransform.position.z);
						myTransform.rotation = Quaternion.AngleAxis(jumpDegree, Vector3.forward);
					}
					break;
				
				
				case GoodSpiderJumpingState.Landing:
					// Landing holds the crouch for SpiderPreparingTime before handing control back
					// through JumpingFinished.
					if (jumpingTime >= Settings.Main.SpiderPreparingTime) {
						jState = GoodSpiderJumpingState.None;
						mainScript.JumpingFinished();
						jumpingTime = 0;
					}
					break;
			}
			
		}
		
	}
	
	
	
	
	/// <summary>
	/// Scales body, eyes and mouth toward row 2 of the table, each step taking half the jump time,
	/// with the same settings for all four parts.
	/// </summary>
	void SetAllSizes() {
		mainScript.sprite.animator.ScaleTo(sizes[2][0], new ActionSetting(Settings.Main.SpiderJumpingTime/2, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		leftEye.animator.ScaleTo(sizes[2][1], new ActionSetting(Settings.Main.SpiderJumpingTime/2, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		rightEye.animator.ScaleTo(sizes[2][2], new ActionSetting(Settings.Main.SpiderJumpingTime/2, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		mouth.animator.ScaleTo(sizes[2][3], new ActionSetting(Settings.Main.SpiderJumpingTime/2, 2, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
	}
	
	
	
	
	/// <summary>
	/// Crazy lowers the face to local y -41, and any other type puts it at -26. In rainbow mode the
	/// body size goes to the rainbow body instead.
	/// </summary>
	public void Size(SizeType t) {
		if (t == SizeType.Crazy)
			faceTransform.localPosition = new Vector3(faceTransform.localPosition.x, -41, faceTransform.localPosition.z);
		else
			faceTransform.localPosition = new Vector3(faceTransform.localPosition.x, -26, faceTransform.localPosition.z);
		
		if (mainScript.IsInRainbowMode)
			mainScript.rainbowBody.Size = sizes[(int)t][0];
		else
			mainScript.sprite.Size = sizes[(int)t][0];
		
		leftEye.Size = sizes[(int)t][1];
		rightEye.Size = sizes[(int)t][2];
		mouth.Size = sizes[(int)t][3];
	}
	
	
	public void Jump() {
		
		if (mainScript.speed == Settings.Main.SpiderMaxSpeed)
			thisJumpPrepareTime = 0;
		else
			thisJumpPrepareTime = Settings.Main.SpiderPreparingTime;
		
		jState = GoodSpiderJumpingState.PrepareForJump;
	}
	
	
	
	
	Transform myTransform;
	
	public Transform faceTransform;
	
	public int faceMove;
	
	
	
	
	public void DisableAnimator() {
		mainScript.sprite.animator.StopAll();
		leftEye.animator.StopScale();
		rightEye.animator.StopScale();
		mouth.animator.StopScale();
	}
	
	
	/// <summary>
	/// Setting jState to None also resets jumpingTime and schedules the eye check; the component is
	/// then enabled again.
	/// </summary>
	internal void Reset() {
		Size(SizeType.Normal);
		windMouth.Visible = inAirFeet.Visible = beforeJumpFeet.Visible = false;
		mouth.Visible = walking.Visible = true;
		jState = GoodSpiderJumpingState.None;
		enabled = true;
	}
	
	
	
	float currentDeg = 0;
	
	
	public void NormalFeet() {
		inAirFeet.Visible = beforeJumpFeet.Visible = false;
		walking.Visible = true;
	}
	
	
	/// <summary>
	/// Forces Sleep with eye frame 3 and the wind mouth. time is not reset, so the wind wait in
	/// Sleep continues from the current count.
	/// </summary>
	public void Wind() {
		state = GoodSpiderAnimState.Sleep;
		CurrentEyesFrame = 3;
		mouth.Visible = false;
		windMouth.Visible = true;
	}
	
	/// <summary>
	/// Update calls this on the first calm frame while the wind mouth still shows.
	/// </summary>
	public void UnWind() {
		mouth.Visible = true;
		windMouth.Visible = false;
		if (state == GoodSpiderAnimState.Sleep && time < 0) time = .1f;
	}
	
}
