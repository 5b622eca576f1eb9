using UnityEngine;

// The end-of-minigame tablet: the end-of-wave tablet for minigames (title, score and time, no stars); next goes on by MiniGameFinished.
public class EndMinigameTablet : EndWaveTablet
{
	public void ComeIn(int time, int score)
	{
		MiniGame minigame = GameController.Main.minigames.CurrentMiniGame;

		this.time = time;
		this.score = score;
		win = minigame.UserWins;

		// This tablet has no stars and no store introduction, so ShowNumbers and CountingFinished
		// skip both.
		starsCount = 0;
		storeIntroducing = false;

		// a won minigame opens the wave that shares its index (WaveDetailsTablet, GameController.LoadDataOnTablets)
		if (win && Gameplay.Main.WaveAfterWave)
			Level.MinigameAdvanced = true;

		titleText.text = win ? minigame.Title : "Game Over";

		// The star slots stay hidden even on a win.
		for (int i = 0; i < 3; i++)
			underStars[i].Visible = stars[i].Visible = false;

		_ComeIn();
	}

	// After a minigame: the wave of the same index, the next level, or the final
	protected override void StartNextWave()
	{
		GameplayFlow.Main.MiniGameFinished();
	}
}
