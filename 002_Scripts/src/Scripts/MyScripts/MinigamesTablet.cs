/*
 * Slides a minigame tablet between a point 2000 units above and the scene origin. ComeIn sets icon
 * visibility from achievements 34 to 38, then animates the tablet in. GoOut animates it out and
 * afterwards runs the stored callback. The input layer is None during each slide and is switched
 * when the animator reports the slide ended.
 */
using UnityEngine;

public class MinigamesTablet : MonoBehaviour {

	public delegate void afterGoingOut();

	public NSpriteBase[] icons;
	public MinigameDetailsTablet details;
	public float animationDuration;
	
	Vector3 inScenePos;
	Vector3 outScenePos;
		
	NSpriteBase tabletSprite;
	Transform myTransform;
	GameObject myGameObject;
	afterGoingOut method;
	bool[] isUnLock = new bool[5];
	
	public bool IsActive{
		get{			
			return enabled;
		}
	}
	
	void Start () {
		
		myGameObject = gameObject;
		
		tabletSprite = GetComponent<NSprite>();	
		myTransform = transform;

		outScenePos = new Vector3(0, 2000, myTransform.position.z);		
		inScenePos = new Vector3(0, 0, outScenePos.z);
	}
	
	public void ComeIn () {
		
		LayerManager.SetLayer(Layers.None);
		
		SetActive(true);
		
		int firstAchievemntId = 34;
		
		// Minigames 0 to 2 drive icons 0 to 2, minigame 3 drives icons 3, 4 and 5 together, and
		// minigame 4 drives icon 6, so icons needs seven entries.
		for (int i = 0; i <= 4; i++) {
			
			if (i < 3)
				icons[i].Visible = (isUnLock[i] = !GameController.Main.IsAchivementLocked((AchievementIDs)(firstAchievemntId + i)));
			else if (i == 4)
				icons[6].Visible = isUnLock[i] = !GameController.Main.IsAchivementLocked((AchievementIDs)(firstAchievemntId + i));
			else 
				icons[3].Visible = icons[4].Visible = icons[5].Visible = isUnLock[i] = !GameController.Main.IsAchivementLocked((AchievementIDs)(firstAchievemntId + i));
		}
					
		// Jumping to the off-screen point first makes every entry a full slide, even if the tablet
		// was already in place.
		myTransform.position = outScenePos;
		tabletSprite.animator.MovePosTo(inScenePos, new ActionSetting (0.6f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, ItIsInPage));																	
		enabled = true;
	}
	
	void ItIsInPage (object sender, AnimatorEvent ev) {
		
		if (ev == AnimatorEvent.Ended)		
			LayerManager.SetLayer(Layers.Credits);		
	}	
	
	public void GoOut (afterGoingOut method) {
		
		LayerManager.SetLayer(Layers.None);
		
		this.method = method;		
		tabletSprite.animator.MovePosTo(outScenePos, new ActionSetting (0.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, finish));								
	}
	
	void finish (object sender, AnimatorEvent ev) {
		
		if (ev != AnimatorEvent.Ended)
			return;
		
		// The layer changes and the deactivation happen before the callback runs, so the callback
		// sees the tablet already hidden.
		LayerManager.SetLayer(Layers.MenuAndOptions);
		
		enabled = false;
		SetActive(false);
		
		if (method != null)
			method();
	}
	
	public void SetActive (bool active) {
		myGameObject.SetActiveRecursively(active);
	}	
	
	/// <summary>
	/// This handler ignores the event type, so the layer is set on whatever event the animator
	/// reports.
	/// </summary>
	void detailsInScene(object sender, AnimatorEvent ev) {
		LayerManager.SetLayer(Layers.Credits);
	}
	
	public void BackToMainPage () {		
		
		LayerManager.SetLayer(Layers.None);
		tabletSprite.animator.MovePosTo(inScenePos, new ActionSetting (animationDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, detailsInScene));		
	}	
}
