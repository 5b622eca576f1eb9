using UnityEngine;

/// <summary>
/// General class for popup window showing unlocked achievements
/// </summary>
public class AchievmentTablet : MonoBehaviour {
	public NSpriteBase sprite;
	public Transform myTransform;
	public TextMesh text;
	public TextMesh detailstext;
	public GameObject myGameObject;	
	// contains all of the achievments details
	private string[] details;
	// shows if any achievment is being shown and we shouldnt bother to show a new achiv
	private bool isBusy;
	private AchievementIDs currentAch;
	// contains achievments that unlocked during another achievments
	// dialog being shown
	private System.Collections.Generic.List<AchievementIDs> achLines = new System.Collections.Generic.List<AchievementIDs>();
	public bool IsBusy
	{
		get {return isBusy;}
	}
	void Awake(){
		details = new string[56];
		details[(int)AchievementIDs.Leader] = "Lead 100 spider to its destination";
		details[(int)AchievementIDs.LegendaryLeader] = "Lead 1000 spiders to the party";
		details[(int)AchievementIDs.AlmightyLeader] = "Lead 5000 spiders to the party";
		details[(int)AchievementIDs.GodOfSpiders] = "Lead 10000 spiders to the party";
		details[(int)AchievementIDs.Fighter] = "Kill 50 Bad Spiders";
		details[(int)AchievementIDs.Warrior] = "Kill 150 Bad Spiders";
		details[(int)AchievementIDs.InYourFaceEvil] = "Kill 500 Bad Spiders";
		details[(int)AchievementIDs.ThereIsNoEvilAnyMore] = "Kill 2000 Bad Spiders";
		details[(int)AchievementIDs.Samurai] = "Kill 120 Fast Bad Spiders";
		details[(int)AchievementIDs.WhatsUpInTheHouse] = "Hold your finger on the haunted house on the main menu for 30 seconds";
		details[(int)AchievementIDs.CuriousDude] = "Kill the first bad spider by broomstick";
		details[(int)AchievementIDs.WiseMan] = "Use 30 web string to maximum combo";
		details[(int)AchievementIDs.YouKnowTheGame] = "Use 100 web string to maximum combo";
		details[(int)AchievementIDs.Thunder] = "Reach a web to max combo under 5 seconds";
		details[(int)AchievementIDs.ComboGod] = "Reach 8 web strings to maximum combo in a single wave";
		details[(int)AchievementIDs.Confident] = "Complete a wave without using the broomstick";
		details[(int)AchievementIDs.Impossible] = "Complete a wave with just 1 web string.";
		details[(int)AchievementIDs.ILoveSpeed] = "Complete an all turbo spider wave";
		details[(int)AchievementIDs.MinigameBuddy] = "Play a minigame via minigame sign in main menu";
		details[(int)AchievementIDs.MinigameLegend] = "Play all minigames via minigame sign in main menu";
		details[(int)AchievementIDs.SpiderWayLegend] = "Complete the game";
		details[(int)AchievementIDs.SweetCandies] = "Sweet Candies - Eat your 10 first candy";
		details[(int)AchievementIDs.CandiesAreGreat] = "Eat 50 candies";
		details[(int)AchievementIDs.ILOVECandies] = "Eat 200 candies";
		details[(int)AchievementIDs.IAmCany] = "Eat 1000 candies";
		details[(int)AchievementIDs.PoliteGuest] = "Deliver 20 gifts or champagnes to party";
		details[(int)AchievementIDs.GenerousGuest] = "Deliver 200 gifts or champagnes to party";
		details[(int)AchievementIDs.PartyOwner] = "Deliver 1000 gifts or champagnes to party";
		details[(int)AchievementIDs.HurryTrophy] = "Drag the black spider that indicates the wave number";
		details[(int)AchievementIDs.ForHardCoresOnly] = "Tap 32 times on the pumpkin in the middle of the menu";
		details[(int)AchievementIDs.Appreciate] = "Tap on the spider who has an <i> on back in the options";
		details[(int)AchievementIDs.YouAreAFan] = "Play the game for 1 hour";
		details[(int)AchievementIDs.BigFanMySon] = "Play the game for 3 hour";
		details[(int)AchievementIDs.NeverEnough] = "Improve your results in a level";
		details[(int)AchievementIDs.ItIsAStart] = "Complete first Level";
		details[(int)AchievementIDs.RegularCustomer] = "Buy 10 things from store";
		details[(int)AchievementIDs.GoodCustomer] = "Buy 25 things from store";
		details[(int)AchievementIDs.StoreOwner] = "Buy 100 things from store";
		details[(int)AchievementIDs.IceMan] = "Use Ice 10 times";
		details[(int)AchievementIDs.Bomber] = "Use bomb 10 times";
		details[(int)AchievementIDs.WindMan] = "Use wind 10 times";
		details[(int)AchievementIDs.Painter] = "Use paint bucket 10 times";
		details[(int)AchievementIDs.IceForEver] = "Use Ice 50 times";
		details[(int)AchievementIDs.Terorist] = "Use bomb 50 times";
		details[(int)AchievementIDs.MasterOfWind] = "Use wind 50 times";
		details[(int)AchievementIDs.Davinci] = "Use paint bucket 50 times";
		details[(int)AchievementIDs.ItemGuy] = "Use all items 80 times";
		details[(int)AchievementIDs.ItemGod] = "Use all items 200 times";
		details[(int)AchievementIDs.HitWitch] = "Hunt the witch in main menu";
		details[(int)AchievementIDs.IronMan] = "Reset the game";
	}

	public void ComeIn(AchievementIDs ach){
		// if any other achievement is not currently being shown then we
		// show the new achievment
		if(!isBusy){
			// enabling the gameobject and making it busy
			myGameObject.SetActiveRecursively(true);
			isBusy = true;
			currentAch =  ach;
			
			text.text = InsertSpaces(ach.ToString());
			
			detailstext.text = details[(int)ach];
			
			if(detailstext.text.Length < 45)
				detailstext.characterSize = 6;
			else if(detailstext.text.Length < 58)
				detailstext.characterSize = 5;
			else
				detailstext.characterSize = 4;
			// moving to the center top of the screen
				myTransform.localPosition = new Vector3(0, -600, myTransform.localPosition.z);
				
			if(SharedManager.Device.iPadDevice)
				sprite.animator.MoveTo(new Vector3(0, -320, myTransform.localPosition.z), 
			                       new ActionSetting(0.75f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			                                         new Animator.HandleAnimatorEvent(FirstRoundFinished)));
			else
				sprite.animator.MoveTo(new Vector3(0, -240, myTransform.localPosition.z), 
			                       new ActionSetting(0.75f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			                                         new Animator.HandleAnimatorEvent(FirstRoundFinished)));
		}
		else{
			achLines.Add(ach);
		}
	}
	/// <summary>
	/// segregates phrase parts that are joined using CamelCasing
	/// </summary>
	private string InsertSpaces(string s){
		System.Text.StringBuilder b = new System.Text.StringBuilder();
		b.Append(s[0]);
		for(int i = 1; i < s.Length; i++){
			if(char.IsUpper(s[i]))
				b.Append(" ");
			b.Append(s[i]);
		}
		return b.ToString();
	}
	
	// raised when the first animation is finished i.e. post comes down
	private void FirstRoundFinished(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			float time = Mathf.Max((detailstext.text.Length + 5) / 10.0f, 2.2f);
			
			// finish off animation by moving up
			sprite.animator.MoveTo(new Vector3(0,-600, myTransform.localPosition.z), 
			                       time,
			                       new ActionSetting(0.75f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			                                         new Animator.HandleAnimatorEvent(Finished)));
		}
	}
	
	// raised when everything is finished and the post has gone up
	private void Finished(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Ended){
			// removes this achievment from the other achievment lists
			achLines.Remove(currentAch);
			// unlocking the bool, so another achievement could be shown
			isBusy = false;
			// checks if the camera is zooming
			// checks if there is any new achievment that should be shown
			if(!CameraMover.Main.Zooming){
				CheckForInLineAchievments();
			}
			else{
				myGameObject.SetActiveRecursively(false);
			}
		}
	}
	
	// checks if there is any new achievment that should be shown
	public void CheckForInLineAchievments(){
		if(achLines.Count > 0){
			ComeIn(achLines[0]);
		}
		else{
			myGameObject.SetActiveRecursively(false);
		}
	}
	
	// stops the own animator so the thing is put back right away
	public void GoOutFast(){
		if(myGameObject.active){
			sprite.animator.StopAll();
			sprite.animator.MoveTo(new Vector3(0, -600, myTransform.localPosition.z),
			                       new ActionSetting(0.75f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, 
			                                         new Animator.HandleAnimatorEvent(Finished)));
		}
	}
}
