/*
 * Base for touchable items that appear at a position, stay for a set time and then shrink away.
 * Activate places the item, attaches a pooled effect, grows the sprite and starts the timer.
 * Update counts time and calls Die, whose shrink ends in AfterDie, then the subclass's PostDie,
 * then Deactivate. Touches pass through HittedN's checks before they reach the subclass's Hitted,
 * and subclasses also supply SetNewRandomSettings.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour {
	public Color color;

	protected NSpriteBase sprite;
	private bool isVulenrable = false;
	private bool wasVulenrable;
	public Transform myTransform; 
	private Vector3 defaultPos;
	private BoxCollider collider;
	protected int lineIndex;
	protected float degree;
	protected Line currnetLine;
	private bool isShowing = false;
	protected SimpleItemEffect currentEffect;
	protected Vector2 originalSize;
	protected float time;
	protected bool paused;
	protected bool readyToDeactivate;

	public NSpriteBase Sprite {
		get { return sprite; }
	}
	public NSpriteBase MySprite {
		get { return sprite; }
	}

	/// <summary>
	/// Setting this to false also clears wasVulenrable. That freezes the timer in Update and makes
	/// the next Deactivate notify the introducer and restore both flags.
	/// </summary>
	public bool IsVulenrable {
		get { return isVulenrable; }
		set { isVulenrable = value;	if (!isVulenrable) wasVulenrable = false; }
	}

	public bool IsActive {
		// Stays true through the shrink after Die, because only Deactivate clears isShowing.
		get { return enabled || isShowing; }
	}

	public void Activate(Vector3 position) {
		// The pool may have no free effect, so a null effect is skipped here and in Die and
		// Deactivate.
		currentEffect = Gameplay.Main.FirstAvailableItemEffect;
		if (currentEffect != null) currentEffect.Activate(position, color, myTransform);
		myTransform.position = new Vector3(position.x, position.y, myTransform.position.z);
		enabled = isShowing = true;
		time = 0;
		sprite.animator.ScaleTo(originalSize, new ActionSetting(Settings.Main.ItemDieTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing));
		// Subclasses can call ReadyToDeactivate(false) afterwards to hold the timer.
		readyToDeactivate = isVulenrable = wasVulenrable = true;
	}

	private void AfterDie(object sender, AnimatorEvent ev) {
		if (ev == AnimatorEvent.Ended) {
			sprite.animator.StopRotate(); sprite.animator.StopScale();
			PostDie();
			Deactivate ();
		}
	}

	public void Deactivate() {
		if (currentEffect != null) currentEffect.Die();
		myTransform.position = defaultPos;
		isShowing = false;
		enabled = false;
		if (!wasVulenrable) { GameController.Main.introducer.FirstItemDied(); isVulenrable = wasVulenrable = true; }
	}  

	protected abstract void PostDie();

	/// <summary>
	/// Disabling first stops the timer and makes HittedN reject touches during the shrink.
	/// </summary>
	protected void Die() {
		enabled = false;
		if (currentEffect != null) currentEffect.Die();
		sprite.animator.ScaleTo(Vector2.zero, new ActionSetting(Settings.Main.ItemDieTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, AfterDie));
	}

	protected void Start() {
		myTransform = transform;
		defaultPos = myTransform.position;
		collider = GetComponent<BoxCollider>();
		sprite = GetComponent<NSprite>();
		originalSize = sprite.Size;
		isVulenrable = wasVulenrable = true;
		SharedManager.TouchManager.RegisterColliderListener(HittedN, collider);
	}

	public abstract void SetNewRandomSettings(int lineindex);

	private void HittedN(TouchColliderEvent ev, TouchData t) {
		if (GameController.Main.minigames.IsFinalMinigameEnding) return;
		if (!IsVulenrable) return;
		// While the introducer is running and not waiting, touches are ignored unless
		// wasVulenrable has been cleared.
		if (GameController.Main.introducer.Introducing && !GameController.Main.introducer.Waiting && wasVulenrable) return;
		if (!enabled) return;
		// A guiding hand that is following this item is removed before the touch is handled.
		if (GameController.Main.hand.FollowingTransform == myTransform) GameController.Main.hand.Deactivate();
		if (ev == TouchColliderEvent.Touched && IsActive) { Gameplay.Main.ItemTouched(); Hitted(ev, t); }
	}

	protected void ReadyToDeactivate(bool state) {
		readyToDeactivate = state;
	}


	protected abstract void Hitted(TouchColliderEvent ev, TouchData t);

	protected void Update() {
		if (!wasVulenrable) return;
		if (DealWithPause()) return;

		if (enabled && readyToDeactivate) {
			time += Time.deltaTime;
			if (time >= Settings.Main.ItemActiveTime) Die();
		}
	}

	/// <summary>
	/// Switches the animator only on the frame the pause state changes, and returns true while
	/// paused so that Update skips its timer.
	/// </summary>
	protected bool DealWithPause() {
		if (Gameplay.Main.Paused) {
			if (!paused) { 
				sprite.animator.enabled = false; paused = true; 
			} return true;
		} else { 
			if (paused) { sprite.animator.enabled = true; paused = false; }  return false;
		}
	}
}
