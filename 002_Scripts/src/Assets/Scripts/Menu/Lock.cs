/*
 * A lock sign with five piece sprites that can show, fade in, fade out or break apart. Break runs
 * a chain: a repeated scale beat, then a 0.25 s timer when the beat ends, then BreakingIntoPieces
 * hides the lock and throws each piece outward while fading it. The fifth piece's fade ends by
 * calling the caller's finishMethod. Start must run first, since it records piece rest positions,
 * scales the throw offsets and builds the settings the chain uses.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
	/// <summary>
	/// Serves both as the caller's completion callback and as the Timer callback that starts the
	/// break.
	/// </summary>
	public delegate void breakingFinished();
	public float ThrowAmount;
	private Transform myTransform;
	private NSpriteBase mySprite;
	public NSpriteBase[] piecesSprite = new NSpriteBase[5];
	public Transform[] piecesTransform = new Transform[5];
	private Vector3[] piecesDefaultPos = new Vector3[5];
	private Vector3[] piecesThrowtPos = new Vector3[5];
	private ActionSetting beatingSetting;
	private ActionSetting setting;
	private ActionSetting finalSetting;
	private Lock.breakingFinished finishMethod;

	public Lock()
	{
	}

	private void Start()
	{
		this.myTransform = base.transform;
		this.mySprite = base.GetComponent<NSprite>();
		// Unit throw directions, one per piece, scaled by ThrowAmount below; with ThrowAmount 50,
		// piece 0 heads for (-50, -50, 0).
		this.piecesThrowtPos[0] = new Vector3(-1f, -1f, 0f);
		this.piecesThrowtPos[1] = new Vector3(1f, -1f, 0f);
		this.piecesThrowtPos[2] = new Vector3(0f, 1f, 0f);
		this.piecesThrowtPos[3] = new Vector3(-1f, 1f, 0f);
		this.piecesThrowtPos[4] = new Vector3(1f, 1f, 0f);
		for (int i = 0; i < 5; i++)
		{
			this.piecesDefaultPos[i] = this.piecesTransform[i].localPosition;
			this.piecesThrowtPos[i] *= this.ThrowAmount;
			this.piecesSprite[i].Visible = false;
		}
		this.beatingSetting = new ActionSetting(0.15f, 4, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.NextLevel));
		this.setting = new ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null);
		this.finalSetting = new ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.finished));
		base.enabled = false;
	}

	public void ShowUp(Vector3 pos)
	{
		this.myTransform.position = new Vector3(pos.x, pos.y, this.myTransform.position.z);
		this.ShowUp();
	}

	/// <summary>
	/// Resets the pieces to hidden, opaque and at rest, and shows the whole lock, so a Break can
	/// replay after an earlier one.
	/// </summary>
	public void ShowUp()
	{
		for (int i = 0; i < 5; i++)
		{
			this.piecesSprite[i].SetAlpha(1f);
			this.piecesSprite[i].Visible = false;
			this.piecesTransform[i].localPosition = this.piecesDefaultPos[i];
		}
		this.mySprite.SetAlpha(1f);
		this.mySprite.Visible = true;
	}

	public void Appear()
	{
		this.mySprite.SetAlpha(0f);
		this.mySprite.Visible = true;
		this.mySprite.animator.FadeTo(1f, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
	}

	public void Disapear()
	{
		this.mySprite.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.Invisible)));
	}

	private void Invisible(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			this.mySprite.Visible = false;
		}
	}

	public void Break(Lock.breakingFinished finishMethod)
	{
		// Stored first because it is invoked only from finished, at the very end of the chain.
		this.finishMethod = finishMethod;
		this.ShowUp();
		// The beat uses beatingSetting, whose end event reaches NextLevel.
		this.mySprite.animator.ScaleTo(this.mySprite.Size * 2f, 0.5f, this.beatingSetting);
	}

	private void NextLevel(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			Timer.Main.Set(0.25f, new Lock.breakingFinished(this.BreakingIntoPieces));
		}
	}

	private void BreakingIntoPieces()
	{
		this.mySprite.Visible = false;
		SharedManager.SoundManager.PlaySFXSound(39);
		for (int i = 0; i < 5; i++)
		{
			this.piecesSprite[i].Visible = true;
			this.piecesSprite[i].animator.MoveTo(this.piecesThrowtPos[i], this.setting);
			// Only the fifth piece uses finalSetting. All these fades last 1 s, so the completion
			// callback fires once, after every piece has faded.
			if (i < 4)
			{
				this.piecesSprite[i].animator.FadeTo(0f, this.setting);
			}
			else
			{
				this.piecesSprite[i].animator.FadeTo(0f, this.finalSetting);
			}
		}
	}

	private void finished(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended && this.finishMethod != null)
		{
			this.finishMethod();
		}
	}

	public void DisapearImmediately()
	{
		this.mySprite.Visible = false;
	}
}
