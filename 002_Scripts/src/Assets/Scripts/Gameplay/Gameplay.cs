using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.MyScripts;
using UnityEngine;

public class Gameplay : MonoBehaviour
{
	public static Gameplay Main;
	
	public bool isActive;
	
	public bool LockTouch;
	
	public NSpriteBase IceScreen;
	
	public NSpriteBase bombFlash;
	
	public GOAnimator allPauseAnimator;
	
	public Transform temporaryRopeTransform;
	
	public Transform guideRopeTransform;
	
	public Transform jarooTransform;
	
	public Transform backJarooTransform;
	
	public Transform allPauseTransform;
	
	public Transform PauseSignTransform;
	
	public Transform boomTransform;
	
	public BoxCollider jarooCollider;
	
	public NSpriteBase backJarooLight;
	
	public BoxCollider backJarooCollider;
	
	public NSpriteBase temporaryRopeSprite;
	
	public NSpriteBase guideRopeSprite;
	
	public NSpriteBase jaroo;
	
	public Spider[] GoodSpiders;
	
	public Spider[] BigBadSpiders;
	
	public Spider[] NormalBadSpiders;
	
	public Spider[] fastBadSpiders;
	
	public Item[] Items;
	
	public IceCube[] iceCubes;
	
	public Web[] allWebs;
	
	public FlyingScore[] flyingScores;
	
	public SpeedEffect[] speedEffects;
	
	public SimpleItemEffect[] itemEffects;
	
	public SoundStar[] stars;
	
	public Candy[] candies;
	
	public Leaf[] leaves;
	
	public GiftChampagne[] gifts;
	
	public GiftChampagne[] champagnes;
	
	public SoundBomb[] soundBomb;
	
	public Brush[] brushes;
	
	public WindAnimation winds;
	
	public float[] shakeDurations;
	
	public WrongActionSign[] wrongSigns;
	
	public MinigameWrongSign[] minigameWrongSigns;
	
	public NSpriteBase correctSprite;
	
	public Transform correctTransform;
	
	public GodHeart godHeart;

	public MiniGame[] MiniGames = new MiniGame[5];
	
	public float ThicknessOfTemporaryWeb;
	
	private GameplayState state;
	
	private Vector2 firstPoint;
	
	private Vector2 jarooLastPos;
	
	private Vector2 targetPoint;
	
	private Vector2 switchedTargetPoint;
	
	private Vector3 jarooDefaultPos;
	
	private Vector3 boomDefaultPos;
	
	private Vector3 jarooBackLightDefaultLocalPosition;
	
	private float defaultThicknessOfTemporaryWeb;
	
	private float distance;
	
	private float firstDegree;
	
	private float secondDegree;
	
	private float boomTime;
	
	private int firstLineIndex;
	
	private int secondLineIndex;
	
	private bool lightsTurningOn;
	
	private bool fogDisapearing;
	
	private bool boom;
	
	private bool thingsTouched;
	
	private TrafficController trafficController;
	
	private NormalGameplayState gState;
	
	private bool paused;
	
	private int jarooIndex;
	
	private bool forceRelaseJaroo;
	
	private bool allowDrawing;
	
	private bool lastIceAnimator;
	
	private bool lastPaused;
	
	private float windSoundPos;
	
	private bool pauseAfterAction;
	
	private bool wind;
	
	private float windTime;
	
	private Vector2 correctOriginalSize;
	
	private Vector3 correctDefaultPos;
	
	private bool speedUp;
	
	private Transform bombFlashTransform;

	private void Awake()
	{
		if (Main == null)
		{
			Main = this;
		}
	}

	public bool ThingsTouched
	{
		get
		{
			return thingsTouched;
		}
	}

	public SimpleItemEffect FirstAvailableItemEffect
	{
		get
		{
			foreach (SimpleItemEffect simpleItemEffect in itemEffects)
			{
				if (!simpleItemEffect.IsActive)
				{
					return simpleItemEffect;
				}
			}
			return null;
		}
	}

	public Brush FirstAvailableBrush
	{
		get
		{
			foreach (Brush brush in brushes)
			{
				if (!brush.enabled)
				{
					return brush;
				}
			}
			return null;
		}
	}

	public FlyingScore FirstAvailableFlyingScore
	{
		get
		{
			foreach (FlyingScore flyingScore in flyingScores)
			{
				if (!flyingScore.IsActive)
				{
					return flyingScore;
				}
			}
			return null;
		}
	}

	public IceCube FirstAvailableIceCube
	{
		get
		{
			foreach (IceCube iceCube in iceCubes)
			{
				if (!iceCube.IsActive)
				{
					return iceCube;
				}
			}
			return null;
		}
	}

	public NormalGameplayState GState
	{
		get
		{
			return gState;
		}
	}

	public GameplayState State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}

	public bool IsActive
	{
		get
		{
			return isActive;
		}
	}

	public Web FirstFreeWeb
	{
		get
		{
			foreach (Web web in allWebs)
			{
				if (!web.IsActive)
				{
					return web;
				}
			}
			return null;
		}
	}

	public SpeedEffect FirstFreeSpeedEffect
	{
		get
		{
			foreach (SpeedEffect speedEffect in speedEffects)
			{
				if (!speedEffect.IsActive)
				{
					return speedEffect;
				}
			}
			return null;
		}
	}

	public bool Paused
	{
		get
		{
			return paused;
		}
		set
		{
			paused = value;
		}
	}

	public Line SecondLine
	{
		get
		{
			return CameraMover.Main.CurrentLevel.lines[secondLineIndex];
		}
	}

	public Line FirstLine
	{
		get
		{
			return CameraMover.Main.CurrentLevel.lines[firstLineIndex];
		}
	}

	public bool WaveAfterWave
	{
		get
		{
			return GameplayFlow.Main.Wave == Level.FirstOpenWave;
		}
	}

	public void Activate()
	{
		this.isActive = true;
		this.State = GameplayState.NormalGameplay;
		GameplayFlow.Main.Activate();
	}

	public void SetJarooPos(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			this.jarooDefaultPos = this.jarooTransform.position;
		}
	}

	public void Deactivate()
	{
		this.isActive = false;
		GameplayFlow.Main.Deactivate();
	}

	// Use this for initialization
	private void Start()
	{
		SharedManager.TouchManager.OnScreenTouchEvent += this.OnScreenTouchEvent;
		SharedManager.TouchManager.RegisterColliderListener(this.JarooTouched, this.backJarooCollider);
		this.boomDefaultPos = this.boomTransform.position;
		this.defaultThicknessOfTemporaryWeb = this.temporaryRopeSprite.Size.y;
		this.jarooBackLightDefaultLocalPosition = this.backJarooTransform.localPosition;
		this.correctOriginalSize = this.correctSprite.Size;
		this.correctDefaultPos = this.correctTransform.position;
		foreach (Level level in GameController.Main.levels)
		{
			float maxLength = level.lines[0].Length;
			for (int i = 1; i <= 2; i++)
			{
				maxLength = Mathf.Max(maxLength, level.lines[i].Length);
			}
			for (int j = 0; j < 3; j++)
			{
				level.lines[j].SetSpeedK(level.lines[j].Length / maxLength);
			}
		}
		this.IceScreen.Size = this.bombFlash.Size = CameraMover.Main.camSize;
		this.bombFlashTransform = this.bombFlash.transform;
		this.trafficController = new TrafficController();
	}

	public void BroomStickAttack(Animator.HandleAnimatorEvent func)
	{
		GameController.Main.UnlockAchivement(AchievementIDs.CuriousDude);
		Main.jaroo.animator.RotateZTo(-90f, new ActionSetting(0.05f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, func));
	}

	private void JarooTouched(TouchColliderEvent ev, TouchData t)
	{
		if (GameController.Main.introducer.JustIntroducing)
		{
			return;
		}
		if (GameController.Main.minigames.IsTutorials)
		{
			if (GameController.Main.minigames.tutorials.LockState == TutorialLockState.CleaningAllowed)
			{
				GameController.Main.minigames.tutorials.TakeBroomstickDone();
			}
			else
			{
				return;
			}
		}
		if (GameController.Main.minigames.IsActive && !GameController.Main.minigames.CurrentMiniGame.BroomStickIsNecessary)
		{
			if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.Lights)
			{
				GameController.Main.minigames.lightsMinigame.JarooTouched();
			}
			return;
		}
		if (this.gState != NormalGameplayState.Free)
		{
			return;
		}
		this.backJarooLight.animator.StopAll();
		this.gState = NormalGameplayState.Deleting;
		ActionSetting action = new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		this.backJarooLight.animator.FadeTo(0f, action);
		this.backJarooTransform.localPosition = new Vector3(12000f, 0f, 0f);
	}

	public void SetWindTime(float time)
	{
		this.windTime = time;
	}

	private void OnScreenTouchEvent(TouchEvent e, TouchData t)
	{
		if (GameController.Main.introducer.Introducing && e == TouchEvent.Detouched)
		{
			this.thingsTouched = false;
		}
		if (!this.isActive || this.paused || !SharedManager.TouchManager.isLayerOn(10))
		{
			return;
		}
		if (GameController.Main.minigames.IsActive)
		{
			if (e == TouchEvent.Detouched)
			{
				this.Detouched();
			}
			if (!GameController.Main.minigames.CurrentMiniGame.DrawLinesAllowed)
			{
				if (!this.thingsTouched)
				{
					GameController.Main.minigames.CurrentMiniGame.OnScreenTouchEvent(e, t);
				}
				return;
			}
			if (GameController.Main.minigames.IsTutorials)
			{
				if (GameController.Main.minigames.tutorials.LockState == TutorialLockState.CleaningAllowed && this.gState == NormalGameplayState.Deleting)
				{
					if (e == TouchEvent.Moved)
					{
						this.Deleting(t);
					}
				}
				else if (GameController.Main.minigames.tutorials.LockState != TutorialLockState.DrawAllowed)
				{
					return;
				}
			}
		}
		switch (e)
		{
		case TouchEvent.Touched:
			if (this.gState != NormalGameplayState.Free)
			{
				break;
			}
			if (this.thingsTouched)
			{
				break;
			}
			this.distance = 10000f;
			float lineDistance = 0f;
			int nearestLineIndex = -1;
			for (int i = 0; i < CameraMover.Main.CurrentLevel.lines.Length; i++)
			{
				lineDistance = Mathf.Abs((CameraMover.Main.CurrentLevel.lines[i].Center - t.TouchPos).magnitude - CameraMover.Main.CurrentLevel.lines[i].radius);
				if (lineDistance < this.distance)
				{
					this.distance = lineDistance;
					nearestLineIndex = i;
				}
			}
			if (this.distance > Settings.Main.LineTouchTolerance)
			{
				break;
			}
			this.firstDegree = MathHelper.AngleBetween(t.TouchPos, GameController.Main.CurrentLevel.lines[nearestLineIndex].Center, true);
			if (GameController.Main.minigames.IsTutorials)
			{
				if (nearestLineIndex == GameController.Main.minigames.tutorials.ForbiddenLineIndex)
				{
					break;
				}
				if (!GameController.Main.minigames.tutorials.Acceptable(nearestLineIndex, this.firstDegree))
				{
					break;
				}
			}
			this.gState = NormalGameplayState.Drawing;
			this.firstLineIndex = nearestLineIndex;
			this.firstPoint = t.TouchPos;
			this.InitializeTemporaryRope(t.TouchPos);
			break;
		case TouchEvent.Moved:
			if (this.gState == NormalGameplayState.Drawing)
			{
				this.Drawing(t);
			}
			else if (this.gState == NormalGameplayState.Deleting)
			{
				this.Deleting(t);
			}
			break;
		case TouchEvent.Detouched:
			this.Detouched();
			break;
		}
	}

	public void Detouched()
	{
		this.thingsTouched = false;
		this.SetFreeState(true);
	}

	public void SetFreeState(bool gameCut)
	{
		if (this.gState == NormalGameplayState.Drawing)
		{
			this.gState = NormalGameplayState.Free;
			if (gameCut && this.allowDrawing && this.guideRopeSprite.Visible)
			{
				Web firstFreeWeb = this.FirstFreeWeb;
				if (firstFreeWeb != null)
				{
					GameController.Main.hud.MinusWebs();
					firstFreeWeb.Activate(this.firstLineIndex, this.secondLineIndex, this.firstDegree, this.secondDegree);
					this.guideRopeSprite.Visible = false;
					GameplayFlow.Main.CurrentWave.UsedWebs++;
				}
			}
		}
		else if (this.gState == NormalGameplayState.Deleting)
		{
			this.jaroo.animator.StopRotate();
			this.JarooReleased();
		}
		this.gState = NormalGameplayState.Free;
		this.temporaryRopeSprite.Size = new Vector2(0f, this.temporaryRopeSprite.Size.y);
		this.guideRopeSprite.Size = new Vector2(0f, this.guideRopeSprite.Size.y);
	}

	public void Drawing(TouchData t)
	{
		if (this.firstLineIndex == 1)
		{
			Line line = CameraMover.Main.CurrentLevel.lines[this.firstLineIndex];
			if (line.IsInCircle(t.TouchPos))
			{
				if (this.secondLineIndex == 2)
				{
					if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 0)
					{
						this.secondLineIndex = 0;
						this.GenerateGuideRope();
					}
				}
				else if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 0)
				{
					this.secondLineIndex = 0;
				}
			}
			else if (this.secondLineIndex == 0)
			{
				if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 2)
				{
					this.secondLineIndex = 2;
					this.GenerateGuideRope();
				}
			}
			else if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 2)
			{
				this.secondLineIndex = 2;
			}
		}
		float ropeLength = (t.TouchPos - this.firstPoint).magnitude;
		float lengthRatio = ropeLength / this.ThicknessOfTemporaryWeb;
		float thickness;
		if (lengthRatio != 0f)
		{
			thickness = this.defaultThicknessOfTemporaryWeb / lengthRatio;
		}
		else
		{
			thickness = this.defaultThicknessOfTemporaryWeb;
		}
		this.temporaryRopeSprite.Size = new Vector2(ropeLength, thickness);
		float angle = MathHelper.AngleBetween(t.TouchPos, this.firstPoint, true);
		this.temporaryRopeTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		float touchDistance = (t.TouchPos - this.firstPoint).magnitude;
		float distanceToSecondLine = Mathf.Abs((this.SecondLine.Center - t.TouchPos).magnitude - this.SecondLine.radius);
		this.guideRopeSprite.Visible = (this.allowDrawing && distanceToSecondLine <= touchDistance);
	}

	public void Deleting(TouchData t)
	{
		if (!this.jaroo.animator.isMoving())
		{
			this.jarooLastPos = new Vector2(this.jarooTransform.position.x, this.jarooTransform.position.y);
			if (SharedManager.Device.iPadDevice)
			{
				this.jarooTransform.position = new Vector3(t.TouchPos.x + Settings.Main.iPadJarooOffset.x, t.TouchPos.y + 100f + Settings.Main.iPadJarooOffset.y, this.jarooTransform.position.z);
			}
			else
			{
				this.jarooTransform.position = new Vector3(t.TouchPos.x + Settings.Main.iPhoneJarooOffset.x, t.TouchPos.y + 100f + Settings.Main.iPhoneJarooOffset.y, this.jarooTransform.position.z);
			}
		}
		foreach (Web web in this.GetActiveWebs())
		{
			Vector2 intersection;
			if (web.Intersects(this.jarooLastPos, t.TouchPos, out intersection) && !this.IsSpiderOnThisWeb(web))
			{
				if (this.IsThisWebConquerred(web))
				{
					continue;
				}
				GameController.Main.hud.AddOneWeb();
				web.Deactivate();
				GameplayFlow.Main.CurrentWave.BroomStickUsed = true;
				GameplayFlow.Main.CurrentWave.UsedWebs--;
				if (GameController.Main.minigames.IsTutorials)
				{
					Main.ShowCorrectSign(web.CenterPoint, web.CenterPoint);
					GameController.Main.minigames.tutorials.CleaningDone();
				}
				this.jarooTransform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
				SharedManager.SoundManager.PlaySFXSound(4);
				this.jaroo.animator.RotateZTo(30f, new ActionSetting(0.05f, 4, true, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.JarooReleased)));
			}
		}
	}

	public void JarooReleased()
	{
		if (this.gState == NormalGameplayState.Deleting)
		{
			this.forceRelaseJaroo = true;
			this.JarooReleased(null, AnimatorEvent.Ended);
		}
	}

	private void JarooReleased(object sender, AnimatorEvent ev)
	{
		if (this.gState != NormalGameplayState.Deleting || this.forceRelaseJaroo)
		{
			this.forceRelaseJaroo = false;
			this.gState = NormalGameplayState.Free;
			this.jaroo.animator.StopRotate();
			this.jarooTransform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
			ActionSetting action = new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.broomstickreached));
			this.backJarooLight.animator.StopAll();
			this.backJarooLight.animator.FadeTo(0.5f, action);
			this.backJarooTransform.localPosition = this.jarooBackLightDefaultLocalPosition;
			this.jaroo.animator.MovePosTo(this.jarooDefaultPos, action);
		}
	}

	private void broomstickreached(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended && GameController.Main.minigames.IsTutorials)
		{
			GameController.Main.minigames.tutorials.ReleasedBroomstick();
		}
	}

	public bool IsThisWebConquerred(Web w)
	{
		foreach (Spider spider in this.BigBadSpiders)
		{
			if (spider.IsActive && spider.web != null && spider.web == spider.lastWeb && spider.web == w)
			{
				return true;
			}
		}
		foreach (Spider normalSpider in this.NormalBadSpiders)
		{
			if (normalSpider.IsActive && normalSpider.web != null && normalSpider.web == normalSpider.lastWeb && normalSpider.web == w)
			{
				return true;
			}
		}
		return false;
	}

	private bool IsSpiderOnThisWeb(Web w)
	{
		foreach (Spider spider in this.GoodSpiders)
		{
			if (spider.IsActive && spider.web != null && spider.web == w)
			{
				return true;
			}
		}
		return false;
	}

	private IEnumerable<Web> GetActiveWebs()
	{
		foreach (Web w in allWebs)
		{
			if (w.IsActive)
			{
				yield return w;
			}
		}
		yield break;
	}

	public void SwitchTargetPoint()
	{
		Vector2 previousTarget = this.targetPoint;
		this.targetPoint = this.switchedTargetPoint;
		this.switchedTargetPoint = previousTarget;
		Vector2 ropeStart = new Vector2(this.guideRopeTransform.position.x, this.guideRopeTransform.position.y);
		this.guideRopeSprite.Size = new Vector2((ropeStart - this.targetPoint).magnitude, this.guideRopeSprite.Size.y);
	}

	public void InitializeTemporaryRope(Vector2 touchPos)
	{
		Quaternion rotation = Quaternion.AngleAxis(this.firstDegree, Vector3.forward);
		this.temporaryRopeTransform.rotation = rotation;
		this.guideRopeTransform.rotation = rotation;
		Vector2 startPoint = this.FirstLine.GetPointOnCirlceArea(this.firstDegree);
		this.guideRopeTransform.position = new Vector3(startPoint.x, startPoint.y, this.guideRopeTransform.position.z);
		this.temporaryRopeTransform.position = new Vector3(startPoint.x, startPoint.y, this.temporaryRopeTransform.position.z);
		if (GameController.Main.minigames.IsTutorials)
		{
			if (this.firstLineIndex == 0 || this.firstLineIndex == 2)
			{
				this.secondLineIndex = 1;
			}
			else if (GameController.Main.minigames.tutorials.ForbiddenLineIndex == 0)
			{
				this.secondLineIndex = 2;
			}
			else
			{
				this.secondLineIndex = 0;
			}
		}
		else if (this.firstLineIndex < 2)
		{
			this.secondLineIndex = this.firstLineIndex + 1;
		}
		else
		{
			this.secondLineIndex = this.firstLineIndex - 1;
		}
		this.GenerateGuideRope();
		this.temporaryRopeSprite.Size = new Vector2(0f, this.temporaryRopeSprite.Size.y);
	}

	public void SetSpeedEffect(Vector3 position)
	{
		SpeedEffect firstFreeSpeedEffect = this.FirstFreeSpeedEffect;
		if (firstFreeSpeedEffect != null)
		{
			firstFreeSpeedEffect.Activate(position);
		}
	}

	private void GenerateGuideRope()
	{
		this.secondDegree = MathHelper.AngleBetweenLines(this.firstLineIndex, this.secondLineIndex, this.firstDegree);
		if (this.FirstLine.IsInForbiddenRange(this.firstDegree) || this.SecondLine.IsInForbiddenRange(this.secondDegree) || GameController.Main.hud.WebsRemains <= 0)
		{
			this.temporaryRopeSprite.SetColor(Color.red);
			this.allowDrawing = false;
			return;
		}
		this.temporaryRopeSprite.SetColor(Color.white);
		this.allowDrawing = true;
		this.targetPoint = this.SecondLine.GetPointOnCirlceArea(this.secondDegree);
		if (this.secondLineIndex > this.firstLineIndex)
		{
			this.guideRopeSprite.Anchor = AnchorPoint.MiddleLeft;
		}
		else
		{
			this.guideRopeSprite.Anchor = AnchorPoint.MiddleRight;
		}
		Vector2 ropeStart = new Vector2(this.guideRopeTransform.position.x, this.guideRopeTransform.position.y);
		this.guideRopeSprite.Size = new Vector2((ropeStart - this.targetPoint).magnitude, this.guideRopeSprite.Size.y);
	}

	private void SetTemporaryRope(float length)
	{
		this.temporaryRopeSprite.Size = new Vector2(length, this.temporaryRopeSprite.Size.y);
	}

	public void CancelWind()
	{
		this.wind = false;
	}

	private void Update()
	{
		if (GameController.Main.IsAchivementLocked(AchievementIDs.YouAreAFan) && GameController.Main.TimePlayed - GameController.Main.LastRestart > 3600f)
		{
			GameController.Main.UnlockAchivement(AchievementIDs.YouAreAFan);
		}
		if (GameController.Main.IsAchivementLocked(AchievementIDs.BigFanMySon) && GameController.Main.TimePlayed - GameController.Main.LastRestart > 10800f)
		{
			GameController.Main.UnlockAchivement(AchievementIDs.BigFanMySon);
		}
		if (GameController.Main.PausedByUser && !this.lastPaused)
		{
			this.lastPaused = true;
			this.lastIceAnimator = this.IceScreen.animator.enabled;
			this.SetFreeState(false);
			GameController.Main.hud.inventory.Pause();
			if (this.lastIceAnimator)
			{
				this.IceScreen.animator.enabled = false;
			}
			if (this.ItIsWind)
			{
				this.windSoundPos = SharedManager.SoundManager.sfxsource[GameSoundIndexes.WindFX].time;
				SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WindFX);
			}
		}
		if (!GameController.Main.PausedByUser && this.lastPaused)
		{
			this.lastPaused = false;
			this.IceScreen.animator.enabled = this.lastIceAnimator;
			GameController.Main.hud.inventory.Resume();
			if (this.ItIsWind)
			{
				SharedManager.SoundManager.sfxsource[GameSoundIndexes.WindFX].time = this.windSoundPos;
				SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WindFX);
			}
		}
		if (this.ItIsWind && !GameController.Main.PausedByUser)
		{
			this.windTime -= Time.deltaTime;
			if (this.windTime <= 0f)
			{
				GameController.ResumeMusic();
				this.wind = false;
			}
			else if (this.windTime > 2.5f)
			{
				if (this.LeavesOnScene < 5)
				{
					Leaf firstAvailableLeaf = this.FirstAvailableLeaf;
					if (firstAvailableLeaf != null)
					{
						firstAvailableLeaf.SetNewRandomSettings(false);
					}
				}
				if (this.DotLeavesOnScene < 10)
				{
					Leaf dotLeaf = this.FirstAvailableLeaf;
					if (dotLeaf != null)
					{
						dotLeaf.SetNewRandomSettings(true);
					}
				}
			}
			else if (this.windTime > 1.5f && this.LeavesOnScene < 5)
			{
				this.FirstAvailableLeaf.SetNewRandomSettings(false, this.windTime - 1f);
			}
		}
		if (this.isActive)
		{
			switch (this.State)
			{
			case GameplayState.NormalGameplay:
				if (this.boom)
				{
					this.boomTime -= Time.deltaTime;
					if (this.boomTime <= 0f)
					{
						this.boomTransform.position = this.boomDefaultPos;
						foreach (BadBigSpider badBigSpider in this.AllActiveBadBigSpiders())
						{
							if (badBigSpider.FirstSample == 0 && !badBigSpider.Dying)
							{
								badBigSpider.HittedToDie();
								GameController.Main.bombSpiders++;
							}
						}
						foreach (FastBadSpider fastBadSpider in this.AllActiveFastSpiders())
						{
							if (fastBadSpider.FirstSample == 0 && !fastBadSpider.Dying)
							{
								fastBadSpider.HittedByBomb();
								GameController.Main.bombSpiders++;
							}
						}
						foreach (GoodSpider spider in this.GoodSpiders)
						{
							if (spider.IsActive && spider.freezed)
							{
								spider.BreakIce();
							}
						}
						this.SpeedUpMeltDownIce();
						this.boom = false;
						this.ItemFinished();
					}
				}
				this.trafficController.ControlTraffic();
				break;
			}
		}
	}

	private void ItemFinished()
	{
		if (this.pauseAfterAction)
		{
			GameController.Main.PauseGameplay();
		}
	}

	private int LeavesOnScene
	{
		get
		{
			int count = 0;
			foreach (Leaf leaf in this.leaves)
			{
				if (leaf.IsActive && !leaf.IsDot)
				{
					count++;
				}
			}
			return count;
		}
	}

	private int DotLeavesOnScene
	{
		get
		{
			int count = 0;
			foreach (Leaf leaf in this.leaves)
			{
				if (leaf.IsActive && leaf.IsDot)
				{
					count++;
				}
			}
			return count;
		}
	}

	public Leaf FirstAvailableLeaf
	{
		get
		{
			foreach (Leaf leaf in this.leaves)
			{
				if (!leaf.IsActive)
				{
					return leaf;
				}
			}
			return null;
		}
	}

	private IEnumerable<BadBigSpider> AllActiveBadBigSpiders()
	{
		foreach (BadBigSpider sp in BigBadSpiders)
		{
			if (sp.IsActive && !sp.IsFalling)
			{
				yield return sp;
			}
		}
		foreach (BadBigSpider sp in NormalBadSpiders)
		{
			if (sp.IsActive && !sp.IsFalling)
			{
				yield return sp;
			}
		}
		yield break;
	}

	private IEnumerable<FastBadSpider> AllActiveFastSpiders()
	{
		foreach (FastBadSpider sp in fastBadSpiders)
		{
			if (sp.IsActive)
			{
				yield return sp;
			}
		}
		yield break;
	}

	public void SpiderTouched()
	{
		this.thingsTouched = true;
	}

	public void ItemTouched()
	{
		this.thingsTouched = true;
	}

	public void FlyScore(Vector3 pos, int score)
	{
		FlyingScore firstAvailableFlyingScore = this.FirstAvailableFlyingScore;
		if (firstAvailableFlyingScore == null)
		{
			GameController.Main.hud.scoreboard.AddScore(score);
		}
		else
		{
			firstAvailableFlyingScore.Activate(pos, score);
		}
	}

	public void FlyScore(Vector3 pos, int score, string description)
	{
		FlyingScore firstAvailableFlyingScore = this.FirstAvailableFlyingScore;
		if (firstAvailableFlyingScore == null)
		{
			GameController.Main.hud.scoreboard.AddScore(score);
		}
		else
		{
			firstAvailableFlyingScore.Activate(pos, score, description);
		}
	}

	public bool Freezed
	{
		get
		{
			return this.IceScreen.Visible;
		}
	}

	public void CancelIce()
	{
		SharedManager.SoundManager.StopSFXSound(7);
		this.IceScreen.animator.StopFade();
		this.IceScreen.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.IceVisibleFalse)));
	}

	private void IceVisibleFalse(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			SharedManager.SoundManager.StopSFXSound(7);
			this.IceScreen.Visible = false;
		}
	}

	public void Ice()
	{
		this.speedUp = false;
		float iceDuration = (!Settings.Main.IceTimeDouble) ? Settings.Main.IceActiveTime : (Settings.Main.IceActiveTime * 2f);
		SharedManager.SoundManager.PlaySFXSound(7);
		this.IceScreen.SetAlpha(1f);
		this.IceScreen.Visible = true;
		this.IceScreen.animator.FadeTo(0f, new ActionSetting(iceDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.IceGone)));
		foreach (Spider spider in this.GoodSpiders)
		{
			if (spider.IsActive && !spider.IsLock && spider.IsInScene && !spider.Locked && spider.FirstSample == 0)
			{
				if (!spider.freezed)
				{
					IceCube iceCube = this.FirstAvailableIceCube;
					if (iceCube != null)
					{
						spider.Freez(iceCube);
						GameController.Main.iceSpiders++;
					}
				}
				else
				{
					spider.RenewFreez();
				}
			}
		}
		foreach (BadBigSpider badBigSpider in this.BigBadSpiders)
		{
			if (badBigSpider.IsActive && !badBigSpider.IsFalling && badBigSpider.IsInScene && !badBigSpider.IsLock && badBigSpider.FirstSample == 0 && !badBigSpider.Dying)
			{
				if (!badBigSpider.freezed)
				{
					IceCube iceCube = this.FirstAvailableIceCube;
					if (iceCube != null)
					{
						badBigSpider.Freez(iceCube);
						GameController.Main.iceSpiders++;
					}
				}
				else
				{
					badBigSpider.RenewFreez();
				}
			}
		}
		foreach (BadBigSpider normalBadSpider in this.NormalBadSpiders)
		{
			if (normalBadSpider.IsActive && !normalBadSpider.IsFalling && normalBadSpider.IsInScene && !normalBadSpider.IsLock && normalBadSpider.FirstSample == 0 && !normalBadSpider.Dying)
			{
				if (!normalBadSpider.freezed)
				{
					IceCube iceCube = this.FirstAvailableIceCube;
					if (iceCube != null)
					{
						normalBadSpider.Freez(iceCube);
						GameController.Main.iceSpiders++;
					}
				}
				else
				{
					normalBadSpider.RenewFreez();
				}
			}
		}
		foreach (FastBadSpider fastBadSpider in this.fastBadSpiders)
		{
			if (fastBadSpider.IsActive && !fastBadSpider.IsFalling && fastBadSpider.IsInScene && !fastBadSpider.IsLock && fastBadSpider.FirstSample == 0 && !fastBadSpider.Dying)
			{
				if (!fastBadSpider.freezed)
				{
					IceCube iceCube = this.FirstAvailableIceCube;
					if (iceCube != null)
					{
						fastBadSpider.Freez(iceCube);
						GameController.Main.iceSpiders++;
					}
				}
				else
				{
					fastBadSpider.RenewFreez();
				}
			}
		}
		Settings.Main.IceTimeDouble = false;
	}

	public void IceGone(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			SharedManager.SoundManager.StopSFXSound(7);
			GameController.ResumeMusic();
			this.IceScreen.Visible = false;
		}
	}

	public bool PauseAfterAction
	{
		get
		{
			return this.pauseAfterAction;
		}
		set
		{
			this.pauseAfterAction = value;
		}
	}

	public void Boom(Vector3 pos)
	{
		this.pauseAfterAction = false;
		this.boomTransform.position = new Vector3(pos.x, pos.y, this.boomTransform.position.z);
		this.boom = true;
		this.boomTime = Settings.Main.BoomStayTime;
		this.thingsTouched = false;
		SharedManager.SoundManager.PlaySFXSound(19);
		Main.Paused = true;
		CameraMover.Main.EarthQuake(this.boomTime);
		GameplayFlow.Main.Delay(this.boomTime);
		if (GameController.Main.minigames.IsActive && GameController.Main.minigames.CurrentMinigameType == MiniGameType.AllStars)
		{
			foreach (SoundStar soundStar in Main.stars)
			{
				if (soundStar.enabled)
				{
					soundStar.Die(this.boomTime);
				}
			}
			foreach (SoundBomb soundBomb in Main.soundBomb)
			{
				if (soundBomb.enabled)
				{
					soundBomb.Deactivate();
				}
			}
		}
	}

	public bool ItIsWind
	{
		get
		{
			return this.wind;
		}
		set
		{
			this.wind = value;
		}
	}

	public float WindTime
	{
		get
		{
			return this.windTime;
		}
	}

	public void Wind()
	{
		this.thingsTouched = false;
		this.winds.Activate();
		this.windTime = Settings.Main.SpiderWindTime;
		SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WindFX);
	}

	public void WindCompleted()
	{
		this.wind = true;
		byte counter = 0;
		foreach (Web web in this.allWebs)
		{
			if (web.IsActive)
			{
				if ((counter += 1) >= 5)
				{
					counter = 0;
				}
				web.WindStarted();
			}
		}
	}

	private void PauseOff()
	{
		if (!GameController.Main.PausedByUser)
		{
			GameController.ResumeMusic();
			Main.Paused = false;
			this.ItemFinished();
		}
	}

	public void SetGState(NormalGameplayState newState)
	{
		this.gState = newState;
	}

	public void IceCubeTouched()
	{
		this.thingsTouched = true;
	}

	public void ShowCorrectSign(Vector3 p1, Vector3 p2)
	{
		this.correctSprite.Size = Vector2.zero;
		this.correctTransform.position = new Vector3(p1.x, p1.y, this.correctTransform.position.z);
		this.correctSprite.animator.MovePosTo(new Vector3(p2.x, p2.y, this.correctTransform.position.z), new ActionSetting(0.4f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		this.correctSprite.animator.ScaleTo(this.correctOriginalSize, new ActionSetting(0.8f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.CorrectShowingComplete)));
	}

	public void ShowCorrectSign(int lineIndex)
	{
		Vector2 p = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree);
		Vector2 p2 = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForWrongSigns);
		this.ShowCorrectSign(p, p2);
	}

	private void CorrectShowingComplete(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			this.correctTransform.position = this.correctDefaultPos;
		}
	}

	public void ShowWrongSign(Vector3 p1, Vector3 p2)
	{
		for (int i = 0; i < 3; i++)
		{
			if (!this.wrongSigns[i].enabled)
			{
				this.wrongSigns[i].Activate(p1, p2);
				return;
			}
		}
	}

	public void ShowWrongSign(int lineIndex)
	{
		Vector2 p = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree);
		Vector2 p2 = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForWrongSigns);
		this.ShowWrongSign(p, p2);
	}

	public void SpeedUpMeltDownIce()
	{
		if (!this.speedUp)
		{
			this.IceScreen.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.IceGone)));
			this.speedUp = true;
		}
	}

	private bool lockBroomStick
	{
		get
		{
			return GameController.Main.BroomStickRod.Visible;
		}
	}

	public void LockBroomStick()
	{
	}

	internal void UnlockBroomStick()
	{
	}

	public void Flash()
	{
		this.bombFlashTransform.position = new Vector3(0f, 0f, this.bombFlashTransform.position.z);
		this.bombFlash.Visible = true;
		Timer.Main.Set(0.1f, new Lock.breakingFinished(this.VisibleFlashOff));
	}

	private void VisibleFlashOff()
	{
		this.bombFlash.Visible = false;
	}

	private void FlashComplete(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			this.bombFlash.Visible = false;
		}
	}

	public void InventoryTouched()
	{
		this.thingsTouched = true;
	}

	private void PaintSoundPlay()
	{
		SharedManager.SoundManager.PlaySFXSound(83);
	}

	public void PaintSpiders()
	{
		this.pauseAfterAction = false;
		Main.thingsTouched = false;
		Main.paused = true;
		Timer.Main.Set(0.8f, new Lock.breakingFinished(this.PaintSoundPlay));
		foreach (Spider spider in this.GoodSpiders)
		{
			if (spider.IsActive)
			{
				GoodSpider goodSpider = (GoodSpider)spider;
				if (!goodSpider.IsInRainbowMode && !goodSpider.Locked)
				{
					if (goodSpider.freezed)
					{
						goodSpider.BreakIce();
					}
					Brush firstAvailableBrush = this.FirstAvailableBrush;
					if (firstAvailableBrush != null)
					{
						firstAvailableBrush.Activate(goodSpider);
					}
					GameController.Main.colorSpiders++;
				}
			}
		}
		Timer.Main.Set(2f, new Lock.breakingFinished(this.PauseOff), true);
	}
}
