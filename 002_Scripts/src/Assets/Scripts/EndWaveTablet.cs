/*
 * Shows a wave's result on a tablet. ComeIn records the score, time and win, works out the stars
 * and whether the store is introduced, and then calls _ComeIn. _ComeIn slides the tablet down from
 * 1000 units above the camera centre. When the slide ends, ItIsInPage turns the touch layers on,
 * and Update counts both numbers up from zero over countingDuration. CountingFinished, reached by
 * Update or SkipCounting, stops Update and may start the store introducer. GoOut slides the tablet
 * back up, and Gone either leads on to the next wave or hands the action to GameplayFlow.
 * Subclasses reuse _ComeIn and override StartNextWave.
 */
using UnityEngine;

// The end-of-wave tablet: drops in, counts the wave's score and time up, shows its stars or the loss, and leads on.
public class EndWaveTablet : MonoBehaviour
{
	public TextMesh titleText;
	public TextMesh scoreText;
	public TextMesh timeText;

	public NSpriteBase[] stars = new NSpriteBase[3];
	public NSpriteBase[] underStars = new NSpriteBase[3];

	// the 701 (705 on the minigame tablet) button: there is no next wave after a loss
	public GameObject nextButton;

	public float movingDuration = 0.6f;
	public float countingDuration = 1.5f;

	protected int time;
	protected int score;
	protected bool win;
	protected int starsCount;
	protected bool storeIntroducing;

	NSpriteBase tabletSprite;
	Transform myTransform;
	Vector3 inScenePos;
	bool isInPage;
	float countingTime;
	AfterTabletAction afterAction;

	void Start()
	{
		myTransform = transform;
		tabletSprite = GetComponent<NSprite>();
		// Update stays off until _ComeIn enables it.
		enabled = false;
	}

	public bool Win
	{
		get { return win; }
	}

	public void ComeIn(int time, int score, bool win)
	{
		this.time = time;
		this.score = score;
		this.win = win;

		// Only the first starsCount star sprites are revealed as the count runs.
		starsCount = win ? GameplayFlow.Main.CurrentWave.HowManyStars(score) : 0;

		// "Big News! Store is now open!": the store waits for the introducer until the counting is done
		storeIntroducing = win && GameplayFlow.Main.Wave == SettingsLevels.Main.StoreIntroLevel && Gameplay.Main.WaveAfterWave;
		if (storeIntroducing)
			GameController.Main.store.UnResponsible(true);

		titleText.text = win ? "Level " + (GameplayFlow.Main.Wave + 1) + " Completed" : "Game Over";

		for (int i = 0; i < 3; i++)
		{
			underStars[i].Visible = win;
			stars[i].Visible = false;
		}

		_ComeIn();
	}

	protected void _ComeIn()
	{
		nextButton.SetActiveRecursively(win);

		countingTime = 0;
		// The display starts at "0 pts" and "0:00" before the tablet moves.
		ShowNumbers(0, 0);

		if (Level.FirstOpenWave >= SettingsLevels.Main.StoreIntroLevel)
			GameController.Main.store.GetReady();

		Vector3 cameraPos = CameraMover.Main.cameraTransform.position;
		// The tablet keeps its own z, so its draw order does not change.
		inScenePos = new Vector3(cameraPos.x, cameraPos.y, myTransform.position.z);
		myTransform.position = OutScenePos;

		// No layer takes touches while the tablet moves; ItIsInPage turns them back on when it
		// arrives.
		LayerManager.SetLayer(Layers.None);
		isInPage = false;
		enabled = true;

		tabletSprite.animator.MovePosTo(inScenePos,
			new ActionSetting(movingDuration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing,
			new Animator.HandleAnimatorEvent(ItIsInPage)));
	}

	Vector3 OutScenePos
	{
		get { return new Vector3(inScenePos.x, inScenePos.y + 1000, myTransform.position.z); }
	}

	void ItIsInPage(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			isInPage = true;
			// the tablet's buttons, and the store's neon beside it
			LayerManager.SetLayers(Layers.GameOverMenu, Layers.Credits);
		}
	}

	void Update()
	{
		if (!isInPage)
			return;

		countingTime += Time.deltaTime;
		// With score 1200, time 95 and countingDuration 1.5, at 0.75 s flow is 0.5 and the tablet
		// shows 600 pts and 0:47; at 1.5 s flow reaches 1.
		float flow = Mathf.Min(countingTime / countingDuration, 1);

		ShowNumbers((int)(score * flow), (int)(time * flow));

		if (flow >= 1)
			CountingFinished();
	}

	void ShowNumbers(int shownScore, int shownTime)
	{
		scoreText.text = shownScore + " pts";
		// Seconds become m:ss, so 95 shows as "1:35".
		timeText.text = (shownTime / 60) + ":" + (shownTime % 60).ToString("00");

		for (int i = 0; i < starsCount; i++)
			stars[i].Visible = shownScore >= GameplayFlow.Main.CurrentWave.GetPointsOfStars(i + 1);
	}

	public void SkipCounting()
	{
		// Only acts while counting is in progress; once counting has finished, it does nothing.
		if (enabled)
		{
			ShowNumbers(score, time);
			CountingFinished();
		}
	}

	void CountingFinished()
	{
		enabled = false;

		if (storeIntroducing)
		{
			// Cleared first so the introducer starts only once.
			storeIntroducing = false;
			GameController.Main.introducer.Introduce(IntroduceScenario.Store, 0.5f, GameController.Main.store.neonTransform);
		}
	}

	public void GoOut(AfterTabletAction action)
	{
		afterAction = action;
		// Disabling here freezes any count that has not finished.
		enabled = isInPage = false;
		LayerManager.SetLayer(Layers.None);

		tabletSprite.animator.MovePosTo(OutScenePos,
			new ActionSetting(movingDuration, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing,
			new Animator.HandleAnimatorEvent(Gone)));
	}

	void Gone(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			// Only NextWave goes through the lite-version and rate checks; other actions go
			// straight to GameplayFlow.
			if (afterAction == AfterTabletAction.NextWave)
				GoOnToNextWave();
			else
				GameplayFlow.Main.EndWaveTabletGone(afterAction);
		}
	}

	// The lite version ends at SettingsLevels.LiteVersionEndWave: its tablet comes instead of the next wave
	public void GoOnToNextWave()
	{
		if (!SharedManager.main.isFullVersion && GameplayFlow.Main.Wave >= SettingsLevels.Main.LiteVersionEndWave)
			GameController.Main.endofliteversiontablet.ComeIn(this);
		else
			StartNextWave();
	}

	// A rate suggestion may come first; its own going out starts the next wave
	protected virtual void StartNextWave()
	{
		int wave = GameplayFlow.Main.Wave;

		bool suggestRate;
		int textIndex = 0;
		if (SharedManager.main.isFullVersion)
		{
			// textIndex picks which suggestion text is shown for this wave.
			suggestRate = SettingsLevels.Main.FullVersionRateReviewLevelsContain(wave);
			if (suggestRate)
				textIndex = SettingsLevels.Main.FullVersionRateReviewLevelsIndex(wave);
		}
		else
			suggestRate = wave == SettingsLevels.Main.RateSuggestFreeVersionLevel;

		if (suggestRate && !GameController.Main.store.IsRated)
		{
			GameController.Main.rateReviewSuggestionTablet.SetText(textIndex);
			GameController.Main.rateReviewSuggestionTablet.ComeIn();
		}
		else
			GameplayFlow.Main.EndWaveTabletGone(AfterTabletAction.NextWave);
	}

	// Out of the store's way and back
	public void GoUp()
	{
		// No callback here, so isInPage stays true; ComeDown runs ItIsInPage again, which restores
		// the layers.
		tabletSprite.animator.MovePosTo(OutScenePos,
			new ActionSetting(movingDuration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
	}

	public void ComeDown()
	{
		tabletSprite.animator.MovePosTo(new Vector3(inScenePos.x, inScenePos.y, myTransform.position.z),
			new ActionSetting(movingDuration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing,
			new Animator.HandleAnimatorEvent(ItIsInPage)));
	}

	public void SetZ(float z)
	{
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, z);
	}
}
