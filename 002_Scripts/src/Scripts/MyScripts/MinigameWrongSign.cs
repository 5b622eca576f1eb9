/*
 * Shows a sign that pops up at a given point, grows, then flies into its slot in a row and
 * attaches to an under-sprite there. SetPos needs Start to have run first, since it reads sprite
 * and myTransform. Activate grows the sign and shakes the under-sprite. ShowingComplete then moves
 * and shrinks the sign, and Disable stops the shake and parents the sign to the under-sprite.
 * GoOut slides the under-sprite back out.
 */
using UnityEngine;

public class MinigameWrongSign : MonoBehaviour {

	public NSpriteBase underSprite;
	public Transform underTransform;	
	public int index;
	
	NSpriteBase sprite;
	Transform myTransform;
	Vector2 defaultSize;
	Vector2 bigSize;
	
	ActionSetting scaleSettings;
	ActionSetting moveSettings;
	ActionSetting scale2Settings;
	ActionSetting shakeSettings;
	
	Vector3 fixedPos;
	Vector3 outsidePos;
	
	void Start () {
		
		sprite = GetComponent<NSprite>();
		defaultSize = sprite.Size;
		bigSize = new Vector2(89,89);
		
		myTransform = transform;
		
		scaleSettings = new ActionSetting (0.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, ShowingComplete);		
		
		moveSettings = new ActionSetting (0.3f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, Disable);		
		
		scale2Settings = new ActionSetting (0.3f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null);
		shakeSettings = new ActionSetting (0.05f, -1, true, EaseMode.CubicOut, AnimatorEndAct.Nothing, null);
	
		// Stays disabled until Activate.
		enabled = false;				
	}
	
	public void SetPos () {
		
		// Slots are spaced by sprite width plus 20: a width of 60 at index 2 gives base x + 160.
		fixedPos = new Vector3(
			GameController.Main.hud.minigameWrongSignsInScenePosWithBroomStick.x + (sprite.Size.x + 20) * index,
			GameController.Main.hud.minigameWrongSignsInScenePosWithBroomStick.y,
			myTransform.position.z);
		
		outsidePos = new Vector3(
			GameController.Main.hud.minigameWrongSignsOutScenePosWithBroomStick.x + (sprite.Size.x + 20) * index,
			GameController.Main.hud.minigameWrongSignsOutScenePosWithBroomStick.y,
			myTransform.position.z);
		
		underTransform.position = new Vector3(outsidePos.x, outsidePos.y, underTransform.position.z);		
		underSprite.animator.MovePosTo(fixedPos, new ActionSetting (0.25f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		
		sprite.Visible = false;
	}
	
	public void Activate (Vector3 pos) {
		
		sprite.Size = Vector2.zero;		
		myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
		// Detached so that the under-sprite's shake does not carry the sign while it animates.
		myTransform.parent = null;
			
		underSprite.animator.MovePosTo(underTransform.position + Vector3.right*4, shakeSettings);
		sprite.animator.ScaleTo(bigSize, scaleSettings);				
		
		sprite.Visible = true;
		enabled = true;
	}
	
	void ShowingComplete (object sender, AnimatorEvent ev) {
		
		// Callbacks also arrive for events other than the end, so those are ignored.
		if (ev != AnimatorEvent.Ended)
			return;
		
		sprite.animator.MovePosTo(new Vector3(fixedPos.x, fixedPos.y, myTransform.position.z), 0.1f, moveSettings);
		sprite.animator.ScaleTo(defaultSize, 0.1f, scale2Settings);		
	}
	
	void Disable (object sender, AnimatorEvent ev) {
	
		if (ev != AnimatorEvent.Ended)
			return;
		
		underSprite.animator.StopMove();
		// The shake leaves the under-sprite offset, so it is snapped back to its slot before the
		// sign is reparented.
		underTransform.position = fixedPos;		
		myTransform.parent = underTransform;
		enabled = false;			
	}
	
	public void GoOut () {
		underSprite.animator.MovePosTo(outsidePos, new ActionSetting (0.25f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
	}
}
