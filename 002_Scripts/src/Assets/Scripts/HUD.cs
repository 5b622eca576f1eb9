/*
 * Runs the in-game HUD: web and heart counters, an icon and scoreboard layout mirrored by level
 * direction, and the slide of the HUD and the jaroo object into and out of view. SetPosition must
 * come before JumpIn and JumpOut, because it computes the positions they animate to and parks both
 * objects off screen. Hearts are stored in PlayerPrefs under "Hearts": Start reads them,
 * SaveLevelHUD and AddOneHeart write them, and LoadLastLevelHUD restores at least one. The
 * minigame sign methods track whether they locked the broom stick, so that only the matching
 * bring-out call unlocks it.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	
	public Inventory inventory;

	public TextMesh heartsText;
	public TextMesh websText;
	public NSpriteBase heartSprite;
	
	ActionSetting heartSetting;
	
	
	int websRemains;

	public int WebsRemains {
		get {
			return websRemains;
		}
		set {
			websRemains = value;
			websText.text = websRemains.ToString();
		}
	}
	
	
	int heartsRemains;
	
	public int HeartsRemains {
		get {
			return heartsRemains;
		}
		// Values above zero update the text and fade the heart icon back to white if it is black.
		// Zero and below fade it to black and show "0". Only a negative value ends the game: 1 to
		// 0 keeps playing, while 0 to -1 clamps back to 0 and calls GameOver.
		set {
			heartsRemains = value;
			if (heartsRemains > 0) {
				heartsText.text = heartsRemains.ToString();
				if (heartSprite.VertexColor == Color.black)
					heartSprite.animator.VertexColorTo(Color.white, heartSetting);
			}
			else {
				heartSprite.animator.VertexColorTo(Color.black, heartSetting);
				heartsText.text = "0";
			}
			if (heartsRemains < 0) {
				heartsRemains = 0;
				GameController.Main.GameOver();
			}
		}
	}
	
	
	public ScoreTablet scoreboard;
	
	public Transform pauseSignTransform;
	public Transform veryPauseSignTransform;
	
	public Transform heartIconTransform;
	public Transform webIconTransform;
	
	
	public Transform myTransform;
	
	private GOAnimator animator;
	
	
	Vector3 inScreenPos, outScreenPos, defaultPos, jarooInScreenPos, jarooOutScreenPos;
	
	/// <summary>
	/// Wrong-sign spot 70 units below the score position, shifted 153 units left on
	/// counterclockwise levels.
	/// </summary>
	public Vector3 minigameWrongSignsInScenePosWithBroomStick {
		get {
			if (!GameController.Main.CurrentLevel.IsClockwise)
				return new Vector3(ScorePosition.x - 153f, ScorePosition.y - 70);
			else
				return new Vector3(ScorePosition.x, ScorePosition.y - 70);
		}
	}
	
	Vector3 outDirection = Vector3.up;
	float outAmount = 400;
	
	/// <summary>
	/// The same spot moved outAmount (400) units along outDirection, which is up by default.
	/// </summary>
	public Vector3 minigameWrongSignsOutScenePosWithBroomStick {
		get {
			return minigameWrongSignsInScenePosWithBroomStick + outDirection * outAmount;
		}
	}
	
	
	public Vector3 ScorePosition {
		get {
			// Offsets the scoreboard by 10 units per digit of the shown score, left on clockwise
			// levels and right otherwise; a score of 1234 gives 40.
			return scoreboard.Position + (GameController.Main.CurrentLevel.IsClockwise ? Vector3.left : Vector3.right) * (scoreboard.DisplayingScore.ToString().Length * 10);
		}
	}
	
	
	public Vector3 HeartsPosition {
		get {
			return heartIconTransform.position;
		}
	}
	
	public Vector2 HeartIconSize {
		get {
			return heartSprite.Size;
		}
	}
	
	
	ActionSetting jarooSetting;
	
	
	// Use this for initialization
	void Start () {
	
		myTransform = transform;
		defaultPos = myTransform.position;
		animator = GetComponent<GOAnimator>();
		jarooIsOut = false;
		
		minigameSignsIsOut = true;
		
		heartSetting = new ActionSetting(0.4f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		jarooSetting = new ActionSetting(Settings.Main.HUDComingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		
		// Set through the field, not the property, so loading neither fades the icon nor can
		// trigger game over. PlayerPrefs.GetInt gives 0 when nothing is stored.
		heartsRemains = GetHearts();
		heartsText.text = heartsRemains.ToString();
		
	}
	
	
public void SetHearts(int remainings) {
	
		PlayerPrefs.SetInt("Hearts", remainings);
	}
	
public int GetHearts() {
	
		return PlayerPrefs.GetInt("Hearts");
	}

	
	
	public void SetPosition(Vector3 pos, Vector3 jarooPos) {
		
		inScreenPos = new Vector3(pos.x, pos.y, myTransform.position.z);
		jarooInScreenPos = new Vector3(jarooPos.x, jarooPos.y, Gameplay.Main.jarooTransform.position.z);

		// The HUD waits 850 units further out on its own side, and the jaroo 160 units the other
		// way; with pos.x 300 the HUD waits at x 1150.
		if (pos.x > 0) {
			outScreenPos = new Vector3(pos.x + 850, pos.y, myTransform.position.z);
			jarooOutScreenPos = new Vector3(jarooPos.x - 160, jarooPos.y, Gameplay.Main.jarooTransform.position.z);
		}
		else {
			outScreenPos = new Vector3(pos.x - 850, pos.y, myTransform.position.z);
			jarooOutScreenPos = new Vector3(jarooPos.x + 160, jarooPos.y, Gameplay.Main.jarooTransform.position.z);
		}
		
		
		// Both objects start off screen, and JumpIn later animates them to the in-screen
		// positions.
		myTransform.position = outScreenPos;
		Gameplay.Main.jarooTransform.position = jarooOutScreenPos;
	}
	
	
	public void SetPosition(float x, float y, float jarooX, float jarooY) {
		SetPosition(new Vector3(x, y), new Vector3(jarooX, jarooY));
	}
	
	int maxWebs = 9;
	
	public int MaxWebs {
		get {
			return maxWebs;
		}
	}
	
	public void CalculateMaxWebs() {
		// Outside minigames, and in Candy and InitTutorials, the count is DefaultWebs. BroomStick
		// uses WebPoolSize, and every other minigame gets zero webs.
		if (!GameController.Main.minigames.IsActive)
			maxWebs = Settings.Main.DefaultWebs;
		else {
			switch (GameController.Main.minigames.CurrentMinigameType) {
				case MiniGameType.Candy:
				case MiniGameType.InitTutorials:
					maxWebs = Settings.Main.DefaultWebs;
					break;
				case MiniGameType.BroomStick:
					maxWebs = Settings.Main.WebPoolSize;
					break;
				default:
					maxWebs = 0;
					break;
			}
		}
	}
	
	
	public void Reset() {
		// Order matters here: ChangeWebsToDefault reads MaxWebs, so MaxWebs must be recalculated
		// first.
		CalculateMaxWebs();
		ChangeWebsToDefault();
		ChangeHeartsToDefault();
	}
	
	
	public void ChangeWebsToDefault() {
		WebsRemains = GameController.Main.hud.MaxWebs;
	}
	
	
	/// <summary>
	/// Raises hearts to one when none are left; any positive count is kept.
	/// </summary>
	void ChangeHeartsToDefault() {
		if (HeartsRemains < 1) HeartsRemains = 1;
	}
	
	
	public void ResetEverythingButScore() {
		ChangeWebsToDefault();
		
		foreach(Web w in Gameplay.Main.allWebs)
			w.Deactivate();
	}
	
	
	public void SetZero() {
		WebsRemains = 0;
	}
	
	
	public void JumpInForStore() {
		
		if (HeartsRemains < 1) HeartsRemains = 1;
		
		// The store view hides the pause sign, scoreboard and web icon. EnableEverything shows
		// them again when JumpOutForStore's move ends.
		pauseSignTransform.gameObject.SetActiveRecursively(false);
		scoreboard.SetActive(false);
		webIconTransform.gameObject.SetActiveRecursively(false);

		JumpIn(null, false, true);
	}
	
	public void JumpOutForStore() {
		JumpOut(EnableEverything);
	}
	
	void EnableEverything(object sender, AnimatorEvent ev) {
		// Receives every animator event but acts only on Ended.
		if (ev == AnimatorEvent.Ended) {
			pauseSignTransform.gameObject.SetActiveRecursively(true);
			scoreboard.SetActive(true);
			webIconTransform.gameObject.SetActiveRecursively(true);
		}
	}
	
	
	public void JumpIn(Animator.HandleAnimatorEvent func) {
		JumpIn(func, true);
	}
	
	public void JumpIn(Animator.HandleAnimatorEvent func, bool jarooComes) {
		JumpIn(func, jarooComes, false);
	}
	
	public void JumpIn(Animator.HandleAnimatorEvent func, bool jarooComes, bool forStore) {

		// The rods show only during the BroomStick minigame, and the back light colour is chosen
		// to match.
		GameController.Main.BroomStickRod.Visible = GameController.Main.LockOnRod.Visible =
			GameController.Main.minigames.IsActive && GameController.Main.minigames.CurrentMinigameType == MiniGameType.BroomStick;
		
		if (!GameController.Main.BroomStickRod.Visible) Gameplay.Main.backJarooLight.SetColor(Settings.Main.BroomStickBackLight);
		else Gameplay.Main.backJarooLight.SetColor(Settings.Main.BroomStickLockLight);
		
		SetIconsPosition();
		ActionSetting s = new ActionSetting(Settings.Main.HUDComingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, func);
		
		animator.MovePosTo(inScreenPos, s);
		
		inventory.ArrangeIcons(forStore);
		
		// The HUD always slides in. The jaroo follows only when jarooComes is set and the minigame
		// is not AllEvils, InitTutorials, Lights or Final.
		if (!jarooComes) return;
		
		if (GameController.Main.minigames.IsActive)
			if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.AllEvils ||
				GameController.Main.minigames.CurrentMinigameType == MiniGameType.InitTutorials ||
				GameController.Main.minigames.CurrentMinigameType == MiniGameType.Lights ||
				GameController.Main.minigames.CurrentMinigameType == MiniGameType.Final) {
				return;
			}
		
		Gameplay.Main.jaroo.animator.MovePosTo(jarooInScreenPos, jarooSetting);
		
		// The back jaroo's tilt and collider height follow the level direction: 45 degrees and 220
		// when clockwise, -30 degrees and 180 otherwise.
		if (GameController.Main.CurrentLevel.IsClockwise) {
			Gameplay.Main.backJarooTransform.rotation = Quaternion.AngleAxis(45, Vector3.forward);
			Gameplay.Main.backJarooCollider.size = new Vector3(Gameplay.Main.backJarooCollider.size.x, 220);
		}
		else {
			Gameplay.Main.backJarooTransform.rotation = Quaternion.AngleAxis(-30, Vector3.forward);
			Gameplay.Main.backJarooCollider.size = new Vector3(Gameplay.Main.backJarooCollider.size.x, 180);
		}

	}
	
	
	
	
	/// <summary>
	/// func is attached only to the HUD move; the jaroo uses the shared jarooSetting, which has no
	/// callback.
	/// </summary>
	public void JumpOut(Animator.HandleAnimatorEvent func) {
		ActionSetting s = new ActionSetting(Settings.Main.HUDComingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, func);
		animator.MovePosTo(outScreenPos, s);
		Gameplay.Main.jaroo.animator.MovePosTo(jarooOutScreenPos, jarooSetting);
	}
	
	
	
	
	
	void SetIconsPosition() {
		
		// Outside the full version, hearts, webs and scoreboard move 100 units down. The x
		// positions mirror around the HUD origin by level direction.
		float extraPos = 0;
		
		if (GameController.Main.CurrentLevel.IsClockwise) {
			pauseSignTransform.localPosition = new Vector3(70, pauseSignTransform.localPosition.y, pauseSignTransform.localPosition.z);
			veryPauseSignTransform.localPosition = new Vector3(-45, veryPauseSignTransform.localPosition.y, veryPauseSignTransform.localPosition.z);
			
			if (SharedManager.main.isFullVersion == false)
				extraPos -= 100;
			
			heartIconTransform.localPosition = new Vector3(-235, 30 + extraPos, heartIconTransform.localPosition.z);
			webIconTransform.localPosition = new Vector3(-330, 35 + extraPos, webIconTransform.localPosition.z);
		
			scoreboard.SetAlign(TextAnchor.MiddleRight);
			scoreboard.SetPosition(-410, extraPos);
		}
		else {
			pauseSignTransform.localPosition = new Vector3(-70, pauseSignTransform.localPosition.y, pauseSignTransform.localPosition.z);
			veryPauseSignTransform.localPosition = new Vector3(45, veryPauseSignTransform.localPosition.y, veryPauseSignTransform.localPosition.z);
			
			
			if (SharedManager.main.isFullVersion == false)
				extraPos -= 100;
			
			heartIconTransform.localPosition = new Vector3(235, 30 + extraPos, heartIconTransform.localPosition.z);
			webIconTransform.localPosition = new Vector3(330, 35 + extraPos, webIconTransform.localPosition.z);
			
			scoreboard.SetAlign(TextAnchor.MiddleLeft);
			scoreboard.SetPosition(410, extraPos);
		}
		
	}
	
	
	public void SetWebs(int value) {
		WebsRemains = value;
	}
	
	
	public void GotoDefaultPos() {
		myTransform.position = defaultPos;
		// Parks the jaroo far to the left, at x -1000.
		Gameplay.Main.jarooTransform.position = new Vector3(-1000, 0, Gameplay.Main.jarooTransform.position.z);
	}
	
	
	public void ResetLevelHUD() {
		scoreboard.SetScore(0);
	}
	
	public void ResetEverythingButWebs() {
		scoreboard.SetScore(0);
	}
	
	
	/// <summary>
	/// Writes hearts to PlayerPrefs and keeps a copy, then lets the inventory save its own state.
	/// </summary>
	public void SaveLevelHUD() {
		SetHearts(heartsRemains);
		
		hearts = heartsRemains;
		inventory.SaveLevelHUD();
	}
	
	
	int hearts;
	
	
	public void LoadLastLevelHUD() {
		
		hearts = PlayerPrefs.GetInt("Hearts");
		// Goes through the property and never below one, so a saved zero comes back as one heart.
		HeartsRemains = Mathf.Max(1, hearts);
		inventory.LoadLastLevelHUD();
	}
	
	
	bool jarooIsOut;
	bool minigameSignsIsOut;
	
	
	public bool MinigameSignsIsOut {
		get {
			return minigameSignsIsOut;
		}
		set {
			minigameSignsIsOut = value;
		}
	}
	
	public void BringInMinigamesSigns() {
		// The jaroo counts as out when the minigame doesn't need the broom stick, which is then
		// locked. Afterwards the first three wrong signs are placed, so the array needs at least
		// three.
		jarooIsOut = !GameController.Main.minigames.CurrentMiniGame.BroomStickIsNecessary;
		
		if (jarooIsOut)
			Gameplay.Main.LockBroomStick();
		else
			Gameplay.Main.UnlockBroomStick();
		
		minigameSignsIsOut = false;
		
		for (int i = 0; i < 3; i++)
			Gameplay.Main.minigameWrongSigns[i].SetPos();
	}
	
	public void BringOutMinigamesSigns() {
		
		// InitTutorials leaves the signs where they are.
		if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.InitTutorials)
			return;
		
		for (int i = 0; i < 3; i++)
			Gameplay.Main.minigameWrongSigns[i].GoOut();
	}
	
	public void BringOutMinigamesSignsAndBringBackJaroo() {
		BringOutMinigamesSigns();
		
		// Unlocks only if BringInMinigamesSigns locked it, then clears both flags.
		if (jarooIsOut)
			Gameplay.Main.UnlockBroomStick();
		
		minigameSignsIsOut = true;
		jarooIsOut = false;
	}
	
	
	public void JarooMustBeInScene() {
		minigameSignsIsOut = true;
		jarooIsOut = false;
	}
	
	
	
	public void MinusWebs() {
		WebsRemains --;
	}
	
	public void AddOneWeb() {
		WebsRemains ++;
	}
	
	public void MinusHearts() {
		HeartsRemains --;
	}
	

	/// <summary>
	/// Each added heart is saved to PlayerPrefs right away.
	/// </summary>
	public void AddOneHeart() {
		HeartsRemains ++;
		SaveLevelHUD();
	}

	
	
	public void SetPauseLayer(Layers layers) {
		
	}
}
