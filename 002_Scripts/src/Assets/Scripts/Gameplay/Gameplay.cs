/*
 * Runs the spider-web play screen as a singleton MonoBehaviour. Screen touches become ropes drawn
 * between the current level's circular lines, or broom drags that cut placed webs.
 * OnScreenTouchEvent moves gState between Free, Drawing and Deleting. Drawing and
 * GenerateGuideRope resize a temporary rope and a guide rope, and SetFreeState turns a valid
 * release into a pooled Web. Update handles user pause and resume, the wind countdown that spawns
 * leaves, and the bomb timer that hits spiders after Boom. Item effects such as Ice, Boom, Wind
 * and PaintSpiders take pooled visuals from inspector arrays through first-inactive lookups.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.MyScripts;
using UnityEngine;

public class Gameplay : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance whose Awake runs; later instances leave it pointing at the first.
	/// Code in this class also reaches its own fields through it.
	/// </summary>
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
	
	/// <summary>
	/// Length scale for the temporary rope's thinning in Drawing: thickness = default / (length /
	/// this). With a default of 20 and this at 100, a 200-long rope is drawn 10 thick.
	/// </summary>
	public float ThicknessOfTemporaryWeb;
	
	private GameplayState state;
	
	/// <summary>
	/// Touch position where the current rope began; the temporary rope's length is measured from
	/// it.
	/// </summary>
	private Vector2 firstPoint;
	
	/// <summary>
	/// Broom position before its latest move; Deleting tests the segment from here to the current
	/// touch against every active web.
	/// </summary>
	private Vector2 jarooLastPos;
	
	private Vector2 targetPoint;
	
	/// <summary>
	/// Only ever filled by SwitchTargetPoint, which swaps it with targetPoint.
	/// </summary>
	private Vector2 switchedTargetPoint;
	
	/// <summary>
	/// Recorded by SetJarooPos when an animation ends; JarooReleased moves the broom back to it.
	/// </summary>
	private Vector3 jarooDefaultPos;
	
	private Vector3 boomDefaultPos;
	
	private Vector3 jarooBackLightDefaultLocalPosition;
	
	private float defaultThicknessOfTemporaryWeb;
	
	/// <summary>
	/// Smallest line-edge distance found by the touch search; it starts at 10000 for each new
	/// touch.
	/// </summary>
	private float distance;
	
	/// <summary>
	/// Angle of the rope's start on the first line; together with secondDegree it is handed to
	/// Web.Activate.
	/// </summary>
	private float firstDegree;
	
	private float secondDegree;
	
	private float boomTime;
	
	private int firstLineIndex;
	
	private int secondLineIndex;
	
	private bool lightsTurningOn;
	
	private bool fogDisapearing;
	
	private bool boom;
	
	/// <summary>
	/// Set when a spider, item, ice cube or inventory is touched, which blocks starting a rope;
	/// only a release or an item effect clears it.
	/// </summary>
	private bool thingsTouched;
	
	private TrafficController trafficController;
	
	private NormalGameplayState gState;
	
	private bool paused;
	
	private int jarooIndex;
	
	private bool forceRelaseJaroo;
	
	/// <summary>
	/// Result of GenerateGuideRope; when false the rope is red and releasing places no web.
	/// </summary>
	private bool allowDrawing;
	
	/// <summary>
	/// Remembers whether the ice animator was running when the user paused, so resume restores
	/// exactly that.
	/// </summary>
	private bool lastIceAnimator;
	
	/// <summary>
	/// Previous PausedByUser value, so that Update runs pause and resume work only on the frame the
	/// flag changes.
	/// </summary>
	private bool lastPaused;
	
	private float windSoundPos;
	
	/// <summary>
	/// When true, ItemFinished pauses the game once the bomb or paint action is over; Boom and
	/// PaintSpiders clear it on entry.
	/// </summary>
	private bool pauseAfterAction;
	
	private bool wind;
	
	private float windTime;
	
	private Vector2 correctOriginalSize;
	
	private Vector3 correctDefaultPos;
	
	/// <summary>
	/// Guards SpeedUpMeltDownIce so the fast melt is started at most once for each Ice call.
	/// </summary>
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

	/// <summary>
	/// Linear scans return the first pooled effect that is not active, or null when all are busy,
	/// so callers must check for null.
	/// </summary>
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
			// Brushes count as free by the component's enabled flag rather than an IsActive
			// property.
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
			// Looked up on every access, so it follows secondLineIndex as Drawing switches it
			// between lines.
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
			// True when the flow's current wave equals Level.FirstOpenWave.
			return GameplayFlow.Main.Wave == Level.FirstOpenWave;
		}
	}

	public void Activate()
	{
		isActive = true;
		// The state is set before the flow is activated, so Update's NormalGameplay branch is
		// ready on the next frame.
		State = GameplayState.NormalGameplay;
		GameplayFlow.Main.Activate();
	}

	public void SetJarooPos(object sender, AnimatorEvent ev)
	{
		// Only the Ended event records the position, so the resting spot is wherever the animation
		// finishes.
		if (ev == AnimatorEvent.Ended)
		{
			jarooDefaultPos = jarooTransform.position;
		}
	}

	public void Deactivate()
	{
		isActive = false;
		GameplayFlow.Main.Deactivate();
	}

	// Use this for initialization
	private void Start()
	{
		// Touch handlers are registered here, so touches are only handled after Start has cached
		// the default sizes and positions below.
		SharedManager.TouchManager.OnScreenTouchEvent += OnScreenTouchEvent;
		SharedManager.TouchManager.RegisterColliderListener(JarooTouched, backJarooCollider);
		boomDefaultPos = boomTransform.position;
		defaultThicknessOfTemporaryWeb = temporaryRopeSprite.Size.y;
		jarooBackLightDefaultLocalPosition = backJarooTransform.localPosition;
		correctOriginalSize = correctSprite.Size;
		correctDefaultPos = correctTransform.position;
		// Each line's speed factor is its length divided by the longest of the first three lines.
		// Lengths 300, 600 and 450 give factors 0.5, 1 and 0.75. Every level must have at least
		// three lines.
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
		// The ice overlay and the bomb flash are sized to cover the camera view.
		IceScreen.Size = bombFlash.Size = CameraMover.Main.camSize;
		bombFlashTransform = bombFlash.transform;
		trafficController = new TrafficController();
	}

	public void BroomStickAttack(Animator.HandleAnimatorEvent func)
	{
		GameController.Main.UnlockAchivement(AchievementIDs.CuriousDude);
		// Turns the broom to -90 degrees over 0.05 s and calls func when the turn finishes.
		Main.jaroo.animator.RotateZTo(-90f, new ActionSetting(0.05f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, func));
	}

	/// <summary>
	/// Guards run in order: the intro blocks the broom, tutorials allow it only at the cleaning
	/// stage, and minigames that do not need the broom consume the touch (Lights forwards it). Only
	/// after these can deletion start, and only from Free.
	/// </summary>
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
		if (gState != NormalGameplayState.Free)
		{
			return;
		}
		backJarooLight.animator.StopAll();
		gState = NormalGameplayState.Deleting;
		ActionSetting action = new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
		backJarooLight.animator.FadeTo(0f, action);
		// The back light is parked far along x while deleting; JarooReleased restores its cached
		// local position.
		backJarooTransform.localPosition = new Vector3(12000f, 0f, 0f);
	}

	public void SetWindTime(float time)
	{
		windTime = time;
	}

	private void OnScreenTouchEvent(TouchEvent e, TouchData t)
	{
		// During the intro a release still clears thingsTouched, even though the gameplay guard
		// below then ignores the touch.
		if (GameController.Main.introducer.Introducing && e == TouchEvent.Detouched)
		{
			thingsTouched = false;
		}
		if (!isActive || paused || !SharedManager.TouchManager.isLayerOn(10))
		{
			return;
		}
		if (GameController.Main.minigames.IsActive)
		{
			// Ends any rope or broom drag before minigame rules decide what else happens.
			if (e == TouchEvent.Detouched)
			{
				Detouched();
			}
			if (!GameController.Main.minigames.CurrentMiniGame.DrawLinesAllowed)
			{
				// Minigames that forbid drawing get the raw touch, unless a spider or item already
				// claimed this press.
				if (!thingsTouched)
				{
					GameController.Main.minigames.CurrentMiniGame.OnScreenTouchEvent(e, t);
				}
				return;
			}
			if (GameController.Main.minigames.IsTutorials)
			{
				// At the tutorial cleaning stage, moves drive the broom. Any stage other than
				// drawing or cleaning drops the touch.
				if (GameController.Main.minigames.tutorials.LockState == TutorialLockState.CleaningAllowed && gState == NormalGameplayState.Deleting)
				{
					if (e == TouchEvent.Moved)
					{
						Deleting(t);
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
			if (gState != NormalGameplayState.Free)
			{
				break;
			}
			if (thingsTouched)
			{
				break;
			}
			// Finds the line whose edge is nearest the touch: |distance to centre - radius|. For a
			// centre at (0,0) with radius 100, a touch at (0,130) scores 30 and one at (0,80)
			// scores 20. If no edge is within LineTouchTolerance, no rope starts.
			distance = 10000f;
			float lineDistance = 0f;
			int nearestLineIndex = -1;
			for (int i = 0; i < CameraMover.Main.CurrentLevel.lines.Length; i++)
			{
				lineDistance = Mathf.Abs((CameraMover.Main.CurrentLevel.lines[i].Center - t.TouchPos).magnitude - CameraMover.Main.CurrentLevel.lines[i].radius);
				if (lineDistance < distance)
				{
					distance = lineDistance;
					nearestLineIndex = i;
				}
			}
			if (distance > Settings.Main.LineTouchTolerance)
			{
				break;
			}
			firstDegree = MathHelper.AngleBetween(t.TouchPos, GameController.Main.CurrentLevel.lines[nearestLineIndex].Center, true);
			// Tutorials can forbid a whole line or reject the start angle, and either leaves the
			// state Free.
			if (GameController.Main.minigames.IsTutorials)
			{
				if (nearestLineIndex == GameController.Main.minigames.tutorials.ForbiddenLineIndex)
				{
					break;
				}
				if (!GameController.Main.minigames.tutorials.Acceptable(nearestLineIndex, firstDegree))
				{
					break;
				}
			}
			gState = NormalGameplayState.Drawing;
			firstLineIndex = nearestLineIndex;
			firstPoint = t.TouchPos;
			InitializeTemporaryRope(t.TouchPos);
			break;
		case TouchEvent.Moved:
			if (gState == NormalGameplayState.Drawing)
			{
				Drawing(t);
			}
			else if (gState == NormalGameplayState.Deleting)
			{
				Deleting(t);
			}
			break;
		case TouchEvent.Detouched:
			Detouched();
			break;
		}
	}

	public void Detouched()
	{
		thingsTouched = false;
		SetFreeState(true);
	}

	/// <summary>
	/// With gameCut, a web is placed only if drawing was allowed, the guide rope was showing and a
	/// pooled web is free. The HUD count then drops and the wave's UsedWebs rises. Update calls
	/// this with false on pause, so no web is placed. Both ropes are always collapsed to zero
	/// length.
	/// </summary>
	public void SetFreeState(bool gameCut)
	{
		if (gState == NormalGameplayState.Drawing)
		{
			gState = NormalGameplayState.Free;
			if (gameCut && allowDrawing && guideRopeSprite.Visible)
			{
				Web firstFreeWeb = FirstFreeWeb;
				if (firstFreeWeb != null)
				{
					GameController.Main.hud.MinusWebs();
					firstFreeWeb.Activate(firstLineIndex, secondLineIndex, firstDegree, secondDegree);
					guideRopeSprite.Visible = false;
					GameplayFlow.Main.CurrentWave.UsedWebs++;
				}
			}
		}
		else if (gState == NormalGameplayState.Deleting)
		{
			// Stops any broom shake and forces the broom back, since JarooReleased runs while
			// gState is still Deleting.
			jaroo.animator.StopRotate();
			JarooReleased();
		}
		gState = NormalGameplayState.Free;
		temporaryRopeSprite.Size = new Vector2(0f, temporaryRopeSprite.Size.y);
		guideRopeSprite.Size = new Vector2(0f, guideRopeSprite.Size.y);
	}

	public void Drawing(TouchData t)
	{
		if (firstLineIndex == 1)
		{
			Line line = CameraMover.Main.CurrentLevel.lines[firstLineIndex];
			if (line.IsInCircle(t.TouchPos))
			{
				if (secondLineIndex == 2)
				{
					if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 0)
					{
						secondLineIndex = 0;
						GenerateGuideRope();
					}
				}
				else if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 0)
				{
					secondLineIndex = 0;
				}
			}
			else if (secondLineIndex == 0)
			{
				if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 2)
				{
					secondLineIndex = 2;
					GenerateGuideRope();
				}
			}
			else if (!GameController.Main.minigames.IsTutorials || GameController.Main.minigames.tutorials.ForbiddenLineIndex != 2)
			{
				secondLineIndex = 2;
			}
		}
		float ropeLength = (t.TouchPos - firstPoint).magnitude;
		float lengthRatio = ropeLength / ThicknessOfTemporaryWeb;
		float thickness;
		// A zero-length rope would divide by zero, so it keeps the default thickness.
		if (lengthRatio != 0f)
		{
			thickness = defaultThicknessOfTemporaryWeb / lengthRatio;
		}
		else
		{
			thickness = defaultThicknessOfTemporaryWeb;
		}
		temporaryRopeSprite.Size = new Vector2(ropeLength, thickness);
		float angle = MathHelper.AngleBetween(t.TouchPos, firstPoint, true);
		temporaryRopeTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		// The guide shows once the touch is at least as close to the second line's edge as it is
		// far from the start. For example, 150 from the start and 40 from the edge shows it.
		float touchDistance = (t.TouchPos - firstPoint).magnitude;
		float distanceToSecondLine = Mathf.Abs((SecondLine.Center - t.TouchPos).magnitude - SecondLine.radius);
		guideRopeSprite.Visible = (allowDrawing && distanceToSecondLine <= touchDistance);
	}

	public void Deleting(TouchData t)
	{
		// The broom follows the touch only while it is not animating, placed 100 units above the
		// touch plus a per-device offset. During a shake jarooLastPos keeps its old value.
		if (!jaroo.animator.isMoving())
		{
			jarooLastPos = new Vector2(jarooTransform.position.x, jarooTransform.position.y);
			if (SharedManager.Device.iPadDevice)
			{
				jarooTransform.position = new Vector3(t.TouchPos.x + Settings.Main.iPadJarooOffset.x, t.TouchPos.y + 100f + Settings.Main.iPadJarooOffset.y, jarooTransform.position.z);
			}
			else
			{
				jarooTransform.position = new Vector3(t.TouchPos.x + Settings.Main.iPhoneJarooOffset.x, t.TouchPos.y + 100f + Settings.Main.iPhoneJarooOffset.y, jarooTransform.position.z);
			}
		}
		foreach (Web web in GetActiveWebs())
		{
			Vector2 intersection;
			// Webs with an active good spider on them, or conquered by a bad spider, cannot be
			// cut.
			if (web.Intersects(jarooLastPos, t.TouchPos, out intersection) && !IsSpiderOnThisWeb(web))
			{
				if (IsThisWebConquerred(web))
				{
					continue;
				}
				// Cutting refunds the web to the HUD, marks the broom as used for this wave and
				// undoes the UsedWebs count.
				GameController.Main.hud.AddOneWeb();
				web.Deactivate();
				GameplayFlow.Main.CurrentWave.BroomStickUsed = true;
				GameplayFlow.Main.CurrentWave.UsedWebs--;
				if (GameController.Main.minigames.IsTutorials)
				{
					Main.ShowCorrectSign(web.CenterPoint, web.CenterPoint);
					GameController.Main.minigames.tutorials.CleaningDone();
				}
				jarooTransform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
				SharedManager.SoundManager.PlaySFXSound(4);
				// Shakes the broom to 30 degrees four times at 0.05 s each. The end callback only
				// returns the broom if the drag has already left Deleting.
				jaroo.animator.RotateZTo(30f, new ActionSetting(0.05f, 4, true, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(JarooReleased)));
			}
		}
	}

	public void JarooReleased()
	{
		if (gState == NormalGameplayState.Deleting)
		{
			// The flag lets the private handler run even though gState is still Deleting.
			forceRelaseJaroo = true;
			JarooReleased(null, AnimatorEvent.Ended);
		}
	}

	private void JarooReleased(object sender, AnimatorEvent ev)
	{
		// While a drag is still going, the shake's end leaves the broom in hand. It returns only
		// once the state has left Deleting or the call is forced.
		if (gState != NormalGameplayState.Deleting || forceRelaseJaroo)
		{
			forceRelaseJaroo = false;
			gState = NormalGameplayState.Free;
			jaroo.animator.StopRotate();
			jarooTransform.rotation = Quaternion.AngleAxis(0f, Vector3.forward);
			// The back-light fade and the broom's move share this 0.3 s setting, whose end
			// callback is broomstickreached.
			ActionSetting action = new ActionSetting(0.3f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(broomstickreached));
			backJarooLight.animator.StopAll();
			backJarooLight.animator.FadeTo(0.5f, action);
			backJarooTransform.localPosition = jarooBackLightDefaultLocalPosition;
			jaroo.animator.MovePosTo(jarooDefaultPos, action);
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
		foreach (Spider spider in BigBadSpiders)
		{
			// A big or normal bad spider conquers a web when it is active and its web is both its
			// lastWeb and w.
			if (spider.IsActive && spider.web != null && spider.web == spider.lastWeb && spider.web == w)
			{
				return true;
			}
		}
		foreach (Spider normalSpider in NormalBadSpiders)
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
		// Only good spiders are checked here; bad spiders are handled by IsThisWebConquerred.
		foreach (Spider spider in GoodSpiders)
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
	}

	public void SwitchTargetPoint()
	{
		Vector2 previousTarget = targetPoint;
		targetPoint = switchedTargetPoint;
		switchedTargetPoint = previousTarget;
		// Re-measures the guide rope from its current start point to the new target.
		Vector2 ropeStart = new Vector2(guideRopeTransform.position.x, guideRopeTransform.position.y);
		guideRopeSprite.Size = new Vector2((ropeStart - targetPoint).magnitude, guideRopeSprite.Size.y);
	}

	public void InitializeTemporaryRope(Vector2 touchPos)
	{
		// Both ropes start at the point on the first line at the touch angle and point along that
		// angle.
		Quaternion rotation = Quaternion.AngleAxis(firstDegree, Vector3.forward);
		temporaryRopeTransform.rotation = rotation;
		guideRopeTransform.rotation = rotation;
		Vector2 startPoint = FirstLine.GetPointOnCirlceArea(firstDegree);
		guideRopeTransform.position = new Vector3(startPoint.x, startPoint.y, guideRopeTransform.position.z);
		temporaryRopeTransform.position = new Vector3(startPoint.x, startPoint.y, temporaryRopeTransform.position.z);
		if (GameController.Main.minigames.IsTutorials)
		{
			if (firstLineIndex == 0 || firstLineIndex == 2)
			{
				secondLineIndex = 1;
			}
			else if (GameController.Main.minigames.tutorials.ForbiddenLineIndex == 0)
			{
				secondLineIndex = 2;
			}
			else
			{
				secondLineIndex = 0;
			}
		}
		else if (firstLineIndex < 2)
		{
			secondLineIndex = firstLineIndex + 1;
		}
		else
		{
			secondLineIndex = firstLineIndex - 1;
		}
		GenerateGuideRope();
		// Collapsed so the rope grows from zero as Drawing measures the drag.
		temporaryRopeSprite.Size = new Vector2(0f, temporaryRopeSprite.Size.y);
	}

	public void SetSpeedEffect(Vector3 position)
	{
		SpeedEffect firstFreeSpeedEffect = FirstFreeSpeedEffect;
		if (firstFreeSpeedEffect != null)
		{
			firstFreeSpeedEffect.Activate(position);
		}
	}

	private void GenerateGuideRope()
	{
		secondDegree = MathHelper.AngleBetweenLines(firstLineIndex, secondLineIndex, firstDegree);
		// A forbidden angle on either line, or no webs left, makes the rope red and disallows
		// placing. targetPoint and the guide size then keep their old values.
		if (FirstLine.IsInForbiddenRange(firstDegree) || SecondLine.IsInForbiddenRange(secondDegree) || GameController.Main.hud.WebsRemains <= 0)
		{
			temporaryRopeSprite.SetColor(Color.red);
			allowDrawing = false;
			return;
		}
		temporaryRopeSprite.SetColor(Color.white);
		allowDrawing = true;
		targetPoint = SecondLine.GetPointOnCirlceArea(secondDegree);
		// The anchor side follows which line index is larger; the rope's length is then the
		// distance from its start to the target.
		if (secondLineIndex > firstLineIndex)
		{
			guideRopeSprite.Anchor = AnchorPoint.MiddleLeft;
		}
		else
		{
			guideRopeSprite.Anchor = AnchorPoint.MiddleRight;
		}
		Vector2 ropeStart = new Vector2(guideRopeTransform.position.x, guideRopeTransform.position.y);
		guideRopeSprite.Size = new Vector2((ropeStart - targetPoint).magnitude, guideRopeSprite.Size.y);
	}

	private void SetTemporaryRope(float length)
	{
		temporaryRopeSprite.Size = new Vector2(length, temporaryRopeSprite.Size.y);
	}

	public void CancelWind()
	{
		wind = false;
	}

	private void Update()
	{
		// TimePlayed minus LastRestart is measured in seconds: 3600 is one hour and 10800 is three
		// hours.
		if (GameController.Main.IsAchivementLocked(AchievementIDs.YouAreAFan) && GameController.Main.TimePlayed - GameController.Main.LastRestart > 3600f)
		{
			GameController.Main.UnlockAchivement(AchievementIDs.YouAreAFan);
		}
		if (GameController.Main.IsAchivementLocked(AchievementIDs.BigFanMySon) && GameController.Main.TimePlayed - GameController.Main.LastRestart > 10800f)
		{
			GameController.Main.UnlockAchivement(AchievementIDs.BigFanMySon);
		}
		// On the frame the user pauses, any rope ends without placing a web, the inventory pauses,
		// the ice animator stops and the wind sound's play position is saved.
		if (GameController.Main.PausedByUser && !lastPaused)
		{
			lastPaused = true;
			lastIceAnimator = IceScreen.animator.enabled;
			SetFreeState(false);
			GameController.Main.hud.inventory.Pause();
			if (lastIceAnimator)
			{
				IceScreen.animator.enabled = false;
			}
			if (ItIsWind)
			{
				windSoundPos = SharedManager.SoundManager.sfxsource[GameSoundIndexes.WindFX].time;
				SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WindFX);
			}
		}
		// On the frame of resume, the ice animator's earlier state and the wind sound's position
		// are restored.
		if (!GameController.Main.PausedByUser && lastPaused)
		{
			lastPaused = false;
			IceScreen.animator.enabled = lastIceAnimator;
			GameController.Main.hud.inventory.Resume();
			if (ItIsWind)
			{
				SharedManager.SoundManager.sfxsource[GameSoundIndexes.WindFX].time = windSoundPos;
				SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WindFX);
			}
		}
		// The wind counts down only while not user-paused. Above 2.5 s it spawns up to 5 normal
		// and 10 dot leaves, one of each per frame. Between 1.5 and 2.5 s it spawns normal leaves
		// that last windTime - 1 (2.0 gives 1.0). At zero, music resumes and the wind ends.
		if (ItIsWind && !GameController.Main.PausedByUser)
		{
			windTime -= Time.deltaTime;
			if (windTime <= 0f)
			{
				GameController.ResumeMusic();
				wind = false;
			}
			else if (windTime > 2.5f)
			{
				if (LeavesOnScene < 5)
				{
					Leaf firstAvailableLeaf = FirstAvailableLeaf;
					if (firstAvailableLeaf != null)
					{
						firstAvailableLeaf.SetNewRandomSettings(false);
					}
				}
				if (DotLeavesOnScene < 10)
				{
					Leaf dotLeaf = FirstAvailableLeaf;
					if (dotLeaf != null)
					{
						dotLeaf.SetNewRandomSettings(true);
					}
				}
			}
			else if (windTime > 1.5f && LeavesOnScene < 5)
			{
				FirstAvailableLeaf.SetNewRandomSettings(false, windTime - 1f);
			}
		}
		if (isActive)
		{
			switch (State)
			{
			case GameplayState.NormalGameplay:
				// After Boom, the blast lands when boomTime runs out. Bad spiders with FirstSample
				// 0 that are not dying are killed and counted, frozen good spiders are freed, and
				// the ice melts quickly.
				if (boom)
				{
					boomTime -= Time.deltaTime;
					if (boomTime <= 0f)
					{
						boomTransform.position = boomDefaultPos;
						foreach (BadBigSpider badBigSpider in AllActiveBadBigSpiders())
						{
							if (badBigSpider.FirstSample == 0 && !badBigSpider.Dying)
							{
								badBigSpider.HittedToDie();
								GameController.Main.bombSpiders++;
							}
						}
						foreach (FastBadSpider fastBadSpider in AllActiveFastSpiders())
						{
							if (fastBadSpider.FirstSample == 0 && !fastBadSpider.Dying)
							{
								fastBadSpider.HittedByBomb();
								GameController.Main.bombSpiders++;
							}
						}
						foreach (GoodSpider spider in GoodSpiders)
						{
							if (spider.IsActive && spider.freezed)
							{
								spider.BreakIce();
							}
						}
						SpeedUpMeltDownIce();
						boom = false;
						ItemFinished();
					}
				}
				// Traffic is controlled every frame while in normal gameplay, bomb or not.
				trafficController.ControlTraffic();
				break;
			}
		}
	}

	private void ItemFinished()
	{
		if (pauseAfterAction)
		{
			GameController.Main.PauseGameplay();
		}
	}

	private int LeavesOnScene
	{
		get
		{
			int count = 0;
			foreach (Leaf leaf in leaves)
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
			foreach (Leaf leaf in leaves)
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
			foreach (Leaf leaf in leaves)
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
		// The foreach casts each Spider element to BadBigSpider, so both arrays must hold that
		// type. Falling spiders are skipped.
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
	}

	public void SpiderTouched()
	{
		thingsTouched = true;
	}

	public void ItemTouched()
	{
		thingsTouched = true;
	}

	public void FlyScore(Vector3 pos, int score)
	{
		// With no free pooled score, the points go straight to the scoreboard without the flying
		// animation.
		FlyingScore firstAvailableFlyingScore = FirstAvailableFlyingScore;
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
		FlyingScore firstAvailableFlyingScore = FirstAvailableFlyingScore;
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
			// Frozen means the ice overlay is visible, which holds from Ice until a fade-out
			// handler hides it.
			return IceScreen.Visible;
		}
	}

	public void CancelIce()
	{
		SharedManager.SoundManager.StopSFXSound(7);
		// Stops the running ice fade so the short 0.5 s fade replaces it.
		IceScreen.animator.StopFade();
		IceScreen.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(IceVisibleFalse)));
	}

	private void IceVisibleFalse(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			SharedManager.SoundManager.StopSFXSound(7);
			IceScreen.Visible = false;
		}
	}

	public void Ice()
	{
		speedUp = false;
		// The double-time flag doubles the duration: an IceActiveTime of 5 gives 10. The flag is
		// cleared at the end, so it covers one use.
		float iceDuration = (!Settings.Main.IceTimeDouble) ? Settings.Main.IceActiveTime : (Settings.Main.IceActiveTime * 2f);
		SharedManager.SoundManager.PlaySFXSound(7);
		IceScreen.SetAlpha(1f);
		IceScreen.Visible = true;
		// The overlay starts fully opaque and fades to zero over the duration, and IceGone hides
		// it when done.
		IceScreen.animator.FadeTo(0f, new ActionSetting(iceDuration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(IceGone)));
		foreach (Spider spider in GoodSpiders)
		{
			// Eligible spiders get a pooled ice cube, and spiders already frozen have their freeze
			// renewed. When no cube is free, a spider stays unfrozen and is not counted.
			if (spider.IsActive && !spider.IsLock && spider.IsInScene && !spider.Locked && spider.FirstSample == 0)
			{
				if (!spider.freezed)
				{
					IceCube iceCube = FirstAvailableIceCube;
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
		foreach (BadBigSpider badBigSpider in BigBadSpiders)
		{
			if (badBigSpider.IsActive && !badBigSpider.IsFalling && badBigSpider.IsInScene && !badBigSpider.IsLock && badBigSpider.FirstSample == 0 && !badBigSpider.Dying)
			{
				if (!badBigSpider.freezed)
				{
					IceCube iceCube = FirstAvailableIceCube;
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
		foreach (BadBigSpider normalBadSpider in NormalBadSpiders)
		{
			if (normalBadSpider.IsActive && !normalBadSpider.IsFalling && normalBadSpider.IsInScene && !normalBadSpider.IsLock && normalBadSpider.FirstSample == 0 && !normalBadSpider.Dying)
			{
				if (!normalBadSpider.freezed)
				{
					IceCube iceCube = FirstAvailableIceCube;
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
		foreach (FastBadSpider fastBadSpider in fastBadSpiders)
		{
			if (fastBadSpider.IsActive && !fastBadSpider.IsFalling && fastBadSpider.IsInScene && !fastBadSpider.IsLock && fastBadSpider.FirstSample == 0 && !fastBadSpider.Dying)
			{
				if (!fastBadSpider.freezed)
				{
					IceCube iceCube = FirstAvailableIceCube;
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
			IceScreen.Visible = false;
		}
	}

	public bool PauseAfterAction
	{
		get
		{
			return pauseAfterAction;
		}
		set
		{
			pauseAfterAction = value;
		}
	}

	public void Boom(Vector3 pos)
	{
		// Cleared first, so only a set made after this call makes ItemFinished pause when the
		// blast ends.
		pauseAfterAction = false;
		boomTransform.position = new Vector3(pos.x, pos.y, boomTransform.position.z);
		boom = true;
		// The blast delay, camera quake and flow delay all use the same BoomStayTime; Update
		// applies the damage when it runs out.
		boomTime = Settings.Main.BoomStayTime;
		thingsTouched = false;
		SharedManager.SoundManager.PlaySFXSound(19);
		Main.Paused = true;
		CameraMover.Main.EarthQuake(boomTime);
		GameplayFlow.Main.Delay(boomTime);
		// In the AllStars minigame, live stars die over the blast time and active sound bombs are
		// removed.
		if (GameController.Main.minigames.IsActive && GameController.Main.minigames.CurrentMinigameType == MiniGameType.AllStars)
		{
			foreach (SoundStar soundStar in Main.stars)
			{
				if (soundStar.enabled)
				{
					soundStar.Die(boomTime);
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
			return wind;
		}
		set
		{
			wind = value;
		}
	}

	public float WindTime
	{
		get
		{
			return windTime;
		}
	}

	public void Wind()
	{
		// ItIsWind stays false until WindCompleted, so Update's countdown starts only after the
		// wind animation completes.
		thingsTouched = false;
		winds.Activate();
		windTime = Settings.Main.SpiderWindTime;
		SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WindFX);
	}

	public void WindCompleted()
	{
		wind = true;
		byte counter = 0;
		foreach (Web web in allWebs)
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
		// Unpauses only if the user has not paused meanwhile, then lets ItemFinished apply any
		// requested pause.
		if (!GameController.Main.PausedByUser)
		{
			GameController.ResumeMusic();
			Main.Paused = false;
			ItemFinished();
		}
	}

	public void SetGState(NormalGameplayState newState)
	{
		gState = newState;
	}

	public void IceCubeTouched()
	{
		thingsTouched = true;
	}

	public void ShowCorrectSign(Vector3 p1, Vector3 p2)
	{
		// The sign starts at zero size at p1. It moves to p2 in 0.4 s while growing to its cached
		// size over 0.8 s, and then goes back to its default position.
		correctSprite.Size = Vector2.zero;
		correctTransform.position = new Vector3(p1.x, p1.y, correctTransform.position.z);
		correctSprite.animator.MovePosTo(new Vector3(p2.x, p2.y, correctTransform.position.z), new ActionSetting(0.4f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
		correctSprite.animator.ScaleTo(correctOriginalSize, new ActionSetting(0.8f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(CorrectShowingComplete)));
	}

	public void ShowCorrectSign(int lineIndex)
	{
		// Both points are on the line's circle, at FinishDegree and FinishDegreeForWrongSigns.
		Vector2 p = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree);
		Vector2 p2 = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForWrongSigns);
		ShowCorrectSign(p, p2);
	}

	private void CorrectShowingComplete(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			correctTransform.position = correctDefaultPos;
		}
	}

	public void ShowWrongSign(Vector3 p1, Vector3 p2)
	{
		// Uses the first of the first three wrong signs that is not enabled; when all three are
		// busy, nothing is shown.
		for (int i = 0; i < 3; i++)
		{
			if (!wrongSigns[i].enabled)
			{
				wrongSigns[i].Activate(p1, p2);
				return;
			}
		}
	}

	public void ShowWrongSign(int lineIndex)
	{
		Vector2 p = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree);
		Vector2 p2 = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(GameController.Main.CurrentLevel.lines[lineIndex].FinishDegreeForWrongSigns);
		ShowWrongSign(p, p2);
	}

	public void SpeedUpMeltDownIce()
	{
		// Replaces the running ice fade with a 0.5 s fade, once for each Ice call, since Ice
		// resets speedUp.
		if (!speedUp)
		{
			IceScreen.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(IceGone)));
			speedUp = true;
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
		// The flash is placed at the origin and hidden 0.1 s later by the timer.
		bombFlashTransform.position = new Vector3(0f, 0f, bombFlashTransform.position.z);
		bombFlash.Visible = true;
		Timer.Main.Set(0.1f, new Lock.breakingFinished(VisibleFlashOff));
	}

	private void VisibleFlashOff()
	{
		bombFlash.Visible = false;
	}

	private void FlashComplete(object sender, AnimatorEvent ev)
	{
		if (ev == AnimatorEvent.Ended)
		{
			bombFlash.Visible = false;
		}
	}

	public void InventoryTouched()
	{
		thingsTouched = true;
	}

	private void PaintSoundPlay()
	{
		SharedManager.SoundManager.PlaySFXSound(83);
	}

	public void PaintSpiders()
	{
		pauseAfterAction = false;
		Main.thingsTouched = false;
		// Gameplay is paused while painting. The sound plays after 0.8 s and PauseOff runs after 2
		// s.
		Main.paused = true;
		Timer.Main.Set(0.8f, new Lock.breakingFinished(PaintSoundPlay));
		foreach (Spider spider in GoodSpiders)
		{
			if (spider.IsActive)
			{
				// The cast assumes every entry in GoodSpiders is a GoodSpider.
				GoodSpider goodSpider = (GoodSpider)spider;
				if (!goodSpider.IsInRainbowMode && !goodSpider.Locked)
				{
					if (goodSpider.freezed)
					{
						goodSpider.BreakIce();
					}
					Brush firstAvailableBrush = FirstAvailableBrush;
					if (firstAvailableBrush != null)
					{
						firstAvailableBrush.Activate(goodSpider);
					}
					// Counted even when no brush was free to animate the spider.
					GameController.Main.colorSpiders++;
				}
			}
		}
		Timer.Main.Set(2f, new Lock.breakingFinished(PauseOff), true);
	}
}
