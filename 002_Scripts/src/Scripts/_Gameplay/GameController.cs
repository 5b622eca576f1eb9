/*
 * Runs the menu side of the game and hands control to gameplay and back. UI event IDs arrive in
 * main_OnUIEvent, and most of them only start a camera move, a black-screen fade or a tablet
 * animation. CameraMovingFinished and the GetDark… callbacks then finish each transition, for
 * example: level sign, wave tablet, camera to Gameplay, lights on, black screen lifted,
 * StartAGame, Gameplay.Main.Activate. It also owns the saved statistics counters, whose setters
 * unlock achievements at fixed values, as well as music selection, ad banner placement, a
 * tap-sequence cheat reader and the drag-and-glide scrolling of the options web and the wave
 * tablets. State such as levelIndex, nextLevel, storyTelling and justMinigame is set before a
 * transition starts and read when its callback fires.
 */
using System.Collections.Generic;
using System;
using Assets.Scripts.MyScripts;
using Prime31;

using UnityEngine;

	
/// <summary>
/// This is where EVERYTHING comes together.
/// </summary>
public class GameController : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake. Static helpers such as GetCurrentMusicIndex read it, so they need
	/// Awake to have run.
	/// </summary>
	public static GameController Main;
	public bool isActive = false;
	
	/// <summary>
	/// SimpleMoveLayers skips entries 0 and 1; every other layer loop walks the whole array.
	/// </summary>
	public Layer[] layers = new Layer[7];
	
	/// <summary>
	/// Many loops in this class use a literal count of five levels rather than levels.Length.
	/// </summary>
	public Level[] levels = new Level[5];
	
	public Transform[] optionsSpidersTransform;
	public Transform[] optionsWebsTransform;
	public GameObject optionsGameObject;
	
	public Transform OptionsLayerTransform;
	public Transform optionsAllWebsTransform;
	public Transform proxyTransform;
	public Transform wavesProxyTransform;
	public Transform IceScreenTransform;

	public CameraMover cameraMover;
	
	public Arrows arrowsController;
	
	public HUD hud;
	
	public BlackScreen blackScreen;
	public BlackScreen paperScreen;
	public Lights lightsManager;
		
	public TextMesh scoreInGameOver;	
	
	public Credits creditsPage;
	
	public Credits hiddenCreditsPage;
	public BackMenuPage backMenuPage;
	
	public God god;
	public HelpSpider helpSpider;
	public Store store;
	
	public MinigamesManager minigamesManager;
	public AchievmentTablet achievmentsTablet;
	public Transform minigameTabletTransform;
	
	public Transform cameraPosForStory;
	
	public BoxCollider optionsRopeCollider;
	public BoxCollider waveTabletsRopeCollider;
	
	/// <summary>
	/// Set from the sign of the last rope drag. RoundWeb uses it to decide which end the spiders
	/// wrap from.
	/// </summary>
	private bool movesToDown = false;
	
	public Acheivements achievments;
	public MiniGames  minigames;
	
	public int WavesPerLevel = 10;
	
	public Window tutorialWindow;
	
	/// <summary>
	/// Zero-based current level. CurrentLevel indexes levels with it, and GetCurrentMusicIndex and
	/// ScreenIsDark branch on its parity.
	/// </summary>
	private int levelIndex = 0;
	
	public Hand hand;
	
	private bool isInGodMode = false;

	public float musicDuration = 40f;
	public float minigameCameraMoveDuration = 2f;
	
	public Pumpkin[] pumpkins;
			
	public Witch witch;
		
	public Tablet soundTablet;
	public Tablet ResetConfirm;

	public StatisticsTablet statisticsTablet;
	
	private Vector3 optionsDefaultPos;
	
	/// <summary>
	/// Start-up state: 0 before the opening camera move, 1 while that move runs, and 2 after
	/// CameraMovingFinished has handled its end.
	/// </summary>
	int firstCameraMove = 0;
	
	/// <summary>
	/// Seconds that Update waits before it starts the opening camera move; it counts down with
	/// Time.deltaTime.
	/// </summary>
	float firstTime = 0.1f;
	
	public ScrollBar musicBar;
	public ScrollBar sfxBar;
	
	public BuyBanner buyBanner;

	public NSpriteBase BroomStickRod;
	public NSpriteBase LockOnRod;
	
	public Material logoTypeMaterial;
	public Texture2D logoTypeTexture;
	public NSprite logoTypeSprite;
	
	private Vector3 wavesProxyTransformDefaultLocalPosition;
	
	private Vector3 tabletDefaultPos;
	
	public float WebAcceleration = 0.9f;
	
	/// <summary>
	/// Set by the pause button (410). Cleared on resume (401), retry (402) and return to the menu
	/// (404).
	/// </summary>
	private bool pausedByUser = false;
	
	private Vector3 cameraPosBeforeStory;

	public int goodHappySpiders = 0;
	public int goodSadSpiders = 0;
	public int badSpidersKilled = 0;
	
	public Counting counting;
	
	public EndOfLiteVersionTablet endofliteversiontablet;
	
	public RateReviewSuggestionTablet rateReviewSuggestionTablet;

	/// <summary>
	/// Passed to GameplayFlow.StartSettings. It is true only after ThisIsARestart(true), which the
	/// retry button calls.
	/// </summary>
	private bool isThisGameARestart = false;
	
	/// <summary>
	/// Set when a level sign is tapped. The next screen Touched event consumes it instead of
	/// sending the camera back to the menu.
	/// </summary>
	private bool levelSelectTouched = false;
	
	private bool storyTelling = false;
	public TextAsset EMailContent;

	public Introducer introducer;
	public EndWaveTablet endWaveTablet;
	public EndMinigameTablet endminigameTablet;
	public OptionsWeb waveDetailsTabletsWeb;
	public WaveDetailsTablet[] waveDetailsTablet;
	public Lock firstlock;

	/// <summary>
	/// Counts restarts in a row after lost waves. The end-wave buttons reset it, except a restart
	/// after a loss, which increments it.
	/// </summary>
	private int restartsForLoseCount = 0;
	/// <summary>
	/// Decides what GetDarkForReturnToMainMenu does: true moves the camera to Menu, false stays in
	/// place and restarts the menu music.
	/// </summary>
	private bool cameraMoving = false;
	private MiniGameType justMinigameType;
	/// <summary>
	/// True while a minigame started by GotoMinigame is running. It routes the menu button (404) to
	/// BackToMainMenuFromMinigame; every wave, story and tutorial start clears it.
	/// </summary>
	private bool justMinigame = false;

	private static Dictionary<string, int> bf;
	public List<int> fullZOrders = new List<int>();
		
	#region Properties
	
	/// <summary>
	/// Banner name chosen in Awake. Every AdmobAgent call in this class passes it.
	/// </summary>
	private string adbanner_name;
	
	public string AdBannerName
	{
		get
		{
			return adbanner_name;
		}
	}
	
    public bool PausedByUser
    {
        // True only when gameplay is paused and the pause came from the pause button, so an
        // app-level pause alone does not count.
        get { return Gameplay.Main.Paused && pausedByUser; }
    }
    public int FirstOpenLevel { get { return Level.FirstOpenWave; } }

    #endregion
    #region Awake and Start
	
    void Awake()
    {
        // Keeps the first instance in Main. Any later instance destroys its own GameObject at
        // once, so every GameController.Main call reaches the same object.
        if (Main == null)
        {
            Main = this;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
        	
		// Picks the banner name by platform. On platforms other than iPhone and Android the field
		// stays null.
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// Retina doesn't change devie model
			if( SystemInfo.deviceModel.Contains("iPad" ) )
			{
				adbanner_name = "iPad";
			}
			else
			{
				adbanner_name = "iPhone";
			}
		}
		else if(   Application.platform == RuntimePlatform.Android )
		{
			/// Note we cant trust on the pixels because 2048 x 1536 would be a mini tablet 7
			if( AndroidDisplay.WidthPixels >= 1024 )
			{
				adbanner_name = "DroidBig";
			}
			else
			{
				adbanner_name = "DroidSmall";
			}
		}
    }

	/// <summary>
	/// Last requested background track. ResumeMusic and PauseMusic both act on it through
	/// GetCurrentMusicIndex.
	/// </summary>
	public static BackGroundMusic currentmusic;
	
	public static void PlayMusic( BackGroundMusic music )
	{
		currentmusic = music;
		
		ResumeMusic();
	}
	
	public static void PlayMusic( BackGroundMusic music, float fadeTime )
	{
		currentmusic = music;
		ResumeMusic(fadeTime);	
	}
	
	public static void ResumeMusic()
	{
		ResumeMusic(SharedManager.SoundManager.defaultFadeDuration);
	}
	
	public static void ResumeMusic(float fadeTime)
	{
		// Maps the stored enum to a sound-manager slot. Nothing happens when that slot is already
		// playing, so repeated calls do not restart the track.
		int music = GetCurrentMusicIndex();
		
		if( music != -1 && !SharedManager.SoundManager.IsMusicPlaying(music) )
		{
			// Every other music is stopped first, so only one track fades in.
			SharedManager.SoundManager.StopMusics();
			
			// Intro and EndGame ignore the requested fade and use a fixed 0.2 s.
			if( currentmusic == BackGroundMusic.Intro || currentmusic == BackGroundMusic.EndGame )
				SharedManager.SoundManager.FadePlayMusic(music,0.2f);
			else
			SharedManager.SoundManager.FadePlayMusic(music,fadeTime);
		}
	}
	
	public static void PauseMusic()
	{
		PauseMusic(SharedManager.SoundManager.defaultFadeDuration);
	}
	
	public static void PauseMusic( float fadeTime )
	{
		int music = GetCurrentMusicIndex();
		
		// A zero or negative fade time stops the track at once instead of fading.
		if( fadeTime <= 0 )
		{
			// Gameplay music also stops slot 9 together with the level track.
			if( currentmusic == BackGroundMusic.Gameplay )
			{
				SharedManager.SoundManager.StopMusic(9);
			}
			
			SharedManager.SoundManager.StopMusic(music);
		}
		else
		{
			if( currentmusic == BackGroundMusic.Gameplay )
			{
				SharedManager.SoundManager.FadeStopMusic(9,fadeTime);
			}
			
			SharedManager.SoundManager.FadeStopMusic(music,fadeTime);
		}
	}
	
	public static int GetCurrentMusicIndex()
	{
		int music = -1;

		if( currentmusic == BackGroundMusic.Gameplay )
		{
			// Even level indices use the Gameplay enum value itself and odd ones use slot 7; for
			// example, LevelIndex 3 gives 7.
			if( Main.LevelIndex % 2  == 0 )
			{
				music = (int) currentmusic;
			}
				
			else
			{
				music = 7;
			}
		}
		else if( currentmusic == BackGroundMusic.Intro )
		{
			music = 10;
		}
		else if( currentmusic == BackGroundMusic.EndGame )
		{
			music = 11;
		}
		else
		{
			music = (int) currentmusic;
		}
		
		return music;
	}

    /// <summary>
    /// Moves the ad banner between its menu and in-game spots. It does nothing in the full version,
    /// where no banner is shown.
    /// </summary>
    void ScreenIsDark(bool goingToTheGame)
    {

        // Note iAds goes with the background and not with the content
        // ScreenIsDark on true means that we are taking the user to the gameplay, so we should manualy move the iAd

        if (!SharedManager.main.isFullVersion)
        {

            if( goingToTheGame )
            {

                // Even levels place the banner 120 left of top-centre and odd levels 60 right.
                // Each shift starts from a fresh TopCenter placement, so repeated calls do not add
                // up.
                if (LevelIndex % 2 == 0)
                {

                    // On Android the shift is skipped for SmartLandscape banners.
                    if (Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.Android && AdmobAgent.instance.GetBannerSize(adbanner_name)!= AdmobBannerSize.SmartLandscape) )
                    {
                        AdmobAgent.instance.SetBannerPosition(adbanner_name, BannerPositionMagnet.TopCenter);
                        Vector2 position = AdmobAgent.instance.GetBannerPosition(adbanner_name);
                        AdmobAgent.instance.SetBannerPosition(adbanner_name, (int)position.x - 120, (int)position.y);
                    }


                }
                else
                {
                    if (Application.platform == RuntimePlatform.IPhonePlayer ||  (Application.platform == RuntimePlatform.Android && AdmobAgent.instance.GetBannerSize(adbanner_name)!= AdmobBannerSize.SmartLandscape) )
                    {
                        AdmobAgent.instance.SetBannerPosition(adbanner_name, BannerPositionMagnet.TopCenter);
                        Vector2 position = AdmobAgent.instance.GetBannerPosition(adbanner_name);
                        AdmobAgent.instance.SetBannerPosition(adbanner_name, (int)position.x + 60, (int)position.y);
                    }

                }
            }
            else
            {

                // Leaving the game uses the 120-left placement whatever the level or banner size.
                AdmobAgent.instance.SetBannerPosition(adbanner_name, BannerPositionMagnet.TopCenter);
                Vector2 position = AdmobAgent.instance.GetBannerPosition(adbanner_name);
                AdmobAgent.instance.SetBannerPosition(adbanner_name, (int)position.x - 120, (int)position.y);

            }
        }
    }
		#endregion

		#region Candies

		/// <summary>
		/// Candy counter whose setter unlocks achievements. It is backed by the candyEaten stat
		/// field.
		/// </summary>
		public int CandiesEated
		{
			get
			{
				return candyEaten;
			}
			set
			{
				candyEaten = value;
				
				// Thresholds are tested by equality, so an achievement unlocks only when an
				// assignment lands exactly on the value; for example, going from 9 to 10 unlocks
				// SweetCandies.
				if(candyEaten == 10)
					Main.UnlockAchivement(AchievementIDs.SweetCandies);
				
				if(candyEaten == 50)
					Main.UnlockAchivement(AchievementIDs.CandiesAreGreat);
				
				if(candyEaten == 200)
					Main.UnlockAchivement(AchievementIDs.ILOVECandies);
				
				if(candyEaten == 1000)
					Main.UnlockAchivement(AchievementIDs.IAmCany);
			}
		}
		
		#endregion
		#region Spiders
		

		/// <summary>
		/// Same equality pattern: 50, 150, 500 and 2000 kills each unlock one achievement.
		/// </summary>
		public int BadSpidersKilled
		{
			get
			{
				return badSpidersKilled;
			}
			set
			{
				badSpidersKilled = value;
				
				if(badSpidersKilled == 50)
					UnlockAchivement(AchievementIDs.Fighter);
				
				if(badSpidersKilled == 150)
					UnlockAchivement(AchievementIDs.Warrior);
				
				if(badSpidersKilled == 500)
					UnlockAchivement(AchievementIDs.InYourFaceEvil);
				
				if(badSpidersKilled == 2000)
					UnlockAchivement(AchievementIDs.ThereIsNoEvilAnyMore);
				
			}
		}
		
		/// <summary>
		/// Happy-spider counter. Its thresholds are 100, 1000, 5000 and 10000, each matched
		/// exactly.
		/// </summary>
		public int GoodHappySpiders
		{
			get
			{
				return goodHappySpiders;
			}
			set
			{
				goodHappySpiders = value;
				
				if(goodHappySpiders == 100)
					UnlockAchivement(AchievementIDs.Leader);
				
				if(goodHappySpiders == 1000)
					UnlockAchivement(AchievementIDs.LegendaryLeader);
				
				if(goodHappySpiders == 5000)
					UnlockAchivement(AchievementIDs.AlmightyLeader);
				
				if(goodHappySpiders == 10000)
					UnlockAchivement(AchievementIDs.GodOfSpiders);
				
			}
		}
		
		#endregion
	
    /// <summary>
    /// Reports an achievement at 100 percent once. It returns silently if achievments is unassigned
    /// or the achievement is already unlocked.
    /// </summary>
    public void UnlockAchivement(AchievementIDs achivement)
    {
        if (achievments == null)
            return;

        if (!achievments.isAchievementUnlocked(achivement))
        {
            achievments.ReportAhievement(achivement, 100);
            // The five minigame-unlock achievements are reported without the on-screen tablet; all
            // others slide the tablet in.
            if (achivement != AchievementIDs.AllEvilsMinigameUnlocked && achivement != AchievementIDs.AllStarsMinigameUnlocked && achivement != AchievementIDs.CandyMinigameUnlocked && achivement != AchievementIDs.NoBroomStickMinigameUnlocked && achivement != AchievementIDs.SwitchLightsMinigameUnlocked )
            {
                achievmentsTablet.ComeIn(achivement);
            }
        }
    }

    public bool IsAchivementLocked(AchievementIDs achivement)
    {
        // Needs achievments to be assigned, as this method has no null guard.
        return !achievments.isAchievementUnlocked(achivement);
    }


    public int LevelIndex
    {
        get { return levelIndex; }
    }
    #region Properties & Functions
    public bool IsInGodMode
    {
        get { return isInGodMode; }
        set { isInGodMode = value; }
    }

    /// <summary>
    /// Current level which player is in it.
    /// </summary>
    public Level CurrentLevel
    {
        // levelIndex is set by level-sign taps (checked against levels.Length), by GotoMinigame
        // and by GetDarkForNextLevel.
        get { return levels[levelIndex]; }
    }

    /// <summary>
    /// Only one controller is active at a time: this flag and Gameplay.Main are switched together.
    /// </summary>
    public void ActivateGameplay()
    {
        Activate(false);
        Gameplay.Main.Activate();
    }
    
	public void ActivateGameController()
	{
		// Gameplay is deactivated before this controller turns itself back on.
		Gameplay.Main.Deactivate();
		Activate(true);
	}
	#endregion
	
	public bool IsActive
	{
		get{ return isActive; }
	}
	
	public void PumpkinsStartToDance()
	{
		foreach( Pumpkin p in pumpkins )
		{
			p.StartDancing();
		}
	}
	
	public void Activate( bool state )
	{
		isActive = state;
	}
	
    void Start()
    {
		// Counters load first, so the stat setters and the statistics tablet see the saved values.
		LoadScores();
		
        // App pause and resume, screen touches and UI events are all routed to handlers in this
        // class.
        SharedManager.main.OnGamePause += OnGamePause;
        SharedManager.main.OnGameResume += OnGameResume;
        SharedManager.TouchManager.OnScreenTouchEvent += new FingerManager.handleTouchEvent(TouchManager_OnScreenTouchEvent);
        SharedManager.main.OnUIEvent += new SharedManager.HandleUIEvent(main_OnUIEvent);

        // The options rope and the wave-tablet rope each get their own drag handler, and both
        // share the drag fields further below.
        SharedManager.TouchManager.RegisterColliderListener(
            new FingerManager.handleTouchColliderEvent(AButtonTouched), optionsRopeCollider);

        SharedManager.TouchManager.RegisterColliderListener(
            new FingerManager.handleTouchColliderEvent(WaveDetailsTouchMoved), waveTabletsRopeCollider);

        // Captured once here. SetOptionsLayerTransformDefault offsets from this position.
        optionsDefaultPos = OptionsLayerTransform.position;

        // Every camera move ends in CameraMovingFinished, which drives most of the flow.
        cameraMover.MovingFinished += CameraMovingFinished;

        firstTime = 0.1f;

        // The game starts behind a full black screen.
        blackScreen.FullScreen();;

        // Must be read before CheckForMinigames, which may park the tablet at x -2000 and would
        // otherwise overwrite its home position.
        tabletDefaultPos = minigameTabletTransform.position;

        CheckForMinigames();
		
		// Gives the first three rows of Candy.fullHouses and GiftChampagne.fullHouses three-slot
		// arrays, making 3 by 3 grids. This needs the outer arrays to have at least three rows.
		for( int i = 0 ; i < 3 ; i ++ )
      	{
			Candy.fullHouses[i] = new bool[ 3 ];
		}

		for( int i = 0 ; i < 3 ; i ++ )
      	{
			GiftChampagne.fullHouses[i] = new bool[ 3 ];
		}
		
        soundTablet.TabletGoOut += new Tablet.tabletGoOut(soundTablet_TabletGoOut);
		
		// UnlockGame writes GameLocked as 2, so a purchase from an earlier session restores the
		// full version here. The default of 1 leaves the lite state.
		if( !SharedManager.main.isFullVersion && PlayerPrefs.GetInt("GameLocked",1) == 2 )
		{
			UnlockGame();
		}
				
		// Menu music fades in over 5 seconds on launch.
		PlayMusic(BackGroundMusic.Menu,5f);
		
		if( !SharedManager.main.isFullVersion )
		{
			Debug.Log("Setting banner: " +adbanner_name+ " to be active!");
			
			AdmobAgent.instance.SetBannerStatus(adbanner_name,true);
		}
    }
	
	/// <summary>
	/// Sorry for the quick workaround
	/// </summary>
	/// <returns>
	/// The cash.
	/// </returns>
	public int GetCash()
	{
		// Returns 0 when the key has never been saved, because PlayerPrefs.GetInt defaults to 0.
		return PlayerPrefs.GetInt("Ca$h");
	}
	
	public void SetCash( int cash )
	{
		PlayerPrefs.SetInt("Ca$h",cash);
	}
	
	/// <summary>
	/// Sorry for the quick workaround
	/// </summary>
	/// <returns>
	/// The coins.
	/// </returns>
	public int GetCoins()
	{
		return PlayerPrefs.GetInt("Coins");
	}
	
	public void SetCoins( int coins )
	{
		PlayerPrefs.SetInt("Coins",coins);
	}
	
	
	
	/// <summary>
	/// Sound settings are written once, when the sound tablet leaves, rather than on each slider
	/// change.
	/// </summary>
	void soundTablet_TabletGoOut ()
	{
		SharedManager.SoundManager.SaveSoundSettings();
	}

    void OnGamePause()
    {
        // Handles the app-level pause event, and acts only while the gameplay layer is current.
        if( LayerManager.CurrnetLayer == Layers.Gameplay)
        {
            // If gameplay was already paused, PauseAfterAction is flagged before PauseGameplay
            // runs again.
            if( Gameplay.Main.Paused || PausedByUser)
            {
                Gameplay.Main.PauseAfterAction = true;	
            }
            PauseGameplay();
        }
    }
    public void PauseGameplay()
    {

        // While the introducer is mid-introduction and not waiting, pausing is refused entirely.
        if (introducer.Introducing && !introducer.Waiting)
            return;

        // Gameplay and GameplayFlow are stopped before the pause menu slides in.
        Gameplay.Main.SetFreeState(false);
        PauseMusic();


        Gameplay.Main.Paused = true;

        GameplayFlow.Main.isActive = false;

        backMenuPage.TurnOn(Color.black);

        hud.JumpOut(null);

        // Slides the pause panel from its parked height (y 1000) down to 0 over HUDComingTime.
        Gameplay.Main.allPauseAnimator.MoveTo(new Vector3(0, 0, Gameplay.Main.allPauseTransform.localPosition.z), new ActionSetting(
                                                  Settings.Main.HUDComingTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
        // Switching to PauseMenu is what lets PlayJeerJeer start when its timer fires.
        LayerManager.SetLayer(Layers.PauseMenu);


        PlayJeerJeerAfterABreak();
    }

    void OnGameResume()
    {
        // When the app resumes with gameplay enabled but still paused, the pause-menu track is
        // scheduled again.
        PlayJeerJeerIfStop();
    }
	
	public void BackFromStoryToGameplay()
	{
		// Restores the camera that TellStory saved and runs the Gameplay arrival with storyTelling
		// cleared, so the normal level setup follows.
		cameraMover.cameraTransform.position = cameraPosBeforeStory;
		storyTelling = false;
		CameraMovingFinished(CameraLocation.Gameplay);
	}
	
    /// <summary>
    /// Completion callback of cameraMover. BackFromStoryToGameplay, Blacekd and the level-select
    /// branch below also call it directly to run an arrival without moving the camera.
    /// </summary>
    private void CameraMovingFinished(CameraLocation currentLocation)
    {
        switch (currentLocation)
        {
            case CameraLocation.Menu:
            case CameraLocation.Options:
                // Starting the application...
                if (firstCameraMove == 1)
                {
                    // State 1 means the opening move that Update started has just ended. Later
                    // moves use a 1-second duration with the camera effect, and state 2 keeps this
                    // branch from running again.
                    cameraMover.Duration = 1f;
                    cameraMover.cameraEffectOn = true;
                    firstCameraMove = 2;
                    
                    RemoveLogoTypeFromMemory();
                }
                else if( currentLocation == CameraLocation.Menu )
                {
                    // Arriving at Menu after start-up restarts the pumpkins and the menu music.
                    PumpkinsStartToDance();
                    PlayMusic(BackGroundMusic.Menu);
                }
                LayerManager.SetLayer(Layers.MenuAndOptions);
                if( currentLocation == CameraLocation.Menu )
                {
                    // Coming back from Options hides the options object, which UI event 102 shows
                    // again. Coming back from Minigames keeps the camera effect on. Any other
                    // origin resets the effect.
                    if( cameraMover.LastLocation != CameraLocation.Options )
                    {
                        if( cameraMover.LastLocation == CameraLocation.Minigames )
                            cameraMover.cameraEffectOn = true;
						else
                            cameraMover.ResetEffect();
                    }
                    else
                    {
                        optionsGameObject.SetActiveRecursively(false);
                    }
                }
                break;
			
			case CameraLocation.Minigames:
                // Arriving at the minigame tablet only re-enables menu input.
                LayerManager.SetLayer(Layers.MenuAndOptions);
                break;

            case CameraLocation.LevelSelect:
                // nextLevel is set by GetDarkForNextLevel. Without it, this is an ordinary visit
                // to level select.
                if (!nextLevel)
                {
                    // Menu music restarts only if it has stopped, for example after gameplay.
                    if (!SharedManager.SoundManager.musics[(int)BackGroundMusic.Menu].isPlaying)
                    {
                        PumpkinsStartToDance();
                        PlayMusic(BackGroundMusic.Menu);
                    }
                    int levelIndex = -1;
                    int unCompleteLevel = -1;

                    // Reloads each of the five levels from disk. levelIndex ends as the highest
                    // Unlocked level, and unCompleteLevel as the first AllPassed level with a star
                    // average under 3.
                    for (int i = 0; i < 5; i++)
                    {
                        levels[i].LoadFromDisk();
                        levels[i].SetUpSigns();

                        if (levels[i].LevelState == LevelState.AllPassed && levels[i].StarsAverage < 3 && unCompleteLevel == -1)
                            unCompleteLevel = i;

                        if (levels[i].LevelState == LevelState.Unlocked)
                        {
                            levelIndex = i;
                        }
                    }

                    // The current level follows the unlocked one only when arriving from Menu.
                    // Returning from Gameplay keeps the level just played.
                    if (cameraMover.LastLocation == CameraLocation.Menu && levelIndex != -1)
                    {
                        this.levelIndex = levelIndex;
                    }
                    LayerManager.SetLayer(Layers.LevelSelect);
                    // After gameplay no arrow is shown. Otherwise the arrow points at the unlocked
                    // level, or, if there is none, at the first incomplete one.
                    if (cameraMover.LastLocation != CameraLocation.Gameplay)
                    {
                        if (levelIndex > -1)
                            arrowsController.Pointing(levelIndex);
                        else if (unCompleteLevel > -1)
                            arrowsController.Pointing(unCompleteLevel);
                    }

                    // All five levels blink when none is Unlocked; otherwise levels 0 up to the
                    // unlocked one blink. For example, with level 2 Unlocked, levels 0, 1 and 2
                    // blink.
                    if( levelIndex == -1 )
                    {
                        for( int i = 0; i <= 4; i ++ )
                        {
                            levels[i].Blink();
                        }
                    }
                    else
                    {
                        for( int i = 0; i <= levelIndex; i ++ )
                        {
                            levels[i].Blink();
                        }
                    }
                }
                else
                {
                    // Arriving after finishing a level: a locked next level plays its unlock, then
                    // levelUnlocked waits 0.3 s and sends the camera to Gameplay. nextLevel stays
                    // set on that path, so StartAGame keeps the score.
                    if (CurrentLevel.LevelState == LevelState.Locked)
                    {
                        _UnLockLevel(new Lock.breakingFinished(levelUnlocked), levelIndex);
                    }
                    else
                    {
                        // The next level is already open: the flag is cleared and this case runs
                        // again as a plain level-select arrival.
                        nextLevel = false;
                        CameraMovingFinished(CameraLocation.LevelSelect);
                    }
                }
                break;
            case CameraLocation.Gameplay:
                // storyTelling is set by the story tablet (825) and by the first-play branch of
                // the level signs. BackFromStoryToGameplay clears it and re-enters here.
                if (storyTelling)
                {
                    TellStory();
                }
                else
                {
                    // Normal level start: the banner moves, the level-select visuals are cleared
                    // and the menu layers are hidden before the level comes in.
                    ScreenIsDark(true);
                    arrowsController.StopPointing();
                    for (int i = 0; i < 5; i++)
                    {
                        levels[i].StopBlinking();
                        levels[i].DisapearSignsImmediately();
                    }

                    // Parks the pause panel 1000 units up; PauseGameplay slides it back down to 0.
                    Gameplay.Main.allPauseTransform.position = new Vector3(
                        0, 1000f, Gameplay.Main.allPauseTransform.position.z);

                    cameraMover.Clear();

                    IceScreenTransform.position = new Vector3(0, 0,IceScreenTransform.position.z);

                    // DisableLayers also remembers whether the wave-tablet web was active, so
                    // EnableLayers can restore it later.
                    DisableLayers();

                    CurrentLevel.ComeInScene();

                    // The scoreboard is hidden only for level 0, wave 0, when it was not reached
                    // through a regular wave tablet; the story (825) and tutorial (826) starts set
                    // ChosenWave false with wave 0.
                    if ( (LevelIndex == 0) && (GameplayFlow.Main.Wave == 0) && (GameplayFlow.Main.ChosenWave == false))
                    {
                        hud.scoreboard.SetVisibleOff();
                    }
                    else
                    {
                        hud.scoreboard.SetVisibleOn();
                    }

                    CurrentLevel.BringHudAndAccessories();

                    // Black screen moves to z 45 for the lights-on fade.
                    blackScreen.SetZ(45f);

                    // The lights animate on, then LightsIsOn lifts the black screen, and
                    // blackScreen_OperationFinished calls StartAGame, so gameplay starts only
                    // after both animations end.
                    lightsManager.ArrangeLights(CurrentLevel);
                    lightsManager.TurnOn(LightsIsOn);
                }
                break;
        }
    }
	
	/// <summary>
	/// Saves the gameplay camera position for BackFromStoryToGameplay, moves the camera to the
	/// story point, and loads the story scene additively on top of the current one.
	/// </summary>
	public void TellStory()
	{
		cameraPosBeforeStory = cameraMover.cameraTransform.position;
		cameraMover.cameraTransform.position = cameraPosForStory.position;
		
		if( StoryTelling )
			cameraMover.ClearZoom();
		
		Application.LoadLevelAdditive("story");	
	}

    /// <summary>
    /// Callback of the level unlock animation; the camera move to Gameplay follows 0.3 s later.
    /// </summary>
    void levelUnlocked()
    {
        Timer.Main.Set(0.3f, new Lock.breakingFinished(levelUnlocked2));

    }

    void levelUnlocked2()
    {
        cameraMover.GoTo(CameraLocation.Gameplay);
    }

    void RemoveLogoTypeFromMemory()
    {
    }

    /// <summary>
    /// Only the Ended event of the lights animation continues the chain.
    /// </summary>
    private void LightsIsOn(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            blackScreen.LightOn(1f, blackScreen_OperationFinished);
        }
    }

    public bool IsThisGameARestart
    {
        get
        { return isThisGameARestart; }
    }

    /// <summary>
    /// The lights path is a fresh start, so the restart flag is cleared before StartAGame reads it.
    /// </summary>
    void blackScreen_OperationFinished()
    {
        isThisGameARestart = false;
        StartAGame(null, AnimatorEvent.Ended);
    }

    /// <summary>
    /// Called as an animator callback by the lights chain, and directly with Ended by the retry
    /// button (402).
    /// </summary>
    private void StartAGame(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            GameplayFlow.Main.DeactiveEveryThings();
            // Resets GameplayFlow with the restart flag before unpausing and handing control to
            // Gameplay.
            GameplayFlow.Main.StartSettings(isThisGameARestart);

            Gameplay.Main.Paused = false;


            ActivateGameplay();

            // After a level change the score carries over; otherwise the HUD resets fully.
            if (!nextLevel)
                hud.Reset();
            else
                hud.ResetEverythingButScore();
        }
    }


    public void LevelSelectTouched()
    {
        // The next screen Touched event reads and clears this flag instead of leaving level
        // select.
        levelSelectTouched = true;
    }
	
	public void BuyFullVersionTapped()
	{
		// Buys entry 4 of Store.DroidPurchaseIDs through IABAndroid. It does nothing in the full
		// version.
		if( !SharedManager.main.isFullVersion )
			IABAndroid.purchaseProduct( Store.DroidPurchaseIDs[4] );
	}

    public bool StoryTelling
    {
        get { return storyTelling; }
	
        set { storyTelling = value; }
    }
	
	
	/// <summary>
	/// Delegate for UI events
	/// </summary>
	/// <param name="ev">
	/// A <see cref="UIEvent"/>
	/// </param>
	/// <param name="type">
	/// A <see cref="UIEventType"/>
	/// </param>
	void main_OnUIEvent (UIEvent ev, UIEventType type)
	{
		// IDs 400 to 799, every ID from 1000 up, and 104, 105 and 220 play the Active click; 704
		// is left silent.
		if( ev.ID >= 400 && ev.ID <= 799 || ( ev.ID >= 1000 || ev.ID == 104 || ev.ID == 105 || ev.ID == 220 ) )
		{
			if( ev.ID != 904 && ev.ID != 704 )
			{
				SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.Active);
			}
		}
		
		// Options buttons 201 to 212 play the menu-change sound. 220 gets only the click above.
		if( ev.ID >= 201 && ev.ID <= 212 )
		{
			SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.ChangeMenu);
		}
		
		// Most cases only start a camera move, fade or tablet animation; the scene change itself
		// happens in the matching callback.
		switch (ev.ID)
		{
		//starts level
        case 101:

            // Layer None blocks input during the camera move, and CameraMovingFinished sets the
            // next layer.
            LayerManager.SetLayer(Layers.None);
    		nextLevel = false;
            cameraMover.GoTo(CameraLocation.LevelSelect);
            break;
        //options
        case 102:
            // Options content is enabled before the move, and disabled again when the camera
            // returns from Options to Menu.
            buyBanner.BeReady();
            optionsGameObject.SetActiveRecursively(true);
            cameraMover.GoTo(CameraLocation.Options);
            break;
        //about
        case 103:
            LayerManager.SetLayer(Layers.MenuAndOptions); 
            SharedManager.main.SearchAppStore("studio.example");
            break;
		//minigames tablet
		case 104:
			// The camera effect is switched off for the minigame-tablet trip, and turned back on
			// when the camera returns from Minigames to Menu.
			cameraMover.cameraEffectOn = false;
			LayerManager.SetLayer(Layers.None);
			minigamesManager.Refresh();
			cameraMover.GoTo(CameraLocation.Minigames,minigameCameraMoveDuration);
			break;
		// Back to main menu
		case 105:
			// Return from the minigame tablet uses a 1.8-second camera move.
			cameraMover.GoTo(CameraLocation.Menu, 1.8f);
			break;
        //high scores
        case 201:
            // Leaderboards open only when SwarmAgent is enabled and logged in. Otherwise its
            // dashboard or its initialisation runs instead.
            if (SwarmAgent.main.isEnabled())
            {

                if (SwarmAgent.main.isLoggedIn())
                {
                    SwarmAgent.main.ShowLeaderboards();
                }
                else
                {
                    SwarmAgent.main.ShowDashboard();
                }
            }
            else
            {
                SwarmAgent.main.initSwarm();
            }

            break;
        //open facebook page
        case 202:
            SharedManager.main.OpenFacebookPage();
            break;
        //open company web site
        case 203:
            Application.OpenURL("http://www.studio.example");
            break;
        //achievemets
        case 204:
            if (SwarmAgent.main.isEnabled())
            {

                if (SwarmAgent.main.isLoggedIn())
                {
                    SwarmAgent.main.ShowAchievements();
                }
                else
                {
                    SwarmAgent.main.ShowDashboard();
                }
            }
            else
            {
                SwarmAgent.main.initSwarm();
            }
            break;
        //rate & review
        case 205:
            SharedManager.main.OpenAppRatePage();
            break;
        //send mail
        case 206:
            XcodeBridge.main.SendMail("", "SpiderWay Cool iOS Game!", EMailContent.text);
            break;
        //open company web site
        case 207:
            Application.OpenURL("http://www.studio.example");
            break;
        //credits
        case 208:
            creditsPage.ComeIn();
            break;
        //reset
        case 209:
            ResetConfirm.ComeIn();
            break;

        //back from options to main menu
        case 220:
            // Acts only while the camera sits at Options.
            if (cameraMover.Location == CameraLocation.Options)
            {
                cameraMover.GoTo(CameraLocation.Menu);
                LayerManager.SetLayer(Layers.None);
            }
            break;
        //sound and music
        case 211:
            // Both sliders are refreshed from the current settings before the sound tablet comes
            // in.
            musicBar.Refresh();
            sfxBar.Refresh();
            soundTablet.ComeIn();
            break;
        //statistics
        case 212:
            statisticsTablet.ComeIn();
            break;
        //reset yes
        case 213:
            ResetConfirm.GoOut();
            ResetGame();
            UnlockAchivement(AchievementIDs.IronMan);
            break;
		case 301:
		case 302:
		case 303:
		case 304:
		case 305:
		case 306:
            // Sign IDs map to level index ID - 301; for example, 303 is level 2. With five levels,
            // 306 leaves here.
            if (ev.ID - 301 >= levels.Length)
                break;
            // Marks this touch so the screen-touch handler does not treat it as a tap on empty
            // level-select space.
            levelSelectTouched = true;
            levelIndex = ev.ID - 301;
            // Completed levels open their wave tablets. Unlocked levels do too, unless no wave has
            // been opened yet. Locked levels close the tablets.
            switch (CurrentLevel.LevelState)
            {
                case LevelState.AllPassed:
				storyTelling = false;
                arrowsController.Pointing(levelIndex);
                arrowsController.SetVisible(false);
                // If the tablets are not shown yet they come in and are filled; if they are, they
                // go out, reload and come back for the new level.
                if (!waveDetailsTabletsWeb.enabled)
                {
                    waveDetailsTabletsWeb.ComeIn();
                    LoadDataOnTablets();
                }
                else { waveDetailsTabletsWeb.GoOutLoadDataAndComeIn(); }
				
                break;
				
                case LevelState.Unlocked:

					// FirstOpenWave 0 means no wave has been opened, so the first tap goes
					// straight into the story, with default lives and tutorials.
					if(Level.FirstOpenWave==0)
					{
						/// We are starting the story mode...
						blackScreen.SetDefaultColor();
						
						GameplayFlow.Main.LastMinigamesState = false;
						justMinigame = false;
						storyTelling = true;
						Main.minigames.IsActive = false;
						hud.MinigameSignsIsOut = false;
						Gameplay.Main.UnlockBroomStick();
						// Lives are reset to the default and saved before the story starts.
						hud.HeartsRemains = Settings.Main.DefaultLives;
						hud.SaveLevelHUD();
						
						if(waveDetailsTabletsWeb.enabled)
						waveDetailsTabletsWeb.GoOut();

						GameplayFlow.Main.SetWaveIndex(0);
						PauseMusic();
					    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);

                        // This is the first wave
						minigames.TutorialsNeeded();
						cameraMover.GoTo(CameraLocation.Gameplay);
						LayerManager.SetLayer(Layers.None);
					}
					else
					{
						arrowsController.Pointing( levelIndex );
			            arrowsController.SetVisible(false);
			            if (!waveDetailsTabletsWeb.enabled)
			            {
			                waveDetailsTabletsWeb.ComeIn();
			                LoadDataOnTablets();
			            }
			            else { waveDetailsTabletsWeb.GoOutLoadDataAndComeIn(); }
					}
					
				    break;
                case LevelState.Locked:
                    if (waveDetailsTabletsWeb.enabled)
                    {
                        waveDetailsTabletsWeb.GoOut();
                    }

					Debug.Log("Cant Wait?");
				    break;
            }

            break;
        
        // Pause menu
        case 410:
            // Pause-menu button. Unlike the app pause, it marks pausedByUser, which PausedByUser
            // combines with Paused.
            PauseGameplay();
            pausedByUser = true;
            break;

        //back to game
        case 401:
			
			// Resume: the pause track stops, the music and HUD return, and PauseOff slides the
			// panel away; EndPauseOff then unpauses.
			StopJeerJeer();
			
            pausedByUser = false;

            LayerManager.SetLayer(Layers.None);
			ResumeMusic();
            GameplayFlow.Main.isActive = true;
            hud.JumpIn(null);
            PauseOff();
            break;

        //retry level
        case 402:
			
			// Retry restarts the same wave directly, skipping the lights and camera chain.
			// ThisIsARestart(true) makes StartSettings receive a restart.
			if(introducer.Introducing)
			{
				introducer.Deactivate();
			}
			
            pausedByUser = false;
            minigames.DeactivateCounter();

			StopJeerJeer();
			
            LayerManager.SetLayer(Layers.None);
            hand.Deactivate();
            if( minigames.IsActive )
            	minigames.DeactiveCurrentMinigame();
            PauseOff();

            ThisIsARestart(true);
            StartAGame(null, AnimatorEvent.Ended);
            break;
		// Go to main menu
        case 404:
			// Minigame signs leave the HUD before teardown. A minigame started by GotoMinigame
			// returns without the camera move to Menu.
			if( minigames.IsActive )
			{
				hud.BringOutMinigamesSigns();
			}
            pausedByUser = false;
            restartsForLoseCount = 0;
			if( Main.justMinigame )
			{
				Main.BackToMainMenuFromMinigame();
			}
			else
				BackToMainMenu();
            break;
            //close credits tablet
        case 601:
            creditsPage.GoOut();
            break;
        //Skip Tutorials
        case 602:
            minigames.tutorials.Skip();
            break;
        //close hidden credits tablet
        case 603:
            hiddenCreditsPage.GoOut();
            break;
            //end wave
        case 701:

            // End-wave buttons are ignored while the introducer runs. While the tablet is still
            // enabled, a tap only skips its counting instead of acting.
            if (introducer.Introducing || introducer.Waiting)
                return;

			if(endWaveTablet.enabled)
			{
				endWaveTablet.SkipCounting();
			}
			else
			{
				
	            GameplayFlow.Main.DeactiveEveryThings();
	            // Moving on to the next wave resets the count of restarts after losses.
	            restartsForLoseCount = 0;

				store.GoOut();
				endWaveTablet.GoOut(AfterTabletAction.NextWave);
			}
            break;
        //restart wave
        case 702:

            if (introducer.Introducing || introducer.Waiting)
                return;
			
			if(endWaveTablet.enabled)
			{
				endWaveTablet.SkipCounting();
			}
			else
			{
				// A restart after a loss increments the counter; a restart after a win resets it.
				// Other code reads it through RestartsForLoseCount.
				if (!endWaveTablet.Win)
				{
					restartsForLoseCount++;
				}
				else
				{
					restartsForLoseCount = 0;
				}

				GameplayFlow.Main.DeactiveEveryThings();
				
				
				endWaveTablet.GoOut(AfterTabletAction.RestartWave);

				store.GoOut();
			}
            break;
        //back to level select
        case 703:

            if (introducer.Introducing || introducer.Waiting)
                return;
			
			if(endWaveTablet.enabled)
			{
				endWaveTablet.SkipCounting();
			}
			else
			{
	            restartsForLoseCount = 0;

	            GameplayFlow.Main.DeactiveEveryThings();

	            endWaveTablet.GoOut(AfterTabletAction.BackToLevelSelect);

				store.GoOut();
			}
            break;

            // Skip counting end wave tablet
        case 704:

            if (introducer.Introducing)
                return;

			endWaveTablet.SkipCounting();
            break;

        //end minigame
        case 705:
				

            // Same skip-or-act pattern as 701 to 703, applied to the minigame end tablet, without
            // the introducer guard.
            if (endminigameTablet.enabled)
            {
                endminigameTablet.SkipCounting();
            }
            else
            {
                GameplayFlow.Main.DeactiveEveryThings();

                endminigameTablet.GoOut(AfterTabletAction.NextWave);

				store.GoOut();
            }
            break;
        //restart minigame
        case 706:

            if (endminigameTablet.enabled)
            {
                endminigameTablet.SkipCounting();
            }
            else
            {
                // Restarting a minigame brings the minigame signs out first.
                hud.BringOutMinigamesSigns();
                GameplayFlow.Main.DeactiveEveryThings();
                endminigameTablet.GoOut(AfterTabletAction.RestartWave);

				store.GoOut();
            }
            break;
        //back to level select
        case 707:

            if (endminigameTablet.enabled)
            {
                endminigameTablet.SkipCounting();
            }
            else
            {
                GameplayFlow.Main.DeactiveEveryThings();
                endminigameTablet.GoOut(AfterTabletAction.BackToLevelSelect);

				store.GoOut();
            }
            break;
        //Skip counting in minigame tablet
        case 708:
            endminigameTablet.SkipCounting();
            break;

        //lock tablets ( start wave )
        case 801:
        case 802:
        case 803:
        case 804:
        case 805:
        case 806:
        case 807:
        case 808:
        case 809:
        case 810:
        case 811:
        case 812:
        case 813:
        case 814:
		case 815:
		
		case 1801:
        case 1802:
        case 1803:
        case 1804:
        case 1805:
        case 1806:
        case 1807:
        case 1808:
        case 1809:
        case 1810:
        case 1811:
        case 1812:
        case 1813:
        case 1814:
		// Minigame Case
		case 1815:
			// Shared start for wave tablets. 801 to 815 are regular waves, and 1801 to 1815 are
			// the minigame tablets, which LoadDataOnTablets numbers 1000 higher.
			blackScreen.SetDefaultColor();
		
            storyTelling = false;
            justMinigame = false;
            Main.minigames.IsActive = false;

            // ChosenWave is true only for regular tablets; CameraMovingFinished reads it when
            // deciding whether to show the scoreboard.
            GameplayFlow.Main.ChosenWave = ev.ID < 1000;

            GameplayFlow.Main.LastMinigamesState = false;
            
            Gameplay.Main.UnlockBroomStick();

            hud.MinigameSignsIsOut = false;
            
			// Both ranges map to the same wave index; for example, 1805 % 1000 - 801 = 4.
			GameplayFlow.Main.SetWaveIndex(ev.ID % 1000 - 801);


            // Signs of completed levels are removed at once, before the camera leaves.
            for (int i = 0; i < 5; i++)
            {
                if (levels[i].LevelState == LevelState.AllPassed)
                {
                    levels[i].DisapearSignsImmediately();
                }
            }

            // The wave starts with at least one life, keeping any higher count from before.
            if (hud.HeartsRemains < 1)
            {
                hud.HeartsRemains = 1;
            }

            PauseMusic();
		    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);

            minigames.NoTutorials();
            
            // Wave starts set the black screen to z -8; the story and tutorial starts leave it
            // unchanged.
            blackScreen.SetZ(-8);
            cameraMover.GoTo(CameraLocation.Gameplay);

            LayerManager.SetLayer(Layers.None);
            break;
		
		//Story Telling case
		case 825:
			// Story start: like a wave start but with a black fade, wave 0 and storyTelling set,
			// so the Gameplay arrival runs TellStory.
			blackScreen.SetColor(Color.black);

			storyTelling = true;
            justMinigame = false;
            Main.minigames.IsActive = false;

            GameplayFlow.Main.ChosenWave = false;

            GameplayFlow.Main.LastMinigamesState = false;
            
            Gameplay.Main.UnlockBroomStick();

            hud.MinigameSignsIsOut = false;
            
            GameplayFlow.Main.SetWaveIndex(0);


            for (int i = 0; i < 5; i++)
            {
                if (levels[i].LevelState == LevelState.AllPassed)
                {
                    levels[i].DisapearSignsImmediately();
                }
            }

            if (hud.HeartsRemains < 1)
            {
                hud.HeartsRemains = 1;
            }

            PauseMusic();
		    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);

            minigames.NoTutorials();

            cameraMover.GoTo(CameraLocation.Gameplay);

            LayerManager.SetLayer(Layers.None);
            break;
		
		//Tutorials Case
		case 826:
			// Tutorial start: it differs from a wave start only in ChosenWave false, wave 0 and no
			// SetZ call.
			blackScreen.SetDefaultColor();
		
            storyTelling = false;
            justMinigame = false;
            Main.minigames.IsActive = false;

            GameplayFlow.Main.ChosenWave = false;

            GameplayFlow.Main.LastMinigamesState = false;
            
            Gameplay.Main.UnlockBroomStick();

            hud.MinigameSignsIsOut = false;
            
            GameplayFlow.Main.SetWaveIndex(0);


            for (int i = 0; i < 5; i++)
            {
                if (levels[i].LevelState == LevelState.AllPassed)
                {
                    levels[i].DisapearSignsImmediately();
                }
            }

            if (hud.HeartsRemains < 1)
            {
                hud.HeartsRemains = 1;
            }

            PauseMusic();
		    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);

        	minigames.NoTutorials();	
			
            cameraMover.GoTo(CameraLocation.Gameplay);

            LayerManager.SetLayer(Layers.None);
            break;
        // Three hidden buttons feed the tap-sequence reader in Cheat.
        case 901:
            Cheat(1);
            break;
        case 902:
            Cheat(2);
            break;
        case 903:
            Cheat(3);
            break;
        //hit witch achieve
        case 904:
            UnlockAchivement(AchievementIDs.HitWitch);
		
            witch.Fall();
            break;
			
		//Store
		case 905:
			
			// Taps are ignored while the store is animating or unresponsive.
			if(store.Unresponsible || store.Moving)
				return;
			
			if(introducer.Introducing)
			{
				introducer.StoreTapped();	
			}
	
			// Opening the store skips the current end tablet's counting and pushes the tablet up.
			// A tap while the store is shown closes it through StoreClosed.
			if(!store.IsInScene)
			{
	            // Pulling the completed game tablet
				if( minigames.IsActive )
				{
					endminigameTablet.SkipCounting();
					endminigameTablet.GoUp();
				}
				else
				{
		            endWaveTablet.SkipCounting();
		            endWaveTablet.GoUp();
				}
				store.ComeIn();
	            hud.JumpInForStore();
			}
			else
			{
				StoreClosed();
			}
			
			break;
			
			
		// broomstick minigame
		case 1001:
		case 1002:
		case 1003:
		case 1004:
		case 1005:
			// IDs 1001 to 1004 map to MiniGameType values 0 to 3 through ID - 1001, and 1005 maps
			// to BroomStick.
			if( ev.ID == 1005 )
			{
				justMinigameType = MiniGameType.BroomStick;
			}
			else
			justMinigameType = (MiniGameType) ( ev.ID - 1001 );
			
			GotoMinigame();
			
			break;
			
			
		case 1006:
			
			break;
				
				
		case 1007:
			// Replays GotoMinigame with whatever justMinigameType the last 1001 to 1005 tap set.
			GotoMinigame();

			break;

        }
    }

    /// <summary>
    /// Wipes progress: statistics, achievements, the FbAndRate flag, every wave's high scores,
    /// level states, inventory, cash and coins. It then rechecks the minigame tablet against the
    /// reset achievements.
    /// </summary>
    private void ResetGame()
    {
        ResetScore();
        achievments.ResetSavedData();
        PlayerPrefs.SetInt("FbAndRate", 0);
        store.ExamineRateAndFb();
        foreach (Assets.Scripts.MyScripts.WaveDetails waveDetails in GameplayFlow.Main.waves)
            waveDetails.ResetHighscores();
        // All five levels become Locked and FirstOpenWave returns to 0, which the level-sign
        // handler treats as a new game.
        for (int i = 0; i < 5; i++)
            levels[i].ChangeStateTo(LevelState.Locked);
        Level.FirstOpenWave = 0;
        // Each of the four items is hidden with zero stock, and the inventory is saved.
        hud.inventory.SetItemVisible(InventoryItem.Bomb, false);
        hud.inventory.SetItemVisible(InventoryItem.Color, false);
        hud.inventory.SetItemVisible(InventoryItem.Ice, false);
        hud.inventory.SetItemVisible(InventoryItem.Wind, false);
        hud.inventory.SetRemainingItem(InventoryItem.Bomb, 0);
        hud.inventory.SetRemainingItem( InventoryItem.Color, 0);
        hud.inventory.SetRemainingItem(InventoryItem.Ice, 0);
        hud.inventory.SetRemainingItem(InventoryItem.Wind, 0);
        hud.inventory.SaveLevelHUD();
        hud.inventory.ItemsHitted = 0;

        SetCash( 0 );
        SetCoins( 0 );
    	 
        CheckForMinigames();
    }

    private void OpenTillIntroItem(int itemIndex)
    {
        ResetGame();
        switch (itemIndex)
        {
            case 0:
                levels[0].ChangeStateTo(LevelState.AllPassed);
                levels[1].ChangeStateTo(LevelState.Unlocked);
                levels[2].ChangeStateTo(LevelState.Locked);
                levels[3].ChangeStateTo(LevelState.Locked);
                levels[4].ChangeStateTo(LevelState.Locked);
                Level.FirstOpenWave = 12;
                Level.MinigameAdvanced = true;
                break;
            case 1:
                levels[0].ChangeStateTo(LevelState.AllPassed);
                levels[1].ChangeStateTo(LevelState.Unlocked);
                levels[2].ChangeStateTo(LevelState.Locked);
                levels[3].ChangeStateTo(LevelState.Locked);
                levels[4].ChangeStateTo(LevelState.Locked);
                Level.FirstOpenWave = 12;
                Level.MinigameAdvanced = false;
                break;
            case 2:
                levels[0].ChangeStateTo(LevelState.AllPassed);
                levels[1].ChangeStateTo(LevelState.Unlocked);
                levels[2].ChangeStateTo(LevelState.Locked);
                levels[3].ChangeStateTo(LevelState.Locked);
                levels[4].ChangeStateTo(LevelState.Locked);
                Level.FirstOpenWave = 17;
                Level.MinigameAdvanced = true;
                break;
            case 3:
                levels[0].ChangeStateTo(LevelState.AllPassed);
                levels[1].ChangeStateTo(LevelState.AllPassed);
                levels[2].ChangeStateTo(LevelState.Unlocked);
                levels[3].ChangeStateTo(LevelState.Locked);
                levels[4].ChangeStateTo(LevelState.Locked);
                Level.FirstOpenWave = 21;
                Level.MinigameAdvanced = true;
                break;
        }
    }
    private void OpenTillDevilBadSpider()
    {
        levels[0].ChangeStateTo(LevelState.AllPassed);
        levels[1].ChangeStateTo(LevelState.Unlocked);
        levels[2].ChangeStateTo(LevelState.Locked);
        levels[3].ChangeStateTo(LevelState.Locked);
        levels[4].ChangeStateTo(LevelState.Locked);
        Level.FirstOpenWave = 15;
        Level.MinigameAdvanced = true;
    }
    private void OpenTillFirstMinigame()
    {
        levels[0].ChangeStateTo(LevelState.Unlocked);
        levels[1].ChangeStateTo(LevelState.Locked);
        levels[2].ChangeStateTo(LevelState.Locked);
        levels[3].ChangeStateTo(LevelState.Locked);
        levels[4].ChangeStateTo(LevelState.Locked);
        Level.FirstOpenWave = 9;
    }

    /// <summary>
    /// Cheat target: levels 0 to 3 completed and level 4 unlocked, each item visible with at least
    /// 3 in stock (higher counts are kept), and FirstOpenWave set to 48.
    /// </summary>
    private void OpenAllLevels()
    {
        levels[0].ChangeStateTo(LevelState.AllPassed);
        levels[1].ChangeStateTo(LevelState.AllPassed);
        levels[2].ChangeStateTo(LevelState.AllPassed);
        levels[3].ChangeStateTo(LevelState.AllPassed);
        levels[4].ChangeStateTo(LevelState.Unlocked);
        hud.inventory.SetItemVisible(InventoryItem.Bomb, true);
        hud.inventory.SetItemVisible(InventoryItem.Ice, true);
        hud.inventory.SetItemVisible(InventoryItem.Wind, true);
        hud.inventory.SetItemVisible(InventoryItem.Color, true);
        hud.inventory[InventoryItem.Bomb] = Mathf.Max(hud.inventory[InventoryItem.Bomb], 3);
        hud.inventory[InventoryItem.Ice] = Mathf.Max( hud.inventory[InventoryItem.Ice], 3 );
        hud.inventory[InventoryItem.Wind] = Mathf.Max(hud.inventory[InventoryItem.Wind], 3);
        hud.inventory[InventoryItem.Color] = Mathf.Max(hud.inventory[InventoryItem.Color], 3);
        hud.inventory.SaveLevelHUD();

        Level.FirstOpenWave = 48;
    }
	
	public int RestartsForLoseCount
	{
		get
		{
			return restartsForLoseCount;
		}
	}
	
    /// <summary>
    /// Return from a minigame started by GotoMinigame. cameraMoving is false, so the dark callback
    /// stays in place and only restarts the menu music.
    /// </summary>
    public void BackToMainMenuFromMinigame()
    {
		if(introducer.Introducing)
		{
			introducer.Deactivate();
		}
		
		if( !lightsManager.IsLightsInNormalsize )
		{
			lightsManager.ReduceLightsSize();
		}
		
		
		minigames.DeactivateCounter();
		minigamesManager.Refresh();
		StopJeerJeer();
		LayerManager.SetLayer(Layers.None);
        cameraMoving = false;
        blackScreen.SetZ(-5);
        // The rest of the teardown happens in GetDarkForReturnToMainMenu once the screen is fully
        // dark.
        blackScreen.GetDark(1, GetDarkForReturnToMainMenu);
    }
	
	public void BackToMainMenu()
    {
		if(introducer.Introducing)
		{
			introducer.Deactivate();
		}
		
		if( !lightsManager.IsLightsInNormalsize )
		{
			lightsManager.ReduceLightsSize();
		}
		minigames.DeactivateCounter();
		StopJeerJeer();
		LayerManager.SetLayer(Layers.None);
        // cameraMoving true makes GetDarkForReturnToMainMenu send the camera to Menu.
        cameraMoving = true;
        blackScreen.SetZ(-5);
        blackScreen.GetDark(1, GetDarkForReturnToMainMenu);
    }

    /// <summary>
    /// Starts a minigame outside the level flow. FirstTimeOfMinigameAppearance returns a combined
    /// index of level times 10 plus wave; for example, 23 is level 2, wave 3.
    /// </summary>
    private void GotoMinigame()
    {
        justMinigame = true;
        int first = GameplayFlow.Main.FirstTimeOfMinigameAppearance(justMinigameType);
        levelIndex = first / 10;
		GameplayFlow.Main.SetWaveIndex(first % 10);
        PauseMusic();
        SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);
        cameraMover.cameraEffectOn = false;
        // After the fade, Blacekd jumps straight to the Gameplay arrival without a camera move.
        Main.blackScreen.GetDark(1,Blacekd);
        LayerManager.SetLayer(Layers.None);
    }
    private void Blacekd()
    {
        ScreenIsDark(true);
        CameraMovingFinished(CameraLocation.Gameplay);
    }


    public bool JustMinigame
    {
        get
        {
            return justMinigame;
        }
    }
     

    public void PlayJeerJeerIfStop()
    {
        if (Gameplay.Main.enabled && Gameplay.Main.Paused)
            PlayJeerJeerAfterABreak();
    }

    /// <summary>
    /// The delay is HUDComingTime plus 2 seconds. A StopJeerJeer in between clears
    /// jeerjeerMustPlay, so the pending timer does nothing.
    /// </summary>
    public void PlayJeerJeerAfterABreak()
    {
        jeerjeerMustPlay = true;
        Timer.Main.Set(Settings.Main.HUDComingTime + 2, PlayJeerJeer);
    }

    public void StopJeerJeer()
    {
        jeerjeerMustPlay = false;
        SharedManager.SoundManager.FadeStopMusic((int)BackGroundMusic.JeerJeer);
    }

    void PlayJeerJeer()
    {
        // Plays only if no stop came in and the pause menu is still the current layer.
        if (jeerjeerMustPlay && LayerManager.CurrnetLayer == Layers.PauseMenu)
        {
            SharedManager.SoundManager.FadePlayMusic((int)BackGroundMusic.JeerJeer, 10);
        }
    }

    bool jeerjeerMustPlay = false;

    /// <summary>
    /// Gameplay Cheats
    /// </summary>
    /// <param name="cheatIndex">
    /// A <see cref="System.Int32"/>
    /// </param>
    #region Cheat
    private void Cheat(int cheatIndex)
    {
        // Each of the three buttons has its own sound, counting up from CheatA.
        SharedManager.SoundManager.PlaySFXSound( GameSoundIndexes.CheatA + (cheatIndex-1) );

        // A tap more than CHEAT_TIME_INTERVAL (1 s) after the previous one resets the sequence,
        // and that tap starts a new run.
        float diff = Time.time - lastCheatTime;
        if (diff <= CHEAT_TIME_INTERVAL)
        {
            // Repeats of the same button raise cheatNumber and test the finished runs plus the
            // current one; for example, seven quick taps on button 1 test A2 up to A7.
            if (cheatIndex == lastCheatIndex)
            {
                cheatNumber++;
                if (AnalyseCheat(cheatText + CheatLetter(cheatIndex) + cheatNumber.ToString()))
                    ResetCheats();
            }
            else
            {
                // A different button closes the previous run into cheatText, for example A7, and
                // starts a new run at 1. A7B4C3 therefore takes 7, then 4, then 3 quick taps.
                cheatText += (CheatLetter(lastCheatIndex) + cheatNumber.ToString());
                cheatNumber = 1;
                if (AnalyseCheat(cheatText))
                    ResetCheats();

            }
        }
        else
        {
            ResetCheats();
        }
        // Recorded even after a reset, so the tap that reset becomes the first tap of the next
        // run.
        lastCheatTime = Time.time;
        lastCheatIndex = cheatIndex;

    }
    readonly float CHEAT_TIME_INTERVAL = 1;
    private string CheatLetter(int cheatIndex)
    {
        switch (cheatIndex)
        {
            case 1:
                return "A";
            case 2:
                return "B";
            case 3:
                return "C";
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs the effect of a known sequence, plays the jingle and returns true, after which Cheat
    /// resets the reader. B32 needs 32 quick taps on button 2 from a fresh start.
    /// </summary>
    private bool AnalyseCheat(string cheatText)
    {
        bool result = false;
        switch (cheatText)
        {
            case "A7B4C3":
                OpenAllLevels();
                result = true;
                break;
            case "A4B4C4":
                int cash = GetCash();
                // Adds 10 to the saved cash.
                SetCash(cash + 10);
                result = true;
                break;
            case "A5B6C4":
                UnlockAchivement( AchievementIDs.AllEvilsMinigameUnlocked );
                UnlockAchivement( AchievementIDs.AllStarsMinigameUnlocked );
                UnlockAchivement( AchievementIDs.CandyMinigameUnlocked );
                UnlockAchivement( AchievementIDs.NoBroomStickMinigameUnlocked );
                UnlockAchivement( AchievementIDs.SwitchLightsMinigameUnlocked );

                // Rechecks the minigame tablet so it appears at once.
                CheckForMinigames();
                result = true;
                break;
            case "A7B7C7":
                hiddenCreditsPage.ComeIn();
                result = true;
                break;
            case "B32":
                UnlockAchivement(AchievementIDs.ForHardCoresOnly);
                result = true;
                break;
        }
        if (result)
            PLayDada();

        return result;
    }

    private void PLayDada()
    {
        SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.DadaHuhuh);
    }

    private void ResetCheats()
    {
        cheatText = string.Empty;
        cheatNumber = 1;
        lastCheatIndex = 0;
    }
    #endregion

    string cheatText = string.Empty;
    int cheatNumber = 1;
    int lastCheatIndex = 0;
    float lastCheatTime = 0;

    /// <summary>
    /// Unlocking level 1 also unlocks ItIsAStart. This passes no callback and true, whereas
    /// _UnLockLevel passes a callback and false.
    /// </summary>
    public void UnLockLevel(int levelIndex)
    {
        if (levelIndex == 1)
            Main.UnlockAchivement(AchievementIDs.ItIsAStart);
        levels[levelIndex].UnLock(null, true);
    }
	
	public void UnlockGame()
	{
		if( !SharedManager.main.isFullVersion )
		{
			SharedManager.main.isFullVersion = true;
	        // GameLocked 2 is what Start checks to unlock again on later launches.
	        PlayerPrefs.SetInt("GameLocked",2);
		}
		
		// Hiding the banner and updating the tablets run even when the game was already full.
		AdmobAgent.instance.SetBannerStatus(AdBannerName,false);
		
		endofliteversiontablet.GameUnlocked();
		
		buyBanner.GameUnlocked();
	}

    private void _UnLockLevel(Lock.breakingFinished finishMethod, int levelIndex)
    {
        levels[levelIndex].UnLock(finishMethod, false);
    }

    /// <summary>
    /// Fades to black; GetDarkForReturnToLevelSelect tears down the level and moves the camera.
    /// </summary>
    public void BackToLevelSelect()
    {
        LayerManager.SetLayer(Layers.None);
        blackScreen.SetZ(-5);
        blackScreen.GetDark(1, GetDarkForReturnToLevelSelect);
    }

	/// <summary>
	/// Fills the wave-tablet column for the current level. Tablets are walked in order while
	/// waveIndex counts real waves: a minigame tablet is placed before a wave whose combined index
	/// (level times 10 plus wave) has one, and that same wave follows on the next tablet.
	/// </summary>
	public void LoadDataOnTablets()
	{
		int waveIndex = 0;
		MiniGameType minigame;
		bool minigameFinded = false;
		bool minigameMessageDestroyed = false;
		// Index of the first tablet hidden after a minigame. It stays at the array length when
		// none is hidden and feeds the scroll height.
		int minigameMessageIndex = waveDetailsTablet.Length;
		
		//story arrow
		int firstWave = 0;
		
        // Story
        if (levelIndex == 0)
        {
			waveDetailsTablet[0].ActivateAsStory();
			waveDetailsTablet[0].ID = 825;
			
			waveDetailsTablet[1].ActivateAsTutorials();
			waveDetailsTablet[1].ID = 826;
			
			// Level 0 uses tablets 0 and 1 for story (825) and tutorials (826), so its waves start
			// at tablet 2.
			firstWave = 2;
        }
		
		bool disableLastMinigame = false;
		
		if( levelIndex == 4 )
		{
			// On level 4 the final minigame gets tablet 13 once FirstOpenWave passes 49, or
			// reaches 49 with MinigameAdvanced.
			if( Level.FirstOpenWave > 49 || ( Level.FirstOpenWave == 49 && Level.MinigameAdvanced ) )
			{
				// We have a minigame here...
				disableLastMinigame = true;
			}
		}
		
		for (int i = firstWave; i < waveDetailsTablet.Length; i ++)
		{
			// minigameFinded stops a second check for the same waveIndex, which does not advance
			// on a minigame tablet; without it the same minigame would fill every following
			// tablet.
			if (!minigameFinded && minigames.CheckForMiniGame(levelIndex * 10 + waveIndex, out minigame))
			{
				minigameFinded = true;

				waveDetailsTablet[i].ActivateAsMinigame(minigame , levelIndex*10+waveIndex);
				// Minigame tablets get the wave's ID plus 1000; for example, wave 3 gives 1804,
				// which the UI handler maps back to wave 3.
				waveDetailsTablet[i].ID = 801 + waveIndex + 1000;
			}
			else if (waveIndex == 9 && minigameFinded)
			{
				// Once a minigame is found at waveIndex 9, this tablet and every later one are
				// hidden, since neither waveIndex nor the flag changes again. The first hidden
				// index is kept.
				if (!minigameMessageDestroyed)
				{
					minigameMessageDestroyed = true;
					minigameMessageIndex = i;
				}
				waveDetailsTablet[i].SetActiveRecursively(false);
			}
	        else
	        {
		        // Regular tablets load the wave's saved data, take ID 801 plus waveIndex, and
		        // advance waveIndex.
		        minigameFinded = false;
	            GameplayFlow.Main.waves[levelIndex * 10 + waveIndex].LoadFromDisk();
		        waveDetailsTablet[i].Activate(levelIndex, waveIndex, GameplayFlow.Main.waves[levelIndex * 10 + waveIndex]);
	            waveDetailsTablet[i].ID = 801 + waveIndex;
	            waveIndex++;
	        }
	        // Scroll height grows by 115 for each tablet past 10, up to the first hidden one; for
	        // example, hiding from tablet 13 gives 900 + 3 * 115 = 1245, or 1360 with the final
	        // minigame. It is set on every pass, and the last pass wins.
	        int height = minigameMessageIndex - 10;

			if( disableLastMinigame )
			{
				SetWavesTabletHeight(1015 + height * 115);
			}
			else
			{
		        SetWavesTabletHeight( 900 + height * 115 );
			}
		}
		
		// last minigame
		if( disableLastMinigame )
		{
			// Reactivates tablet 13 as the final minigame at combined index 49 with ID 1811, which
			// the UI handler turns into wave 10.
			waveDetailsTablet[13].SetActiveRecursively(true);
			waveDetailsTablet[13].ActivateAsMinigame(MiniGameType.Final,49);
	        			
			waveDetailsTablet[13].ID = 801+10 + 1000;
		}

        // Points
        if (CurrentLevel.LevelState == LevelState.Unlocked)
        {
			// Unlocked level: point at the tablet just before the first locked or inactive one,
			// for example tablet 5 when the first locked is 6. If there is none, point at the last
			// tablet. If tablet 0 is locked, the result is -1, which points at none.
			int firstUnPointingLevel = 0;
            bool pointterIsSetted = false;
			for( firstUnPointingLevel = 0; firstUnPointingLevel < waveDetailsTablet.Length; firstUnPointingLevel ++ )
			{
				if( waveDetailsTablet[firstUnPointingLevel].IsLocked || !waveDetailsTablet[firstUnPointingLevel].IsActive  )
				{
					ShowWaveDetailsTabletNumber(firstUnPointingLevel - 1);
					pointterIsSetted = true;
					break;
				}
			}
			
            if (!pointterIsSetted)
            {
				ShowWaveDetailsTabletNumber(firstUnPointingLevel - 1);
            }
        }
        else if (CurrentLevel.LevelState == LevelState.AllPassed)
        {
            int firstNotThreeStarWave = -1;
            // Completed level: only waves 0 to 8 are checked for fewer than 3 best stars. If all
            // have 3, nothing is pointed and the column scrolls to the top.
            for (int i = 0; i < 9; i++)
            {
                if (GameplayFlow.Main.waves[levelIndex * 10 + i].BestStars < 3)
                {
                    firstNotThreeStarWave = levelIndex * 10 + i;
                    break;
                }
            }
            if (firstNotThreeStarWave == -1)
            {
                ShowWaveDetailsTabletNumber(-1);
            }
            else
            {
                // Finds the tablet showing that combined wave index. If no tablet matches, nothing
                // is pointed or scrolled.
                for (int i = 0; i < waveDetailsTablet.Length; i++)
                {
                    if (waveDetailsTablet[i].WaveIndex == firstNotThreeStarWave)
                    {
                        ShowWaveDetailsTabletNumber(i);
                        break;
                    }
                }
            }
        }
    }
	
	public int TotalStarsCollected
    {
        get{ return collectedBronzeStar+collectedGoldenStar+collectedSilverStar; }
    }
    
	public int TotalStarsLost
    {
        get{ return lostBronzeStar+lostGoldenStar+lostSilverStar; }
    }

    /// <summary>
    /// Gifts and champagnes delivered, summed.
    /// </summary>
    public int TotalGiftsDelivered
    {
        get{ return giftsDelivered+champagnesDelivered; }
    }

    public int TotalGiftsLost
    {
        // Escaped and wrong deliveries of both kinds, summed.
        get{ return giftEscaped+giftsWrong+champagneEscaped+champagnesWrong; }
    }

    public int TotalBadSpidersSurvived
    {
        get{ return bigBadSurvived+sickBadSurvived+fastBadSurvived+normalBadSurvived; }
    }

    /// <summary>
    /// Total play time recorded at the last statistics reset.
    /// </summary>
    public float LastRestart
    {
        get { return lastRestart; }
    }

    #region Stats

    public int bigBadSurvived;
    public int bigBadKilled;
    public int sickBadKilled;
    public int normalBadSurvived;
    public int NormalBadKilled;
    public int sickBadSurvived;
    public int fastBadSurvived;
    public int fastBadKilled;
    public int candyEaten;
    public int candyEscaped;
    public int giftEaten;
    public int giftEscaped;
    public int champagneEaten;
    public int champagneEscaped;
    public int websUsed;
    public int websReachedToMaxCombo;
    public int uselessWebs;
    public int bombsUsed;
    public int iceUsed;
    public int windUsed;
    public int colorUsed;
    public int iceSpiders;
    public int bombSpiders;
    public int windSpiders;
    public int colorSpiders;
    public int collectedGoldenStar;
    public int collectedSilverStar;
    public int collectedBronzeStar;
    public int lostGoldenStar;
    public int lostSilverStar;
    public int lostBronzeStar;
    public int victoryWaves;
    public int losedWaves;
    public int itemsPurchased;
    public int giftsDelivered;
    public int giftsWrong;
    public int champagnesDelivered;
    public int champagnesWrong;
    public float fastestWave;
    public float longestWave;
    /// <summary>
    /// Minigame play flags. They are created in LoadScores and stored as one int under
    /// MinigamesPlayed.
    /// </summary>
    public BitwiseFlag justMinigamePlayed;
    /// <summary>
    /// Play time loaded at start-up. It is not updated during the session; TimePlayed adds
    /// Time.time to it.
    /// </summary>
    private float timePlayed;
    private float musicVol;

    public int WebsReachedToMaxCombo
    {
        get
        {
            return websReachedToMaxCombo;
        }
        set
        {
            websReachedToMaxCombo = value;
            // Exact-value thresholds: WiseMan at 30 and YouKnowTheGame at 100.
            if (websReachedToMaxCombo == 30)
            {
                Main.UnlockAchivement(AchievementIDs.WiseMan);

            }
            if (websReachedToMaxCombo == 100)
            {
                Main.UnlockAchivement(AchievementIDs.YouKnowTheGame);
            }
        }
    }

    public int ColorUsed
    {
        get { return colorUsed; }
        set
        {
            // Each of the four item setters checks its own two thresholds, then the combined total
            // in CheckItemsForStat.
            colorUsed = value;
            if (colorUsed == 10)
                UnlockAchivement(AchievementIDs.Painter);
            if (colorUsed == 50)
                UnlockAchivement(AchievementIDs.Davinci);
            CheckItemsForStat();
        }
    }
    public int WindUsed
    {
        get { return windUsed; }
        set
        {
            windUsed = value;
            if (windUsed == 10)
                UnlockAchivement(AchievementIDs.WindMan);
            if (windUsed == 50)
                UnlockAchivement(AchievementIDs.MasterOfWind);
            CheckItemsForStat();
        }
    }
    public int IceUsed
    {
        get { return iceUsed; }
        set
        {
            iceUsed = value;
            if (iceUsed == 10)
                UnlockAchivement(AchievementIDs.IceMan);
            if (iceUsed == 50)
                UnlockAchivement(AchievementIDs.IceForEver);
            CheckItemsForStat();
        }
    }        
    public int BombsUsed
    {
        get { return bombsUsed; }
        set 
        {
            bombsUsed = value;
            if (bombsUsed == 10)
                UnlockAchivement(AchievementIDs.Bomber);
            if (bombsUsed == 50)
                UnlockAchivement(AchievementIDs.Terorist);
            CheckItemsForStat();
        }
    }

    /// <summary>
    /// Tests the sum of the four item counters for exactly 80 and exactly 200.
    /// </summary>
    private void CheckItemsForStat()
    {
        if (iceUsed + colorUsed + windUsed + bombsUsed == 80)
            UnlockAchivement(AchievementIDs.ItemGuy);
        if (iceUsed + colorUsed + windUsed + bombsUsed == 200)
            UnlockAchivement(AchievementIDs.ItemGod);
    }

    public int ItemsPurchased
    {
        get { return itemsPurchased; }
        set
        {
            itemsPurchased = value;
            // Purchase thresholds 10, 25 and 100, each matched exactly.
            if (itemsPurchased == 10)
                UnlockAchivement(AchievementIDs.RegularCustomer);
            if (itemsPurchased == 25)
                UnlockAchivement(AchievementIDs.GoodCustomer);
            if (itemsPurchased == 100)
                UnlockAchivement(AchievementIDs.StoreOwner);
        }

    }

    public int ChampagneEaten
    {
        get { return champagneEaten; }
        set
        {
            champagneEaten = value;
            // Both the gift and champagne setters re-test the combined eaten total.
            CheckGiftAndChampagneStat();
        }
    }
    public int GiftEaten
    {
        get { return giftEaten; }
        set
        {
            giftEaten = value;
            CheckGiftAndChampagneStat();
        }
    }

    /// <summary>
    /// Sums the best points over every wave in GameplayFlow.
    /// </summary>
    public int TotalScores
    {
        get
        {
            int res = 0;
            foreach (WaveDetails wd in GameplayFlow.Main.waves)
            {
                res += wd.BestPoints;
            }
            return res;
        }
    }

    private void CheckGiftAndChampagneStat()
    {
        // Combined eaten total thresholds: exactly 20, 200 and 1000.
        if (giftEaten + champagneEaten == 20)
            UnlockAchivement(AchievementIDs.PoliteGuest);
        if (giftEaten + champagneEaten == 200)
            UnlockAchivement(AchievementIDs.GenerousGuest);
        if (giftEaten + champagneEaten == 1000)
            UnlockAchivement(AchievementIDs.PartyOwner);
    }

    public int FastBadKilled
    {
        get
        {
            return fastBadKilled;
        }
        set
        {
            fastBadKilled = value;
            // Samurai unlocks at exactly 120 fast kills.
            if (fastBadKilled == 120)
                UnlockAchivement(AchievementIDs.Samurai);
        }
    }
    public int BadSurvived 
    {
    	get{ return 0; }
    }

    /// <summary>
    /// Session time plus the total loaded at start-up. For example, 100 s loaded and Time.time at
    /// 30 gives 130; saving again at 60 gives 160, because timePlayed itself stays 100.
    /// </summary>
    public float TimePlayed
    {
        get
        {
            return Time.time + timePlayed;
        }
    }

    private void ResetScore()
    {

        // Records total play time before the counters are cleared.
        lastRestart = TimePlayed;
        // GoodHappySpiders goes through its setter with 0, which matches no threshold; the other
        // counters are plain fields.
        itemsPurchased = sickBadSurvived = sickBadKilled = fastBadKilled = fastBadSurvived = NormalBadKilled = normalBadSurvived = bigBadKilled = bigBadSurvived =
            goodSadSpiders = GoodHappySpiders = candyEaten = candyEscaped = giftsWrong = giftsDelivered = giftEscaped = giftEaten = champagnesWrong = champagnesDelivered =
            champagneEscaped = champagneEaten = websUsed = websReachedToMaxCombo = uselessWebs = colorSpiders = windSpiders = bombSpiders = iceSpiders =
            colorUsed = windUsed = iceUsed = bombsUsed = lostBronzeStar = lostSilverStar = lostGoldenStar = collectedBronzeStar = collectedSilverStar =
            collectedGoldenStar = victoryWaves = losedWaves = 0;
        fastestWave = longestWave = 0;

        // Needs justMinigamePlayed, which only LoadScores creates.
        justMinigamePlayed.FromInt(0);

        SaveScores();
    }

    /// <summary>
    /// Writes each counter under its own PlayerPrefs key. LoadScores must use the same keys,
    /// including their mixed capitalisation, such as WindUsed and windUsed.
    /// </summary>
    public void SaveScores()
    {

        PlayerPrefs.SetInt("GoodHappySpiders", GoodHappySpiders);
        PlayerPrefs.SetInt("GoodSadSpiders", goodSadSpiders);

        PlayerPrefs.SetInt("BigbadSurvived", bigBadSurvived);
        PlayerPrefs.SetInt("BigbadKilled", bigBadKilled);

        PlayerPrefs.SetInt("SickbadKilled", sickBadKilled);
        PlayerPrefs.SetInt("SickbadSurvived", sickBadSurvived);

        PlayerPrefs.SetInt("normalBadSurvived", normalBadSurvived);
        PlayerPrefs.SetInt("NormalBadKilled", NormalBadKilled);

        PlayerPrefs.SetInt("fastBadSurvived", fastBadSurvived);
        PlayerPrefs.SetInt("fastBadKilled", fastBadKilled);

        PlayerPrefs.SetInt("candyEaten", candyEaten);
        PlayerPrefs.SetInt("candyEscaped", candyEscaped);

        PlayerPrefs.SetInt("champagneEaten", champagneEaten);
        PlayerPrefs.SetInt("champagneEscaped", champagneEscaped);
        PlayerPrefs.SetInt("champagnesDelivered", champagnesDelivered);
        PlayerPrefs.SetInt("champagnesWrong", champagnesWrong);

        PlayerPrefs.SetInt("giftEaten", giftEaten);
        PlayerPrefs.SetInt("giftEscaped", giftEscaped);
        PlayerPrefs.SetInt("giftsDelivered", giftsDelivered);
        PlayerPrefs.SetInt("giftsWrong", giftsWrong);

        PlayerPrefs.SetInt("websUsed", websUsed);
        PlayerPrefs.SetInt("websReachedToMaxCombo", websReachedToMaxCombo);
        PlayerPrefs.SetInt("uselessWebs", uselessWebs);

        PlayerPrefs.SetInt("bombsUsed", bombsUsed);
        PlayerPrefs.SetInt("iceUsed", iceUsed);
        PlayerPrefs.SetInt("WindUsed", windUsed);
        PlayerPrefs.SetInt("ColorUsed", colorUsed);

        PlayerPrefs.SetInt("bombSpiders", bombSpiders);
        PlayerPrefs.SetInt("IceSpiders", iceSpiders);
        PlayerPrefs.SetInt("WindSpiders", windSpiders);
        PlayerPrefs.SetInt("ColorSpiders", colorSpiders);

        PlayerPrefs.SetInt("ItemsPurchased", itemsPurchased);

        PlayerPrefs.SetInt("collectedGoldenStar", collectedGoldenStar);
        PlayerPrefs.SetInt("collectedSilverStar", collectedSilverStar);
        PlayerPrefs.SetInt("collectedBronzeStar", collectedBronzeStar);
        PlayerPrefs.SetInt("lostGoldenStar", lostGoldenStar);
        PlayerPrefs.SetInt("lostSilverStar", lostSilverStar);
        PlayerPrefs.SetInt("lostBronzeStar", lostBronzeStar);

        PlayerPrefs.SetInt("victoryWaves", victoryWaves);
        PlayerPrefs.SetInt("losedWaves", losedWaves);

        PlayerPrefs.SetFloat("fastestWave", fastestWave);
        PlayerPrefs.SetFloat("longestWave", longestWave);
        // Saves the running total, not the loaded value, so play time accumulates across sessions.
        PlayerPrefs.SetFloat("timePlayed", TimePlayed );
        PlayerPrefs.SetFloat("lastRestart", lastRestart);

        PlayerPrefs.SetInt("MinigamesPlayed", justMinigamePlayed.ToInt());
    }


    /// <summary>
    /// Reads each counter back. Missing keys give 0, as the PlayerPrefs getters default to 0.
    /// </summary>
    private void LoadScores()
    {

        // Loaded through its setter. A saved value equal to a threshold calls UnlockAchivement,
        // which reports only achievements still locked.
        GoodHappySpiders = PlayerPrefs.GetInt("GoodHappySpiders");
        goodSadSpiders = PlayerPrefs.GetInt("GoodSadSpiders");

        bigBadSurvived = PlayerPrefs.GetInt("BigbadSurvived");
        bigBadKilled = PlayerPrefs.GetInt("BigbadKilled");

        sickBadKilled = PlayerPrefs.GetInt("SickbadKilled");
        sickBadSurvived = PlayerPrefs.GetInt("SickbadSurvived");

        normalBadSurvived = PlayerPrefs.GetInt("normalBadSurvived");
        NormalBadKilled = PlayerPrefs.GetInt("NormalBadKilled");

        fastBadSurvived = PlayerPrefs.GetInt("fastBadSurvived");
        fastBadKilled = PlayerPrefs.GetInt("fastBadKilled");

        candyEaten = PlayerPrefs.GetInt("candyEaten");
        candyEscaped = PlayerPrefs.GetInt("candyEscaped");

        itemsPurchased = PlayerPrefs.GetInt("ItemsPurchased");

        champagneEaten = PlayerPrefs.GetInt("champagneEaten");
        champagneEscaped = PlayerPrefs.GetInt("champagneEscaped");
        champagnesDelivered = PlayerPrefs.GetInt("champagnesDelivered");
        champagnesWrong = PlayerPrefs.GetInt("champagnesWrong");

        giftEaten = PlayerPrefs.GetInt("giftEaten");
        giftEscaped = PlayerPrefs.GetInt("giftEscaped");
        giftsDelivered = PlayerPrefs.GetInt("giftsDelivered");
        giftsWrong = PlayerPrefs.GetInt("giftsWrong");

        websUsed = PlayerPrefs.GetInt("websUsed");
        websReachedToMaxCombo = PlayerPrefs.GetInt("websReachedToMaxCombo");
        uselessWebs = PlayerPrefs.GetInt("uselessWebs");

        bombsUsed = PlayerPrefs.GetInt("bombsUsed");
        iceUsed = PlayerPrefs.GetInt("iceUsed");
        windUsed = PlayerPrefs.GetInt("WindUsed");
        colorUsed = PlayerPrefs.GetInt("ColorUsed");

        bombSpiders = PlayerPrefs.GetInt("bombSpiders");
        iceSpiders = PlayerPrefs.GetInt("IceSpiders");
        windSpiders = PlayerPrefs.GetInt("WindSpiders");
        colorSpiders = PlayerPrefs.GetInt("ColorSpiders");

        collectedGoldenStar = PlayerPrefs.GetInt("collectedGoldenStar");
        collectedSilverStar = PlayerPrefs.GetInt("collectedSilverStar");
        collectedBronzeStar = PlayerPrefs.GetInt("collectedBronzeStar");
        lostGoldenStar = PlayerPrefs.GetInt("lostGoldenStar");
        lostSilverStar = PlayerPrefs.GetInt("lostSilverStar");
        lostBronzeStar = PlayerPrefs.GetInt("lostBronzeStar");

        victoryWaves = PlayerPrefs.GetInt("victoryWaves");
        losedWaves = PlayerPrefs.GetInt("losedWaves");

        fastestWave = PlayerPrefs.GetFloat("fastestWave");
        longestWave = PlayerPrefs.GetFloat("longestWave");

        timePlayed = PlayerPrefs.GetFloat("timePlayed");
        lastRestart = PlayerPrefs.GetFloat("lastRestart");

        // The flag object is created here, so ResetScore and SaveScores need LoadScores to have
        // run first.
        justMinigamePlayed = new BitwiseFlag();
        justMinigamePlayed.FromInt(PlayerPrefs.GetInt("MinigamesPlayed"));
    }
    #endregion

    #region ReturnToMainMenu
    float lastRestart;
    /// <summary>
    /// Runs once the screen is dark. It ends any minigame, hands control back from Gameplay, parks
    /// gameplay objects off-screen (y 1000 or x -2000), clears the level and HUD, restores the menu
    /// layers, and then fades in.
    /// </summary>
    void GetDarkForReturnToMainMenu()
    {

        ScreenIsDark(false);
		
		if (minigames.IsActive)
        {
            minigames.DeactiveCurrentMinigame();
        }

        backMenuPage.VisibleOff();
        ActivateGameController();
		
		
		hand.Deactivate();

        // These positions are where CameraMovingFinished and PauseGameplay expect the parked
        // objects to start from.
        Gameplay.Main.allPauseTransform.position = new Vector3(
                    0, 1000f, Gameplay.Main.allPauseTransform.position.z);

        Gameplay.Main.guideRopeTransform.position = new Vector3(
            -2000f, 0, Gameplay.Main.guideRopeTransform.position.z);


        Gameplay.Main.temporaryRopeTransform.position = new Vector3(
            -2000f, 0, Gameplay.Main.temporaryRopeTransform.position.z);

        IceScreenTransform.position = new Vector3(-2000f, 0, IceScreenTransform.position.z);

        GameplayFlow.Main.DeactiveEveryThings();

        hud.SetZero();

        CurrentLevel.GoOutScene();

        CurrentLevel.GetHUDOutOfScene();

        lightsManager.TurnOff();

        cameraMover.Original();

        waveDetailsTabletsWeb.GoOutImmediately();

        EnableLayers();

        // Fade-in time is Duration minus gettingDarkStartAt; for example, values of 2 and 0.5 give
        // 1.5 s.
        blackScreen.LightOn(cameraMover.Duration - cameraMover.gettingDarkStartAt, null);

        LayerManager.SetLayer( Layers.MenuAndOptions );

        SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.StartGame);
        // With cameraMoving false, the camera stays where Original left it, and the menu music and
        // pumpkins start here instead.
        if (cameraMoving)
            cameraMover.GoTo(CameraLocation.Menu);
        else
        {
            PlayMusic(BackGroundMusic.Menu);
            PumpkinsStartToDance();
        }
    }

    /// <summary>
    /// Slides the pause panel back up to y 1000; EndPauseOff runs when the slide ends.
    /// </summary>
    private void PauseOff()
    {
        backMenuPage.TurnOff();
        Gameplay.Main.allPauseAnimator.MoveTo(new Vector3(
                                                  0, 1000, Gameplay.Main.allPauseTransform.localPosition.z),
                                              new ActionSetting(Settings.Main.HUDComingTime, 1, false, EaseMode.CubicInOut,
                                                                AnimatorEndAct.Nothing, EndPauseOff)
            );
    }
    private void EndPauseOff(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            Gameplay.Main.Paused = false;
            // The Gameplay layer is restored only if nothing else set a layer during the slide.
            if(LayerManager.CurrnetLayer == Layers.None)
                LayerManager.SetLayer(Layers.Gameplay);
        }
    }

    /// <summary>
    /// Same teardown as the main-menu return, without the minigame handling. It then heads to level
    /// select and refills the wave tablets.
    /// </summary>
    private void GetDarkForReturnToLevelSelect()
    {
        ScreenIsDark(false);

        backMenuPage.VisibleOff();
        ActivateGameController();
        hand.Deactivate();

        Gameplay.Main.allPauseTransform.position = new Vector3(
            0, 1000f, Gameplay.Main.allPauseTransform.position.z);

        Gameplay.Main.guideRopeTransform.position = new Vector3(
            -2000f, 0, Gameplay.Main.guideRopeTransform.position.z);


        Gameplay.Main.temporaryRopeTransform.position = new Vector3(
            -2000f, 0, Gameplay.Main.temporaryRopeTransform.position.z);

        IceScreenTransform.position = new Vector3(-2000f, 0, IceScreenTransform.position.z);

        GameplayFlow.Main.DeactiveEveryThings();

        hud.SetZero();

        CurrentLevel.GoOutScene();

        CurrentLevel.GetHUDOutOfScene();

        lightsManager.TurnOff();

        cameraMover.Original();

        EnableLayers();

        blackScreen.LightOn(cameraMover.Duration - cameraMover.gettingDarkStartAt, null);

        SharedManager.SoundManager.PlaySFXSound( GameSoundIndexes.StartGame);

        cameraMover.GoTo(CameraLocation.LevelSelect);

        LoadDataOnTablets();
    }
    #endregion


    private void TouchManager_OnScreenTouchEvent(TouchEvent e, TouchData t)
    {
        switch (e)
        {
            // Releasing a touch clears the level-sign flag.
            case TouchEvent.Detouched:
                levelSelectTouched = false;
                break;
            case TouchEvent.Moved:
                OnMoved(t);
                break;
            case TouchEvent.Touched:
                // Touches are ignored while input is blocked with layer None.
                if (LayerManager.CurrnetLayer == Layers.None)
                    return;
                // This touch belongs to a level sign; the flag is consumed and the menu return
                // below is skipped.
                if (levelSelectTouched)
                {
                    levelSelectTouched = false;
                    break;
                }
                // A tap on empty space while level select is idle closes the arrows, signs and
                // tablets and returns to the menu.
                if (cameraMover.Location == CameraLocation.LevelSelect && !cameraMover.IsActive)
                {
                    arrowsController.StopPointing();
                    for (int i = 0; i < 5; i++)
                    {
                        levels[i].StopBlinking();
                        levels[i].DisapearSigns();
                    }
                    waveDetailsTabletsWeb.GoOut();
                    cameraMover.GoTo(CameraLocation.Menu);
                    LayerManager.SetLayer(Layers.None);
                }
                break;
        }
    }

    void OnTouched(TouchData touch)
    {

    }

    void OnMoved(TouchData touch)
    {

    }

    void Update()
    {
        // Start-up sequence: after firstTime (0.1 s) the layers lift 800 units, the pumpkins dance
        // and the camera's first move begins. CameraMovingFinished later moves firstCameraMove
        // from 1 to 2.
        if (firstCameraMove == 0)
        {
            firstTime -= Time.deltaTime;
            if (firstTime <= 0)
            {
                foreach (Layer l in layers)
                {
                    l.SimpleMoveY(800);
                }
                PumpkinsStartToDance();
                cameraMover.FirstMove();
                firstCameraMove = 1;
            }
        }

        // Options-web glide: diffY shrinks by WebAcceleration each frame, so with 0.9 a release
        // speed of 10 falls below 0.5 on the 29th frame. The decay is per frame, not per second.
        if (WebAccelerating)
        {
            diffY *= WebAcceleration;
            
            SetPitch( diffY );

            proxyTransform.Translate(Vector3.up * diffY);

            // Spiders keep wrapping during the glide, just as while dragging.
            RoundWeb();

            if (Mathf.Abs(diffY) < 0.5f)
            {
                if(SharedManager.SoundManager.sfxsource[GameSoundIndexes.WebDown].isPlaying)
                    SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WebDown);
                WebAccelerating = false;
            }
        }
        // Wave-tablet glide uses the same decay, but clamps to 0 through wavesTabletHeight, which
        // pulls back any overscroll left from the drag.
        if (waveDetailsAccelerating)
        {
            diffY *= WebAcceleration;
            
            SetPitch(diffY);

            wavesProxyTransform.Translate(Vector3.up * diffY);
            
            if (wavesProxyTransform.localPosition.y < 0)
            {
                wavesProxyTransform.localPosition = new Vector3(
                    wavesProxyTransform.localPosition.x, 0, wavesProxyTransform.localPosition.z);
			}
            if (wavesProxyTransform.localPosition.y > wavesTabletHeight)
            {
                wavesProxyTransform.localPosition = new Vector3(
                    wavesProxyTransform.localPosition.x, wavesTabletHeight, wavesProxyTransform.localPosition.z);
            }

            if (Mathf.Abs(diffY) < 0.5f)
            {
                if (SharedManager.SoundManager.sfxsource[GameSoundIndexes.WebDown].isPlaying)
                    SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WebDown);
                waveDetailsAccelerating = false;
            }
        }
    }

    /// <summary>
	/// Sets the pitch of the web sound: one when {speed} equals maxPitch, lower down to 0.875 as it slows.
	/// </summary>
	/// <param name='speed'>
	/// Speed.
	/// </param>
	void SetPitch( float speed )
	{
		// maxPitch comes from the last drag move. If that move had zero length, the division below
		// is avoided and the sound stops.
		if( maxPitch == 0 )
		{
            SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WebDown);
			return;
		}
		float diff = Mathf.Abs(speed);
        // For example, maxPitch 20 and speed 10 give 1 - 0.5 / 8 = 0.9375.
        SharedManager.SoundManager.sfxsource[GameSoundIndexes.WebDown].pitch = 1 - (1 - diff/maxPitch)/8;
	}

    private void ShowWaveDetailsTabletNumber(int n)
    {
        float totalMoveAmout = 0;
        // Scroll offset that brings tablet n into view: n up to 1 gives 0, n of 13 or more gives
        // 1350, 2 gives 125, and others give (n - 2) * 115 + 140; for example, n 5 gives 485.
        if (n <= 1)
            totalMoveAmout = 0;
        else if (n >= 13)
            totalMoveAmout = 1350;
        else if (n == 2) totalMoveAmout = 125;
        else
            totalMoveAmout = (n - 2) * 115 + 125 + 15;

        // Only tablet n points; n -1 stops all of them.
        for (int j = 0; j < waveDetailsTablet.Length; j++)
        {
            if (j == n)
            {
                waveDetailsTablet[j].Point();
            }
            else
            {
                waveDetailsTablet[j].StopPointing();
            }
        }
		
		wavesProxyTransform.localPosition = new Vector3(wavesProxyTransform.localPosition.x,totalMoveAmout,wavesProxyTransform.localPosition.z);
    }

    /// <summary>
    /// Drag state shared by the options rope and the wave-tablet rope: the last touch point,
    /// whether a move happened, the two glide flags and the per-event distance diffY.
    /// </summary>
    private Vector2 draggingPos;
    private bool dragging = false;
    private bool WebAccelerating = false;
    private bool waveDetailsAccelerating = false;
    private float diffY = 0;
    private float totalOptionsMove = 0;

	#region Rope web touch manager
    /// <summary>
    /// Set to the absolute diffY of the last drag move; SetPitch divides by it.
    /// </summary>
    float maxPitch = 1;
	
    /// <summary>
    /// Drags the options-web proxy by the vertical finger movement since the last event and keeps
    /// the spiders looping. Letting go after a move hands diffY to the decaying glide in Update.
    /// </summary>
    public void AButtonTouched(TouchColliderEvent e, TouchData touch)
    {

        switch (e)
        {
            case TouchColliderEvent.Entered:
                break;
            case TouchColliderEvent.Detouched:
            case TouchColliderEvent.Exited:
                // Only a release after movement starts a glide; a plain tap does not.
                if (dragging)
                {
                    WebAccelerating = true;
                }
                break;
            case TouchColliderEvent.Touched:
                // A new touch stops the web sound and clears the drag state.
                SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WebDown);
                dragging = false;
                draggingPos = touch.TouchPos;
                totalOptionsMove = 0f;
                break;
            case TouchColliderEvent.Moved:
                dragging = true;
                diffY = touch.TouchPos.y - draggingPos.y;
                
                // The first glide frame therefore starts at pitch 1.
                maxPitch = Mathf.Abs(diffY);

                SetPitch( diffY );

                movesToDown = diffY > 0;
                totalOptionsMove += diffY;

                // The web sound starts looping once a single move exceeds 0.5 units.
                if (Mathf.Abs(diffY) > 0.5f && !SharedManager.SoundManager.sfxsource[GameSoundIndexes.WebDown].isPlaying)
                {
                    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WebDown,true);
                }

                RoundWeb();
                proxyTransform.Translate(Vector3.up * diffY);
                draggingPos = touch.TouchPos;
                break;
        }
    }
    private void Positive(ref float n)
    {
        if (n < 0)
            n = -n;
    }
    private void Negative(ref float n)
    {
        if (n > 0)
            n = -n;
    }

    /// <summary>
    /// Scrolls the wave-tablet column with the same drag-and-glide scheme as the options rope, but
    /// with bounded travel instead of wrapping.
    /// </summary>
    public void WaveDetailsTouchMoved(TouchColliderEvent e, TouchData touch)
    {

        switch (e)
        {
            case TouchColliderEvent.Entered:
                break;
            case TouchColliderEvent.Detouched:
            case TouchColliderEvent.Exited:
                if (dragging)
                {
                    // On release outside the resting range, diffY's sign is forced to point back
                    // inside; for example, below 0 it becomes positive. Update then clamps to 0
                    // through wavesTabletHeight.
                    if (wavesProxyTransform.localPosition.y < 0 )
                    {
                        Positive(ref diffY);
                    }
                    if (wavesProxyTransform.localPosition.y > wavesTabletHeight)
                    {
                        Negative(ref diffY);
                    }
                    waveDetailsAccelerating = true;
                }
                break;
            case TouchColliderEvent.Touched:
                SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WebDown);
                // Touching stops any running glide.
                waveDetailsAccelerating = false;
                dragging = false;
                draggingPos = touch.TouchPos;
                totalOptionsMove = 0f;
                break;
            case TouchColliderEvent.Moved:
                dragging = true;
                waveDetailsAccelerating = false;
                diffY = touch.TouchPos.y - draggingPos.y;
                maxPitch = Mathf.Abs(diffY);

                SetPitch(diffY);

                totalOptionsMove += diffY;
                // Dragging allows 50 units of overscroll past each limit. diffY is trimmed so the
                // move stops at -50 or at wavesTabletDragHeight; for example, at y -30 a move of
                // -40 is cut to -20.
                if (wavesProxyTransform.localPosition.y + diffY < -50)
                {
                    diffY = -wavesProxyTransform.localPosition.y - 50;
                }
                if (wavesProxyTransform.localPosition.y + diffY > wavesTabletDragHeight)
                {
                    diffY = (-wavesProxyTransform.localPosition.y) + wavesTabletDragHeight;
                }

                if (Mathf.Abs(diffY) > 0.5f && !SharedManager.SoundManager.sfxsource[GameSoundIndexes.WebDown].isPlaying)
                {
                    SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WebDown, true);
                }

                wavesProxyTransform.Translate(Vector3.up * diffY);
                
                if (wavesProxyTransform.localPosition.y < -50)
                {
                    wavesProxyTransform.localPosition = new Vector3(
                        wavesProxyTransform.localPosition.x, -50, wavesProxyTransform.localPosition.z);
                }
                if (wavesProxyTransform.localPosition.y > wavesTabletDragHeight)
                {
                    wavesProxyTransform.localPosition = new Vector3(
                        wavesProxyTransform.localPosition.x, wavesTabletDragHeight, wavesProxyTransform.localPosition.z);
                }

                draggingPos = touch.TouchPos;
                break;
        }
    }
    #endregion


    /// <summary>
    /// Wraps spider transforms around a 2870-unit loop. Moving down, a spider at y 600 or more
    /// jumps down 2870; otherwise a spider at y -500 or less jumps up. For example, 610 becomes
    /// -2260.
    /// </summary>
    private void RoundWeb()
    {

        foreach (Transform t in optionsSpidersTransform)
        {
            if (movesToDown)
            {
                if (t.position.y >= 600)
                {
                    t.Translate(Vector3.down * 2870);
                }
            }
            else
            {
                if (t.position.y <= -500)
                {
                    t.Translate(Vector3.up * 2870);
                }
            }
        }
    }

    private bool wavesdetailsActiveState;

    /// <summary>
    /// Hides the menu scenery for gameplay and remembers whether the wave-tablet web was active, so
    /// EnableLayers restores that state instead of forcing it on.
    /// </summary>
    public void DisableLayers()
    {
        foreach (Layer l in layers)
        {
            l.Disable();
        }
        OptionsLayerTransform.gameObject.SetActiveRecursively(false);
        wavesdetailsActiveState = waveDetailsTabletsWeb.gameObject.active;
        waveDetailsTabletsWeb.SetActiveRecursively(false);
    }

    public void EnableLayers()
    {

        foreach (Layer l in layers)
        {
            l.Enable();
        }

        OptionsLayerTransform.gameObject.SetActiveRecursively(true);

        waveDetailsTabletsWeb.SetActiveRecursively(wavesdetailsActiveState);
		
		// The buy banner is disabled after the layers are re-enabled, so it stays hidden in the
		// full version.
		if( SharedManager.main.isFullVersion )
		{
			buyBanner.Disable();
		}

    }

    /// <summary>
    /// Sets each layer's target and stores the distance and whether the move heads right.
    /// MoveLayers reads both, so this must be called first.
    /// </summary>
    public void SetLayersDestination(float distanceToTarget, Vector3 direction)
    {
        foreach (Layer l in layers)
        {
            l.SetDestination(direction, distanceToTarget);
        }
        distance = distanceToTarget;
        goesRight = direction.x > 0;
    }

    public void SetLayersDestinationOnDefault()
    {
        foreach (Layer l in layers)
        {
            l.SetDestinationOnDefault();
        }
    }

    private float distance;
    private bool goesRight;

    public void MoveLayers(float amount)
    {
        foreach (Layer l in layers)
        {

            l.MoveLayer(amount);
        }
        // The options layer moves against the direction by 1.1 times amount times distance; for
        // example, amount 0.1 and distance 100 move it 11 units.
        if (goesRight)
        {
            OptionsLayerTransform.Translate(Vector3.right * distance * -(amount * 1.1f));
        }
        else
        {
            OptionsLayerTransform.Translate(Vector3.left * distance * -(amount * 1.1f));
        }
    }

    public void SimpleMoveLayers(float amount)
    {
        // Layers 0 and 1 are left in place.
        for (int i = 2; i < layers.Length; i++)
        {

            layers[i].SimpleMoveX(amount);
        }
    }
    /// <summary>
    /// Set by GetDarkForNextLevel. It changes the level-select branch of CameraMovingFinished and
    /// the HUD reset in StartAGame, and is cleared by UI event 101 and by the already-unlocked
    /// path.
    /// </summary>
    bool nextLevel = false;
    
    /// <summary>
    /// Fades to black before GetDarkForNextLevel switches levels.
    /// </summary>
    public void NextLevel()
    {
        blackScreen.SetZ(-5);
        blackScreen.GetDark(1, GetDarkForNextLevel);
    }

    private void GetDarkForNextLevel()
    {
        ScreenIsDark(false);
        waveDetailsTabletsWeb.GoOutImmediately();

        // Signs come back at once, so they are in place when the camera reaches level select.
        for (int i = 0; i < 5; i++)
            levels[i].SetUpSignsImmediately();
        Gameplay.Main.allPauseTransform.position = new Vector3(
        0, 1000f, Gameplay.Main.allPauseTransform.position.z);

        GameplayFlow.Main.DeactiveEveryThings();

        CurrentLevel.GoOutScene();

        CurrentLevel.GetHUDOutOfScene();

        lightsManager.TurnOff();

        // The finished level is marked complete before levelIndex moves on.
        CurrentLevel.ChangeStateTo(LevelState.AllPassed);
        levelIndex++;
        // FirstOpenWave rises to at least the first wave of the new level; for example, leaving
        // level 1 sets it to at least 20.
        if (Level.FirstOpenWave < levelIndex * 10)
            Level.FirstOpenWave = levelIndex * 10;
        GameplayFlow.Main.SetWaveIndex(0);

        cameraMover.Original();

        IceScreenTransform.position = new Vector3(-1000, 0, IceScreenTransform.position.z);

        EnableLayers();

        blackScreen.LightOn(cameraMover.Duration - cameraMover.gettingDarkStartAt, null);

        // The camera arrival sees nextLevel and either unlocks the new level or goes through the
        // ordinary level-select setup.
        cameraMover.GoTo(CameraLocation.LevelSelect);
        nextLevel = true;

        LayerManager.SetLayer(Layers.None);
    }

    public int setCount = 0;
    public void SetOptionsLayerTransformDefault()
    {
        // The first call shifts 186.5 left of the position captured in Start, and later calls
        // shift 373. setCount is only incremented in this method.
        setCount++;
        if (setCount == 1)
        {
            OptionsLayerTransform.position = new Vector3(
                optionsDefaultPos.x - 186.5f, optionsDefaultPos.y, optionsDefaultPos.z);
        }
        else
        {
            OptionsLayerTransform.position = new Vector3(
                optionsDefaultPos.x - 373f, optionsDefaultPos.y, optionsDefaultPos.z);
        }
    }
    private int wavesTabletHeight = 0;
    private int wavesTabletDragHeight = 0;
    #region utilities
    /// <summary>
    /// The drag limit is the resting limit plus 50, matching the 50-unit overscroll allowed at the
    /// bottom.
    /// </summary>
    public void SetWavesTabletHeight(int amount)
    {
        wavesTabletHeight = amount;
        wavesTabletDragHeight = amount + 50;
    }
    #endregion
	
	public void ResetProxyWaves()
	{
		// Scrolls the wave column back to the top.
		wavesProxyTransform.localPosition = new Vector3(wavesProxyTransform.localPosition.x,0,wavesProxyTransform.localPosition.z);
	}

    /// <summary>
    /// Maps the current minigame type to its unlock achievement by an offset from
    /// AllStarsMinigameUnlocked, so both enums must keep a matching order. BroomStick is shifted
    /// back by 2.
    /// </summary>
    public void UnlockCurrentMinigame()
    {
        int achievementIndex = (int)minigames.CurrentMinigameType;
        achievementIndex += (int)AchievementIDs.AllStarsMinigameUnlocked;
        if (minigames.CurrentMinigameType == MiniGameType.BroomStick)
            achievementIndex -= 2;
        UnlockAchivement((AchievementIDs)achievementIndex);
    }

    /// <summary>
    /// Shows the minigame tablet at its Start position when any of the AllStars, AllEvils, Candy or
    /// SwitchLights unlock achievements is held; otherwise it parks the tablet at x -2000.
    /// </summary>
    public void CheckForMinigames()
    {
        bool unLock =
                achievments.isAchievementUnlocked(AchievementIDs.AllStarsMinigameUnlocked) ||
                achievments.isAchievementUnlocked(AchievementIDs.AllEvilsMinigameUnlocked) ||
                achievments.isAchievementUnlocked(AchievementIDs.CandyMinigameUnlocked) ||
                achievments.isAchievementUnlocked(AchievementIDs.SwitchLightsMinigameUnlocked);

        if (unLock)
        {
            minigameTabletTransform.position = tabletDefaultPos;
        }
        else
        { minigameTabletTransform.position = new Vector3(-2000, tabletDefaultPos.y, tabletDefaultPos.z); }
    }

    public void ThisIsARestart(bool restart)
    {
        isThisGameARestart = restart;
    }

    /// <summary>
    /// Freezes gameplay and shows the end-wave tablet with the scoreboard's time (truncated to
    /// int), the score and false.
    /// </summary>
    internal void GameOver()
    {
        hud.JumpOut(null);
        Gameplay.Main.Paused = true;

        endWaveTablet.ComeIn((int)Main.hud.scoreboard.CurrentLevelTime, Main.hud.scoreboard.CurrentLevelScore, false);
        GameplayFlow.Main.enabled = false;
    }

    public void StoreClosed()
    {
        // Closes only when the store is still and allows closing. The end tablet, the minigame or
        // wave version according to minigames.IsActive, comes down 0.6 s later.
        if (!store.Moving && store.CanClose)
        {
            hud.JumpOutForStore();
            store.GetReady();
            Timer.Main.Set(0.6f, new Lock.breakingFinished(EndWaveTabletComeDown));
        }
    }

    private void EndWaveTabletComeDown()
    {
        if (minigames.IsActive)
            endminigameTablet.ComeDown();
        else
            endWaveTablet.ComeDown();
    }


    public void PurchaseCoins(int purchaseIndex)
    {
        CoinsPurchased(purchaseIndex);
    }

    public void CoinsPurchased(int purchaseIndex)
    {
        store.CoinsPurchased(purchaseIndex);
    }

    public void FacebookShareTouched()
    {
        SharedOnFacebook();
    }

    public void SharedOnFacebook()
    {
        store.SharedOnFacebook();
    }

    /// <summary>
    /// Opens the rating page and lets the store record the rating.
    /// </summary>
    public void RateTouched()
    {
        SharedManager.main.OpenAppRatePage();
        store.Rated();
    }

    /// <summary>
    /// These compare the flag's integer value with &gt;=, so unlike the counters they also fire
    /// once the value is past the threshold.
    /// </summary>
    public void CheckForMinigameStat()
    {
        if (justMinigamePlayed.ToInt() >= 1)
            UnlockAchivement(AchievementIDs.MinigameBuddy);
        if (justMinigamePlayed.ToInt() >= 79)
            UnlockAchivement(AchievementIDs.MinigameLegend);
    }

    /// <summary>
    /// Level progress is shown as FirstOpenWave + 1.
    /// </summary>
    public void ShareStatsOnfacebook()
    {
        string msg = "My SpiderWay Statistics!";
        _SafeFacebook.instance.SafelyShareWallpost(msg,"I have played SpiderWay for " + StatisticsTablet.GetTime(TimePlayed) 
            + " and saved "+GoodHappySpiders + " happy spiders and played to level " + ( Level.FirstOpenWave + 1 ) +"!", null);
    }

}
