// The game's scenes as the missing scene files would hold them: "loading" (SceneController), "main"
// (every object the scripts reference) and "story". Art is blank; positions put each screen where the
// camera goes (menu at 0,0, options right of it, the level tree above, minigames below, gameplay at 0,0
// with the chosen level brought there); tuning values are the plainest that make the jobs playable.
// No game rule lives here: this is data for the game's own code.
using System;
using System.Linq;
using UnityEngine;

namespace SpiderWayHost
{
    public static partial class Scenes
    {
        /// <summary>Unity layer of a touch layer of the game: the project's layers 8.. are named after Layers (Gameplay is 10); "None" is none.</summary>
        public static int Layer(Layers l) { return l == Layers.None ? 0 : (int)l + 7; }

        /// <summary>
        /// Each entry becomes a SimpleButton with a BoxCollider. The name is also the GameObject's
        /// name, the id is the value the game's button handlers receive, and x and y are world
        /// positions. Menu buttons sit around the origin, the options ones between x 660 and 1300,
        /// the minigame ones near y -1800, and Pause at the gameplay's top corner. Later code finds
        /// Minigames, PlayMinigame and SkipTutorials by these names, so renaming them breaks those
        /// lookups.
        /// </summary>
        static readonly (string name, int id, float x, float y, Layers layer)[] menuButtons =
        {
            ("Play", 101, 0, 60, Layers.MenuAndOptions), ("Options", 102, -300, -160, Layers.MenuAndOptions),
            ("About", 103, 300, -160, Layers.MenuAndOptions), ("Minigames", 104, 0, -160, Layers.MenuAndOptions),
            ("CheatA", 901, -400, -280, Layers.MenuAndOptions), ("CheatB", 902, 0, -280, Layers.MenuAndOptions),
            ("CheatC", 903, 400, -280, Layers.MenuAndOptions),
            ("Leaderboards", 201, 660, 160, Layers.MenuAndOptions), ("FacebookPage", 202, 820, 160, Layers.MenuAndOptions),
            ("WebSite", 203, 980, 160, Layers.MenuAndOptions), ("Achievements", 204, 1140, 160, Layers.MenuAndOptions),
            ("Rate", 205, 1300, 160, Layers.MenuAndOptions), ("TellAFriend", 206, 660, 0, Layers.MenuAndOptions),
            ("Credits", 208, 820, 0, Layers.MenuAndOptions), ("Reset", 209, 980, 0, Layers.MenuAndOptions),
            ("Sound", 211, 1140, 0, Layers.MenuAndOptions), ("Statistics", 212, 1300, 0, Layers.MenuAndOptions),
            ("OptionsBack", 220, 960, -250, Layers.MenuAndOptions),
            ("MinigamesBack", 105, 0, -1800, Layers.MenuAndOptions), ("PlayMinigame", 1007, 300, -1800, Layers.MenuAndOptions),
            ("Pause", 410, 420, 280, Layers.Gameplay), ("SkipTutorials", 602, 400, -3000, Layers.SkipTutorialsButton),
        };

        /// <summary>
        /// These are the titles of the five minigame buttons in order. The button at index i gets
        /// id 1001 + i, so the ids run from 1001 to 1005.
        /// </summary>
        static readonly string[] minigameButtons = { "MinigameAllStars", "MinigameAllEvils", "MinigameCandy", "MinigameLights", "MinigameBroomStick" };

        /// <summary>
        /// The loading scene fills its SceneController by hand and never calls FillAll.
        /// </summary>
        public static void Loading()
        {
            Engine.BeginLoad();
            var loading = Add<SceneController>("SceneController", 0, 0);
            Set(loading, "MinWaiting=2");
            loading.BlackScreen = Add<HSprite>("LoadingBlackScreen", 0, 0);
            loading.Loading = Add<NSprite>("LoadingIcon", 0, 0);
            loading.LoadingTxt = Add<NSprite>("LoadingText", 0, -60);
            loading.DestroyList = new[] { loading.BlackScreen.gameObject };
            loading.BlackScreen.gameObject.AddComponent<Animator>();
            // Drops the components Made queued while this scene was built. They keep only what is
            // set here, and nothing carries over into the next scene's FillAll.
            toFill.Clear();
            Engine.EndLoad();
        }

        public static void MainScene()
        {
            // Starts from empty registrations, so a second load doesn't reuse components of the
            // earlier scene.
            shared.Clear();
            toFill.Clear();
            // Writes each Layers name at its Unity layer number, such as Gameplay at 10, skipping
            // None.
            foreach (Layers l in Enum.GetValues(typeof(Layers))) if (l != Layers.None) LayerMask.Names[Layer(l)] = l.ToString();
            Engine.BeginLoad();
            var sharedManager = Framework(0);
            Set(sharedManager, "AppName=SpiderWay PauseOnFocuseLost=true LiteVersionStoreID=0 FullVersionStoreID=0 FacebookPage=SpiderWayGame"
                + " AndroidLiteVersionID=com.solderex.spiderway AndroidFullVersionID=com.solderex.spiderway.full");
            Camera.main.transform.position = new Vector3(0, 800, -10);
            // Camera2D and SharedManager already exist, so they go straight into shared rather
            // than through One. Every field of either type then receives these objects.
            shared[typeof(Camera2D)] = Camera.main.GetComponent<Camera2D>();
            shared[typeof(SharedManager)] = sharedManager;
            // This must run before the first Add, because Add reads beside and Fill reads sizes
            // and leave.
            ConfigureTypes();

            // Each settings object is registered as the one object of its type and given its
            // tuning values. An array value such as ItemIntroLevel=2|5|7|8 becomes a four-element
            // array.
            Set(One<Settings>("Settings"), SettingsValues);
            Set(One<SettingsHardness>("SettingsHardness"), "iPhoneGameMaxSpeed=24 iPhoneGameMinSpeed=10 iPadGameMaxSpeed=24 iPadGameMinSpeed=10");
            Set(One<SettingsLevels>("SettingsLevels"), "ComboIntroLevel=5 CandyIntroLevel=3 StarIntroLevel=4 GiftChampagneIntroLevel=6"
                + " ItemIntroLevel=2|5|7|8 BadSpidersIntroLevel=1|11|21|31 RateSuggestFullVersionLevel=6|16 LiteVersionEndWave=8 RateSuggestFreeVersionLevel=6");
            Set(One<SettingsPoints>("SettingsPoints"), "EachSpiderPoints=10 StarPoints=30|20|10 BadSpiderPositivePoints=10|20|30 BadSpiderNegativePoints=-10|-20|-30"
                + " GoodSpiderNegative=-10 CandyPoints=20 GiftPoints=30 ChampagnePoints=30 MaxCombo=5 ComboUnit=5 MelodyPoints=5 HeartPoints=50");
            // DollarCoins lists four amounts, the same four as the store's PurchaseCoins.
            Set(One<SettingsPrices>("SettingsPrices"), "CoinsPerPoints=1 HeartPrice=300 ColorPrice=200 WindPrice=200 IcePrice=150 BombPrice=250"
                + " FacebookShareAward=500 RateAward=500 DollarCoins=5000|15000|75000|200000");
            // Timer, GUIHelper and URLConnection only need to exist once, so that every field of
            // their types points at them.
            One<Timer>("Timer");
            One<GUIHelper>("GUIHelper");
            One<URLConnection>("URLConnection");

            var gc = One<GameController>("GameController");
            Set(gc, "WavesPerLevel=9 musicDuration=60 minigameCameraMoveDuration=2 WebAcceleration=0.95");
            // The mail text is a text asset made here, so Fill leaves this field alone.
            gc.EMailContent = new TextAsset { name = "EMailContent", text = "Try SpiderWay: lead the spiders home! market://details?id=com.solderex.spiderway" };
            // StoryScene reads this position, so the story can only load after this scene.
            gc.cameraPosForStory = new GameObject("StoryPlace").transform;
            gc.cameraPosForStory.position = new Vector3(0, -5000, -10);
            var gameplay = One<Gameplay>("Gameplay", 0, 0, Layers.Gameplay);
            Set(gameplay, "ThicknessOfTemporaryWeb=6 shakeDurations=0.3|0.3|0.3");
            Set(One<GameplayFlow>("GameplayFlow"), "DifferenceSpeedInEachLevel=4");
            // Builds the pools, prefabs, items and pause menu that belong to Gameplay, so it needs
            // gameplay to exist already.
            Instantiator(gameplay);
            Set(One<CameraMover>("CameraMover"), "iPhoneLevelSelectWidth=2000 iPadLevelSelectWidth=2000 iPhoneMove=960 iPadMove=960 Duration=1.5"
                + " minigameDepth=-1500 cameraEffectZoomAmount=20 cameraEffectDuration=4 gettingDarkStartAt=0.5");
            var mover = (CameraMover)shared[typeof(CameraMover)];
            // Explicit assignments like these survive FillAll, which fills only empty references.
            mover.cameraTransform = Camera.main.transform;
            // The tree anchor sits at y 2000, the height of the level signs made below.
            mover.treeTransform = new GameObject("Tree").transform;
            mover.treeTransform.position = new Vector3(0, 2000, 0);

            // the level tree: five level signs, each with its playfield of three lines
            var levels = new Level[5];
            for (int i = 0; i < 5; i++) levels[i] = LevelOf(i);
            gc.levels = levels;
            // global:: picks the game's Layer class over this class's Layer method. The seven
            // layers get layerMoveAmount 0, 0.1 and so on up to 0.6, written with the invariant
            // culture because Parse reads a point as the decimal mark.
            gc.layers = Enumerable.Range(0, 7).Select(i => Set(Add<global::Layer>("Layer" + i, 0, 0), "layerMoveAmount=" + (i * 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture))).ToArray();

            // menus and the objects the game controller drives
            foreach (var b in menuButtons) Button(b.name, b.id, b.x, b.y, b.layer);
            // Must follow the button loop, because Find looks for the object that loop named
            // Minigames.
            gc.minigameTabletTransform = GameObject.Find("Minigames").transform;   // the sign that holds the Minigames button
            // the options rope: dragging it scrolls the web of spiders beside the options (they wrap round a 2870 high loop)
            gc.optionsRopeCollider = Box("OptionsRope", 1400, 0, Layers.MenuAndOptions);
            gc.optionsRopeCollider.size = new Vector3(60, 600, 20);
            // The options spiders are children of this proxy, which sits at the rope's x.
            gc.proxyTransform = new GameObject("OptionsWebProxy").transform;
            gc.proxyTransform.position = new Vector3(1400, 0, 0);
            // Seven spiders, 410 apart, run from y 550 down to 550 - 6 * 410 = -1910. Seven times
            // 410 gives the 2870 of the loop.
            gc.optionsSpidersTransform = Enumerable.Range(0, 7).Select(i => Add<NSprite>("OptionsSpider" + i, 1400, 550 - 410 * i, Layers.None, gc.proxyTransform).transform).ToArray();
            // The manager sits at y -1500. Its five buttons are in a row at y -1400, from x -400
            // to 400 in steps of 200.
            var minigamesManager = One<MinigamesManager>("MinigamesManager", 0, -1500, Layers.MenuAndOptions);
            // Button returns the SimpleButton, whose collider is the BoxCollider that Button
            // added.
            minigamesManager.minigameColliders = Enumerable.Range(0, 5).Select(i => Button(minigameButtons[i], i == 4 ? 1005 : 1001 + i, -400 + i * 200, -1400, Layers.MenuAndOptions).collider as BoxCollider).ToArray();
            minigamesManager.playButtonGameObject = GameObject.Find("PlayMinigame");
            minigamesManager.eyes = new GameObject[2];
            minigamesManager.eyesStayDurations = new[] { 2f, 3f };

            // HUD needs a GOAnimator beside it, which Add puts there from the beside table.
            One<HUD>("HUD", 0, 0, Layers.Gameplay);
            // Four boxes form a column at x -340, at y 230, 140, 50 and -40, as children of the
            // inventory. Their order sets the index that every inventory array below shares.
            One<Inventory>("Inventory", 0, 0, Layers.Gameplay).colliders = new[] { "InventoryIce", "InventoryBomb", "InventoryWind", "InventoryColor" }
                .Select((n, i) => Box(n, -340, 230 - i * 90, Layers.Gameplay, shared[typeof(Inventory)].transform)).ToArray();   // a column at the side
            // Set returns the inventory, so its tuning values and the arrays below all go on the
            // same shared object.
            var inventory = Set(shared[typeof(Inventory)] as Inventory, "iconsMoveAmount=100 duration=0.3 animDuration=0.3");
            // each power-up button: the icon with its collider, the main icon, its back and its count, each sprite on its own transform
            inventory.icons = inventory.colliders.Select(c => (NSpriteBase)Made(c.gameObject.AddComponent<NSprite>())).ToArray();
            // MainIcon and BackIcon are children at the collider's position, one of each per
            // button.
            inventory.mainIcons = inventory.colliders.Select(c => (NSpriteBase)Add<NSprite>("MainIcon", c.transform.position.x, c.transform.position.y, Layers.Gameplay, c.transform)).ToArray();
            inventory.backIcons = inventory.colliders.Select(c => (NSpriteBase)Add<NSprite>("BackIcon", c.transform.position.x, c.transform.position.y, Layers.Gameplay, c.transform)).ToArray();
            // The count texts sit at each button's origin.
            inventory.texts = inventory.colliders.Select(c => Text("Count", c.transform)).ToArray();
            // The transform arrays follow the sprite arrays index for index.
            inventory.iconTransforms = inventory.icons.Select(x => x.transform).ToArray();
            inventory.mainIconsTransforms = inventory.mainIcons.Select(x => x.transform).ToArray();
            inventory.backIconTransforms = inventory.backIcons.Select(x => x.transform).ToArray();
            inventory.textsTransforms = inventory.texts.Select(x => x.transform).ToArray();
            // The score tablet sits at y 280 on the Gameplay layer, the same height as the Pause
            // button.
            Set(One<ScoreTablet>("ScoreTablet", 0, 280, Layers.Gameplay), "step=1");
            Set(One<Counting>("Counting"), "eachNumberDuration=0.6 delay=0.2");
            // Four translucent black backgrounds, each with alpha 0.6.
            One<Introducer>("Introducer").backColors = new[] { new Color(0, 0, 0, 0.6f), new Color(0, 0, 0, 0.6f), new Color(0, 0, 0, 0.6f), new Color(0, 0, 0, 0.6f) };
            // The help spider sits on the Baloon layer at y 600. Its body is a child 45 below, and
            // its head is an empty object 40 above the body, so both follow it.
            var helpSpider = Set(One<HelpSpider>("HelpSpider", 0, 600, Layers.Baloon), "duration=1");
            helpSpider.spiderSprite = Add<NSprite>("HelpSpiderBody", 0, 555, Layers.Baloon, helpSpider.transform);   // the body hangs on the web; head moves with it
            helpSpider.spiderTransform = helpSpider.spiderSprite.transform;
            helpSpider.HeadTransform = new GameObject("HelpSpiderHead").transform;
            helpSpider.HeadTransform.parent = helpSpider.spiderTransform;
            helpSpider.HeadTransform.localPosition = new Vector3(0, 40, 0);
            // The window's lines come from a TextLine prefab, each animating at 0.04.
            Set(One<Window>("Window", 0, 150, Layers.Baloon), "MaxTextLines=4 characterSize=1").TextLinePrefab = Prefab<TextLine>("TextLine", "animatingTime=0.04");
            Set(One<Hand>("Hand", 0, 0), "frameTime=0.3 tapDuration=0.3");
            // This is the shared black screen. PaperScreen below is a second BlackScreen, so
            // fields get the shared one unless they are assigned directly, as gc.paperScreen is.
            var blackScreen = One<BlackScreen>("BlackScreen", 0, 0);
            Set(blackScreen, "defaultColor=0,0,0,1");
            gc.paperScreen = Add<BlackScreen>("PaperScreen", 0, 0);
            Set(One<Lights>("Lights"), "speed=1 degreeLimit=5");
            Set(One<BackMenuPage>("BackMenuPage"), "TargetAlpha=0.6");
            // OptionsWeb sits at (1300, 2000) on the LevelSelect layer, where the wave tablets go.
            Set(One<OptionsWeb>("WaveTabletsWeb", 1300, 2000, Layers.LevelSelect), "Duration=1 AngleLimit=5");
            // the wave tablets hang in one column (115 apart) on a list that the rope beside them scrolls up and down
            gc.wavesProxyTransform = Add<Transform>("WaveTabletsList", 1300, 2000, Layers.LevelSelect, shared[typeof(OptionsWeb)].transform);
            // Fourteen tablets run from y 2550 down to 2550 - 13 * 115 = 1055 and are named
            // WaveTablet1 to WaveTablet14.
            gc.waveDetailsTablet = Enumerable.Range(0, 14).Select(i => Add<WaveDetailsTablet>("WaveTablet" + (i + 1), 1300, 2550 - i * 115, Layers.LevelSelect, gc.wavesProxyTransform)).ToArray();
            foreach (var tablet in gc.waveDetailsTablet)
            {
                // Each box is 115 high, the spacing of the column, so neighbouring boxes meet
                // without overlapping.
                tablet.GetComponent<BoxCollider>().size = new Vector3(200, 115, 20);
                // The Wave object holds the points, time and stars, while the pointer hangs on the
                // tablet itself.
                tablet.levelObject = new GameObject("Wave") { layer = tablet.gameObject.layer };
                tablet.levelObject.transform.parent = tablet.transform;
                tablet.levelObject.transform.localPosition = Vector3.zero;
                tablet.points = Text("Points", tablet.levelObject.transform);
                tablet.time = Text("Time", tablet.levelObject.transform);
                // The two text objects each get a MeshRenderer, listed in the same order as points
                // and time.
                tablet.textRenderers = new Renderer[] { tablet.points.gameObject.AddComponent<MeshRenderer>(), tablet.time.gameObject.AddComponent<MeshRenderer>() };
                // The stars and under-stars start visible, and the pointer starts hidden.
                tablet.stars = Sprites("Star", 3, tablet.levelObject.transform, true);
                tablet.underStars = Sprites("UnderStar", 3, tablet.levelObject.transform, true);
                tablet.haale = Sprites("Pointer", 1, tablet.transform, false)[0];
            }
            // The rope box is 200 by 1500 around y 1900, so it spans y 1150 to 2650 beside the
            // tablets.
            gc.waveTabletsRopeCollider = Box("WaveTabletsRope", 1300, 1900, Layers.LevelSelect, shared[typeof(OptionsWeb)].transform);
            gc.waveTabletsRopeCollider.size = new Vector3(200, 1500, 20);
            One<Arrows>("Arrows", 0, 2000, Layers.LevelSelect);
            var waveSpiderWeb = Add<NSprite>("WaveSpiderWeb", 0, 1500, Layers.WaveSpider);   // the thread the wave spider hangs from
            // The spider hangs 480 below its thread's object. The beside table gives WaveSpider a
            // BoxCollider and a MenuSpider.
            var waveSpider = One<WaveSpider>("WaveSpider", 0, 1020, Layers.WaveSpider, waveSpiderWeb.transform);
            waveSpider.WebTransform = waveSpiderWeb.transform;
            waveSpider.WebSprite = waveSpiderWeb;
            // GetComponent finds the MenuSpider that the beside table put on WaveSpider's object.
            Set(waveSpider.GetComponent<MenuSpider>(), "MovingDuration=1 MoveAmount=10 minDotMove=2 maxDotMove=4");
            Set(One<WindAnimation>("WindAnimation"), "speed=200 distanceGrow=10 advancedOneDistance=30");
            // God and GodHeart are moved high above in Heavens, after all the other objects are
            // made.
            One<God>("God", 0, 0, Layers.GodHeart);
            One<GodHeart>("GodHeart", 0, 0, Layers.GodHeart);
            One<AchievmentTablet>("AchievmentTablet", 0, 500);
            // The achievement store is shared, so every Acheivements field points at it.
            One<Acheivements>("Acheivements");
            // The flight animator carries the witch: the witch is its child, and the witch's
            // parentAnimator is this GOAnimator.
            var witchFlight = Add<GOAnimator>("WitchFlight", -600, 200);
            // The points become four Vector3 values with z 0, and waveMode is parsed as an enum
            // name.
            var witch = Set(One<Witch>("Witch", -600, 200, Layers.MenuAndOptions, witchFlight.transform), "hidingTime=5 flyingtime=6 waveDuration=1 waveHeight=20 waveMode=CubicInOut points=-600,200|600,250|600,120|-600,260");
            witch.parentTransform = witchFlight.transform;
            witch.parentAnimator = witchFlight;
            // The witch's own object becomes button 904. Because it is passed as on, Button leaves
            // its position, parent and layer as they are.
            Button("Witch", 904, 200, 200, Layers.MenuAndOptions, shared[typeof(Witch)].gameObject);
            var buyBanner = Set(One<BuyBanner>("BuyBanner", -380, 200, Layers.MenuAndOptions), "degree=5 duration=1 ease=CubicInOut");
            // The banner's button is a child box at y 140, 60 below the banner, with its own
            // sprite.
            buyBanner.buttonCollider = Box("BuyBannerButton", -380, 140, Layers.MenuAndOptions, buyBanner.transform);
            buyBanner.button = (NSpriteBase)Made(buyBanner.buttonCollider.gameObject.AddComponent<NSprite>());
            buyBanner.buttonTransform = buyBanner.buttonCollider.transform;
            // Three pumpkins at x -300, 0 and 300, all at y -300.
            gc.pumpkins = Enumerable.Range(0, 3).Select(i => Set(Add<Pumpkin>("Pumpkin" + i, -300 + i * 300, -300), "n=1")).ToArray();
            // Both credits pages sit at y 1000 on the Credits layer, each with its back button as
            // a child. The plain page also has the web site button.
            gc.creditsPage = Add<Credits>("CreditsPage", 0, 1000, Layers.Credits);
            Button("CreditsBack", 601, 0, 1000, Layers.Credits, null, gc.creditsPage.transform);
            Button("CreditsWebSite", 207, 200, 1000, Layers.Credits, null, gc.creditsPage.transform);
            gc.hiddenCreditsPage = Add<Credits>("HiddenCreditsPage", 0, 1000, Layers.Credits);
            Button("HiddenCreditsBack", 603, 0, 1000, Layers.Credits, null, gc.hiddenCreditsPage.transform);
            // global:: names the game's Tablet class, not this class's Tablet method.
            gc.soundTablet = Tablet<global::Tablet>("SoundTablet");
            // The music bar sits at y 1080 and the SFX bar at 960, each with a handle box at its
            // own centre.
            gc.musicBar = Set(Add<ScrollBar>("MusicBar", 0, 1080, Layers.Credits, gc.soundTablet.transform), "music=true");
            gc.sfxBar = Add<ScrollBar>("SFXBar", 0, 960, Layers.Credits, gc.soundTablet.transform);
            gc.musicBar.handleCollider = Box("MusicHandle", 0, 1080, Layers.Credits, gc.musicBar.transform);
            gc.sfxBar.handleCollider = Box("SFXHandle", 0, 960, Layers.Credits, gc.sfxBar.transform);
            gc.musicBar.handleTransform = gc.musicBar.handleCollider.transform;
            gc.sfxBar.handleTransform = gc.sfxBar.handleCollider.transform;
            // TwoStateButton gets an FSprite and a BoxCollider from the beside table, and its ID
            // is set after Add.
            Add<TwoStateButton>("Mute", 300, 1000, Layers.Credits, gc.soundTablet.transform).ID = 210;
            gc.ResetConfirm = Tablet<global::Tablet>("ResetConfirm");
            Button("ResetYes", 213, -150, 1000, Layers.Credits, null, gc.ResetConfirm.transform);
            // The statistics tablet has previous and next boxes at x -300 and 300, and a share box
            // below them.
            var stats = Tablet<StatisticsTablet>("StatisticsTablet");
            stats.prevButtonCollider = Box("PreviousPage", -300, 1000, Layers.Credits, stats.transform);
            stats.nextButtonCollider = Box("NextPage", 300, 1000, Layers.Credits, stats.transform);
            stats.facebookCollider = Box("ShareStatistics", 0, 880, Layers.Credits, stats.transform);
            stats.prevButton = stats.prevButtonCollider.gameObject;
            stats.nextButton = stats.nextButtonCollider.gameObject;
            gc.statisticsTablet = stats;
            stats.pages = Enumerable.Range(0, 5).Select(i => new GameObject("StatisticsPage" + i)).ToArray();
            foreach (var page in stats.pages) { page.transform.parent = stats.transform; page.transform.localPosition = Vector3.zero; }
            // There are 25 texts, five per page: text i goes on page i / 5, so text 12 lands on
            // page 2.
            stats.texts = Enumerable.Range(0, 25).Select(i => Text("StatisticsText" + i, stats.pages[i / 5].transform)).ToArray();
            var rate = Tablet<RateReviewSuggestionTablet>("RateSuggestionTablet");
            // Yes sits at x -150 and No at x 150, both at y 1000.
            rate.buyBurronCollider = Box("RateYes", -150, 1000, Layers.Credits, rate.transform);
            rate.noButtonCollider = Box("RateNo", 150, 1000, Layers.Credits, rate.transform);
            gc.rateReviewSuggestionTablet = rate;
            // the achievement popup hangs from the camera: it comes down into whatever screen the camera shows
            shared[typeof(AchievmentTablet)].transform.parent = Camera.main.transform;
            var lite = Tablet<EndOfLiteVersionTablet>("EndOfLiteVersionTablet");
            // The lite-version tablet's buy and no boxes are placed the same way as the rate
            // tablet's.
            lite.buyButtonCollider = Box("BuyFullVersion", -150, 1000, Layers.Credits, lite.transform);
            lite.noButtonCollider = Box("NotNow", 150, 1000, Layers.Credits, lite.transform);
            gc.endofliteversiontablet = lite;
            // The end tablets take their four buttons as name and id pairs. EndMinigameTablet
            // derives from EndWaveTablet and is built the same way.
            gc.endWaveTablet = EndTablet<EndWaveTablet>("EndWaveTablet", new[] { ("Next", 701), ("Restart", 702), ("LevelSelect", 703), ("SkipCounting", 704) });
            gc.endminigameTablet = EndTablet<EndMinigameTablet>("EndMinigameTablet", new[] { ("MinigameNext", 705), ("MinigameRestart", 706), ("MinigameLevelSelect", 707), ("MinigameSkipCounting", 708) });
            // Each of these builds its own part of the scene. Heavens comes last and moves God and
            // GodHeart, which were registered earlier.
            Store();
            MiniGamesOf(gc);
            Decor();
            Plugins();
            Heavens();

            // Fills every reference that is still empty, after all the explicit assignments, so
            // nothing set above is replaced.
            FillAll();
            Engine.EndLoad();
        }

        /// <summary>What the scripts need beside them, the array sizes they index, the fields they fill themselves.</summary>
        static void ConfigureTypes()
        {
            // Cleared first, so the tables hold only this scene's entries on a repeated load.
            beside.Clear(); sizes.Clear(); leave.Clear();
            Engine.ExecutionOrder[typeof(Lock)] = -1;
            Engine.ExecutionOrder[typeof(MiniGames)] = 1; // the minigames build their waves in Start before MiniGames.Start disables them
            // These three get a GOAnimator beside them.
            foreach (var t in new[] { typeof(HUD), typeof(BuyBanner), typeof(SingeItemEffect) }) beside[t] = new[] { typeof(GOAnimator) };
            // A base-class entry covers its subclasses through Beside. The tablets made by
            // Tablet<T> all derive from Tablet and so get an NSprite, and EndMinigameTablet gets
            // one through EndWaveTablet.
            foreach (var t in new[] { typeof(global::Tablet), typeof(Credits), typeof(Lock), typeof(MinigameWrongSign), typeof(MinigamesTablet), typeof(OptionsWeb),
                typeof(PercentDisplaySpider), typeof(WebDisplaySpider), typeof(Witch), typeof(WrongActionSign), typeof(BlackScreen), typeof(EndWaveTablet), typeof(global::Store) }) beside[t] = new[] { typeof(NSprite) };
            beside[typeof(Level)] = new[] { typeof(NSprite), typeof(BoxCollider) };
            // Every subclass of UIEvent gets a BoxCollider, the collider that its Start registers
            // with the touch manager.
            beside[typeof(UIEvent)] = new[] { typeof(BoxCollider) };
            beside[typeof(TwoStateButton)] = new[] { typeof(FSprite), typeof(BoxCollider) };
            beside[typeof(Item)] = new[] { typeof(NSprite), typeof(BoxCollider) };
            beside[typeof(SoundBomb)] = new[] { typeof(NSprite), typeof(BoxCollider) };
            beside[typeof(SoundStar)] = new[] { typeof(NSprite), typeof(BoxCollider) };
            beside[typeof(WaveSpider)] = new[] { typeof(BoxCollider), typeof(MenuSpider) };
            beside[typeof(Window)] = new[] { typeof(NSprite), typeof(BoxCollider) };
            beside[typeof(Hand)] = new[] { typeof(FSprite) };
            beside[typeof(AchievmentTablet)] = new[] { typeof(NSprite) };
            beside[typeof(LogoTypeSpiderEyes)] = new[] { typeof(FSprite) };
            // The spiders get a Rigidbody and their animation scripts beside them; Instantiator
            // adds these on the prefabs.
            beside[typeof(GoodSpider)] = new[] { typeof(GoodSpiderAnim), typeof(Rigidbody) };
            beside[typeof(BadBigSpider)] = new[] { typeof(SpiderAnim), typeof(Rigidbody), typeof(GOAnimator) };
            beside[typeof(FastBadSpider)] = new[] { typeof(Rigidbody), typeof(GOAnimator) };
            beside[typeof(WebParticles)] = new[] { typeof(ParticleEmitter) };
            // A field listed here gets this many slots when FillAll finds it empty. Arrays
            // assigned above keep their own length.
            foreach (var f in new[] { "Counting.numbers", "Counting.numbersTransform", "Inventory.iconTransforms", "Inventory.backIconTransforms", "Inventory.icons",
                "Inventory.backIcons", "Inventory.texts", "Inventory.mainIcons", "Inventory.mainIconsTransforms", "Inventory.textsTransforms", "IceCube.piecesSprite", "IceCube.piecesTransform" })
                sizes[f] = 4;
            foreach (var f in new[] { "Store.prices", "Store.firstlines", "Store.secondlines", "Store.coinsForPrice", "Store.badgeNumbers", "Store.icons", "Store.extraIcons",
                "Lock.piecesSprite", "Lock.piecesTransform", "Story.framesSprites", "Story.framesTransforms", "Story.textLines", "MinigamesManager.minigameTitle",
                "MinigamesManager.highscore", "MinigamesManager.besttime", "MinigamesManager.icons" })
                sizes[f] = 5;
            foreach (var f in new[] { "Lights.lights", "Lights.lightsTransform" }) sizes[f] = 6;
            foreach (var f in new[] { "WaveSpider.minigameIcons", "WaveDetailsTablet.minigameIcons" }) sizes[f] = 7;
            // Four price texts followed by four coin texts, so 4 + 4.
            sizes["Store.dollarsPrices"] = 8;
            sizes["MenuSpider.sprites"] = 9;
            foreach (var f in new[] { "Store.facebookText", "Store.rateText", "RateReviewSuggestionTablet.descText" }) sizes[f] = 2;
            // Gameplay's pools and runtime lists stay empty for the game to fill. Each key joins
            // the declaring class and the field name.
            foreach (var f in new[] { "GoodSpiders", "BigBadSpiders", "NormalBadSpiders", "fastBadSpiders", "iceCubes", "allWebs", "flyingScores", "speedEffects",
                "itemEffects", "stars", "candies", "leaves", "gifts", "champagnes", "soundBomb", "brushes", "MiniGames" })
                leave.Add("Gameplay." + f);
            // References set during play stay empty. Level.loc is among them, which keeps the
            // first level without a lock where LevelOf sets it to null.
            foreach (var f in new[] { "Spider.web", "Spider.lastWeb", "GameplayFlow.tempSpider", "GameplayFlow.introducingSpider", "GameplayFlow.introducingCandy",
                "GameplayFlow.tempCandy", "GameController.firstlock", "SpiderAnim.mainScript", "SceneController.MainActiveCamera", "Line.l1", "Line.l2",
                "Line.lightsGroupTransform", "Line.l1Transform", "Line.l2Transform", "Line.groupAnimator", "Level.loc", "DeviceManager.mainCamera" })
                leave.Add(f);
        }

        /// <summary>The story, loaded over the main scene where the game controller puts the camera for it.</summary>
        public static void StoryScene()
        {
            // Only the story's components are queued. shared stays as the main scene left it, so
            // story fields of shared types point at main-scene objects.
            toFill.Clear();
            Engine.BeginLoad();
            // Needs the main scene's game controller and its story position.
            Vector3 at = GameController.Main.cameraPosForStory.position;
            var root = new GameObject("Story");
            // The root sits at the story position, with z 0.
            root.transform.position = new Vector3(at.x, at.y, 0);
            var story = Add<Story>("StoryTeller", at.x, at.y, Layers.None, root.transform);
            Set(story, "blackScreenDuration=1");
            story.allStory = root;
            story.introGO = new GameObject("Intro");
            story.endGO = new GameObject("End");
            // Intro and End both sit at the root's origin.
            story.introGO.transform.parent = story.endGO.transform.parent = root.transform;
            story.introGO.transform.localPosition = story.endGO.transform.localPosition = Vector3.zero;   // the credits scroll where the story is
            // The frames alternate between x -200 and +200. The first two sit at y +150 and the
            // rest at -150. Frames 0 to 2 hang under Intro and frames 3 and 4 under End; frame 3,
            // for example, is at +200, -150 under End.
            story.framesSprites = Enumerable.Range(0, 5).Select(i => (NSpriteBase)Add<NSprite>("Frame" + i, at.x + (i % 2 == 0 ? -200 : 200), at.y + (i < 2 ? 150 : -150), Layers.None, (i < 3 ? story.introGO : story.endGO).transform)).ToArray();
            story.framesTransforms = story.framesSprites.Select(f => f.transform).ToArray();
            // Five text lines, 30 apart, starting 200 below the story position.
            story.textLines = Enumerable.Range(0, 5).Select(i => Set(Add<TextLine>("StoryText" + i, at.x, at.y - 200 - 30 * i, Layers.None, root.transform), "animatingTime=0.04")).ToArray();
            var credits = Add<FunnyCredits>("FunnyCredits", at.x, at.y, Layers.None, story.endGO.transform);
            // Credit lines are written with underscores because Set splits on spaces, and the next
            // line turns them back.
            Set(credits, "lineSpace=40 characterSize=1 normalSpeed=60 fastSpeed=300 boldLines=0|3 endParagraphLines=2|5"
                + " credits=SpiderWay|A_game_by_the_studio|Thanks_for_playing!|Programming|Design|Music");
            credits.credits = credits.credits.Select(c => c.Replace('_', ' ')).ToArray();
            credits.TextLinePrefab = Engine.Prefab(() => new GameObject("CreditLine", typeof(TextMesh)));
            story.funnyCredits = credits;
            FillAll();
            Engine.EndLoad();
        }

        static Level LevelOf(int i)
        {
            // The level signs sit at x -850 + 230 * i, that is -850, -620, -390, -160 and 70, all
            // at y 2000, with ids 301 to 305.
            var level = Add<Level>("Level" + (i + 1), -850 + 230 * i, 2000, Layers.LevelSelect);
            level.ID = 301 + i;
            var collider = level.GetComponent<BoxCollider>();
            // The sign's box is 200 by 200, while the level sprite's size is 960 by 640.
            collider.size = new Vector3(200, 200, 20);
            level.GetComponent<NSprite>().Size = new Vector2(960, 640);
            // The playfield object is a child at the sign's origin, with its own sprite, and it is
            // the parent of the lines.
            level.mainTextureTransform = new GameObject("Playfield" + (i + 1)).transform;
            level.mainTextureTransform.parent = level.transform;
            level.mainTextureTransform.localPosition = Vector3.zero;
            level.mainTextureSprite = level.mainTextureTransform.gameObject.AddComponent<NSprite>();
            var colours = new[] { SpiderColor.Red, SpiderColor.Blue, SpiderColor.Yellow };
            // Each level gets three arcs with radius 130, 220 and 310, running from -170 to -10
            // degrees with IsClockwise false, coloured red, blue and yellow in that order.
            level.lines = Enumerable.Range(0, 3).Select(n => Set(Add<Line>("Line" + n, level.transform.position.x, level.transform.position.y, Layers.Gameplay, level.mainTextureTransform),
                "radius=" + (130 + 90 * n) + " StartDegree=-170 FinishDegree=-10 IsClockwise=false StartAcceptableSection=15 LineColor=" + colours[n])).ToArray();
            // The empty stars and the stars start hidden.
            level.emptyStars = Sprites("EmptyStar", 3, level.transform, false);
            level.stars = Sprites("Star", 3, level.transform, false);
            // Every level after the first gets a lock child. The first gets null, which the leave
            // table preserves.
            if (i > 0) { level.loc = Add<Lock>("Lock" + (i + 1), level.transform.position.x, level.transform.position.y, Layers.LevelSelect, level.transform); Set(level.loc, "ThrowAmount=100"); }
            else level.loc = null;
            return level;
        }

        /// <summary>Sprites of their own on a parent (stars, pointers), shown or hidden as the editor left them.</summary>
        static NSpriteBase[] Sprites(string name, int count, Transform parent, bool visible)
        {
            // bool's ToString gives True or False, both of which bool.Parse accepts.
            return Enumerable.Range(0, count).Select(i => (NSpriteBase)Set(Add<NSprite>(name + i, parent.position.x, parent.position.y, Layers.None, parent), "_visible=" + visible)).ToArray();
        }

        static T Tablet<T>(string name) where T : global::Tablet
        {
            // Every tablet sits at (0, 1000) on the Credits layer, with a Close box at (350,
            // 1200).
            var tablet = Add<T>(name, 0, 1000, Layers.Credits);
            tablet.exitCollider = Box("Close", 350, 1200, Layers.Credits, tablet.transform);
            return tablet;
        }

        static T EndTablet<T>(string name, (string name, int id)[] buttons) where T : EndWaveTablet
        {
            var tablet = Add<T>(name, 0, 1000, Layers.GameOverMenu);
            // Buttons 0 to 2 go in a row at x -300, 0 and 300 at y 850; button 3 sits alone at (0,
            // 1150).
            for (int i = 0; i < buttons.Length; i++)
                Button(buttons[i].name, buttons[i].id, i == 3 ? 0 : -300 + 300 * i, i == 3 ? 1150 : 850, Layers.GameOverMenu, null, tablet.transform);
            // transform.Find searches only direct children by name, which these buttons are. The
            // first button is the Next one.
            tablet.nextButton = tablet.transform.Find(buttons[0].name).gameObject;
            tablet.stars = Sprites("Star", 3, tablet.transform, false);
            tablet.underStars = Sprites("UnderStar", 3, tablet.transform, false);
            return tablet;
        }

        static void Instantiator(Gameplay gameplay)
        {
            var inst = One<global::Instantiator>("Instantiator");
            inst.gameplay = gameplay;
            // Both pools sit at x 3000.
            inst.ItemsPoolTransform = new GameObject("ItemsPool").transform;   // idle ice cubes, stars, bombs wait off the screen
            inst.ItemsPoolTransform.position = new Vector3(3000, 0, 0);
            inst.CandiesPoolTransform = new GameObject("CandiesPool").transform;
            inst.CandiesPoolTransform.position = new Vector3(3000, -3000, 0);   // away from the spiders' pool
            // Each prefab is built with its own references filled, and the type values choose the
            // spider kind.
            inst.goodSpiderPrefab = Prefab<GoodSpider>("GoodSpider", "type=Good");
            inst.BigBadSpiderPrefab = Prefab<BadBigSpider>("BigBadSpider", "type=Big IsBig=true");
            inst.NormalBadSpiderPrefab = Prefab<BadBigSpider>("NormalBadSpider", "type=Bad");
            inst.FastBadSpiderPrefab = Prefab<FastBadSpider>("FastBadSpider", "type=Fast");
            inst.speedEffectPrefab = Prefab<SpeedEffect>("SpeedEffect", "");
            inst.IceCubePrefab = Prefab<IceCube>("IceCube", "");
            inst.CandyPrefab = Prefab<Candy>("Candy", "");
            inst.WebPrefab = Prefab<Web>("Web", "");
            inst.FlyingScorePrefab = Prefab<FlyingScore>("FlyingScore", "");
            inst.ItemEffectPrefab = Prefab<SimpleItemEffect>("ItemEffect", "");
            inst.GoldenStarPrefab = Prefab<SoundStar>("SoundStar", "");
            inst.soundBombPrefab = Prefab<SoundBomb>("SoundBomb", "");
            inst.GiftPrefab = Prefab<GiftChampagne>("Gift", "isGift=true");
            inst.ChampagnePrefab = Prefab<GiftChampagne>("Champagne", "isGift=false");
            // The candy, gift and champagne colliders become triggers of 40 by 40 by 400. Each
            // prefab's myCollider was filled while that prefab was built.
            foreach (var box in new[] { inst.CandyPrefab.GetComponent<Candy>().myCollider, inst.GiftPrefab.GetComponent<GiftChampagne>().myCollider, inst.ChampagnePrefab.GetComponent<GiftChampagne>().myCollider })
            {
                box.isTrigger = true;
                box.size = new Vector3(40, 40, 400);     // deep enough for the spiders' z, short of the next line
            }
            // The colliders are tagged Candy, Gift and Champagne.
            inst.CandyPrefab.GetComponent<Candy>().myCollider.tag = "Candy";
            inst.GiftPrefab.GetComponent<GiftChampagne>().myCollider.tag = "Gift";
            inst.ChampagnePrefab.GetComponent<GiftChampagne>().myCollider.tag = "Champagne";
            inst.brushPrefab = Prefab<Brush>("Brush", "degree=20");
            inst.leafPrefab = Prefab<Leaf>("Leaf", "");
            // Six items wait off the screen at y -3000: a heart, TNT, ice and stars of three
            // types.
            gameplay.Items = new Item[] { Add<Heart>("Heart", 0, -3000, Layers.Gameplay), Add<TNT>("TNT", 0, -3000, Layers.Gameplay), Add<Ice>("IceItem", 0, -3000, Layers.Gameplay),
                Set(Add<StarItem>("GoldenStar", 0, -3000, Layers.Gameplay), "type=Golden"), Set(Add<StarItem>("SilverStar", 0, -3000, Layers.Gameplay), "type=Silver"), Set(Add<StarItem>("BronzeStar", 0, -3000, Layers.Gameplay), "type=Bronze") };
            // Three wrong signs, plus three minigame wrong signs numbered 0 to 2 by index.
            gameplay.wrongSigns = Enumerable.Range(0, 3).Select(i => Add<WrongActionSign>("WrongSign" + i, 0, 0)).ToArray();
            gameplay.minigameWrongSigns = Enumerable.Range(0, 3).Select(i => Set(Add<MinigameWrongSign>("MinigameWrongSign" + i, 0, 0), "index=" + i)).ToArray();
            foreach (var sign in gameplay.minigameWrongSigns)   // its HUD slot: a sprite of its own that the sign settles on (becomes its parent)
                sign.underTransform = (sign.underSprite = Add<NSprite>(sign.name + "Slot", 0, 0)).transform;
            // The broom stick box at (400, -220) carries its light sprite on the same object.
            gameplay.backJarooCollider = Box("BroomStick", 400, -220, Layers.Gameplay, gameplay.transform);
            gameplay.backJarooLight = Made(gameplay.backJarooCollider.gameObject.AddComponent<NSprite>()) as NSprite;
            gameplay.backJarooTransform = gameplay.backJarooCollider.transform;
            // Jaroo starts at x -1000, with a trigger box child on layer 0.
            gameplay.jaroo = Add<NSprite>("Jaroo", -1000, 0, Layers.Gameplay, gameplay.transform);
            gameplay.jarooTransform = gameplay.jaroo.transform;
            gameplay.jarooCollider = Box("JarooCollider", -1000, 0, Layers.None, gameplay.jarooTransform);
            gameplay.jarooCollider.isTrigger = true;
            gameplay.jarooCollider.size = new Vector3(80, 80, 400);    // deep enough for the spiders' z
            // The pause menu animator sits at y 1000 on the PauseMenu layer, with Resume 401,
            // Retry 402 and MainMenu 404 at x -250, 0 and 250.
            var pause = Add<GOAnimator>("PauseMenu", 0, 1000, Layers.PauseMenu, gameplay.transform);
            gameplay.allPauseAnimator = pause;
            gameplay.allPauseTransform = pause.transform;
            foreach (var b in new[] { ("Resume", 401, -250), ("Retry", 402, 0), ("MainMenu", 404, 250) }) Button(b.Item1, b.Item2, b.Item3, 1000, Layers.PauseMenu, null, pause.transform);
        }

        /// <summary>A prefab (an asset: no messages until Instantiate copies it) with its references filled.</summary>
        static GameObject Prefab<T>(string name, string values) where T : Component
        {
            // The scene's queue is set aside so that the prefab's FillAll fills only the prefab.
            // Otherwise scene components would be filled now, before the assignments later in
            // MainScene, and would get leaf children where values were still to come.
            var scene = toFill.ToList();
            toFill.Clear();
            var prefab = Engine.Prefab(() =>
            {
                var c = Add<T>(name, 0, 0, Layers.Gameplay);
                Set(c, values);
                FillAll();
                return c.gameObject;
            });
            // The queue is restored afterwards; the prefab's own components were already filled
            // and cleared inside.
            toFill.AddRange(scene);
            return prefab;
        }

        // The store waits below the screen, peeks up to y -600 beside the end tablet with its neon sign (the 905 button)
        // showing, and comes in to y -260 (x ±80): its pages sit above its centre (off the screen while it peeks), each
        // page's buttons and texts under the page object the store turns on and off (items, coin packs, free coins).
        static void Store()
        {
            // The store is shared on the Credits layer at (80, -1000). Its neon is button 905, 340
            // above it.
            var store = One<global::Store>("Store", 80, -1000, Layers.Credits);
            var neon = Button("Store", 905, 0, -660, Layers.Credits, null, store.transform);
            store.neonCollider = neon.collider as BoxCollider;
            store.neonSprite = (NSpriteBase)Made(neon.gameObject.AddComponent<NSprite>());
            store.neonTransform = neon.transform;
            // Page makes a Credits-layer child at its parent's origin. At places a box relative to
            // the store's starting position (80, -1000).
            Transform Page(string name, Transform parent) { var t = new GameObject(name) { layer = Layer(Layers.Credits) }.transform; t.parent = parent; t.localPosition = Vector3.zero; return t; }
            BoxCollider At(string name, float x, float y, Transform parent) { return Box(name, 80 + x, -1000 + y, Layers.Credits, parent); }
            var items = Page("StoreItems", store.transform);
            var more = Page("StoreMoreCoinsButton", store.transform);
            store.allIconsGameObject = items.gameObject;
            store.buyMoreCoins = more.gameObject;
            // Seven boxes: five items from x -340 to 140 in steps of 120 relative to the store,
            // then MoreCoins and Close. Only the first five get texts and sprites below.
            store.iconColliders = new[] { "StoreIce", "StoreBomb", "StoreWind", "StoreColor", "StoreHeart" }.Select((n, i) => At(n, -340 + i * 120, 120, items))
                .Concat(new[] { At("StoreMoreCoins", 300, 120, more), At("StoreClose", 300, 250, store.transform) }).ToArray();
            store.firstlines = store.iconColliders.Take(5).Select(c => Text(c.name + "Line1", c.transform)).ToArray();
            store.secondlines = store.iconColliders.Take(5).Select(c => Text(c.name + "Line2", c.transform)).ToArray();
            store.prices = store.iconColliders.Take(5).Select(c => Text(c.name + "Price", c.transform)).ToArray();
            var packs = Page("StoreCoinPacks", store.transform);
            store.allDollarsGameObject = packs.gameObject;
            // Four coin-pack boxes, 150 apart.
            store.dollarsColliders = Enumerable.Range(0, 4).Select(i => At("CoinPack" + (i + 1), -340 + i * 150, 120, packs)).ToArray();
            // Four price texts followed by four coin texts, matching the eight slots set in sizes.
            store.dollarsPrices = store.dollarsColliders.Select(c => Text(c.name + "Price", c.transform)).Concat(store.dollarsColliders.Select(c => Text(c.name + "Coins", c.transform))).ToArray();
            var back = Page("StoreBackButton", store.transform);
            store.backbutton = back.gameObject;
            store.backCollider = At("StoreBack", -340, 250, back);
            // The free coins tablet sits 300 to the right of the store's centre.
            store.freeCoinsTabletSprite = Add<NSprite>("FreeCoinsTablet", 80 + 300, -1000, Layers.Credits, store.transform);
            store.freeCoinsCollider = At("StoreFreeCoins", 300, 0, store.freeCoinsTabletSprite.transform);
            var free = Page("StoreFreeCoinsPage", store.transform);
            store.allFreeCoins = free.gameObject;
            // Facebook sits at x -100 and rate at x 100 on the free coins page.
            store.freeIconsColliders = new[] { At("StoreFacebook", -100, 120, free), At("StoreRate", 100, 120, free) };
            // its sprites: the icons are the buttons it scales, the flying copies and coin signs sit on them
            NSpriteBase Sprite(string name, Transform parent) { return Add<NSprite>(name, parent.position.x, parent.position.y, Layers.Credits, parent); }
            // The item icons go on the item boxes themselves.
            store.icons = store.iconColliders.Take(5).Select(c => (NSpriteBase)Made(c.gameObject.AddComponent<NSprite>())).ToArray();
            store.extraIcons = store.iconColliders.Take(5).Select(c => Sprite(c.name + "Flying", c.transform)).ToArray();
            store.coinsForPrice = store.iconColliders.Take(5).Select(c => Sprite(c.name + "Coin", c.transform)).ToArray();
            store.badgeNumbers = Enumerable.Range(0, 5).Select(i => Sprite("StoreBadge" + (i + 1), store.transform)).ToArray();
            store.tabletSprite = Sprite("StoreTablet", store.transform);
            store.coinSprite = Sprite("StoreCoinSign", store.transform);
            store.facebookLogo = Sprite("FacebookLogo", store.freeIconsColliders[0].transform);
            store.rateLogo = Sprite("RateLogo", store.freeIconsColliders[1].transform);
            store.facebookText = new[] { Text("FacebookLine1", store.freeIconsColliders[0].transform), Text("FacebookLine2", store.freeIconsColliders[0].transform) };
            store.rateText = new[] { Text("RateLine1", store.freeIconsColliders[1].transform), Text("RateLine2", store.freeIconsColliders[1].transform) };
            store.purchasingDurations = new[] { 1f, 1f, 1f, 1f };
            // The coin amounts equal SettingsPrices' DollarCoins, with one purchase duration for
            // each pack.
            store.PurchaseCoins = new[] { 5000, 15000, 75000, 200000 };
        }

        static void MiniGamesOf(GameController gc)
        {
            // MiniGames is shared, and its wave counts are 9, 19, 29, 39 and 49.
            var minigames = One<MiniGames>("MiniGames");
            Set(minigames, "StarsMiniGameWaves=9 EvilsMiniGameWaves=19 CandyMiniGameWaves=29 LightsMiniGameWaves=39 BroomStickMinigameWaves=49");
            // Starts with a space because it is appended to each Set string, and minimumItem gives
            // three values.
            string common = " minimumItem=12|16|20 DrawLinesAllowed=true BroomStickIsNecessary=true";
            // The order matters, because index 0 is cast to AllStars and index 5 to InitTutorials
            // below. SwitchLights names DrawLinesAllowed twice, and the later false wins.
            minigames.miniGames = new MiniGame[]
            {
                Set(One<AllStars>("AllStars"), "Title=Collect_all_Stars musicIndex=-1 StartSpeed=20 IncreaseSpeedPerCycleAmount=2 Delay=1 MinBombsPerCycle=1 MaxBombPerCycle=2" + common),
                Set(One<AllEvils>("AllEvils"), "Title=Smash_all_Evil_Spiders musicIndex=2" + common),
                Set(One<CandyMinigame>("CandyMinigame"), "Title=Candies_Matters_Now musicIndex=3" + common),
                Set(One<SwitchLights>("SwitchLights"), "Title=Switch_Lights_positions musicIndex=4" + common + " DrawLinesAllowed=false"),   // its taps switch the lights
                Set(One<Final>("Final"), "Title=Final musicIndex=6 minimumItem=1 DrawLinesAllowed=true BroomStickIsNecessary=true"),
                Set(One<InitTutorials>("Tutorials", 0, 0, Layers.Gameplay), "Title=Tutorials musicIndex=-1" + common),
                Set(One<BroomStick>("BroomStickMinigame"), "Title=Forget_the_Broom_stick! musicIndex=5 minimumItem=12|16|20 DrawLinesAllowed=true BroomStickIsNecessary=false"),
            };
            // The titles were written with underscores for Set and get their spaces back here.
            foreach (var m in minigames.miniGames) m.Title = m.Title.Replace('_', ' ');
            var stars = (AllStars)minigames.miniGames[0];   // the song title: one text that its animator slides through the screen
            // A TextMesh added through Add isn't queued by Made, since it is Unity's own
            // component.
            stars.songNameText = Add<TextMesh>("SongName", 0, 1000, Layers.None, stars.transform);
            stars.songNameTextTransform = stars.songNameText.transform;
            stars.songNameAnimator = stars.songNameText.gameObject.AddComponent<GOAnimator>();
            var tutorials = (InitTutorials)minigames.miniGames[5];   // its skip button is the 602 button
            // Found by the name the menu button table gave it, and its sprite is added on the same
            // object.
            tutorials.skipButtonTransform = GameObject.Find("SkipTutorials").transform;
            tutorials.skipButtonSprite = (NSpriteBase)Made(tutorials.skipButtonTransform.gameObject.AddComponent<NSprite>());
        }

        static void Decor()
        {
            // The bat appears at three points, each given as x,y.
            Set(Add<Bat>("Bat", -300, 250), "hidingDuration=3 flyingDuration=4 fadingDuration=0.5 appearPoints=-300,250|300,280|0,300");
            Set(Add<Cloud>("Cloud", 0, 250), "speed=10 amountOfMoveAllowed=100");
            // The house has three lamp sprites, 20 apart.
            Add<House>("House", 300, 100).lamps = Enumerable.Range(0, 3).Select(i => (NSpriteBase)Add<NSprite>("HouseLamp" + i, 300 + i * 20, 100)).ToArray();
            var houseLamps = Set(Add<HouseLamps>("HouseLamps", 300, 100, Layers.MenuAndOptions), "Duration=5 DurationUntilNextLamp=2 FadeSoundDuration=1");
            // The lamps' single collider is a box named House at the house's position.
            houseLamps.colliders = new[] { Box("House", 300, 100, Layers.MenuAndOptions, houseLamps.transform) };
            Set(Add<Stars>("Stars", 0, 280), "duration=1");
        }

        /// <summary>The new power and the extra life that fall from above the screen: the target follows the falling icon, the heart is one sprite.</summary>
        static void Heavens()
        {
            // Read from shared, where One registered them in MainScene, then moved up to y 3000.
            var god = (God)shared[typeof(God)];
            god.transform.position = new Vector3(0, 3000, 0);
            // The target box, and the heart with its collider, are children at the same height.
            god.targetCollider = Box("GodTarget", 0, 3000, Layers.GodHeart, god.transform);
            god.targetColliderTransform = god.targetCollider.transform;
            var godHeart = (GodHeart)shared[typeof(GodHeart)];
            godHeart.transform.position = new Vector3(0, 3000, 0);
            godHeart.heart = Add<NSprite>("GodHeartHeart", 0, 3000, Layers.GodHeart, godHeart.transform);
            godHeart.heartTransform = godHeart.heart.transform;
            // The heart's new BoxCollider passes through Made, which turns its unit size into 80
            // by 80 by 20.
            godHeart.heartCollider = (BoxCollider)Made(godHeart.heart.gameObject.AddComponent<BoxCollider>());
        }

        static void Plugins()
        {
            // Each plugin agent is registered as the one object of its type, so every field of
            // these types shares it.
            var admob = One<AdmobAgent>("AdmobAgent");
            // Four banner entries, one per name, each a banner centred at the top.
            admob.AdBanners = new[] { "iPhone", "iPad", "DroidBig", "DroidSmall" }.Select(n => new AdmobBanner(n, "ca-app-pub-spiderway-" + n, AdmobBannerSize.Banner, BannerPositionMagnet.TopCenter)).ToArray();
            Set(One<FacebookAgent>("FacebookAgent"), "AndroidFacebookAppID=spiderway Permissions=publish_stream");
            Set(One<_SafeFacebook>("SafeFacebook"), "FacebookPostPictureURL=http://www.studio.example/spiderway.png FacebookPostTitle=SpiderWay");
            Set(One<SwarmAgent>("SwarmAgent"), "SwarmAppID=2194 SwarmAppAuth=spiderway-swarm-key");
            One<LeaderboardManager>("LeaderboardManager");
            One<_News>("News");
            Set(One<AppBladeAgent>("AppBladeAgent"), "ProjectID=spiderway Token=spiderway-token Secret=spiderway-secret ProjectTimeStamp=2013-01-01 CheckApprovalOnStart=true");
        }

        static SimpleButton Button(string name, int id, float x, float y, Layers layer, GameObject on = null, Transform parent = null)
        {
            // An object passed as on is used as it is, and its position, parent and layer stay
            // unchanged.
            var go = on ?? new GameObject(name);
            if (on == null)
            {
                if (parent != null) go.transform.parent = parent;
                go.transform.position = new Vector3(x, y, 0);
                go.layer = Layer(layer);
            }
            // An existing BoxCollider is reused, and either way its size becomes 150 by 80 by 20.
            var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
            box.size = new Vector3(150, 80, 20);
            // SimpleButton is added directly, not through Made, so FillAll never fills it; only
            // its ID is set.
            var button = go.AddComponent<SimpleButton>();
            button.ID = id;
            return button;
        }

        static BoxCollider Box(string name, float x, float y, Layers layer, Transform parent = null)
        {
            // A bare 90 by 90 by 20 box at a world position. Layers.None gives layer 0, not the
            // parent's layer.
            var go = new GameObject(name) { layer = Layer(layer) };
            if (parent != null) go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, 0);
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(90, 90, 20);
            return box;
        }

        static TextMesh Text(string name, Transform parent)
        {
            // Texts take the parent's layer and sit at its origin.
            var go = new GameObject(name) { layer = parent.gameObject.layer };
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            return go.AddComponent<TextMesh>();
        }

        /// <summary>
        /// A single string of Settings values for Set. Three-part colours such as SickSpiderColor
        /// get alpha 1, and LeafColor holds two colours separated by '|'.
        /// </summary>
        const string SettingsValues =
            "WebPoolSize=12 DefaultWebs=8 WebMargin=4 GiveNewPowerTime=1 WebCurveDegree=10 RotateWebsDegree=5 SpiderPoolSize=12 ItemEffectPoolSize=6"
            + " SpeedEffectPoolSize=4 SoundBombsPoolSize=4 EachTypeOfBadSpidersPoolSize=4 BackButtonMove=100 LineTouchToleranceiPhone=40 LineTouchToleranceiPad=40"
            + " IceCubePoolSize=12 FlyingScoresPoolSize=10 DefaultLives=3 StarsPoolSize=4 CandiesPoolSize=4 BrushesPoolSize=6 LeavesPoolSize=8"
            + " LeafColor=0.4,0.8,0.2|0.8,0.6,0.2 MinSpiderSpeed=10 MaxSpiderSpeed=30 SpiderPreparingTime=0.2 SpiderJumpingTime=0.4 FrontSpiderExtraDegree=3"
            + " FreeSpaceAfterJumpDegree=8 JumpOnWebDistance=20 SpiderIncreaseSpeedKOnWeb=1.5 SpiderMaxSpeed=60 SpiderDelayTime=1 LightsAlpha=0.8"
            + " LightsTurnOnTime=0.5 LevelSelectingBlinkingTime=0.6 ItemEffectEnlargementTime=0.3 ItemEffectFullAroundTime=1 ItemEffectAlpha=0.6"
            + " ItemEffectDieTime=0.3 LargeSizeOfItemEffect=120,120 ItemActiveTime=6 ItemDieTime=0.5 PumpkinMinLightsTime=0.5 PumpkinMaxLightsTime=2"
            + " HeartLargeK=1.5 HeartBeatingTime=0.3 MainWebMarginDegree=6 ArrowDistance=120 ArrowMoveDuration=0.5 ArrowMoveAmount=30 HUDComingTime=0.5"
            + " PauseSignJumpSizeK=1.3 IceActiveTime=5 IceCubeActiveTime=5 IceTimeDouble=false WaveSpiderStayTime=1.5 WaveSpiderCommingTime=0.8"
            + " IceHitEffectTime=0.3 IceLargeK=1.3 BoomStayTime=1 BoomWhiteScreenTime=0.3 TNTEachMoveTime=1 iPhoneJarooOffset=60,60 iPadJarooOffset=60,60"
            + " iPhoneDisplaySpidersMoveAmount=100 iPadDisplaySpidersMoveAmount=100 DisplaySpidersTime=1 FlyingScoreMoveTime=0.5 StarHitEffectTime=0.5"
            + " SmashDelayTime=0.5 FallingIceCubePiecesSpeed=300 IceCubePiecesCrackingTime=0.5 IceCubePiecesThrowAmount=50 CandyDuration=12"
            + " CandySpiderDifferenceTime=1.5 cameraFirstMoveDuration=2 BroomStickBackLight=1,1,1,0.5 BroomStickLockLight=1,0,0,0.5 SickSpiderColor=0.5,1,0.5"
            + " Red1=1,0,0 Red2=0.8,0,0 Blue1=0,0,1 Blue2=0,0,0.8 Yellow1=1,1,0 Yellow2=0.8,0.8,0 webMaxYellow=1,1,0 SpiderWindTime=2"
            + " TrafficDegreeDifference=8 TrafficIncreaseSpeed=5";
    }
}
