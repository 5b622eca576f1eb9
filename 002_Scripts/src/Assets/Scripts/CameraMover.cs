/*
 * Moves and zooms the camera between the menu, options, level select, gameplay and minigame views,
 * and also runs an idle zoom pulse on the menu and a short shake. GoTo chooses a target point and
 * size based on the current location. Move and Zoom store the direction, distance and size
 * difference, and InnerActivate resets the progress counters. Each frame, Update advances an eased
 * progress value k, moves the camera by that frame's share of the distance and blends the size.
 * When k reaches 1 it stores the new location and raises MovingFinished. The layers, the back
 * button and screen darkening are driven by GameController during the move.
 */
using UnityEngine;
using Assets.Scripts;

public class CameraMover : MonoBehaviour {
	
	public static CameraMover Main;
	/// <summary>
	/// The first instance to wake becomes Main; later instances do not replace it.
	/// </summary>
	void Awake() {
		if (Main == null) {
			Main = this; 
		}
	}
	
	public delegate void finished(CameraLocation currentLocation);
	public event finished MovingFinished;
	
	public CameraLocation LastLocation;
	
	public float iPhoneLevelSelectWidth;
	public float iPadLevelSelectWidth;
	/// <summary>
	/// Height is width times the device aspect: an iPad width of 1024 gives 1024 × 0.75 = 768.
	/// </summary>
	Vector2 LevelSelectSize {
		get { 
			if (SharedManager.Device.iPadDevice) {
				return new Vector2(iPadLevelSelectWidth , iPadLevelSelectWidth * iPadAspect);
			} else {
				return new Vector2(iPhoneLevelSelectWidth, iPhoneLevelSelectWidth * iPhoneAspect);
			}
		}
	}
	
	public Transform LevelAccessoriesTransform;
	public Lights lights;
	
	public Transform pauseMenuTransform;
	public Transform cameraTransform;
	public Transform treeTransform;
	public Camera2D cam;
	
	public Transform backButton;
	public int iPhoneMove;
	public int iPadMove;
	float optionsMove {
		get {
			return SharedManager.Device.iPadDevice ? iPadMove : iPhoneMove;
		}
	}
	
	public float Duration;
	public float minigameDepth;
	
	public Vector3 Position {
		get {
			return cameraTransform.position;
		}
	}
	
	float currentDuration;
	Vector3 targetPoint;
	Vector3 defaultPos;
	Vector3 OptionsPos {
		get {
			return new Vector3(defaultPos.x + optionsMove, defaultPos.y, defaultPos.z);
		}
	}
	Vector3 direction;
	Vector3 treePos;
	Vector3 minigamePos;
	Vector3 lastPos;
	Vector3 posBeforeEarthQuake;
	
	
	
	Vector2 camFirstSize;
	Vector2 difference;
	Vector2 defaultSize;
	Vector2 lastSize;
	Vector2 camOriginalSize;
	
	CameraLocation targetLocation;
	CameraLocation location;
	
	/// <summary>
	/// k is the eased progress from 0 to 1 of the current move; deltaK is its increase during the
	/// last frame.
	/// </summary>
	float k;
	float darkK;
	
	float earthquakePieceTime;
	
	public int cameraEffectZoomAmount;
	public bool cameraEffectOn;
	public float cameraEffectDuration;
	float aspect;
	float timeEfftect;
	
	float cameraEffectTime;
	float time;
	
	
	
	float distanceToTarget, deltaK;
	float earthquakeTime;
	
	float earthQuakePieceDuration;
	float iPadAspect;
	float iPhoneAspect;
	int earthquakePieceCount;
	
	int arrowIndex;
	
	bool left;
	
	bool earthquake;
	bool enlargement;
	bool isActive;
	bool moving;
	bool zooming;
	bool moveRealistic;
	
	public bool Zooming {
		get {
			return zooming;
		}
	}
	
	public bool IsActive {
		get { return isActive; }
	}
	
	public Vector2 camSize {
		get {
			return new Vector2(cam.Size.x, cam.Size.y);
		}
	}
	
	public Level CurrentLevel {
		get {
			return GameController.Main.CurrentLevel;
		}
	}
	
	void Start() {
		
		defaultPos = new Vector3(0, 0, -10);
		defaultSize = cam.Size;
		aspect = cam.Size.x / cam.Size.y;
		treeTransform.parent = null;
		
		treePos = new Vector3(treeTransform.position.x, treeTransform.position.y, defaultPos.z);
		
		// The minigame zone sits 620 units above minigameDepth, and the ground is stretched to
		// reach it: a depth of -2000 gives a ground height of 2100.
		minigameZoneTransform.localPosition = new Vector3(minigameZoneTransform.localPosition.x, minigameDepth + 620 , minigameZoneTransform.localPosition.z);
		minigamePos = new Vector3(0f, minigameDepth, defaultPos.z);
		groundSprite.Size = new Vector2(groundSprite.Size.x, - minigameDepth + 100);
		camOriginalSize = cam.Size;
		iPadAspect = 0.75f;
		iPhoneAspect = 0.66667f;
	}
	
	public CameraLocation Location {
		get {
			return location;
		}
	}
	public void GoTo(CameraLocation targetLocation) {
		GoTo(targetLocation, Duration);
	}
	
	public void GoTo(CameraLocation targetLocation, float duration) {
		this.targetLocation = targetLocation;
		currentDuration = duration;
		
		// When the target has no case for the current location, Move and Zoom are not called. The
		// moving and zooming flags keep their earlier values, but InnerActivate still restarts the
		// timer.
		switch(targetLocation) {
		case CameraLocation.Menu:
			switch(location) {
			case CameraLocation.Options:
				Move(defaultPos, true);
				zooming = false;
				break;
			case CameraLocation.LevelSelect:
				Move(defaultPos, true);
				Zoom(targetLocation, defaultSize);
				break;
			case CameraLocation.Gameplay:
				Move(defaultPos, true);				
				Zoom(targetLocation, defaultSize);
				break;
			case CameraLocation.Minigames:
				Move(defaultPos, false);
				zooming = false;
				break;
			}
			break;
		case CameraLocation.Options:
			Move(OptionsPos, true);
			zooming = false;
			break;
		case CameraLocation.LevelSelect:
			if (location == CameraLocation.Menu) {
				Move(treePos, true);
				Zoom(CameraLocation.LevelSelect, LevelSelectSize);
			} else if (location == CameraLocation.Gameplay) {
				Move(treePos, false);
				Zoom(CameraLocation.LevelSelect, LevelSelectSize);
			}
			break;
		case CameraLocation.Gameplay:
			Move(GameController.Main.levels[GameController.Main.LevelIndex].myTransform.position, false);
			// The camera width matches the level sprite width, and the height comes from the
			// camera's starting aspect ratio.
			Vector2 size = new Vector2(GameController.Main.CurrentLevel.sprite.Size.x, GameController.Main.CurrentLevel.sprite.Size.x / aspect);
			Zoom(CameraLocation.Gameplay, size);
			
			// Clearing this flag lets the fade to dark start once during this move.
			gettingDark = false;
			break;
		case CameraLocation.Minigames:
			if (location == CameraLocation.Menu) {
				Move(minigamePos, false);
				zooming = false;
			}
			break;
		}
		InnerActivate();
	}
	
	
	bool gettingDark;
	public float gettingDarkStartAt = 0.5f;
	public Transform minigameZoneTransform;
	public NSpriteBase groundSprite;
	
	void InnerActivate() {
		time = k = 0;
		isActive = true;
	}
	
	void Update() {
		if (IsActive) {
			float dt = Time.deltaTime;
			time += dt;
			// The eased value is capped at 1. With a duration of 2 s and 1 s elapsed, the curve is
			// sampled at 0.5.
			float newK = GeneralOperations.Cubic(time / currentDuration, EaseMode.CubicOut);
			if (newK > 1) {
				newK = 1;
			}
			deltaK = newK - k;
			k = newK;
			
			if (moving) {
				// The deltaK values add up to 1, so the total translation equals distanceToTarget
				// as measured when Move was called.
				Vector3 delta = direction * deltaK * distanceToTarget;
				cameraTransform.Translate(delta);
				if (moveRealistic) {
					GameController.Main.MoveLayers(deltaK);
					
					if (targetLocation == CameraLocation.Options) {
						// The back button slides up while heading to options and down while
						// leaving them, scaled by the same per-frame share.
						backButton.Translate(Vector3.up * deltaK * Settings.Main.BackButtonMove);
					} else if (location == CameraLocation.Options) {
						backButton.Translate(Vector3.down * deltaK * Settings.Main.BackButtonMove);
					}
				}
			}
			if (zooming) {
				float sizeX = camFirstSize.x + (difference.x * k);
				float sizeY = camFirstSize.y + (difference.y * k);
				cam.SetSize(sizeX, sizeY);
			}
			
			// The fade starts at gettingDarkStartAt seconds and lasts for the rest of the
			// duration, so it ends together with the move.
			if (targetLocation == CameraLocation.Gameplay && !gettingDark && time >= gettingDarkStartAt) {
				
				GameController.Main.blackScreen.GetDark(currentDuration - gettingDarkStartAt, null);
				gettingDark = true;
			}
			
			// The location changes only here, so during a move Location still reports where the
			// camera started.
			if (k >= 1) {
				LastLocation = location;
				location = targetLocation;
				isActive = false;
				if (LastLocation == CameraLocation.Gameplay && location == CameraLocation.Menu) {
					GameController.Main.OptionsLayerTransform.position = new Vector3(-2083,GameController.Main.OptionsLayerTransform.position.y,GameController.Main.OptionsLayerTransform.position.z);
				}
				// zooming stays set after the move ends, so the achievement check runs after any
				// move that zoomed.
				if(Zooming) {
					GameController.Main.achievmentsTablet.CheckForInLineAchievments();
				}
				if (MovingFinished != null) {
					MovingFinished (location);
				}
			}
		} else if (Location == CameraLocation.Menu && cameraEffectOn) {
			if (!enlargement) {
				cameraEffectTime += Time.deltaTime;
			} else {
				cameraEffectTime -= Time.deltaTime;
			}
			timeEfftect = GeneralOperations.Cubic(cameraEffectTime / cameraEffectDuration, EaseMode.CubicInOut);
			if (timeEfftect > 1) {
				enlargement = true;
				timeEfftect = 1;
			}
			if (timeEfftect < 0) {
				enlargement = false;
				timeEfftect = 0;
			}
			
			float sizeX = camOriginalSize.x - cameraEffectZoomAmount * timeEfftect;
			float sizeY = camOriginalSize.y - cameraEffectZoomAmount * (SharedManager.Device.iPadDevice ? iPadAspect : iPhoneAspect) * timeEfftect;
			
			if (enlargement) {
				GameController.Main.SimpleMoveLayers(0.1f);
			} else {
				GameController.Main.SimpleMoveLayers(-0.1f);
			}
			cam.SetSize(sizeX, sizeY);
		}
		
		// Each piece lasts time / 17. EarthQuake places the first offset, 16 more pieces alternate
		// 10 units left and right, and the next one restores the position and unpauses. The total
		// length is therefore about the requested time.
		if (earthquake) {
			earthquakePieceTime += Time.deltaTime;
			if (earthquakePieceTime >= earthQuakePieceDuration) {
				if (earthquakePieceCount == 16) {
					cameraTransform.position = posBeforeEarthQuake;
					earthquake = false;
					Gameplay.Main.Paused = false;
				} else {
					if (left) {
						cameraTransform.position = posBeforeEarthQuake + Vector3.left * 10;
					} else {
						cameraTransform.position = posBeforeEarthQuake + Vector3.right * 10;
					}
					left = !left;
					earthquakePieceCount ++;
				}
				earthquakePieceTime = 0;
			}
		}
	}
	
	void Move(Vector3 point, bool moveRealistic) {
		// Depth is always forced to defaultPos.z, whatever z the point carries.
		targetPoint = new Vector3(point.x, point.y, defaultPos.z);
		Vector3 beforeNormalizing = targetPoint - cameraTransform.position;
		direction = beforeNormalizing.normalized;
		distanceToTarget = beforeNormalizing.magnitude;
		
		// Going from gameplay to the menu resets the layers to their defaults instead of
		// offsetting them by the move.
		if (targetLocation == CameraLocation.Menu && location == CameraLocation.Gameplay) {
			GameController.Main.SetOptionsLayerTransformDefault();
			GameController.Main.SetLayersDestinationOnDefault();
		} else {
			GameController.Main.SetLayersDestination(distanceToTarget, direction);
		}
		
		this.moveRealistic = moveRealistic;
		moving = true;
	}

	
	void Zoom(CameraLocation targetLocation, Vector2 targetSize) {
		camFirstSize = cam.Size;
		difference = targetSize - camFirstSize;
		zooming = true;
		// Any zoom also hides the achievements tablet at once.
		GameController.Main.achievmentsTablet.GoOutFast();
	}
	
	public void Clear() {
		isActive = false;
		// The size and position are stored so that Original and OriginalZoom can restore them.
		lastSize = cam.Size;
		cam.SetSize(defaultSize.x, defaultSize.y);
		lastPos = cameraTransform.position;
		cameraTransform.position = new Vector3(0, 0, cameraTransform.position.z);
	}
	
	public void ClearZoom() {
		lastSize = cam.Size;
		cam.SetSize(defaultSize.x, defaultSize.y);
	}
	
	public void OriginalZoom() {
		cam.SetSize(lastSize.x, lastSize.y);
	}
	
	public void Original() {
		cameraTransform.position = lastPos;
		cam.SetSize(lastSize.x, lastSize.y);
	}
	
	public void ResetEffect() {
		cameraEffectTime = 0;
	}
	
	/// <summary>
	/// This is treated as a move from gameplay to the menu at the origin, lasting
	/// cameraFirstMoveDuration, which is the same delay BuyBanner waits before dropping in.
	/// </summary>
	public void FirstMove() {
		location = CameraLocation.Gameplay;
		targetLocation = CameraLocation.Menu;
		currentDuration = Settings.Main.cameraFirstMoveDuration;
		Move(Vector3.zero, true);
		InnerActivate();
	}
	
	public void EarthQuake(float time) {
		posBeforeEarthQuake = cameraTransform.position;
		earthquake = left = true;
		earthquakeTime = time;
		earthquakePieceTime = earthquakePieceCount = 0;
		// Dividing by 17 covers the first offset, the 16 alternating pieces and the final restore.
		earthQuakePieceDuration = earthquakeTime / 17.0f;
		cameraTransform.position = posBeforeEarthQuake + Vector3.right * 10;
	}

	/// <summary>
	/// targetLocation is left unchanged, so when this finishes location becomes whatever the last
	/// GoTo or FirstMove aimed at.
	/// </summary>
	public void GoToAndZoom(Vector3 position, Vector2 size) {
		Move(position, false);
		Zoom(CameraLocation.Gameplay, size);
		InnerActivate();
	}
}
