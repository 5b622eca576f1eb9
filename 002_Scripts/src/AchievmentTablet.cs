using Irrelevant.Storage.Local;
using Irrelevant.GraphicDesign.ElementarySpriteManager;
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
		details[(int)AchievementIDs.Wave1] = "Lead 100 spider to its destination";
		details[(int)AchievementIDs.Wave2] = "Lead 1000 spiders to the party";
		details[(int)AchievementIDs.Wave3] = "Lead 5000 spiders to the party";
		details[(int)AchievementIDs.Wave4] = "Lead 10000 spiders to the party";
		details[(int)AchievementIDs.Hunter1] = "Kill 50 Bad Spiders";
		details[(int)AchievementIDs.Hunter2] = "Kill 150 Bad Spiders";
		details[(int)AchievementIDs.Hunter3] = "Kill 500 Bad Spiders";
		details[(int)AchievementIDs.Hunter4] = "Kill 2000 Bad Spiders";
		details[(int)AchievementIDs.FastSpider] = "Kill 120 Fast Bad Spiders";
		details[(int)AchievementIDs.Haunted] = "Hold your finger on the haunted house on the main menu for 30 seconds";
		details[(int)AchievementIDs.BroomJustFirstBadSpiderKilled] = "Kill the first bad spider by broomstick";
		details[(int)AchievementIDs.MaxCombo1] = "Use 30 web string to maximum combo";
		details[(int)AchievementIDs.MaxCombo2] = "Use 100 web string to maximum combo";
		details[(int)AchievementIDs.super_combo] = "Reach a web to max combo under 5 seconds";
		details[(int)AchievementIDs.mini_combo] = "Reach 8 web strings to maximum combo in a single wave";
		details[(int)AchievementIDs.PureWin] = "Complete a wave without using the broomstick";
		details[(int)AchievementIDs.perfect_combo] = "Complete a wave with just 1 web string.";
		details[(int)AchievementIDs.super_combo_2] = "Complete an all turbo spider wave";
		details[(int)AchievementIDs.JustGameTime] = "Play a minigame via minigame sign in main menu";
		details[(int)AchievementIDs.Minigameserexpert] = "Play all minigames via minigame sign in main menu";
		details[(int)AchievementIDs.Winner] = "Complete the game";
		details[(int)AchievementIDs.PowerupsFullEatCandy_1] = "Sweet Candies - Eat your 10 first candy";
		details[(int)AchievementIDs.PowerupsFullEatCandy_2] = "Eat 50 candies";
		details[(int)AchievementIDs.PowerupsFullEatCandy_3] = "Eat 200 candies";
		details[(int)AchievementIDs.PowerupsFullEatCandy_4] = "Eat 1000 candies";
		details[(int)AchievementIDs.Giftss1] = "Deliver 20 gifts or champagnes to party";
		details[(int)AchievementIDs.Giftss2] = "Deliver 200 gifts or champagnes to party";
		details[(int)AchievementIDs.Giftss3] = "Deliver 1000 gifts or champagnes to party";
		details[(int)AchievementIDs.Count] = "Drag the black spider that indicates the wave number";
		details[(int)AchievementIDs.Pumpkin] = "Tap 32 times on the pumpkin in the middle of the menu";
		details[(int)AchievementIDs.SettingsAchievement] = "Tap on the spider who has an <i> on back in the options";
		details[(int)AchievementIDs.TimeInGame1] = "Play the game for 1 hour";
		details[(int)AchievementIDs.TimeInGame2] = "Play the game for 3 hour";
		details[(int)AchievementIDs.Progress] = "Improve your results in a level";
		details[(int)AchievementIDs.FirstOne] = "Complete first Level";
		details[(int)AchievementIDs.ShopLittleOne] = "Buy 10 things from store";
		details[(int)AchievementIDs.ShopMediumOne] = "Buy 25 things from store";
		details[(int)AchievementIDs.ShopBigOne] = "Buy 100 things from store";
		details[(int)AchievementIDs.IceUseLittle] = "Use Ice 10 times";
		details[(int)AchievementIDs.BombUseLittle] = "Use bomb 10 times";
		details[(int)AchievementIDs.WindUseLittle] = "Use wind 10 times";
		details[(int)AchievementIDs.ColoringUseLittle] = "Use paint bucket 10 times";
		details[(int)AchievementIDs.IceUseBig] = "Use Ice 50 times";
		details[(int)AchievementIDs.BombUseBig] = "Use bomb 50 times";
		details[(int)AchievementIDs.WindUseBig] = "Use wind 50 times";
		details[(int)AchievementIDs.ColoringUseBig] = "Use paint bucket 50 times";
		details[(int)AchievementIDs.ItemUseMedium] = "Use all items 80 times";
		details[(int)AchievementIDs.ItemUseBig] = "Use all items 200 times";
		details[(int)AchievementIDs.BooGetHit] = "Hunt the witch in main menu";
		details[(int)AchievementIDs.ResetScores] = "Reset the game";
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
			                       new ActionSetting(0.75f, 1, false, EaseMode.Cubic, AnimatorEndAct.None, 
			                                         new Animator.HandleAnimatorEvent(FirstRoundFinished)));
			else
				sprite.animator.MoveTo(new Vector3(0, -240, myTransform.localPosition.z), 
			                       new ActionSetting(0.75f, 1, false, EaseMode.Cubic, AnimatorEndAct.None, 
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
		if(ev == AnimatorEvent.Finished){
			float time = Mathf.Max((detailstext.text.Length + 5) / 10.0f, 2.2f);
			
			// finish off animation by moving up
			sprite.animator.MoveTo(new Vector3(0,-600, myTransform.localPosition.z), 
			                       time,
			                       new ActionSetting(0.75f, 1, false, EaseMode.Cubic, AnimatorEndAct.None, 
			                                         new Animator.HandleAnimatorEvent(Finished)));
		}
	}
	
	// raised when everything is finished and the post has gone up
	private void Finished(object sender, AnimatorEvent ev){
		if(ev == AnimatorEvent.Finished){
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
			                       new ActionSetting(0.75f, 1, false, EaseMode.Cubic, AnimatorEndAct.None, 
			                                         new Animator.HandleAnimatorEvent(Finished)));
		}
	}
}
