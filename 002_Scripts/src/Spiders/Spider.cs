using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is the original spider class.
/// this file is linked to prefabs.
/// Bottom and Scene both derived from this class.
/// </summary>
public abstract class Spider : MonoBehaviour {

	/// <summary>
	/// Spider is the abstract base for the bottom and scene spiders. Update runs on
	/// Walking/Jumping/OnWeb state and calls the subclass hooks for jumping, web and end behaviour.
	/// </summary>
	public SpiderType type;
	public bool test = false;

	public BoxCollider collider; // Touch-collider of child Back-Collider
	public Web web; //Current web of a spider that touched in Update method
	public Web lastWeb = null; //Last Web(crossed web) if has. At the other berries this is to decide how quickly can a crossed spider go to other lines.
	public float speed; //This is spider's speed at Closing/Closed periods
	public float onWebSpeed;
	//How many line did it cross
	//Last is 6 at free to close period. 
	public int lineIndex; //Set at Activate by ZOrders
	protected List<int> webIDs;//Already being crossed webs. 
	public Transform myTransform; //Our transform that this script linked to
	protected int firstSample = 0; //1:The first of his kind /2:Target Spider of Golden Pickaxe. It will be spider no 9/ 3:Sick spiders

	protected int afterWindLineIndex;
	protected float afterWindDegree;

	protected Vector2 originalSize;
	protected Vector2 jumpingSize;

	protected float time;

	protected float movingOnWeb = 0f;
	protected int targetLineIndex = 0;
	protected Vector3 defaultPos;
	protected Transform iceCubeParent;
	protected bool reverse = false;
	protected bool locked = false;
	bool donotAcceptTap = false;
	bool getbyhelpSpider;
	protected bool dying = false; //the final minigame touch != hit 
	bool isLock = false; //at the other berries after the timer run's out spider locks until the player does something
	public SpiderState state;
	protected float degree;

	float speedHelper = 0;
	int z;

	float hittingTime;

	protected int k; //Our speed constant at current line. We have values that starts with 2 at first for each free period

	protected float delayTime;

	protected float targetSpeed;

	float delayTimeU;
	float kWind = -1f;
	float kWindRatio;

	public bool delay; //Our delay periods
	public bool freezed = false;

	protected IceCube iceCube;
	protected int lastWebTargetLineIndex;

	protected float targetSpeedAfterTurnAround;

	public abstract bool IsInScene { get; }
	public abstract void DisableAnimator();
	protected abstract void ReachedEnd();
	protected abstract void OnWebBehavior();
	protected abstract void JumpingBehavior();
	protected abstract void ReachedWeb();
	public abstract void Hitted(TouchColliderEvent ev, TouchData t);
	public abstract void SetNewRandomSettings();
	public abstract void SetNewRandomSettings(int lineindex);
	public abstract void SetNewRandomSettings(int lineindex, float speed);
	public abstract Vector2 GetSize();
	public abstract void SetColor(Color color);

	public Vector3 Position {
		get{
			return myTransform.position;
		}
	}

	public int FirstSample {
		get{
			return firstSample;
		}
	}

	public bool Locked {
		get{
			return locked;
		}
	}

	public bool DonotAcceptTap {
		get{
			return donotAcceptTap;
		}
		set{
			donotAcceptTap = value;
		}
	}

	public void HeIsFirstSampleOfHisKind(){
		firstSample = 1;
	}

	public void HeIsVolunerableNow(){
		firstSample = 2;
	}

	public void GetByHelpSpider(){
		getbyhelpSpider = true;
		enabled = false;
	}

	public void RevealedByHelpSpider(){
		getbyhelpSpider = false;
	}

	public bool IsInMargins(){
		// True when the spider is within 2 degrees of the line's start degree. The difference is
		// taken on raw degrees, without wrapping at 360.
		return Mathf.Abs(Degree - currentLine.StartDegree) < 2f;
	}

	public bool Dying {
		get{
			return dying;
		}
	}

	public bool IsActive {
		get{
			// A spider taken by the help spider has its component disabled but still counts as
			// active until RevealedByHelpSpider.
			return enabled || getbyhelpSpider;
		}
	}

	public bool IsLock {
		get{
			return isLock;
		}
		set{
			isLock = value;
		}
	}

	public SpiderState State {
		get{
			return state;
		}
		set{
			state = value;
		}
	}

	public float Degree {
		get{
			return degree;
		}
		set{
			degree = value;
			// C# % keeps the sign of the left side, so 370 becomes 10 and -30 stays -30. Degree
			// always lies strictly between -360 and 360.
			degree %= 360f;
		}
	}

	public Transform MyTransform {
		get{
			return myTransform;
		}
	}

	protected void Start(){
		// Recorded once here so that Deactivate can put the spider back at its prefab position.
		defaultPos = myTransform.position;
		SharedManager.TouchManager.RegisterColliderListener(HittedN, collider);
		webIDs = new List<int>();
		// Stays off until Activate or ActivateNoZSetting enables it, so Update does nothing before
		// then.
		enabled = false;
	}

	//At the end each berry the speed getting faster.
	public void CommonFaster () {
		speedHelper = Settings.Main.TrafficIncreaseSpeed;
	}
	//it lleft because targetPrefdab.z isnt null and thats why we need this
	//There is no meaning for spiders in some layer but need to be there just for setting a unique number
	private int GetFreeZ()
	{
        // Scans 70 down to 11 and returns the highest value not yet in fullZOrders. If all 60 are
        // taken it returns -1, and SetZ stores and uses -1 as is.
        for (int i = 70; i > 10; i--)
		{
			if(GameController.Main.fullZOrders.IndexOf(i) == -1)				
				return i;
        }
        return -1;
    }
    //although some spiders have their own z looks like it isnt working but it works
    public void SetZ () {
		z = GetFreeZ ();

        // Deactivate removes this value again. List.Remove drops one occurrence, so each SetZ
        // needs exactly one Deactivate.
        GameController.Main.fullZOrders.Add(z);
        myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, z);
	}

	public Line currentLine{
		get{
            return GameController.Main.CurrentLevel.lines[lineIndex];
        }
	}

	//Comes from register event method
	public void HittedN(TouchColliderEvent ev, TouchData t){

		//a touch event can be called multiple times in 1 time
		//in order to disable we have to check the time
		if(GameController.Main.minigames.IsFinalMinigameEnding || Gameplay.Main.ThingsTouched || DonotAcceptTap)
			return;

		 if(ev == TouchColliderEvent.Touched || ev == TouchColliderEvent.Detouched){
			// Touched and Detouched can both fire for one tap. Hits less than 0.15 s apart are
			// dropped, but SpiderTouched below still runs for every event.
			if(System.Math.Abs(hittingTime - Time.time) > 0.15f){
				hittingTime = Time.time;
                //Jumping after being hit
				Hitted(ev, t);
			}
            //Something was touched is it the number? if it is remove
            // ThingsTouched = true
            Gameplay.Main.SpiderTouched();
		}
	}

	//Something like dislocating
	public void Deactivate(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended)
			Deactivate();
	}

	/// <summary>
	/// Deactivate this instance. At spider manager it remove from the current line but not from the scene
	/// </summary>
	public void Deactivate(){
        // Frees the z slot first so the next Activate can reuse it.
        GameController.Main.fullZOrders.Remove(z);
		DisableAnimator();
		// iceCube is only released while the spider is still frozen. An unfrozen spider keeps its
		// reference.
		if(freezed && iceCube != null)
		{
			iceCube.Deactivate();
		}
		
		myTransform.position = defaultPos;
		//this runs before destroy;
		//when the last particle disappear spider ended but here are calls depends on that and unhappened
		if(GameController.Main.hand.FollowingTransform == MyTransform)
		{
			GameController.Main.hand.Deactivate();
		}
        //If spider is dead the web is clear of crossing
		if(lastWeb != null)
			lastWeb.LastSpider = null;

		// Spider instance is deactivated
		enabled = locked = false;

        //Spider down -1 but sample 1
		GameplayFlow.Main.InSceneItemDestroyed();

		// Apply the inactive state to the spider.
		Assets.Scripts.MyScripts.TrafficController.Main.RemoveSpider(this);
	}

	// This part called when a spider activate in spider manager
	public void Activate(){
		// The z, rotation and position must be set before enabling. ActivateNoZSetting turns
		// Update on, and Update reads the transform.
		SetZ ();
		SetRotation();
		SetLocation();
		ActivateNoZSetting();
	}

	//This method for reusing spiders
	public void ActivateNoZSetting()
	{
		// Clears the crossed-web list so a reused spider can cross the same webs again. lastWeb is
		// not cleared here.
		webIDs.Clear ();
		freezed = reverse = delay = donotAcceptTap = dying = false;
		enabled = true;
        // set the spider as active spider
        Assets.Scripts.MyScripts.TrafficController.Main.AddSpider (this);
	}

	//Delay just a float time
	protected void Delay(float time)
	{
		// While delay is set, Update runs only the timer. Speeds switch to targetSpeed when it
		// expires, so targetSpeed must be set beforehand.
		delay = true;
		delayTime = time;
		delayTimeU = 0;
	}
	
	protected void  Update ()	{
		if(IsActive)
		{
			// Pause or freeze returns before the delay timer, so a delay does not count down while
			// frozen. After the delay, a locked spider keeps walking whatever its State.
			if(Gameplay.Main.Paused || freezed)
				return;
			
			if(delay)
			{
                //Delay time update with every deltatime
				delayTimeU += Time.deltaTime;

                //When delay time equals to the for example speed of turnaround at polar star
                if(delayTimeU >= delayTime)
                {
                    speed = targetSpeed;
                    // The on-web speed is always derived from the new speed. It is never set on
                    // its own here.
                    onWebSpeed = speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
                    delay = false;
                }
				
			}
			else if(locked)
				WalkingBehavior();
			else
				switch(State)
				{
					case SpiderState.Walking:
						WalkingBehavior();
						break;
					case SpiderState.Jumping:
					case SpiderState.JumpingBack:
						JumpingBehavior();
						break;
					case SpiderState.OnWeb:
						OnWebBehavior();
						break;
				}
		}
	}

	public float FrontDegree {
		get{
			// The head sits FrontSpiderExtraDegree ahead in the direction of travel, and clockwise
			// travel lowers Degree. Example: Degree 100, extra 5, clockwise gives 95.
			return currentLine.IsClockwise? Degree - Settings.Main.FrontSpiderExtraDegree : Degree + Settings.Main.FrontSpiderExtraDegree;
		}
	}
	public bool WebToBottom(){

		// Throws when no web is set, so callers must only use this after a web was found.
		if(web != null)
			return web.ToBottom(lineIndex);
		else
			throw new System.Exception("Null Web");
	}

	//After the delay
	//Spider design changing on G.Spiders
	public void Unfreezed(){
		if(freezed)
		{
			freezed = false;
			GoodSpider spdr = this as GoodSpider;
			if(spdr != null)
			{
				if(Gameplay.Main.ItIsWind)
					spdr.SetWindAppearances();
				else
					spdr.SetToOriginalSpeed();
			}
		}
	}

	public float KWind
	{
		get{
			return kWind;
		}
	}

    //This is maybe the most important part of our code
    //Called in Update
    //speed is changed in LevelInformation and Line classes. Check them out to better understand["Spider class RulesOFDegree"]
    //File FindAndTap for some math
    //CurrentLevel.Lines.speedK(default 1) is changed in TutorialHint with string and default values at Line closing period. wind could change this too
    protected void WalkingBehavior()
	{
        // The boost from CommonFaster is read before it decays this frame. It falls by 5 per
        // second, so a boost of 2 is gone after 0.4 s.
        float helperSpeed = this.speed + speedHelper;

		if(speedHelper > 0)
		{
			speedHelper -= Time.deltaTime * 5f;
			if(speedHelper < 0f)
				speedHelper = 0f;
		}

		// Only the boost decays while IsLock is set. No movement and no end or deactivate checks
		// happen.
		if(IsLock)
			return;
		
		float delta;
        //This cool calculating can be put to a method
        //If it is not wind and this spider didnt show yet or it is locked
        if(!Gameplay.Main.ItIsWind || !IsInScene || firstSample != 0 || Locked )
        {
            // Example: speed 10, SpeedK 1, k 2, deltaTime 0.02 gives 0.4 degrees this frame. kWind
            // is reset so the next wind picks a new period.
            delta = helperSpeed * this.currentLine.SpeedK * Time.deltaTime * k;
			kWind = -1f;
        }
        else
        {
			if(Gameplay.Main.WindTime <= 1f)
			{
				// During the first second of wind, speed eases from full down to half. At WindTime
				// 0.25, ratio 0.75 gives 0.5 + 0.375 = 0.875 of the speed.
				float ratio = 1f - Gameplay.Main.WindTime;
				float newSpeed = helperSpeed * 0.5f * ratio;

				delta = (helperSpeed/2f + newSpeed) * this.currentLine.SpeedK * Time.deltaTime * k;
			}
			else if(helperSpeed == Settings.Main.SpiderMaxSpeed)
			{
				delta = helperSpeed/2f * this.currentLine.SpeedK * Time.deltaTime * k;
			}
			else
			{
				//In which period wind effect each spider 
				if(kWind == -1f)
				{
					// Each spider picks its own wind cycle of 2 to 4 s. It is pushed back for 35%
					// of the cycle, or 70% for Fast spiders.
					kWind = Random.Range(2f, 4f);
					if(this.type != SpiderType.Fast)
						kWindRatio = kWind * 0.35f;
					else
						kWindRatio = kWind * 0.7f;
				}

				// Example: kWind 3 gives kWindRatio 1.05. In the first 1.05 s of every 3 s the
				// spider moves back at a sixth of its speed, and for the rest it moves at half
				// speed.
				if((Gameplay.Main.WindTime % kWind) < kWindRatio)
				{
					delta = -helperSpeed/6f * this.currentLine.SpeedK * Time.deltaTime * k;
				}
				else 
				{
					delta = helperSpeed/2f * this.currentLine.SpeedK * Time.deltaTime * k;
				}
			}
                
		}

        //At rainbow Mode they cant see the webs
        bool ableToSeeWeb = true;
        GoodSpider gs = this as GoodSpider;

        if(gs != null)
        {
            if(gs.IsInRainbowMode)
                ableToSeeWeb = false;
        }
		
        //Fast spiders dont cross the webs for they have closed everywhere avaliable now
		if(type != SpiderType.Fast && ableToSeeWeb && IsWebNear(lineIndex, FrontDegree, FrontDegree + delta, true) &&
            !Gameplay.Main.IsThisWebConquerred(web) && !webIDs.Contains(web.WebID)){

            // Recording the ID stops the same web from being taken again until ActivateNoZSetting
            // clears the list.
            webIDs.Add (web.WebID);
            lastWeb = web;
            ReachedWeb();
		}
		else
		{
			Degree += delta;
			SetRotation();
		}

		if(IsActive)
			SetLocation();

		// The end check runs once per spider because locked guards ReachedEnd. Minigames without
		// line drawing use MyFinishDegree instead of the head-adjusted finish degree.
		if(GameController.Main.minigames.IsActive ==false){
			if((!currentLine.IsClockwise && Degree >= CurrentLineFinishDegree) ||
			   (currentLine.IsClockwise ==true && Degree <= CurrentLineFinishDegree)){
				if(locked == false){
					locked = true;
					ReachedEnd();
				}
			}
		}
		else if(GameController.Main.minigames.CurrentMiniGame.DrawLinesAllowed){
			if((!currentLine.IsClockwise && Degree >= CurrentLineFinishDegree) ||
				(currentLine.IsClockwise && Degree <= CurrentLineFinishDegree)){
				if(locked == false){
					locked = true;
					ReachedEnd();
				}
			}
		}else {
			if((!currentLine.IsClockwise && Degree >= currentLine.MyFinishDegree) ||
				  (currentLine.IsClockwise && Degree <= currentLine.MyFinishDegree)){
				if(locked == false){
					locked = true;
					ReachedEnd();
				}
			}
		}
			

		//deactivate:
		if((!currentLine.IsClockwise && Degree >= currentLine.FinishDegree) ||
		   (currentLine.IsClockwise ==true && Degree <= currentLine.FinishDegree) && locked == true){
			Deactivate();
		}

		// With a negative speed, the spider leaves once it walks back past the line's start
		// degree.
		if(helperSpeed < 0){
			if((!currentLine.IsClockwise && Degree <= currentLine.StartDegree) ||
			   (currentLine.IsClockwise ==true && Degree >= currentLine.StartDegree) ){
				Deactivate();
			}
		}
	}

	protected void SetLocation()
	{
		Vector2 pos = currentLine.GetPointOnCirlceArea(Degree);
		// The z from SetZ is kept, so the draw order survives every move.
		myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
	}

	protected void SetRotation(){
		// reverse swaps which travel direction gets the extra 180 degrees.
		if(reverse == false)
		{
            if (!currentLine.IsClockwise)
            {
                //Current degree is 135
                myTransform.rotation = Quaternion.AngleAxis(180f + Degree, Vector3.forward); // 135 + 180 = 315
            }
                //At the gravity line spiders go in inverse and spiders faces back. If line isnt close to the cnetre 180deg is  still need to be added 
            //after spiders target point
            else
                myTransform.rotation = Quaternion.AngleAxis(Degree, Vector3.forward);
        }
        //Spider is rotated downside for example
        else
		{
			if(currentLine.IsClockwise)
			{
				myTransform.rotation = Quaternion.AngleAxis(180f + Degree, Vector3.forward);
			}
			else{
				myTransform.rotation = Quaternion.AngleAxis(Degree, Vector3.forward);
			}
				
		}
	}

    /// <summary>
    /// This method checks the web if spider go through it at this frame
    /// </summary>
    /// <param name="lineIndex"></param>
    /// <param name="lastDeg"></param>
    /// <param name="currentDeg"></param>
    /// <param name="returnNullIfNo"></param>
    /// <returns></returns> 
    //The lastDeg = FrontDegree: Spider head position 
    //current degree = Spider head position + delta(this changes to V or / with lines speed constant) 
	public bool IsWebNear(int lineIndex, float lastDeg, float currentDeg, bool returnNullIfNo){

         //Local variable
		bool founded = false;
		// Any web in range is nearer than this start value, so the first match is always taken.
		float dist = 100000;
        
       //for each Web created on scene already
		foreach (Web w in Gameplay.Main.allWebs)
        {
            //Try to find a web
            //if it is not active move on
            //if its crossed
            //if its in range of line index degree
            if (w.IsActive && w != lastWeb && w.IsInRange(lineIndex, lastDeg, currentDeg))
            {
                //calculate the distance of spider head and web
                float d = w.Distance(lineIndex, lastDeg);
                //if m frame casted websurface is closer
                if (d < dist)
                {
                    //Set it to dist
                    //w is the current web for that spider
                    dist = d;
                    this.web = w;
                    founded = true;
                }
            }
        }


        if (founded)
        {
            //the nearest one is crossed, unless the caller turns it down as conquered or crossed before
            //Because of setting this spider otherwise it would be always null and we wouldnt know its a web or not
            if (!Gameplay.Main.IsThisWebConquerred(this.web) && !webIDs.Contains(this.web.WebID))
                this.web.LastSpider = this;
            return true;
        }

        // When returnNullIfNo is false, a miss leaves the previously found web in place.
        if (returnNullIfNo)
        {
            this.web = null;
        }

        return  false;
	}


	public float CurrentLineFinishDegree{
		get{
			// The offset is the opposite of FrontDegree, so the end fires when the head reaches
			// the section. Example: section 30, extra 5, clockwise: Degree reaching 35 puts the
			// head at 30.
			return currentLine.IsClockwise? currentLine.MyFinishAcceptableSection + Settings.Main.FrontSpiderExtraDegree : currentLine.MyFinishAcceptableSection - Settings.Main.FrontSpiderExtraDegree;
		}
	}

	public void Freez(IceCube ice)
	{
		freezed = true;
		iceCube = ice;
		ice.Activate(this);
	}

	public void RenewFreez(){
		freezed = true;
		// Needs an earlier Freez, because iceCube is only assigned there.
		iceCube.Renew();
	}

	public void SpeedUpIce()
	{
		if(iceCube != null)
			iceCube.SpeedUpMelting();
	}

	public void SetLastWebNull(){
		if(lastWeb != null){
			// The target line is saved before the reference is dropped.
			lastWebTargetLineIndex = lastWeb.TargetLine(lineIndex);
			lastWeb = null;
		}
	}
	float distanceToWind = 10000f;
	public bool NearWind(Vector2 windPos){
		Vector2 spiderPos = new Vector2(myTransform.position.x, myTransform.position.y);
		float distance = (spiderPos-windPos).magnitude;
		// Returns true on the first call where the distance grows, meaning the wind has passed its
		// closest point. Example: 50, 30, 40 gives true at 40. The reset lets the next pass start
		// fresh.
		if(distance > distanceToWind){
			if(test)
				Debug.Log("Wind true");
			
			distanceToWind = 10000f;
			return true;
		}
		distanceToWind = distance;
		return false;
	}

	public abstract void TakeEffectByWind();
	public abstract void TurnAround(float wait, float targetSpeed);
}
