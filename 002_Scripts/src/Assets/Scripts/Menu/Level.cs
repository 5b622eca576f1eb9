/*
 * Drives one level entry on the level select screen: its lock and star signs, its HUD placement
 * and its saved state. The state is saved in PlayerPrefs under "l" plus the level index, with 100
 * added when the level was purchased. LoadFromDisk must run before the sign methods, which choose
 * their animation by levelState. A static value under "FOW", shared by every Level, packs a flag
 * in its hundreds and a wave number below 100.
 */
using Assets.Scripts;
using UnityEngine;

public class Level : UIEvent
{
	public Transform myTransform;
	public Transform mainTextureTransform;
	public NSpriteBase sprite;
	public NSpriteBase mainTextureSprite;
	public Line[] lines;
	public NSpriteBase[] emptyStars = new NSpriteBase[3];
	public NSpriteBase[] stars = new NSpriteBase[3];
	public Lock loc;
	private LevelState levelState;
	private bool purchased;
	public Vector3 defaultPos;
	private static int firstOpenWave = 0;
	private Lock.breakingFinished finishMethod;
	
	/// <summary>
	/// ID 301 gives index 0 and ID 303 gives index 2. The index picks the PlayerPrefs key and the
	/// block of waves used for stars.
	/// </summary>
	private int levelIndex
	{
		get
		{
			return base.ID - 301;
		}
	}

	public LevelState LevelState
	{
		get
		{
			return this.levelState;
		}
	}

	public bool IsClockwise
	{
		get
		{
			return this.lines[0].IsClockwise;
		}
	}

	/// <summary>
	/// Own fields are set before base.Start runs. The signs start hidden through a fade, and the
	/// packed FOW value is cached here for MinigameAdvanced.
	/// </summary>
	private void Start()
	{
		this.myTransform = base.transform;
		this.defaultPos = this.mainTextureTransform.position;
		this.sprite = base.GetComponent<NSprite>();
		this.DisapearAllSigns();
		Level.firstOpenWave = PlayerPrefs.GetInt("FOW");
		base.Start();
	}

	private void DisapearAllSigns()
	{
		// The lock fade is skipped for index 0, the first level.
		if (this.levelIndex > 0)
		{
			this.loc.Disapear();
		}
		ActionSetting actionSetting = new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		ActionSetting hideAllSetting = new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.invisibleAll));
		for (int i = 0; i < 3; i++)
		{
			this.emptyStars[i].animator.FadeTo(0f, actionSetting);
			if (i < 2)
			{
				this.stars[i].animator.FadeTo(0f, actionSetting);
			}
			else
			{
				// Only the last filled star carries invisibleAll. All fades last the same time, so
				// it hides all six sprites once they reach zero.
				this.stars[i].animator.FadeTo(0f, hideAllSetting);
			}
		}
	}

	public void BackToDefaultPosition()
	{
		this.mainTextureTransform.position = this.defaultPos;
	}

	public override void OnTouched(TouchData d)
	{
		GameController.Main.LevelSelectTouched();
	}

	public void Blink()
	{
		this.sprite.animator.FadeTo(0.2f, new ActionSetting(Settings.Main.LevelSelectingBlinkingTime, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
	}

	public void StopBlinking()
	{
		this.sprite.animator.StopFade();
		this.sprite.SetAlpha(1f);
	}

	public override void OnDetouch(TouchData d)
	{
		SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
	}

	public override void OnTouchExit(TouchData d)
	{
	}

	public override void OnTouchMoved(TouchData d)
	{
	}

	public void ComeInScene()
	{
		this.mainTextureTransform.position = new Vector3(0f, 0f, this.mainTextureTransform.position.z);
	}

	public void GoOutScene()
	{
		this.mainTextureTransform.position = this.defaultPos;
	}

	/// <summary>
	/// Four numbers place the HUD parts. The x values are mirrored for clockwise levels, and iPad
	/// uses larger offsets than other devices.
	/// </summary>
	public void BringHudAndAccessories()
	{
		if (SharedManager.Device.iPadDevice)
		{
			if (this.IsClockwise)
			{
				GameController.Main.hud.SetPosition(450f, 330f, -450f, -260f);
				return;
			}
			GameController.Main.hud.SetPosition(-450f, 330f, 450f, -260f);
			return;
		}
		else
		{
			if (this.IsClockwise)
			{
				GameController.Main.hud.SetPosition(420f, 260f, -420f, -200f);
				return;
			}
			GameController.Main.hud.SetPosition(-420f, 260f, 420f, -200f);
			return;
		}
	}

	public void GetHUDOutOfScene()
	{
		GameController.Main.hud.GotoDefaultPos();
	}

	public void ChangeStateTo(LevelState state)
	{
		this.levelState = state;
		this.SaveOnDisk();
	}

	public void SaveOnDisk()
	{
		// Example: state value 2 with purchased set is stored as 102; LoadFromDisk strips the 100
		// back off.
		int num = (int)this.levelState;
		if (this.purchased)
		{
			num += 100;
		}
		PlayerPrefs.SetInt("l" + this.levelIndex, num);
	}

	/// <summary>
	/// Reads the cached field, which Start loads and the setter updates. The setter adds or removes
	/// 100 only when the flag actually changes, leaving the wave number intact: 7 becomes 107 and
	/// back.
	/// </summary>
	public static bool MinigameAdvanced
	{
		get
		{
			return Level.firstOpenWave >= 100;
		}
		set
		{
			if (value)
			{
				if (Level.firstOpenWave < 100)
				{
					Level.firstOpenWave += 100;
					PlayerPrefs.SetInt("FOW", Level.firstOpenWave);
					return;
				}
			}
			else if (Level.firstOpenWave >= 100)
			{
				Level.firstOpenWave -= 100;
				PlayerPrefs.SetInt("FOW", Level.firstOpenWave);
			}
		}
	}

	/// <summary>
	/// The getter re-reads PlayerPrefs and drops the hundreds, so a stored 107 reads as 7. The
	/// setter saves only value modulo 100, so any hundreds flag is replaced: setting 12 stores 12.
	/// </summary>
	public static int FirstOpenWave
	{
		get
		{
			Level.firstOpenWave = PlayerPrefs.GetInt("FOW");
			return Level.firstOpenWave % 100;
		}
		set
		{
			Level.firstOpenWave = value;
			Level.firstOpenWave %= 100;
			PlayerPrefs.SetInt("FOW", Level.firstOpenWave);
		}
	}

	public void LoadFromDisk()
	{
		int savedState = PlayerPrefs.GetInt("l" + this.levelIndex, 0);
		if (savedState >= 100)
		{
			this.purchased = true;
			savedState -= 100;
		}
		else
		{
			this.purchased = false;
		}
		// The first level with no saved value loads as state value 1 instead of 0.
		if (this.levelIndex == 0 && savedState == 0)
		{
			savedState = 1;
		}
		this.levelState = (LevelState)savedState;
	}

	public void SetUpSignsImmediately()
	{
		switch (this.levelState)
		{
		case LevelState.Locked:
			this.loc.ShowUp();
			return;
		case LevelState.Unlocked:
			break;
		case LevelState.AllPassed:
		{
			int starCount = 0;
			// Sums BestStars over the nine waves from levelIndex*10 through levelIndex*10+8. The
			// average is truncated and fills that many of the three stars; a total of 20 gives 2.
			for (int i = this.levelIndex * 10; i < this.levelIndex * 10 + 9; i++)
			{
				starCount += GameplayFlow.Main.waves[i].BestStars;
			}
			starCount = (int)(starCount / 9f);
			for (int j = 0; j < 3; j++)
			{
				this.emptyStars[j].SetAlpha(1f);
				this.emptyStars[j].Visible = true;
				if (j < starCount)
				{
					this.stars[j].SetAlpha(1f);
					this.stars[j].Visible = true;
				}
				else
				{
					this.stars[j].Visible = false;
				}
			}
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Same nine-wave truncated average as in SetUpSignsImmediately, read by the animated
	/// SetUpSigns.
	/// </summary>
	public int StarsAverage
	{
		get
		{
			int totalStars = 0;
			for (int i = this.levelIndex * 10; i < this.levelIndex * 10 + 9; i++)
			{
				totalStars += GameplayFlow.Main.waves[i].BestStars;
			}
			return (int)(totalStars / 9f);
		}
	}

	/// <summary>
	/// Animated counterpart of SetUpSignsImmediately: signs start at alpha 0 and fade in over 0.5
	/// s, and unlocked levels show nothing.
	/// </summary>
	public void SetUpSigns()
	{
		switch (this.levelState)
		{
		case LevelState.Locked:
			this.loc.Appear();
			return;
		case LevelState.Unlocked:
			break;
		case LevelState.AllPassed:
		{
			int starsAverage = this.StarsAverage;
			ActionSetting actionSetting = new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
			for (int i = 0; i < 3; i++)
			{
				this.emptyStars[i].SetAlpha(0f);
				this.emptyStars[i].Visible = true;
				this.emptyStars[i].animator.FadeTo(1f, actionSetting);
				if (i < starsAverage)
				{
					this.stars[i].SetAlpha(0f);
					this.stars[i].Visible = true;
					this.stars[i].animator.FadeTo(1f, actionSetting);
				}
			}
			return;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Fades out only the signs the current state shows. For AllPassed the sprites end up hidden
	/// through invisibleAll.
	/// </summary>
	public void DisapearSigns()
	{
		switch (this.levelState)
		{
		case LevelState.Locked:
			this.loc.Disapear();
			return;
		case LevelState.Unlocked:
			break;
		case LevelState.AllPassed:
		{
			ActionSetting actionSetting = new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
			ActionSetting hideAllSetting = new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.invisibleAll));
			for (int i = 0; i < 3; i++)
			{
				this.emptyStars[i].animator.FadeTo(0f, actionSetting);
				if (i < 2)
				{
					this.stars[i].animator.FadeTo(0f, actionSetting);
				}
				else
				{
					this.stars[i].animator.FadeTo(0f, hideAllSetting);
				}
			}
			return;
		}
		default:
			return;
		}
	}

	public void DisapearSignsImmediately()
	{
		switch (this.levelState)
		{
		case LevelState.Locked:
			if (this.loc != null)
			{
				this.loc.DisapearImmediately();
			}
			return;
		case LevelState.Unlocked:
			break;
		case LevelState.AllPassed:
			for (int i = 0; i < 3; i++)
			{
				this.emptyStars[i].Visible = false;
				this.stars[i].Visible = false;
			}
			break;
		default:
			return;
		}
	}

	private void invisibleAll(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			for (int i = 0; i < 3; i++)
			{
				this.emptyStars[i].Visible = false;
				this.stars[i].Visible = false;
			}
		}
	}

	/// <summary>
	/// Acts only on a locked level. purchased is set before ChangeStateTo, so the save written
	/// there already includes the +100. The lock's break animation then calls finishMethod when it
	/// ends.
	/// </summary>
	public void UnLock(Lock.breakingFinished finishMethod, bool purchased)
	{
		if (this.LevelState == global::LevelState.Locked)
		{
			this.purchased = purchased;
			this.ChangeStateTo(global::LevelState.Unlocked);
			this.loc.Break(finishMethod);
		}
	}

	/// <summary>
	/// Checks only the first three lines and returns −1 when no line has the color.
	/// </summary>
	public int GetLineIndexOfColor(SpiderColor c)
	{
		for (int i = 0; i < 3; i++)
		{
			if (this.lines[i].LineColor == c)
			{
				return i;
			}
		}
		return -1;
	}
}
