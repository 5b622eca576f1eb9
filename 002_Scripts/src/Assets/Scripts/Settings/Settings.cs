/*
 * Scene-wide tuning values set in the inspector and reached through the static Settings.Main,
 * which Awake assigns, so readers must run after that. Most members are plain fields. A few
 * properties pick an iPad or iPhone field by device, subtract 30 from a display amount outside the
 * full version, or flip the web margin's sign with the current level's direction.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public static Settings Main;
	void Awake()
	{
		// Each Awake overwrites Main, so the last Settings to wake wins, unlike Player.
		Main = this;
	}

	// WEBS start
	public int WebPoolSize;
	public int DefaultWebs;
	public float WebMargin;
	public float GiveNewPowerTime;
	public float WebCurveDegree;
	public float RotateWebsDegree;
	// WEBS end

	public int SpiderPoolSize;
	public int ItemEffectPoolSize;
	public int SpeedEffectPoolSize;
	public int SoundBombsPoolSize;
	public int EachTypeOfBadSpidersPoolSize;
	public int BackButtonMove;

	/// <summary>
	/// Returns the iPad field on iPad devices and the iPhone field otherwise.
	/// </summary>
	public float LineTouchTolerance
	{
		get
		{
			return SharedManager.Device.iPadDevice ? LineTouchToleranceiPad : LineTouchToleranceiPhone;
		}
	}

	public float LineTouchToleranceiPhone;

	public float LineTouchToleranceiPad;

	public int IceCubePoolSize;
	public int FlyingScoresPoolSize;

	public int DefaultLives;

	public int StarsPoolSize;
	public int CandiesPoolSize;
	public int BrushesPoolSize;
	public int LeavesPoolSize;
	public Color[] LeafColor;

	public float MinSpiderSpeed;
	public float MaxSpiderSpeed;
	public float SpiderPreparingTime;
	public float SpiderJumpingTime;
	public float FrontSpiderExtraDegree;
	public float FreeSpaceAfterJumpDegree;
	public float JumpOnWebDistance;
	public float SpiderIncreaseSpeedKOnWeb;
	public float SpiderMaxSpeed;
	public float SpiderDelayTime;

	public float LightsAlpha;
	public float LightsTurnOnTime;
	public float LevelSelectingBlinkingTime;
	public float ItemEffectEnlargementTime;
	public float ItemEffectFullAroundTime;
	public float ItemEffectAlpha;
	public float ItemEffectDieTime;
	public Vector2 LargeSizeOfItemEffect;

	public float ItemActiveTime;

	public float ItemDieTime;

	public float PumpkinMinLightsTime;
	public float PumpkinMaxLightsTime;

	public float HeartLargeK;
	public float HeartBeatingTime;

	public float MainWebMarginDegree;

	public float ArrowDistance;
	public float ArrowMoveDuration;
	public float ArrowMoveAmount;

	public float HUDComingTime;

	public float PauseSignJumpSizeK;

	public float IceActiveTime;
	public float IceCubeActiveTime;
	public bool IceTimeDouble;

	public float WaveSpiderStayTime;
	public float WaveSpiderCommingTime;

	public float IceHitEffectTime;
	public float IceLargeK;

	public float BoomStayTime;
	public float BoomWhiteScreenTime;

	public float TNTEachMoveTime;

	public Vector2 iPhoneJarooOffset;
	public Vector2 iPadJarooOffset;

	public float iPhoneDisplaySpidersMoveAmount;

	/// <summary>
	/// Example: a field of 300 gives 270 outside the full version, and PercentDisplaySpider divides
	/// that by 100 to move 2.7 per percent.
	/// </summary>
	public float IPhoneDisplaySpidersMoveAmount
	{
		get
		{
			return SharedManager.main.isFullVersion ? iPhoneDisplaySpidersMoveAmount : iPhoneDisplaySpidersMoveAmount - 30f;
		}
	}

	public float iPadDisplaySpidersMoveAmount;

	public float IPadDisplaySpidersMoveAmount
	{
		get
		{
			return SharedManager.main.isFullVersion ? iPadDisplaySpidersMoveAmount : iPadDisplaySpidersMoveAmount - 30f;
		}
	}

	public float DisplaySpidersTime;

	public float FlyingScoreMoveTime;

	public float StarHitEffectTime;

	public float SmashDelayTime;

	public float FallingIceCubePiecesSpeed;
	public float IceCubePiecesCrackingTime;
	public float IceCubePiecesThrowAmount;

	public float CandyDuration;
	public float CandySpiderDifferenceTime;

	public float cameraFirstMoveDuration;

	public Color BroomStickBackLight;
	public Color BroomStickLockLight;

	public Color SickSpiderColor;

	public Color Red1;
	public Color Red2;
	public Color Blue1;
	public Color Blue2;
	public Color Yellow1;
	public Color Yellow2;
	public Color webMaxYellow;
	public float SpiderWindTime;

	/// <summary>
	/// Positive for clockwise levels and negative otherwise; GameController.Main.CurrentLevel must
	/// be set when this is read.
	/// </summary>
	public float SmartWebMargin
	{
		get
		{
			return GameController.Main.CurrentLevel.IsClockwise ? WebMargin : -WebMargin;
		}
	}


	public float TrafficDegreeDifference;
	public float TrafficIncreaseSpeed;
}
