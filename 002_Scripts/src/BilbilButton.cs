/*
 * Turns touches on a button object into a ButtonTapped event sent through SharedManager. With
 * isAnimated set, a release starts a wiggle that Update plays by rotating back and forth, and when
 * it ends the IsActive setter either starts a queued repeat or sends the event. Without it, Update
 * keeps the object bobbing up and down, and only a short, nearly still touch counts as a tap.
 */
using UnityEngine;
using Assets.Scripts;
public class BilbilButton : UIEvent {
	public bool isAnimated;
	public float EveryMoveDuration = 0.1f;
	public float duration = 1;
	public int MoveAmount = 100;
	public int NumberOfFullMovements = 2;
	public float StartSpeed = 15;
	public float Acceleration = 0.85f;
	private Transform myTransform;
	private bool isActive;
	public bool IsActive{
		get{return isActive;}
		set{
			isActive = value;
			// Clearing IsActive is how the wiggle reports its end: a tap that came during the
			// wiggle restarts it instead of sending the event, so the event goes out once, after
			// the last wiggle.
			if(!isActive){
				if(activeAgain){
					activeAgain = false;
					Activate();
				}else{
					SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
				}
			}
		}
	}
	private bool activeAgain;	// tells the sprite to loop again after it finished its movment
	
	// moving
	private int k;
	private int movements;
	private float time;
	private OptionSpiderState state;
	private float Speed;
	private Quaternion defaultDeg;
	private float kt;
	
	private float touchtime;
	private bool exit;
	private float moveAmount;
	private Vector2 firstTouchPos;
	
	protected override void Start(){
		myTransform = transform;
		activeAgain = isActive = false;
		defaultDeg = myTransform.rotation;
		base.Start();
	}
	
	public void Activate() {
		if(isAnimated){
			if(!IsActive){
				LayerManager.SetLayer(Layers.None);
				SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.BilbilButtonRun);
				IsActive = true;
				time = 0;
				k = 1;
				movements = 0;
			}else{
				// if active again then it will happen again when its done with its old movement
				activeAgain = true;
			}
		}
		else
			SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
	}
	
	void Update () {
		if(IsActive && isAnimated){
			float dt = Time.deltaTime;
			time += dt;
			// k flips sign each swing; with the default MoveAmount of 100 and EveryMoveDuration of
			// 0.1, each swing turns roughly 10 degrees.
			myTransform.Rotate(Vector3.forward, dt * MoveAmount * k);
			if(time > EveryMoveDuration){
				k = -k;
				time = 0;
				movements++;
				if(movements == NumberOfFullMovements){
					// Snapping back to the rotation saved in Start removes the drift left by
					// uneven frame times.
					myTransform.rotation = defaultDeg;
					IsActive = false;
				}
			}
		}
		// old version
		if(!isAnimated){
			// translates
			time += Time.deltaTime;
			float previousK = kt;
			kt = GeneralOperations.Cubic(time / duration, EaseMode.CubicInOut);
			// Moving by the change in eased progress, not the progress itself, makes each half
			// cycle cover about MoveAmount units over duration seconds.
			float difK = kt - previousK;
			if(kt >= 1){
				if(state == OptionSpiderState.goingTop){
					state = OptionSpiderState.goingDown;
				}else{
					state = OptionSpiderState.goingTop;
				}
				kt = 0;
				time = 0;
			}
			switch(state){
				case OptionSpiderState.goingDown:
					myTransform.Translate(Vector3.down * difK * MoveAmount);
					break;
				case OptionSpiderState.goingTop:
					myTransform.Translate(Vector3.up * difK * MoveAmount);
					break;
			}
		}
	}
	
	public override void OnTouched(TouchData d){
		exit = false;
		firstTouchPos = d.TouchPos;
		moveAmount = 0;
		touchtime = Time.time;
	}
	public override void OnDetouch (TouchData d)
	{
		if(!exit){
			if(isAnimated)
				Activate();
			else{
				// Only a touch that moved at most 1 unit in total and lasted under 0.2 seconds
				// counts as a tap.
				if(moveAmount <= 1 && Mathf.Abs(touchtime - Time.time) < 0.2f)
					SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
			}
		}
	}
	public override void OnTouchExit (TouchData d){
		exit = true;
	}
	public override void OnTouchMoved (TouchData d)
	{
		// for clicks
		moveAmount += (firstTouchPos - d.TouchPos).magnitude;
		firstTouchPos = d.TouchPos;
	}
}
