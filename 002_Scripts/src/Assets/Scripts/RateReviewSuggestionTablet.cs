/*
 * A Tablet that asks the player to rate the game. Both buttons close it on release, and only the
 * rate button sets a flag. When the tablet goes out, that flag calls GameController's rate
 * handling before the gameplay flow moves on to the next wave. The flag is reset each time the
 * tablet comes in.
 */
using UnityEngine;
using Assets.Scripts;

public class RateReviewSuggestionTablet : Tablet
{
	public BoxCollider buyBurronCollider;
	public BoxCollider noButtonCollider;
	public TextMesh[] descText;
	public TextMesh revengeButton;

	void Start()
	{
		SharedManager.TouchManager.OverWriteColliderListener(rate, buyBurronCollider);
		SharedManager.TouchManager.OverWriteColliderListener(no, noButtonCollider);

		TabletComeIn += RateReviewSuggestionTablet_TabletComeIn;
		TabletGoOut += RateReviewSuggestionTablet_TabletGoOut;

		base.Start();
	}

	void RateReviewSuggestionTablet_TabletComeIn()
	{
		rateReviewClicked = false;
	}

	/// <summary>
	/// Index 0 picks the first wording; any other value picks the second.
	/// </summary>
	public void SetText(int index)
	{
		if (index == 0)
		{
			descText[0].text = "If so, please do not rate us!";
			descText[1].text = "so we can't keep on living! Sweet Revenge.";
			revengeButton.text = "I prefer Revenge";
		}
		else
		{
			descText[0].text = "Ok, we need your rate! Are you happy now?";
			descText[1].text = "Your review means alot to us. Please do it.";
			revengeButton.text = "Still Revenge";
		}
	}

	private bool rateReviewClicked;
	void RateReviewSuggestionTablet_TabletGoOut()
	{
		if (rateReviewClicked)
			GameController.Main.RateTouched();

		// Runs on every exit, whichever button closed the tablet.
		GameplayFlow.Main.EndWaveTabletGone(AfterTabletAction.NextWave);
	}

	void no(TouchColliderEvent e, TouchData t)
	{
		if (e == TouchColliderEvent.Detouched)
		{
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);

			rateReviewClicked = false;

			GoOut();
		}
	}

	/// <summary>
	/// Acts on release rather than press, so the flag is set just before GoOut fires the exit
	/// handler.
	/// </summary>
	void rate(TouchColliderEvent e, TouchData t)
	{
		if (e == TouchColliderEvent.Detouched)
		{
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);

			rateReviewClicked = true;

			GoOut();
		}
	}
}
