/// <summary>
/// A collectible star placed on one of the current level's lines. A touch adds to the collected
/// counter for its type, awards points and plays a grow-and-fade before the star deactivates. A
/// star that dies untouched adds to the lost counter instead. The taken flag ties these together:
/// every placement method clears it and Hitted sets it. Both Hitted and PostDie return early once
/// it is set, so each placement is counted once, as collected or lost.
/// </summary>
public class StarItem : Item
{
	public StarType type;
	/// <summary>
	/// Cleared by each placement method and set on the first hit. It blocks repeat hits during the
	/// fade and keeps PostDie from also counting the star as lost.
	/// </summary>
	private bool taken;
	
	public StarItem()
	{
	}

	public override void SetNewRandomSettings(int lineIndex)
	{
		this.taken = false;
		this.lineIndex = lineIndex;
		this.currnetLine = CameraMover.Main.CurrentLevel.lines[lineIndex];
		// The angle is drawn from the line's item range, which is inset from both ends of the arc
		// by Line.StartDegreeForItems and Line.FinishDegreeForItems.
		this.degree = UnityEngine.Random.Range(this.currnetLine.StartDegreeForItems, this.currnetLine.FinishDegreeForItems);
		this.Activate(this.currnetLine.GetPointOnCirlceArea(this.degree));
		// The rotation is zeroed before the spin starts so every placement spins from the same
		// angle.
		this.myTransform.rotation = UnityEngine.Quaternion.AngleAxis(0f, UnityEngine.Vector3.forward);
		this.Sprite.animator.RotateZTo(180f, new ActionSetting(Settings.Main.ItemEffectFullAroundTime, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
	}

	/// <summary>
	/// Same placement as the override, but the spin uses the caller's duration instead of
	/// Settings.Main.ItemEffectFullAroundTime.
	/// </summary>
	public void SetNewRandomSettings(int lineIndex, float duration)
	{
		this.taken = false;
		this.lineIndex = lineIndex;
		this.currnetLine = CameraMover.Main.CurrentLevel.lines[lineIndex];
		this.degree = UnityEngine.Random.Range(this.currnetLine.StartDegreeForItems, this.currnetLine.FinishDegreeForItems);
		this.Activate(this.currnetLine.GetPointOnCirlceArea(this.degree));
		this.myTransform.rotation = UnityEngine.Quaternion.AngleAxis(0f, UnityEngine.Vector3.forward);
		this.Sprite.animator.RotateZTo(180f, new ActionSetting(duration, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
	}

	public void SetSettingsForFirstOne()
	{
		this.taken = false;
		// Integer Random.Range excludes its upper bound, so the line index is 0, 1 or 2. The angle
		// is not random here: it is fixed at the item range's start value plus 2.
		this.lineIndex = UnityEngine.Random.Range(0, 3);
		this.currnetLine = CameraMover.Main.CurrentLevel.lines[this.lineIndex];
		this.degree = this.currnetLine.StartDegreeForItems + 2f;
		this.Activate(this.currnetLine.GetPointOnCirlceArea(this.degree));
		this.myTransform.rotation = UnityEngine.Quaternion.AngleAxis(0f, UnityEngine.Vector3.forward);
		this.Sprite.animator.RotateZTo(180f, new ActionSetting(Settings.Main.ItemEffectFullAroundTime, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
	}

	protected override void Hitted(TouchColliderEvent ev, TouchData t)
	{
		if (this.taken)
		{
			return;
		}
		// Each type plays its own sound and bumps its own collected counter. A type outside these
		// three skips this step but still scores below.
		switch (this.type)
		{
		case StarType.Golden:
			SharedManager.SoundManager.PlaySFXSound(55);
			GameController.Main.collectedGoldenStar++;
			break;
		case StarType.Silver:
			SharedManager.SoundManager.PlaySFXSound(56);
			GameController.Main.collectedSilverStar++;
			break;
		case StarType.Bronze:
			SharedManager.SoundManager.PlaySFXSound(57);
			GameController.Main.collectedBronzeStar++;
			break;
		}
		// Set before the effects start. The fade lasts StarHitEffectTime, and touches during that
		// window must stop at the check above.
		this.taken = true;
		// The score comes from StarPoints indexed by the enum's integer value, so that array's
		// order must follow StarType.
		Gameplay.Main.FlyScore(this.myTransform.position, SettingsPoints.Main.StarPoints[(int)this.type]);
		this.Sprite.animator.ScaleTo(this.Sprite.Size * Settings.Main.IceLargeK, new ActionSetting(Settings.Main.StarHitEffectTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));
		// Only the fade carries the end callback, and both effects last StarHitEffectTime, so
		// ResetAndDeactive runs once after both finish.
		this.Sprite.animator.FadeTo(0f, new ActionSetting(Settings.Main.StarHitEffectTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.ResetAndDeactive)));
		GameplayFlow.Main.InSceneItemDestroyed();
	}

	protected override void PostDie()
	{
		// Counts a loss only for a star that was never taken.
		if (this.taken)
		{
			return;
		}
		switch (this.type)
		{
		case StarType.Golden:
			GameController.Main.lostGoldenStar++;
			break;
		case StarType.Silver:
			GameController.Main.lostSilverStar++;
			break;
		case StarType.Bronze:
			GameController.Main.lostBronzeStar++;
			break;
		}
	}

	/// <summary>
	/// Runs when the hit fade ends. Placement does not reset size or alpha, so restoring them here
	/// lets the next placement start at normal size and full opacity.
	/// </summary>
	private void ResetAndDeactive(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			this.Deactivate();
			this.Sprite.Size = this.originalSize;
			this.Sprite.SetAlpha(1f);
		}
	}
}
