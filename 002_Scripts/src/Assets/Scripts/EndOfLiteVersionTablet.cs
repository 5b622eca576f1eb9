using UnityEngine;

// The lite version's wall: instead of the wave after SettingsLevels.LiteVersionEndWave it offers the full version.
public class EndOfLiteVersionTablet : Tablet
{
	public BoxCollider buyButtonCollider;
	public BoxCollider noButtonCollider;

	// the end tablet whose next wave waits behind this one
	EndWaveTablet endTablet;

	void Start()
	{
		// Replaces any listener already on these colliders.
		SharedManager.TouchManager.OverWriteColliderListener(buy, buyButtonCollider);
		SharedManager.TouchManager.OverWriteColliderListener(no, noButtonCollider);

		TabletGoOut += EndOfLiteVersionTablet_TabletGoOut;

		base.Start();
	}

	/// <summary>
	/// Use this overload so the tablet knows which end tablet to resume.
	/// </summary>
	public void ComeIn(EndWaveTablet endTablet)
	{
		this.endTablet = endTablet;
		ComeIn();
	}

	void EndOfLiteVersionTablet_TabletGoOut()
	{
		LayerManager.SetLayer(Layers.None);

		// A purchase made here lets the held wave go on, since GameUnlocked closes the tablet.
		// GoOnToNextWave checks the version again, so it passes straight on to the wave.
		if (SharedManager.main.isFullVersion)
			endTablet.GoOnToNextWave();
		else
			GameplayFlow.Main.EndWaveTabletGone(AfterTabletAction.BackToLevelSelect);
	}

	public void GameUnlocked()
	{
		if (IsInPage)
			GoOut();
	}

	void no(TouchColliderEvent e, TouchData t)
	{
		if (e == TouchColliderEvent.Detouched)
		{
			SharedManager.SoundManager.PlaySFXSound(32);

			GoOut();
		}
	}

	/// <summary>
	/// The buttons act on release. Buying does not close the tablet; GameUnlocked does.
	/// </summary>
	void buy(TouchColliderEvent e, TouchData t)
	{
		if (e == TouchColliderEvent.Detouched)
		{
			SharedManager.SoundManager.PlaySFXSound(32);

			GameController.Main.BuyFullVersionTapped();
		}
	}
}
