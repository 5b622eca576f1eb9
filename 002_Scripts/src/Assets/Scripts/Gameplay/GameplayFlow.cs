/*
 * Drives the wave loop of the spider game: it builds fifty scripted waves, runs a per-frame state
 * machine that spawns each wave's objects on time, and hands control to minigames, the end-of-wave
 * tablet and the next level. Start fills every WaveDetails slot through CreateWave and records,
 * for each object type, the first wave that contains it, so that the first sample can be
 * introduced. Activate, EndWaveTabletGone and MiniGameFinished all start waves through the Wave
 * setter, which resets per-wave state and decides whether a minigame runs at that index. Update
 * then moves through Delay, Free and WaveChangingDelay. In Free, DoGameplayStuff takes spiders,
 * candies, gifts, champagnes and stars from the object pools held by Gameplay.Main. The setter
 * reads the restart flag and lastMinigamesState, so callers must set those before assigning Wave.
 */
using System;
using Assets.Scripts.MyScripts;
using UnityEngine;

/// <summary>
/// Scene singleton that owns the current wave index, the spawn timer and the first-appearance
/// tables; most other members reach shared objects through Gameplay.Main and GameController.Main.
/// </summary>
public class GameplayFlow : MonoBehaviour
{
    #region OUTSIDE
    /// <summary>
    /// Global access point; Awake assigns it only when it is still null, so the first instance to
    /// wake keeps it.
    /// </summary>
    public static GameplayFlow Main;
    /// <summary>
    /// Replaced in Start by a fresh 50-slot array; slot index is level * 10 + wave-within-level, so
    /// slot 23 is level 2, wave 3.
    /// </summary>
    public WaveDetails[] waves;
    /// <summary>
    /// Shows the caption for a wave or minigame; NextWave activates it except for a first,
    /// unchosen, non-restart wave 0, which goes straight to WaveTextGone instead.
    /// </summary>
    public WaveSpider waveSpider;
    public float DifferenceSpeedInEachLevel;
    #endregion

    #region INSIDE
    /// <summary>
    /// Drives the switch in Update; the Wave setter parks it in Paused until WaveTextGone calls
    /// ResumeGameplay.
    /// </summary>
    GamePlayFlowState state;

    Timer timer;

    /// <summary>
    /// Global wave index 0 to 49; a value of 50 or more makes CurrentWave null.
    /// </summary>
    private int waveIndex;
    /// <summary>
    /// Reset to 0 by the Wave setter and counted up only by the parameterless SendSpider.
    /// </summary>
    private int spidersCount;

    /// <summary>
    /// Seconds since the last spawned object, shared by DoGameplayStuff (which adds deltaTime and
    /// resets it on each spawn) and CheckForSceneToBeNotEmpty (which jumps it forward when the
    /// scene is empty).
    /// </summary>
    private float time;
    /// <summary>
    /// Remaining seconds in the Delay state; Update subtracts deltaTime and switches to Free once
    /// it drops below zero, so it usually ends slightly negative.
    /// </summary>
    private float delayTime;

    /// <summary>
    /// Speed added per wave index; set in Start as one fiftieth of the max-min speed range.
    /// </summary>
    private float differenceMinMaxSpeed;

    /// <summary>
    /// Per GameplayObjectType flag meaning that type's first appearance has already happened or is
    /// never introduced; StartSettings replaces both arrays with 25-entry versions.
    /// </summary>
    private bool[] firstAppearance = new bool[23];
    /// <summary>
    /// Per GameplayObjectType, the earliest wave index that contains that type, or -1 when none was
    /// found or the type is pre-marked in firstAppearance.
    /// </summary>
    private int[] firstAppearanceWaveIndex = new int[23];

    /// <summary>
    /// When true the Wave setter skips the minigame check and NextWave always shows the wave text;
    /// the setter clears it again at its end.
    /// </summary>
    private bool chosenWave;
    /// <summary>
    /// Holds minigames.IsActive as it was after the last Wave setter run; compared with the restart
    /// flag to decide whether the next run of the same index should offer a minigame.
    /// </summary>
    private bool lastMinigamesState;

    /// <summary>
    /// Set once the god heart has been dropped in the current wave so Update stops calling
    /// CheckForConditionsAndSendGodHeart; the Wave setter clears it.
    /// </summary>
    private bool helpedInThisWave;

    /// <summary>
    /// Transform of the last candy, item, gift or champagne sent by DoGameplayStuff;
    /// CheckTypeAndIntroduce points the introducer at it.
    /// </summary>
    private Transform tempTransform;

    /// <summary>
    /// Toggle between 0 and 1 so CheckForSuggestion alternates the Ice and Wind suggestions.
    /// </summary>
    private int itemShouldSuggestNext;

    /// <summary>
    /// Line of the most recently sent spider; -1 means none yet in this wave, so no line can clash
    /// with it.
    /// </summary>
    private int lastSpiderLineIndex = -1;

    /// <summary>
    /// Bad spider returned by the latest SendBadSpider call in DoGameplayStuff; cleared before
    /// every spawn, so it is null for any non-bad-spider object.
    /// </summary>
    public Spider tempSpider;
    /// <summary>
    /// Spider handed to the introducer; only replaced when no introduction is running, so a running
    /// introduction keeps its subject.
    /// </summary>
    public Spider introducingSpider;

    /// <summary>
    /// Candy being introduced; like introducingSpider, only replaced when the introducer is idle.
    /// </summary>
    public Candy introducingCandy;
    /// <summary>
    /// Set by SendCandy only for a first-sample candy, and read by CheckTypeAndIntroduce right
    /// after.
    /// </summary>
    public Candy tempCandy;

    public static int HeartCount;
    #endregion

    #region GETTERS
    /// <summary>
    /// Unity calls this before Start; only the first GameplayFlow becomes Main.
    /// </summary>
    private void Awake()
    {
        if (Main == null)
            Main = this;
    }
    /// <summary>
    /// Wraps the component's enabled flag; Unity does not call Update on a disabled component, and
    /// Update also checks this flag itself.
    /// </summary>
    public bool isActive
    {
        get { return enabled; }
        set { enabled = value; }
    }
    public GamePlayFlowState State
    {
        get { return state; }
    }
    /// <summary>
    /// Counts bad spiders that can still be hit: active, not locked, not frozen and inside the
    /// scene, across the big, normal and fast pools.
    /// </summary>
    private int BadSpidersInScene
    {
        get
        {
            int count = 0;
            foreach (Spider spider in Gameplay.Main.BigBadSpiders)
                if (spider.IsActive && !spider.Locked && !spider.freezed && spider.IsInScene)
                    count++;
            foreach (Spider spider in Gameplay.Main.NormalBadSpiders)
                if (spider.IsActive && !spider.Locked && !spider.freezed && spider.IsInScene)
                    count++;
            foreach (Spider spider in Gameplay.Main.fastBadSpiders)
                if (spider.IsActive && !spider.Locked && !spider.freezed && spider.IsInScene)
                    count++;
            return count;
        }
    }
    /// <summary>
    /// Same filter as BadSpidersInScene over the good-spider pool, and also skips spiders in
    /// rainbow mode; CheckForSuggestion uses it to choose the Color item.
    /// </summary>
    public int GoodSpidersInScene
    {
        get
        {
            int count = 0;
            foreach (Spider spider in Gameplay.Main.GoodSpiders)
                if (((GoodSpider)spider).IsActive && !((GoodSpider)spider).Locked && !((GoodSpider)spider).freezed && ((GoodSpider)spider).IsInScene && !((GoodSpider)spider).IsInRainbowMode)
                    count++;
            return count;
        }
    }
    private int SpidersInScene
    {
        get { return GoodSpidersInScene + BadSpidersInScene; }
    }
    /// <summary>
    /// Linear ramp from GameMinSpeed: with min 2, max 12 the step is 0.2, so wave 25 gives 2 + 0.2
    /// * 25 = 7 and only index 50 would reach the max.
    /// </summary>
    public float GetSpeed(int waveIndex)
    {
        return SettingsHardness.Main.GameMinSpeed + differenceMinMaxSpeed * waveIndex;
    }   
    #endregion

    #region MY CORE

    /// <summary>
    /// Clears the play field: returns every pooled spider, item, web, flying score, candy, gift,
    /// champagne, sound star and sound bomb, and stops the helpers (suggestion, ice screen, god
    /// heart, god, wind, introducer, help spider). Candies, gifts and champagnes are tested by
    /// enabled and use ForceDeactivate, while the other pools use IsActive and Deactivate.
    /// </summary>
    public void DeactiveEveryThings()
    {
        foreach (Spider spider in Gameplay.Main.GoodSpiders)
            if (spider.IsActive)
                spider.Deactivate();
        foreach (Spider spider in Gameplay.Main.BigBadSpiders)
            if (spider.IsActive)
                spider.Deactivate();
        foreach (Spider spider in Gameplay.Main.NormalBadSpiders)
            if (spider.IsActive)
                spider.Deactivate();
        foreach (Spider spider in Gameplay.Main.fastBadSpiders)
            if (spider.IsActive)
                spider.Deactivate();

        foreach (Item item in Gameplay.Main.Items)
            if (item.IsActive)
                item.Deactivate();
        foreach (Web web in Gameplay.Main.allWebs)
            if (web.IsActive)
                web.Deactivate();
        foreach (FlyingScore score in Gameplay.Main.flyingScores)
            if (score.IsActive)
                score.Deactivate();

        foreach (Candy candy in Gameplay.Main.candies)
            if (candy.enabled)
                candy.ForceDeactivate();
        foreach (GiftChampagne gift in Gameplay.Main.gifts)
            if (gift.enabled)
                gift.ForceDeactivate();
        foreach (GiftChampagne champ in Gameplay.Main.champagnes)
            if (champ.enabled)
                champ.ForceDeactivate();

        // Stars and bombs are deactivated without checking whether they are in use.
        foreach (SoundStar star in Gameplay.Main.stars)
            star.Deactivate();
        foreach (SoundBomb bomb in Gameplay.Main.soundBomb)
            bomb.Deactivate();

        if(GameController.Main.hud.inventory.Suggesting)
            GameController.Main.hud.inventory.CancelSuggestion();

        Gameplay.Main.IceScreen.Visible = false;
        Gameplay.Main.godHeart.Deactivate();
        GameController.Main.god.Deactivate();
        Gameplay.Main.CancelWind();
        if (GameController.Main.introducer.Introducing || GameController.Main.introducer.Waiting)
            GameController.Main.introducer.DeactivateImmediately();
        GameController.Main.introducer.helpSpider.GoOutImmediately();
        
        // Wind is stopped last, after CancelWind, so its looping sound and ItIsWind flag are reset
        // as well.
        FofeitWind();
    }
    /// <summary>
    /// Cancels pending winds; the wind sound is stopped and the flag cleared only when a wind is
    /// currently blowing.
    /// </summary>
    public void FofeitWind()
    {
        Gameplay.Main.winds.Cancel();
        if (Gameplay.Main.ItIsWind)
        {
            SharedManager.SoundManager.StopSFXSound(GameSoundIndexes.WindFX);
            Gameplay.Main.ItIsWind = false;
        }
    }
    /// <summary>
    /// Null when waveIndex is 50 or more; the Wave setter disables the component in that case, and
    /// most callers assume a non-null wave.
    /// </summary>
    public WaveDetails CurrentWave
    {
        get { return (waveIndex < waves.Length) ? waves[waveIndex] : null; }
    }
    public bool ChosenWave
    {
        get { return chosenWave; }
        set { chosenWave = value; }
    }
    public bool LastMinigamesState
    {
        get { return lastMinigamesState; }
        set { lastMinigamesState = value; }
    }
    /// <summary>
    /// Assigning this starts the wave at that index, even if it is the same index; the steps below
    /// must run in this order.
    /// </summary>
    public int Wave
    {
        get { return waveIndex; }
        set
        {
            // Per-wave reset: no previous spider line, zero spider count, Paused state so Update
            // spawns nothing until WaveTextGone resumes play, god heart allowed again, and web IDs
            // restarted.
            lastSpiderLineIndex = -1;
            spidersCount = 0;
            state = GamePlayFlowState.Paused;
            helpedInThisWave = false;
            Web.CurrentWebID = 0;
            waveIndex = value;
            // Keeps Level.FirstOpenWave at the highest index reached, so replaying an earlier wave
            // never lowers it.
            if (Level.FirstOpenWave < waveIndex)
                Level.FirstOpenWave = waveIndex;
            
            if (CurrentWave != null)
            {
                // Resets the wave and then rebuilds its content with CreateWave at the slot from
                // its own level and wave numbers; CreateNew receives the existing object so the
                // same slot is refilled.
                CurrentWave.Reset();
                CreateWave(CurrentWave.LevelIndex * 10 + CurrentWave.WaveIndex);
            }
            else
                enabled=false;
            Gameplay.Main.SetFreeState(false);
            GameController.Main.minigames.IsActive = false;
            // Decides whether a minigame is offered at this index. After a minigame ends,
            // MiniGameFinished clears the restart flag and assigns Wave again; lastMinigamesState
            // is then true, true != false, so the same index runs as a normal wave. A restart
            // keeps a minigame only if the last run was one.
            bool minigameIsImportant = (!chosenWave && (GameController.Main.JustMinigame || lastMinigamesState == GameController.Main.IsThisGameARestart));
            // Index 50 exists only as a minigame step: storytelling is turned off and the minigame
            // check is forced.
            if (waveIndex == 50)
            {
                GameController.Main.StoryTelling = false;
                minigameIsImportant = true; 
            }
                // CheckForMiniGame is only asked when a minigame is wanted; its result also
                // decides whether minigames stay active for lastMinigamesState below.
                if (minigameIsImportant && GameController.Main.minigames.CheckForMiniGame(waveIndex))
                {
                    GameController.Main.hud.Reset();
                    GameController.Main.hud.scoreboard.SetScore(0);
                    // Wave 0 gets the plain wave caption even when a minigame was chosen; other
                    // indices get a caption per minigame type.
                    if (waveIndex != 0)
                    {
                        switch (GameController.Main.minigames.CurrentMinigameType)
                        {
                            case MiniGameType.AllEvils:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, "Smash all Evil Spiders");
                                break;
                            case MiniGameType.AllStars:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, "Collect all Stars");
                                break;
                            case MiniGameType.Candy:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, "Candies Matters Now");
                                break;
                            case MiniGameType.Lights:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, "Switch Lights positions");
                                break;
                            case MiniGameType.BroomStick:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, "Forget the Broom stick!");
                                break;
                            case MiniGameType.Final:
                                waveSpider.Activate(GameController.Main.minigames.CurrentMinigameType, string.Empty);
                                break;
                        }
                    }
                    else
                        waveSpider.Activate(0);

                }
                else
                {
                    // No minigame here, so the ordinary wave text or WaveTextGone follows through
                    // NextWave.
                    GameController.Main.minigames.IsActive = false;
                    NextWave();
                }

            GameController.Main.hud.LoadLastLevelHUD();
            // Recorded after CheckForMiniGame so the next assignment of the same index can tell a
            // minigame run from a normal one.
            lastMinigamesState = GameController.Main.minigames.IsActive;
            chosenWave = false;
        }
    }
    /// <summary>
    /// Asks the help spider for a joke only when it is not already busy.
    /// </summary>
    private void TellJoke()
    {
        if (!GameController.Main.helpSpider.IsBusy)
            GameController.Main.helpSpider.Joke();
    }
    /// <summary>
    /// Shows the wave caption, except for wave 0 on a fresh, unchosen game, which starts playing at
    /// once through WaveTextGone.
    /// </summary>
    public void NextWave()
    {
        if (waveIndex != 0 || ChosenWave || GameController.Main.IsThisGameARestart)
            waveSpider.Activate(waveIndex);
        else
            WaveTextGone();
    }

    /// <summary>
    /// Computes the speed step before any wave is built, then builds all waves and leaves the
    /// component disabled until Activate.
    /// </summary>
    public void Start()
    {
        differenceMinMaxSpeed = (SettingsHardness.Main.GameMaxSpeed - SettingsHardness.Main.GameMinSpeed) / 50f;
        waves = new WaveDetails[50];

        StartSettings(false);
        isActive = false;
    }
    /// <summary>
    /// Sets the game's restart flag and rebuilds all 50 waves; on a fresh start it also rebuilds
    /// the first-appearance tables. A restart keeps them, so types already introduced are not
    /// introduced again.
    /// </summary>
    public void StartSettings(bool restart)
    {
        GameController.Main.ThisIsARestart(restart);
        if (!restart)
        {
            firstAppearance = new bool[25];
            // These types start as already seen, so they never trigger a first-sample
            // introduction.
            firstAppearance[0] = firstAppearance[1] = firstAppearance[2] = firstAppearance[6] = firstAppearance[8] = firstAppearance[15] = firstAppearance[16] = firstAppearance[17] = firstAppearance[18] = firstAppearance[19] = true;
            
            firstAppearanceWaveIndex = new int[25];
            for (int a = 0; a < 25; a++)
                firstAppearanceWaveIndex[a] = -1;
        }
        for (int i = 0; i < 50;i++ )
        {
            CreateWave(i);
            if (!restart)
            {
                for (int al = 0; al < 25; al++)
                {
                    // For each type not pre-marked, keeps the first wave index that contains it:
                    // if a type appears in waves 5 and 12, the loop stores 5 and the -1 test skips
                    // 12.
                    if (waves[i] != null && !firstAppearance[al] && firstAppearanceWaveIndex[al] == -1 && waves[i].HasThisType((GameplayObjectType)al))
                        firstAppearanceWaveIndex[al] = i;
                }
            }
        }
       
    }
    /// <summary>
    /// Builds one wave slot from the flat index and appends its scripted content; each case body is
    /// pure data, so changing a wave means editing only its case.
    /// </summary>
    public void CreateWave(int index)
    {
        // Split of the flat index: 37 gives level 3 and wave 7. The local waveIndex here hides the
        // field.
        int levelIndex = index / 10;
        int waveIndex = index % 10;
        waves[index] = WaveDetails.CreateNew(waves[index], levelIndex, waveIndex);
        
        // Slots ending in 9 (9, 19, 29, 39, 49) have no case, so they only get what CreateNew and
        // the intro checks below add; the minigame score methods keep minigame records in those
        // slots.
        switch (index)
        {
            // Wave 0 is laid out step by step with explicit spider types and line offsets, unlike
            // the later waves that are built from package lists.
            case 0:
                waves[index].AddRandomGoodSpider(0f, LineChanceType.SameColor);
                waves[index].AddGameplayObject(GameplayObjectType.SideRightSpider, 10, LineChanceType.OneLineDistanceLeft);
                waves[index].AddGameplayObject(GameplayObjectType.CenterGoodSpider, 10, LineChanceType.SameColor);
                waves[index].AddGameplayObject(GameplayObjectType.SideLeftSpider, 10, LineChanceType.OneLineDistanceLeft);
                waves[index].AddPackage(1, 0);
                waves[index].AddPackage(2, 0);
                waves[index].AddPackage(2, 1);
                waves[index].AddPackage(1, 1);
                waves[index].AddPackage(2, 2);
                waves[index].AddPackage(1, 2);
                break;
            case 1:
                waves[index].AddPackage(1, 1);
                waves[index].AddPackage(2, 3);
                waves[index].AddPackage(1, 4);
                waves[index].AddPackage(2, 4);
                waves[index].AddPackage(1, 3);
                waves[index].AddPackage(1, 0);
                waves[index].AddPackage(2, 5);
                break;
            case 2:
                waves[index].AddPackage(1, 2);
                waves[index].AddPackage(2, 6);
                waves[index].AddPackage(3, 0);
                waves[index].AddPackage(2, 7);
                waves[index].AddPackage(2, 8);
                waves[index].AddPackage(3, 1);
                waves[index].AddPackage(1, 3);
                waves[index].AddPackage(2, 0);
                break;
            case 3:
                waves[index].AddPackage(2, 1);
                waves[index].AddPackage(3, 2);
                waves[index].AddPackage(4, 0);
                waves[index].AddPackage(3, 3);
                waves[index].AddPackage(2, 2);
                waves[index].AddPackage(2, 4);
                waves[index].AddPackage(3, 5);
                break;
            case 4:
                waves[index].AddPackages(new int[] { 3, 4, 4, 3, 3 });
                break;
            case 5:
                waves[index].AddPackages(new int[] { 3, 5, 4, 4, 3 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 3);
                break;
            case 6:
                waves[index].AddPackages(new int[] { 3, 5, 6, 4, 4 });
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                break;
            case 7:
                waves[index].AddPackages(new int[] { 4, 5, 3, 5, 4 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 2);
                waves[index].AddKind(GameplayObjectType.BigSpider, 2);
                break;
            case 8:
                waves[index].AddPackages(new int[] { 4, 5, 3, 6, 3, 4 });
                waves[index].AddKind(GameplayObjectType.RandomStar, 8);
                break;
            case 10:
                waves[index].AddPackages(new int[] { 4, 6, 6, 5, 4 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 4);
                break;
            case 11:
                waves[index].AddPackages(new int[] { 4, 6, 6, 5, 7 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 3, 5);
                waves[index].AddKind(GameplayObjectType.BigSpider, 4, 7);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                break;
            case 12:
                waves[index].AddPackages(new int[] { 4, 6, 6 });
                waves[index].AddCandyPackage(3, 5f, 8f);
                waves[index].AddPackages(new int[] { 5, 7 });
                waves[index].AddCandyPackage(3, 5f, 8f);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 3, 5);
                waves[index].AddKind(GameplayObjectType.BigSpider, 3, 6);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                break;
            case 13:
                waves[index].AddPackages(new int[] { 4, 8, 8, 5, 7 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 6, 8);
                waves[index].AddKind(GameplayObjectType.FastSpider, 4, 5);
                break;
            case 14:
                waves[index].AddPackages(new int[] { 5 });
                waves[index].AddCandyPackage(2, 4f, 5f);
                waves[index].AddPackages(new int[] { 8, 8 });
                waves[index].AddCandyPackage(3, 4f, 6f);
                waves[index].AddPackages(new int[] { 6, 7 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 6);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                break;
            case 15:
                waves[index].AddPackages(new int[] { 7, 5 });
                waves[index].AddCandyPackage(2, 6f, 6f);
                waves[index].AddPackages(new int[] { 5, 6, 7 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 6);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 4);
                break;
            case 16:
                waves[index].AddPackages(new int[] { 6 });
                waves[index].AddCandyPackage(3, 5f, 6f);
                waves[index].AddPackages(new int[] { 6, 6, 7 });
                waves[index].AddCandyPackage(2, 4f, 6f);
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 4, 7);
                waves[index].AddKind(GameplayObjectType.RandomStar, 2, 3);
                break;
            case 17:
                waves[index].AddPackages(new int[] { 6, 7, 7 });
                waves[index].AddCandyPackage(2, 5f, 6f);
                waves[index].AddPackages(new int[] { 7, 8 });
                waves[index].AddCandyPackage(3, 6f, 6f);
                waves[index].AddKind(GameplayObjectType.FastSpider, 4, 7);
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                break;
            case 18:
                waves[index].AddPackages(new int[] { 6 });
                waves[index].AddCandyPackage(3, 5f, 5f);
                waves[index].AddPackages(new int[] { 7, 8 });
                waves[index].AddCandyPackage(2, 4f, 4f);
                waves[index].AddPackages(new int[] { 9, 10 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 5, 7);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 6);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3);
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                break;
            case 20:
                waves[index].AddPackages(new int[] { 6, 6, 6, 7, 9 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 1, 3);
                break;
            case 21:
                waves[index].AddPackages(new int[] { 6 });
                waves[index].AddCandyPackage(3, 4f, 2f);
                waves[index].AddPackages(new int[] { 6, 6, 7 });
                waves[index].AddCandyPackage(3, 4f, 4f);
                waves[index].AddPackages(new int[] { 9 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 6);
                waves[index].AddKind(GameplayObjectType.BigSpider, 6, 7);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3);
                break;
            case 22:
                waves[index].AddPackages(new int[] { 6 });
                waves[index].AddCandyPackage(3, 4f, 4f);
                waves[index].AddPackages(new int[] { 7, 6, 7 });
                waves[index].AddCandyPackage(3, 4f, 3f);
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 7);
                waves[index].AddKind(GameplayObjectType.BigSpider, 6, 8);
                break;
            case 23:
                waves[index].AddPackages(new int[] { 6, 7, 8, 7, 8 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 7);
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                break;
            case 24:
                waves[index].AddPackages(new int[] { 7 });
                waves[index].AddCandyPackage(3, 4f, 2f);
                waves[index].AddPackages(new int[] { 7 });
                waves[index].AddCandyPackage(3, 4f, 2f);
                waves[index].AddPackages(new int[] { 8, 8, 8 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 6);
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2);
                break;
            case 25:
                waves[index].AddPackages(new int[] { 7, 7, 8, 8, 8 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 6);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 5);
                break;
            case 26:
                waves[index].AddPackages(new int[] { 7, 7 });
                waves[index].AddCandyPackage(3, 4f, 2f);
                waves[index].AddPackages(new int[] { 8, 8 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5, 6);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3, 4);
                waves[index].AddKind(GameplayObjectType.Champagne, 1, 3);
                break;
            case 27:
                waves[index].AddPackages(new int[] { 7, 7, 10, 2, 10 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 6);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 5);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2);
                break;
            case 28:
                waves[index].AddPackages(new int[] { 7, 8, 9 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 5, 10 });
                waves[index].AddCandyPackage(3, 4f, 2f);
                waves[index].AddKind(GameplayObjectType.BigSpider, 6);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 6);
                waves[index].AddKind(GameplayObjectType.FastSpider, 7);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2);
                break;
            case 30:
                waves[index].AddPackages(new int[] { 7, 7, 7, 7, 7 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 4);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 1, 3);
                waves[index].AddKind(GameplayObjectType.Gift, 2, 4);
                break;
            case 31:
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddCandyPackage(3, 4f, 4f);
                waves[index].AddPackages(new int[] { 5, 4, 3 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 10 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 8);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 6);
                waves[index].AddKind(GameplayObjectType.Champagne, 2, 4);
                break;
            case 32:
                waves[index].AddPackages(new int[] { 8, 9, 3, 9, 4 });
                waves[index].AddKind(GameplayObjectType.FastSpider, 6);
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2, 4);
                waves[index].AddKind(GameplayObjectType.Gift, 2, 4);
                break;
            case 33:
                waves[index].AddPackages(new int[] { 8, 9 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 9, 3 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 6 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 8);
                waves[index].AddKind(GameplayObjectType.BigSpider, 6);
                waves[index].AddKind(GameplayObjectType.Champagne, 3, 5);
                break;
            case 34:
                waves[index].AddPackages(new int[] { 5, 1, 10, 5, 10 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 5);
                waves[index].AddKind(GameplayObjectType.FastSpider, 8);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2, 4);
                waves[index].AddKind(GameplayObjectType.Gift, 1, 4);
                break;
            case 35:
                waves[index].AddPackages(new int[] { 5, 5 });
                waves[index].AddCandyPackage(3, 4f, 3f);
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 6, 10, 7 });
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                waves[index].AddKind(GameplayObjectType.FastSpider, 7);
                break;
            case 36:
                waves[index].AddPackages(new int[] { 5, 6 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 8, 8 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 10, 8 });
                waves[index].AddKind(GameplayObjectType.RandomStar, 5);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3, 5);
                waves[index].AddKind(GameplayObjectType.Gift, 3, 5);
                waves[index].AddKind(GameplayObjectType.Champagne, 1, 2);
                break;
            case 37:
                waves[index].AddPackages(new int[] { 6, 7, 8, 8, 10, 9, 8 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 3);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 6);
                waves[index].AddKind(GameplayObjectType.FastSpider, 5);
                waves[index].AddKind(GameplayObjectType.Champagne, 3, 4);
                break;
            case 38:
                waves[index].AddPackages(new int[] { 7, 7 });
                waves[index].AddCandyPackage(1, 4f, 2f);
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddCandyPackage(4, 4f, 2f);
                waves[index].AddPackages(new int[] { 9, 10, 8, 9 });
                waves[index].AddKind(GameplayObjectType.NormalSpider, 8);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3);
                waves[index].AddKind(GameplayObjectType.Gift, 3);
                break;
            case 40:
                waves[index].AddPackages(new int[] { 7, 7, 8, 9, 10, 9, 8 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 6);
                waves[index].AddKind(GameplayObjectType.FastSpider, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                waves[index].AddKind(GameplayObjectType.Gift, 2);
                waves[index].AddKind(GameplayObjectType.Champagne, 2);
                break;
            case 41:
                waves[index].AddPackages(new int[] { 7 });
                waves[index].AddCandyPackage(5, 3f, 2f);
                waves[index].AddPackages(new int[] { 8, 8, 9 });
                waves[index].AddCandyPackage(2, 3f, 2f);
                waves[index].AddPackages(new int[] { 10, 8, 9, 10 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 8);
                waves[index].AddKind(GameplayObjectType.Gift, 2);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2, 3);
                break;
            case 42:
                waves[index].AddPackages(new int[] { 7, 8, 9 });
                waves[index].AddCandyPackage(5, 3f, 2f);
                waves[index].AddPackages(new int[] { 9 });
                waves[index].AddCandyPackage(3, 3f, 2f);
                waves[index].AddPackages(new int[] { 10, 8, 8, 10 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.Champagne, 3);
                break;
            case 43:
                waves[index].AddPackages(new int[] { 9, 7, 8, 9, 10, 7 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.FastSpider, 7);
                waves[index].AddKind(GameplayObjectType.RandomStar, 2);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3);
                break;
            case 44:
                waves[index].AddPackages(new int[] { 8, 9 });
                waves[index].AddCandyPackage(4, 3f, 3f);
                waves[index].AddPackages(new int[] { 8, 9, 10 });
                waves[index].AddCandyPackage(2, 4f, 3f);
                waves[index].AddPackages(new int[] { 8, 6, 5 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 4);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 7);
                waves[index].AddKind(GameplayObjectType.Champagne, 3);
                break;
            case 45:
                waves[index].AddPackages(new int[] { 9, 9, 8, 9, 10, 10, 6, 5, 7 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 7);
                waves[index].AddKind(GameplayObjectType.FastSpider, 5, 8);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 3, 5);
                waves[index].AddKind(GameplayObjectType.Gift, 1, 3);
                break;
            case 46:
                waves[index].AddPackages(new int[] { 8 });
                waves[index].AddCandyPackage(2, 3f, 2f);
                waves[index].AddPackages(new int[] { 8, 8 });
                waves[index].AddCandyPackage(3, 3f, 2f);
                waves[index].AddPackages(new int[] { 9, 10, 5, 10, 4, 10 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.RandomStar, 4);
                waves[index].AddKind(GameplayObjectType.FastSpider, 8);
                waves[index].AddKind(GameplayObjectType.Champagne, 2);
                waves[index].AddKind(GameplayObjectType.Gift, 3);
                break;
            case 47:
                waves[index].AddPackages(new int[] { 9, 9, 8, 9, 10, 6, 5, 10, 9 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 8);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 2);
                waves[index].AddKind(GameplayObjectType.Gift, 2);
                waves[index].AddKind(GameplayObjectType.Champagne, 3);
                break;
            case 48:
                waves[index].AddPackages(new int[] { 9 });
                waves[index].AddCandyPackage(5, 3f, 3f);
                waves[index].AddPackages(new int[] { 9 });
                waves[index].AddCandyPackage(3, 3f, 4f);
                waves[index].AddPackages(new int[] { 10, 9 });
                waves[index].AddCandyPackage(5, 3f, 5f);
                waves[index].AddPackages(new int[] { 10, 8, 9, 6, 3, 10 });
                waves[index].AddKind(GameplayObjectType.BigSpider, 5);
                waves[index].AddKind(GameplayObjectType.NormalSpider, 7);
                waves[index].AddKind(GameplayObjectType.FastSpider, 8);
                waves[index].AddKind(GameplayObjectType.RandomStar, 3);
                waves[index].AddKind(GameplayObjectType.BigSickSpider, 1);
                waves[index].AddKind(GameplayObjectType.Gift, 3);
                break;
        }

        // Intro packages are appended after the scripted content when this slot matches the level
        // chosen in SettingsLevels; one slot may receive several.
        if (index == SettingsLevels.Main.StarIntroLevel)
            waves[index].AddStarIntroPackage();
        if (index == SettingsLevels.Main.GiftChampagneIntroLevel)
            waves[index].AddGiftAndChampagneIntroPackage();
        if (index == SettingsLevels.Main.ComboIntroLevel)
            waves[index].AddComboIntroPackage();
        if (index == SettingsLevels.Main.CandyIntroLevel)
            waves[index].AddCandyIntroPackage();
        // Only the first bad-spider type whose intro level matches this slot adds its intro
        // package, because of the break.
        for (int i = 0; i < SettingsLevels.Main.BadSpidersIntroLevel.Length; i++)
            if (index == SettingsLevels.Main.BadSpidersIntroLevel[i])
            {
                waves[index].AddBadSpiderIntroPackage(i);
                break;
            }
    }

    /// <summary>
    /// Called when something leaves the scene; picks the wave whose timer should be pulled forward:
    /// the current wave, or the candy or broomstick minigame wave. Other minigames are ignored.
    /// </summary>
    public void InSceneItemDestroyed()
    {

        if (!GameController.Main.minigames.IsActive)
        {
            CheckForSceneToBeNotEmpty(CurrentWave);
        }
        else
        {
            if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.Candy)
                CheckForSceneToBeNotEmpty(GameController.Main.minigames.candyMinigame.Wave);
            if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.BroomStick)
                CheckForSceneToBeNotEmpty(GameController.Main.minigames.broomStickMinigame.Wave);
        }
    }

    /// <summary>
    /// Shortens the wait before the next spawn when nothing is on screen: if the gap is 3 s and
    /// time is 1 s, 3 - 1 = 2 &gt; 0.2, so time becomes 2.8 and the next object comes 0.2 s later.
    /// Flying scores and the help spider do not count here.
    /// </summary>
    public void CheckForSceneToBeNotEmpty(WaveDetails wave)
    {
        if (wave.CurrentObject == null)
            return;
        if (!IsAnyCreatureInSceneNoScore)
            if (wave.CurrentObject.timeFromLastObject - time > 0.2f)
                time = wave.CurrentObject.timeFromLastObject - 0.2f;
    }
    /// <summary>
    /// Per-frame state machine; it does nothing while disabled, while a minigame runs or while
    /// gameplay is paused.
    /// </summary>
    public void Update()
    {
        if (!isActive || GameController.Main.minigames.IsActive || Gameplay.Main.Paused)
            return;
        switch (state)
        {
            case GamePlayFlowState.Delay:
                delayTime -= Time.deltaTime;
                if (delayTime < 0)
                    state = GamePlayFlowState.Free;
                break;
            case GamePlayFlowState.Free:
                if (Gameplay.Main.Paused)
                    return;
                // waveTime only grows in the Free state, so Delay and WaveChangingDelay are not
                // counted.
                waveTime += Time.deltaTime;
                // While frozen, melting speeds up when the scene has nothing left, and one frozen
                // spider in view also melts faster.
                if (Gameplay.Main.Freezed)
                {
                    if (!IsAnyCreatureInScene)
                        Gameplay.Main.SpeedUpMeltDownIce();
                    Spider freezedSpider = OneFreezedSpiderInScene;
                    if (freezedSpider != null)
                        freezedSpider.SpeedUpIce();
                }

                // Shortens a running wind to at most 0.5 s once the scene is empty.
                if (Gameplay.Main.ItIsWind)
                    if (!IsAnyCreatureInScene)
                        Gameplay.Main.SetWindTime(Mathf.Min(Gameplay.Main.WindTime, 0.5f));

                // Spawning and suggestions wait while freeze or wind is active; DoGameplayStuff is
                // not called then, so the spawn timer does not advance either.
                if (!Gameplay.Main.Freezed && !Gameplay.Main.ItIsWind)
                {
                    // A spawn followed by NextItem returning true ends spawning for this wave;
                    // otherwise, past 60 percent progress, the god heart condition is checked each
                    // frame until it fires once.
                    if (DoGameplayStuff(CurrentWave) && CurrentWave.NextItem())
                        state = GamePlayFlowState.WaveChangingDelay;
                    else if (CurrentWave.Progress >= 60f && !helpedInThisWave)
                        CheckForConditionsAndSendGodHeart();
                    CheckForSuggestion();
                }
                break;
            // Waits until no creature, item, flying score or busy help spider is left, then saves
            // time and score, shows the end-wave tablet and disables the component until
            // EndWaveTabletGone.
            case GamePlayFlowState.WaveChangingDelay:
                if (!IsAnyCreatureInScene)
                {
                    CurrentWave.AnalyseAndSaveNewScores((int)GameController.Main.hud.scoreboard.CurrentLevelTime, GameController.Main.hud.scoreboard.CurrentLevelScore);
                    GameController.Main.endWaveTablet.ComeIn((int)GameController.Main.hud.scoreboard.CurrentLevelTime, GameController.Main.hud.scoreboard.CurrentLevelScore, true);
                    GameController.Main.hud.JumpOut(null);
                    enabled = false;
                }
                break;
            case GamePlayFlowState.Paused:
                break;
        }
        // Touch input works only while spawning or while the last creatures are still in play.
        Gameplay.Main.LockTouch = (state != GamePlayFlowState.Free && state != GamePlayFlowState.WaveChangingDelay);
    }

    /// <summary>
    /// Offers at most one inventory suggestion per call, in priority order: Color for 3 or more
    /// good spiders, then Ice or Wind for 3 or more spiders of any kind, then Bomb for 2 or more
    /// bad spiders.
    /// </summary>
    private void CheckForSuggestion()
    {
        if (GameController.Main.hud.inventory.Suggesting)
            return;
        
        if (GoodSpidersInScene >= 3)
        {
            GameController.Main.hud.inventory.Suggest(InventoryItem.Color);
            return;
        }

        if (SpidersInScene >= 3)
        {
            // Alternates between calls: 0 suggests Ice and moves to 1, 1 suggests Wind and wraps
            // back to 0.
            if (itemShouldSuggestNext == 1)
                GameController.Main.hud.inventory.Suggest(InventoryItem.Wind);
            else
                GameController.Main.hud.inventory.Suggest(InventoryItem.Ice);
            itemShouldSuggestNext++;
            if (itemShouldSuggestNext == 2)
                itemShouldSuggestNext = 0;
            return;
        }

        if (BadSpidersInScene >= 2)
        {
            GameController.Main.hud.inventory.Suggest(InventoryItem.Bomb);
            return;
        }
    }

    /// <summary>
    /// Advances the spawn timer and, when the current object's gap has passed, sends that object
    /// and returns true; it returns false when nothing was due or the wave has no current object.
    /// Callers must move the wave on with NextItem after a true result.
    /// </summary>
    public bool DoGameplayStuff(WaveDetails thisWave)
    {
        time += Time.deltaTime;
        if (thisWave.CurrentObject == null)
            return false;
        if (time >= thisWave.CurrentObject.timeFromLastObject)
        {
            bool firstOne = false;
            float speed = 0f;
            // Reset before sending so the next gap is measured from this spawn.
            time = 0;
            // The first sample of a type is only marked in the wave recorded for it in
            // StartSettings; later or replayed waves see firstAppearance already true.
            if (!firstAppearance[(int)thisWave.CurrentObject.type] && firstAppearanceWaveIndex[(int)thisWave.CurrentObject.type] == waveIndex)
            {
                firstOne = firstAppearance[(int)thisWave.CurrentObject.type] = true;
                // All four star types share one first appearance: seeing any of them marks all
                // four.
                if (thisWave.CurrentObject.type == GameplayObjectType.RandomStar || thisWave.CurrentObject.type == GameplayObjectType.GoldenStar || thisWave.CurrentObject.type == GameplayObjectType.BronzeStar || thisWave.CurrentObject.type == GameplayObjectType.SilverStar)
                {
                    firstAppearance[(int)GameplayObjectType.RandomStar] = true;
                    firstAppearance[(int)GameplayObjectType.GoldenStar] = true;
                    firstAppearance[(int)GameplayObjectType.SilverStar] = true;
                    firstAppearance[(int)GameplayObjectType.BronzeStar] = true;
                }
            }
            tempSpider = null;
            int lineIndex = UnityEngine.Random.Range(0, 3);
            // A speed of -1 in the wave data means use the wave's current speed.
            if (thisWave.CurrentObject.speed == -1f)
                speed = thisWave.CurrentSpeed;
            else
                speed = thisWave.CurrentObject.speed;
            switch (thisWave.CurrentObject.type)
            {
                case GameplayObjectType.SideLeftSpider:
                case GameplayObjectType.CenterGoodSpider:
                case GameplayObjectType.SideRightSpider:
                case GameplayObjectType.SideGoodSpider:
                    // For the three fixed good-spider types the enum value is used as the line
                    // whose color the spider takes; SideGoodSpider picks 0 or 2 because Range(0,
                    // 2) * 2 gives only those values.
                    int differ = 0;
                    if (thisWave.CurrentObject.type != GameplayObjectType.SideGoodSpider)
                        differ = (int)thisWave.CurrentObject.type;
                    else
                        differ = UnityEngine.Random.Range(0, 2) * 2;
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                    {
                        // A Static entry uses its own line index; any other non-random entry adds
                        // the line-offset value to differ, and SendSpider folds the sum back into
                        // 0 to 2.
                        if (thisWave.CurrentObject.line != LineChanceType.Static)
                            lineIndex = differ + (int)thisWave.CurrentObject.line;
                        else
                            lineIndex = thisWave.CurrentObject.lineIndex;
                    }
                    // The color always comes from line differ, even when the chosen line is
                    // another one.
                    SendSpider(GetColorOfLineIndex(differ), lineIndex, speed);
                    break;
                case GameplayObjectType.RandomGoodSpider:
                    // Picks one of the first three colors, then, unless the line is random, starts
                    // from the first line of that color and adds the offset.
                    SpiderColor thisColor = (SpiderColor)UnityEngine.Random.Range(0, 3);
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                        lineIndex = GetLineIndexOfColor(thisColor, thisWave.CurrentObject.line);
                    SendSpider(thisColor, lineIndex, speed);
                    break;
                case GameplayObjectType.BigSpider:
                    // For big, sick and normal bad spiders sent less than 1 s after the previous
                    // spider on the same line, the line is redrawn so the two do not overlap.
                    if (thisWave.CurrentObject.timeFromLastObject < 1f && lineIndex == lastSpiderLineIndex)
                        lineIndex = RandomLineIndexExcept(lastSpiderLineIndex);
                    tempSpider = SendBadSpider(BadSpiderType.Big, lineIndex, speed, false, firstOne);
                    break;
                case GameplayObjectType.BigSickSpider:
                    if (thisWave.CurrentObject.timeFromLastObject < 1f && lineIndex == lastSpiderLineIndex)
                        lineIndex = RandomLineIndexExcept(lastSpiderLineIndex);
                    tempSpider = SendBadSpider(BadSpiderType.Big, lineIndex, speed, true, firstOne);
                    break;
                case GameplayObjectType.NormalSpider:
                    if (thisWave.CurrentObject.timeFromLastObject < 1f && lineIndex == lastSpiderLineIndex)
                        lineIndex = RandomLineIndexExcept(lastSpiderLineIndex);
                    tempSpider = SendBadSpider(BadSpiderType.Normal, lineIndex, speed, false, firstOne);
                    break;
                case GameplayObjectType.FastSpider:
                    // Fast spiders move at three times the wave speed and skip the line clash
                    // check.
                    tempSpider = SendBadSpider(BadSpiderType.Fast, lineIndex, speed * 3f, false, firstOne);
                    break;
                case GameplayObjectType.RandomBadSpider:
                    // Picks one of the first three bad spider types; a fast one gets 5 added to
                    // its speed, and a random bad spider is never treated as a first sample.
                    BadSpiderType thisBadSpiderType = (BadSpiderType)UnityEngine.Random.Range(0, 3);
                    if (thisBadSpiderType == BadSpiderType.Fast)
                        speed += 5;
                    tempSpider = SendBadSpider(thisBadSpiderType, lineIndex, speed, false);
                    break;
                case GameplayObjectType.SideLeftCandy:
                case GameplayObjectType.CenterCandy:
                case GameplayObjectType.SideRightCandy:
                case GameplayObjectType.SideCandy:
                    differ = 0;
                    // Candy types are offset from SideLeftCandy to get the line whose color is
                    // used; SideCandy picks 0 or 2.
                    if (thisWave.CurrentObject.type != GameplayObjectType.SideCandy)
                        differ = (int)thisWave.CurrentObject.type - (int)GameplayObjectType.SideLeftCandy;
                    else
                        differ = UnityEngine.Random.Range(0, 2) * 2;
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                    {
                        if (thisWave.CurrentObject.line != LineChanceType.Static)
                            lineIndex = differ + (int)thisWave.CurrentObject.line;
                        else
                            lineIndex = thisWave.CurrentObject.lineIndex;
                    }
                    // The tag is the candy's house on the web. If that house is taken, a free
                    // house on the line is used instead and written back into the wave data, so
                    // later reads of this tag see the new house.
                    if (!Candy.fullHouses[lineIndex][(int)thisWave.CurrentObject.tag])
                        tempTransform = SendCandy(GetColorOfLineIndex(differ), lineIndex, (int)thisWave.CurrentObject.tag, firstOne);
                    else
                    {
                        thisWave.CurrentObject.tag = Candy.GetFreeHouse(lineIndex);
                        tempTransform = SendCandy(GetColorOfLineIndex(differ), lineIndex, (int)thisWave.CurrentObject.tag, firstOne);
                    }
                    break;
                case GameplayObjectType.RandomCandy:
                    // Random candies use a random color and are never first samples; their
                    // transform is not kept for introductions.
                    SpiderColor tcolor = (SpiderColor)UnityEngine.Random.Range(0, 3);
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                        lineIndex = GetLineIndexOfColor(tcolor, thisWave.CurrentObject.line);
                    SendCandy(tcolor, lineIndex, (int)thisWave.CurrentObject.tag);
                    break;
                case GameplayObjectType.GoldenStar:
                    tempTransform = SendItem(Items.GoldenStar, lineIndex, firstOne);
                    break;
                case GameplayObjectType.SilverStar:
                    tempTransform = SendItem(Items.SilverStar, lineIndex);
                    break;
                case GameplayObjectType.BronzeStar:
                    tempTransform = SendItem(Items.BronzeStar, lineIndex);
                    break;
                case GameplayObjectType.RandomStar:
                    // Range's upper bound is exclusive, so one of the Items values 3, 4 or 5 is
                    // sent.
                    Items thisItem = (Items)UnityEngine.Random.Range(3, 6);
                    tempTransform = SendItem(thisItem, lineIndex);
                    break;
                case GameplayObjectType.Gift:
                    // Gifts and champagnes use the entry's fixed line unless the line is random;
                    // SendGift and SendChampagne fold it into 0 to 2.
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                        lineIndex = thisWave.CurrentObject.lineIndex;
                    tempTransform = SendGift(lineIndex, (int)thisWave.CurrentObject.tag, firstOne);
                    break;
                case GameplayObjectType.Champagne:
                    if (thisWave.CurrentObject.line != LineChanceType.Random)
                        lineIndex = thisWave.CurrentObject.lineIndex;
                    tempTransform = SendChampagne(lineIndex, (int)thisWave.CurrentObject.tag, firstOne);
                    break;
            }
            // Introductions only run in wave-after-wave play, and use the type of CurrentWave's
            // current object.
            if (firstOne && Gameplay.Main.WaveAfterWave)
                CheckTypeAndIntroduce(CurrentWave.CurrentObject.type);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the introducer for the first sample just sent, using tempSpider for bad spiders and
    /// tempCandy or tempTransform for the rest; it must run right after DoGameplayStuff has set
    /// those fields.
    /// </summary>
    void CheckTypeAndIntroduce(GameplayObjectType type)
    {
        switch (type)
        {
            case GameplayObjectType.BigSpider:
                tempSpider.HeIsFirstSampleOfHisKind();
                if (!GameController.Main.introducer.Introducing)
                    introducingSpider = tempSpider;
                GameController.Main.introducer.Introduce(IntroduceScenario.BigBadSpider, 4.5f, tempSpider.myTransform);
                break;
            case GameplayObjectType.NormalSpider:
                tempSpider.HeIsFirstSampleOfHisKind();
                if (!GameController.Main.introducer.Introducing)
                    introducingSpider = tempSpider;
                GameController.Main.introducer.Introduce(IntroduceScenario.BadSpider, 4.5f, tempSpider.myTransform);
                break;
            case GameplayObjectType.FastSpider:
                tempSpider.HeIsFirstSampleOfHisKind();
                if (!GameController.Main.introducer.Introducing)
                    introducingSpider = tempSpider;
                GameController.Main.introducer.Introduce(IntroduceScenario.FastBadSpider, 1.5f, tempSpider.myTransform);
                break;
            case GameplayObjectType.BigSickSpider:
                tempSpider.HeIsFirstSampleOfHisKind();
                if (!GameController.Main.introducer.Introducing)
                    introducingSpider = tempSpider;
                GameController.Main.introducer.Introduce(IntroduceScenario.SickBadSpider, 4.5f, tempSpider.myTransform);
                break;
            case GameplayObjectType.SideLeftCandy:
            case GameplayObjectType.CenterCandy:
            case GameplayObjectType.SideRightCandy:
            case GameplayObjectType.SideCandy:
                tempCandy.ItIsFirstSample();
                if (!GameController.Main.introducer.Introducing)
                    introducingCandy = tempCandy;
                // iPad devices get 5.5 s for the candy introduction instead of 6 s.
                if (!SharedManager.Device.iPadDevice)
                    GameController.Main.introducer.Introduce(IntroduceScenario.Candy, 6f, tempTransform);
                else
                    GameController.Main.introducer.Introduce(IntroduceScenario.Candy, 5.5f, tempTransform);
                break;
            case GameplayObjectType.GoldenStar:
            case GameplayObjectType.SilverStar:
            case GameplayObjectType.BronzeStar:
                // The golden star cannot be hit during the star introduction.
                Gameplay.Main.Items[(int)Items.GoldenStar].IsVulenrable = false;
                GameController.Main.introducer.Introduce(IntroduceScenario.Stars,1f,
                    tempTransform);
                break;
            case GameplayObjectType.Gift:
                GameController.Main.introducer.Introduce(IntroduceScenario.GiftAndChampagne,4f,
                    tempTransform);
                break;
        }
    }

    int RandomLineIndexExcept(int lastSpiderLineIndex)
    {
        int lineIndex;
        do
        {
            lineIndex = UnityEngine.Random.Range(0, 3);
        }
        while (lineIndex == lastSpiderLineIndex);
        return lineIndex;
    }

    /// <summary>
    /// Moves start by the offset value in a random direction; the result may be outside 0 to 2, and
    /// the Send methods fold such values with SetStraight.
    /// </summary>
    public int GetLineIndexAfterAddingDistance(int start, LineChanceType line)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
            return start + (int)line;
        else return start - (int)line;
    }
    /// <summary>
    /// Reads the line's color from the current level, so index must be a valid line index for that
    /// level.
    /// </summary>
    SpiderColor GetColorOfLineIndex(int index)
    {
        return GameController.Main.CurrentLevel.lines[index].LineColor;
    }
    /// <summary>
    /// Returns the first line with the given color plus the offset value, or -1 when the level has
    /// no line of that color; Send methods fold either result into 0 to 2.
    /// </summary>
    int GetLineIndexOfColor(SpiderColor color, LineChanceType line)
    {
        int startIndex = -1;
        for (int i = 0; i < GameController.Main.CurrentLevel.lines.Length; i++)
        {
            if (GameController.Main.CurrentLevel.lines[i].LineColor == color)
            {
                startIndex = i;
                break;
            }
        }
        if (startIndex == -1)
            return -1;
        return startIndex + (int)line;
    }

    /// <summary>
    /// Shortcut for a candy that is not a first sample.
    /// </summary>
    public Transform SendCandy(SpiderColor color, int lineIndex, int posOnWeb)
    {
        return SendCandy(color, lineIndex, posOnWeb, false);
    }
    /// <summary>
    /// Takes the first disabled candy from the pool and returns its transform, or null when every
    /// candy is in use. A first sample gets scripted settings and becomes tempCandy for the
    /// introducer; others get random settings for the folded line and house.
    /// </summary>
    public Transform SendCandy(SpiderColor color, int lineIndex, int posOnWeb, bool firstOne)
    {
        SetStraight(ref lineIndex);

        Candy candy = FirstAvailableCandy;
        if (candy != null)
        {
            candy.SetColor(color);
            candy.PosOnWeb = posOnWeb;
            if (firstOne)
            {
                tempCandy = candy;
                candy.SetSettingsForFirstOne();
            }
            else
                candy.SetNewRandomSettings(lineIndex, posOnWeb);
            return candy.myTransform;
        }
        return null;
    }
    public Transform SendGift(int lineIndex, int posOnWeb)
    {
        return SendGift(lineIndex, posOnWeb, false);
    }
    /// <summary>
    /// Same pooling pattern as SendCandy for gifts; null when all gifts are in use.
    /// </summary>
    public Transform SendGift(int lineIndex, int posOnWeb, bool firstOne)
    {
        SetStraight(ref lineIndex);

        GiftChampagne gift = FirstAvailableGift;
        if (gift != null)
        {
            gift.PosOnWeb = posOnWeb;
            if (firstOne)
                gift.SetSettingsForFirstOne();
            else
                gift.SetNewRandomSettings(lineIndex, posOnWeb);
            return gift.myTransform;
        }
        return null;
    }
    public Transform SendChampagne(int lineIndex, int posOnWeb)
    {
        return SendChampagne(lineIndex, posOnWeb, false);
    }
    /// <summary>
    /// Same pooling pattern as SendCandy for champagnes; null when all champagnes are in use.
    /// </summary>
    public Transform SendChampagne(int lineIndex, int posOnWeb, bool firstOne)
    {
        SetStraight(ref lineIndex);

        GiftChampagne champagne = FirstAvailableChampagne;
        if (champagne != null)
        {
            champagne.PosOnWeb = posOnWeb;
            if (firstOne)
                champagne.SetSettingsForFirstOne();
            else
                champagne.SetNewRandomSettings(lineIndex, posOnWeb);
            return champagne.myTransform;
        }
        return null;
    }

    public Transform SendItem(Items type, int lineindex)
    {
        return SendItem(type, lineindex, false);
    }
    /// <summary>
    /// Items have one instance per type, stored at the type's index; a new one is sent only when
    /// that instance is idle, otherwise null. Only a golden star can take the scripted first-sample
    /// settings. The line is not folded here.
    /// </summary>
    public Transform SendItem(Items type, int lineindex, bool firstOne)
    {
        Item item = Gameplay.Main.Items[(int)type];
        if (item != null && !item.IsActive)
        {
            if (firstOne && type == Items.GoldenStar)
            {
                StarItem starItem = (StarItem)item;
                starItem.SetSettingsForFirstOne();
            }
            else
                item.SetNewRandomSettings(lineindex);
            return item.myTransform;
        }
        return null;
    }

    /// <summary>
    /// Drops the god heart at the origin once the player has restarted after losing at least 3
    /// times; it pauses play and stops the free state until GodHeartDeactivated resumes it.
    /// </summary>
    public void CheckForConditionsAndSendGodHeart()
    {
        if (!enabled)
            return;
        if (GameController.Main.RestartsForLoseCount >= 3)
        {
            Gameplay.Main.SetFreeState(false);
            Gameplay.Main.Paused = true;
            // Set only when the heart is sent, so with fewer restarts Update keeps checking this
            // every frame after 60 percent progress.
            helpedInThisWave = true;
            Gameplay.Main.godHeart.Nozul(Vector3.zero);
            
        }
    }

    /// <summary>
    /// Takes the first idle spider from the pool for the type and returns it, or null when the pool
    /// is used up. The line is recorded for the clash check in DoGameplayStuff even when the help
    /// spider ends up carrying the spider.
    /// </summary>
    public Spider SendBadSpider(BadSpiderType type, int lineindex, float speed, bool isSick, bool firstOne)
    {
        Spider baddie = FirstAvailableBadSpider(type);
        if (baddie != null)
        {
            lastSpiderLineIndex = lineindex;
            if (type == BadSpiderType.Big)
            {
                BadBigSpider newBigSpider = (BadBigSpider)baddie;
                if (firstOne)
                    newBigSpider.SetSettingsForFirstOne(speed, isSick);
                else
                {
                    // After wave 20, outside minigames, and only while the help spider is idle, a
                    // big or normal bad spider has a 25 percent chance to be handed to the help
                    // spider instead of entering on its own.
                    if (!GameController.Main.helpSpider.IsBusy)
                    {
                        if (waveIndex > 20 && UnityEngine.Random.value < 0.25f && !GameController.Main.minigames.IsActive)
                            GameController.Main.helpSpider.TakeBadSpider(newBigSpider, lineindex, speed, isSick);
                        else
                            newBigSpider.SetNewRandomSettings(lineindex, speed, isSick);
                    }
                    else
                        newBigSpider.SetNewRandomSettings(lineindex, speed, isSick);
                }
            }
            else if (type == BadSpiderType.Fast)
            {
                FastBadSpider newfastSpider = (FastBadSpider)baddie;
                if (firstOne)
                    newfastSpider.SetSettingsForFirstOne(speed);
                else
                    newfastSpider.SetNewRandomSettings(lineindex, speed);
            }
            else //NormalBadSpider
            {
                // The normal pool is handled as BadBigSpider objects too; the non-help path passes
                // no sick flag.
                BadBigSpider newBigSpider = (BadBigSpider)baddie;
                if (firstOne)
                    newBigSpider.SetSettingsForFirstOne(speed, false);
                else
                {
                    if (!GameController.Main.helpSpider.IsBusy)
                    {
                        if (waveIndex > 20 && UnityEngine.Random.value < 0.25f && !GameController.Main.minigames.IsActive)
                            GameController.Main.helpSpider.TakeBadSpider(newBigSpider, lineindex, speed, false);
                        else
                            newBigSpider.SetNewRandomSettings(lineindex, speed);
                    }
                    else
                        newBigSpider.SetNewRandomSettings(lineindex, speed);
                }
            }
            return baddie;
        }
        return null;
    }
    public Spider SendBadSpider(BadSpiderType type, int lineindex, float speed, bool isSick)
    {
        return SendBadSpider(type, lineindex, speed, isSick, false);
    }

    /// <summary>
    /// Pool lookup where enabled doubles as in use: the first disabled candy, or null.
    /// </summary>
    Candy FirstAvailableCandy
    {
        get
        {
            foreach (Candy candy in Gameplay.Main.candies)
                if (!candy.enabled)
                    return candy;
            return null;
        }
    }
    GiftChampagne FirstAvailableGift
    {
        get
        {
            foreach (GiftChampagne gift in Gameplay.Main.gifts)
                if (!gift.enabled)
                    return gift;
            return null;
        }
    }
    GiftChampagne FirstAvailableChampagne
    {
        get
        {
            foreach (GiftChampagne chmp in Gameplay.Main.champagnes)
                if (!chmp.enabled)
                    return chmp;
            return null;
        }
    }
    /// <summary>
    /// Picks the pool for Big, Normal or Fast and returns its first inactive spider, or null; any
    /// other type leaves baddies null and the foreach would throw.
    /// </summary>
    public Spider FirstAvailableBadSpider(BadSpiderType type)
    {
        Spider[] baddies = null;
        switch (type)
        {
            case BadSpiderType.Big:
                baddies = Gameplay.Main.BigBadSpiders;
                break;
            case BadSpiderType.Normal:
                baddies = Gameplay.Main.NormalBadSpiders;
                break;
            case BadSpiderType.Fast:
                baddies = Gameplay.Main.fastBadSpiders;
                break;
        }
        foreach (Spider baddie in baddies)
        {
            if (!baddie.IsActive)
                return baddie;
        }
        return null;
    }
    /// <summary>
    /// Sends a good spider with random color and settings and counts it in spidersCount; it does
    /// nothing when the pool is used up.
    /// </summary>
    void SendSpider()
    {
        GoodSpider good = FirstAvailableGoodSpider;
        if (good != null)
        {
            good.SetRandomColor();
            good.SetNewRandomSettings();
            spidersCount++;
        }
    }
    /// <summary>
    /// Folds the line, sends the first idle good spider with the given color and speed, records its
    /// line for the clash check, and returns its transform or null.
    /// </summary>
    public Transform SendSpider(SpiderColor color, int lineIndex, float speed)
    {
        SetStraight(ref lineIndex);
        GoodSpider good = FirstAvailableGoodSpider;
        if (good != null)
        {
            lastSpiderLineIndex = lineIndex;
            good.SetColor(color);
            good.SetNewRandomSettings(lineIndex, speed);
            return good.MyTransform;
        }
        return null;
    }
    /// <summary>
    /// Folds any line value into 0 to 2. C# remainder keeps the sign, so 5 gives 2, -1 gives 1, and
    /// -4 gives -1, which becomes 1.
    /// </summary>
    void SetStraight(ref int lineIndex)
    {
        lineIndex = lineIndex % 3;
        if (lineIndex < 0)
            lineIndex = -lineIndex;
    }

    /// <summary>
    /// Single-instance lookup: returns the item of that type only when it is idle.
    /// </summary>
    private Item FirstAvailableItem(Items type)
    {
        Item item = Gameplay.Main.Items[(int)type];
        if (item.IsActive)
            return null;
        else
            return item;
    }

    GoodSpider FirstAvailableGoodSpider
    {
        get
        {
            foreach (GoodSpider spider in Gameplay.Main.GoodSpiders)
                if (!spider.IsActive)
                    return spider;
            return null;
        }
    }
    /// <summary>
    /// True while anything that still needs the player remains: any active good spider, any big or
    /// normal bad spider not sitting on a web, any fast spider, item or flying score, or a busy
    /// help spider. WaveChangingDelay waits for this to become false.
    /// </summary>
    public bool IsAnyCreatureInScene
    {
        get
        {
            foreach (Spider spider in Gameplay.Main.GoodSpiders)
                if (spider.IsActive)
                    return true;
            foreach (BadBigSpider spider in Gameplay.Main.BigBadSpiders)
                if (spider.IsActive && spider.State != SpiderState.OnWeb)
                    return true;
            foreach (BadBigSpider spider in Gameplay.Main.NormalBadSpiders)
                if (spider.IsActive && spider.State != SpiderState.OnWeb)
                    return true;
            foreach (Spider spider in Gameplay.Main.fastBadSpiders)
                if (spider.IsActive)
                    return true;
            foreach (Item item in Gameplay.Main.Items)
                if (item.IsActive)
                    return true;
            foreach (FlyingScore score in Gameplay.Main.flyingScores)
                if (score.IsActive)
                    return true;
            if (GameController.Main.helpSpider.IsBusy)
                return true;
            return false;
        }
    }
    /// <summary>
    /// Used for the stars minigame, where only enabled sound stars and sound bombs count.
    /// </summary>
    public bool IsAnyCreatureInSceneStarsMinigame
    {
        get
        {
            foreach (SoundStar star in Gameplay.Main.stars)
                if (star.enabled)
                    return true;
            foreach (SoundBomb bomb in Gameplay.Main.soundBomb)
                if (bomb.enabled)
                    return true;
            return false;
        }
    }
    /// <summary>
    /// Same test as IsAnyCreatureInScene without flying scores and the help spider, so the next
    /// spawn can be pulled forward while a score is still floating.
    /// </summary>
    public bool IsAnyCreatureInSceneNoScore
    {
        get
        {
            foreach (Spider spider in Gameplay.Main.GoodSpiders)
                if (spider.IsActive)
                    return true;
            foreach (BadBigSpider spider in Gameplay.Main.BigBadSpiders)
                if (spider.IsActive && spider.State != SpiderState.OnWeb)
                    return true;
            foreach (BadBigSpider spider in Gameplay.Main.NormalBadSpiders)
                if (spider.IsActive && spider.State != SpiderState.OnWeb)
                    return true;
            foreach (Spider spider in Gameplay.Main.fastBadSpiders)
                if (spider.IsActive)
                    return true;
            foreach (Item item in Gameplay.Main.Items)
                if (item.IsActive)
                    return true;
            return false;
        }
    }
    /// <summary>
    /// Counts only active good spiders.
    /// </summary>
    int ActiveSpidersCount
    {
        get
        {
            int count = 0;
            foreach (Spider spider in Gameplay.Main.GoodSpiders)
                if (spider.IsActive)
                    count++;
            return count;
        }
    }

    #region PUBLICMETHODS
    /// <summary>
    /// Enables the component and assigns the current index to Wave, which runs the full wave start;
    /// SetWaveIndex can choose the index before this call.
    /// </summary>
    public void Activate()
    {
        isActive = true;
        Wave = waveIndex;
    }
    public void Deactivate()
    {
        isActive = false;
    }

    /// <summary>
    /// Brings the HUD back with a callback for the minigame signs and starts the countdown.
    /// </summary>
    public void IntroduceMinigameFinished()
    {
        GameController.Main.hud.JumpIn(new Animator.HandleAnimatorEvent(BringInMinigameSigns));
        GameController.Main.counting.Count();
    }
    /// <summary>
    /// Runs only when the HUD animation has ended: places Jaroo and shows the minigame signs.
    /// </summary>
    private void BringInMinigameSigns(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            Gameplay.Main.SetJarooPos(null, AnimatorEvent.Ended);
            GameController.Main.hud.BringInMinigamesSigns();
        }

    }


    /// <summary>
    /// Minigame records live in wave slot type * 10 + 9: a type value of 2 reads slot 29. The
    /// broomstick keeps its own wave, and type values above 4 would index past the 50 slots.
    /// </summary>
    public int GetMinigameHighScore(MiniGameType type)
    {
        if (type != MiniGameType.BroomStick)
            return Main.waves[(int)type * 10 + 9].BestPoints;
        else
           return GameController.Main.minigames.broomStickMinigame.Wave.BestPoints;
    }
    public int GetMinigameBestTime(MiniGameType type)
    {
        if (type != MiniGameType.BroomStick)
            return Main.waves[(int)type * 10 + 9].BestTime;
        else
            return GameController.Main.minigames.broomStickMinigame.Wave.BestTime;
    }
    public int GetMinigameHighScore()
    {
        if (GameController.Main.minigames.CurrentMinigameType != MiniGameType.BroomStick)
            return Main.waves[(int)GameController.Main.minigames.CurrentMinigameType * 10 + 9].BestPoints;
        else
            return GameController.Main.minigames.broomStickMinigame.Wave.BestPoints;
    }
    /// <summary>
    /// Saves the current minigame's time and points in the same slot scheme; note the argument
    /// order (time, points) differs from the three-argument overload.
    /// </summary>
    public void SetMinigameHighScore(float time, int points)
    {
        if (GameController.Main.minigames.CurrentMinigameType != MiniGameType.BroomStick)
            Main.waves[(int)GameController.Main.minigames.CurrentMinigameType * 10 + 9].AnalyseAndSaveNewScores((int)time, points);
        else
            GameController.Main.minigames.broomStickMinigame.Wave.AnalyseAndSaveNewScores((int)time, points);
    }
    /// <summary>
    /// Same as the two-argument version for an explicit type; arguments are points first, then
    /// time.
    /// </summary>
    public void SetMinigameHighScore(int points, float time, MiniGameType type)
    {
        if (type != MiniGameType.BroomStick)
            Main.waves[(int)type * 10 + 9].AnalyseAndSaveNewScores((int)time, points);
        else
            GameController.Main.minigames.broomStickMinigame.Wave.AnalyseAndSaveNewScores((int)time, points);
    }
    /// <summary>
    /// Continues after the wave caption, or directly from NextWave. For a minigame it shows the
    /// type's introduction on its first story appearance, or goes to the HUD and countdown. For a
    /// normal wave it resets the score, resumes play with a short delay, starts music and timers,
    /// and schedules any item or combo introductions.
    /// </summary>
    public void WaveTextGone()
    {
        if (GameController.Main.minigames.IsActive)
        {
            // Tutorials skip both the introduction and the countdown and start the minigame at
            // once.
            if (GameController.Main.minigames.IsTutorials)
                CountingFinished();
            else
            {
                GameController.Main.hud.scoreboard.BestScore = GetMinigameHighScore();
                // The minigame introduction runs only in story play, not on a restart, only for
                // the wave where that type first appears, and never for AllEvils.
                if (!GameController.Main.JustMinigame && GameController.Main.minigames.CurrentMinigameType != MiniGameType.AllEvils && FirstTimeOfMinigameAppearance(GameController.Main.minigames.CurrentMinigameType) == waveIndex && Gameplay.Main.WaveAfterWave && !GameController.Main.IsThisGameARestart)
                {
                    switch (GameController.Main.minigames.CurrentMinigameType)
                    {
                        case MiniGameType.AllStars:
                            GameController.Main.introducer.Introduce(IntroduceScenario.AllStarsMinigame, 0f);
                            break;
                        case MiniGameType.Candy:
                            GameController.Main.introducer.Introduce(IntroduceScenario.CandiesMinigame, 0f);
                            break;
                        case MiniGameType.Lights:
                            GameController.Main.introducer.Introduce(IntroduceScenario.SwitchLightsMinigame, 0f);
                            break;
                        case MiniGameType.BroomStick:
                            GameController.Main.introducer.Introduce(IntroduceScenario.NoBroomstickMinigame, 0f);
                            break;
                    }
                }
                else
                    IntroduceMinigameFinished();
            }
        }
        else
        {
            // The score is set to 0 unless this is wave 0 and the scoreboard shows 300; then that
            // display is left as it is.
            if (waveIndex != 0 || GameController.Main.hud.scoreboard.DisplayingScore != 300)
                GameController.Main.hud.scoreboard.SetScore(0);
            GameController.Main.hud.scoreboard.BestScore = CurrentWave.BestPoints;
            // Unpauses and enters the Delay state; spawning starts when that delay runs out.
            ResumeGameplay();
            GameController.Main.hud.scoreboard.CurrentWaveStarted();
            waveTime = 0f;
            GameController.PlayMusic(BackGroundMusic.Gameplay);
            // On the combo intro wave the combo introduction starts 1.2 s in.
            if (waveIndex == SettingsLevels.Main.ComboIntroLevel && Gameplay.Main.WaveAfterWave)
                Timer.Main.Set(1.2f, new Lock.breakingFinished(IntroduceCombo));
            // Each inventory item is introduced on its intro wave unless the inventory already
            // shows it; the loop index is cast to InventoryItem, so ItemIntroLevel must follow
            // that enum's order. At most one item is handled per wave because of the break.
            for (int i = 0; i < SettingsLevels.Main.ItemIntroLevel.Length; i++)
            {
                if (waveIndex == SettingsLevels.Main.ItemIntroLevel[i] && !GameController.Main.hud.inventory.GetItemVisible((InventoryItem)i))
                {
                    itemIntroduce = (InventoryItem)i;
                    switch (itemIntroduce)
                    {
                        case InventoryItem.Ice:
                            // Adds scripted spiders about 4 to 5 s into the wave so the new item
                            // has targets when the god brings it 7 s in.
                            CurrentWave.InsertInTime(4, GameplayObjectType.NormalSpider, 0.1f, 1, 8);
                            CurrentWave.InsertInTime(4.35f, GameplayObjectType.SideLeftSpider, 0.1f, LineChanceType.TwoLineDistanceRight, 9f);
                            CurrentWave.InsertInTime(4.3f, GameplayObjectType.FastSpider, 0.1f, 0, 3.5f);
                            CurrentWave.InsertInTime(4.45f, GameplayObjectType.SideRightSpider, 0.1f, LineChanceType.OneLineDistanceRight, 6.5f);
                            CurrentWave.InsertInTime(4.6f, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.OneLineDistanceRight, 6);
                            CurrentWave.InsertInTime(4.75f, GameplayObjectType.SideRightSpider, 0.1f, LineChanceType.TwoLineDistanceLeft, 6);
                            break;
                        case InventoryItem.Bomb:
                            CurrentWave.InsertInTime(4, GameplayObjectType.NormalSpider, 0.1f, 0, 8);
                            CurrentWave.InsertInTime(4.15f, GameplayObjectType.BigSpider, 0.1f, 2, 9);
                            CurrentWave.InsertInTime(4.3f, GameplayObjectType.FastSpider, 0.1f, 1, 3.2f);
                            CurrentWave.InsertInTime(4.45f, GameplayObjectType.BigSpider, 0.1f, 0, 6.5f);
                            CurrentWave.InsertInTime(4.6f, GameplayObjectType.BigSpider, 0.1f, 1, 6);
                            CurrentWave.InsertInTime(4.9f, GameplayObjectType.FastSpider, 0.1f, 2, 2.5f);
                            CurrentWave.InsertInTime(5.05f, GameplayObjectType.NormalSpider, 0.1f, 0, 7.5f);
                            CurrentWave.InsertInTime(5.05f, GameplayObjectType.FastSpider, 0.1f, 1, 3f);
                            break;
                        case InventoryItem.Wind:
                            CurrentWave.InsertInTime(4, GameplayObjectType.NormalSpider, 0.1f, 1, 8);
                            CurrentWave.InsertInTime(4.15f, GameplayObjectType.SideLeftSpider, 0.1f, LineChanceType.TwoLineDistanceRight, 8.5f);
                            CurrentWave.InsertInTime(4.3f, GameplayObjectType.FastSpider, 0.1f, 0, 3.5f);
                            CurrentWave.InsertInTime(4.6f, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.OneLineDistanceRight, 6);
                            CurrentWave.InsertInTime(4.75f, GameplayObjectType.NormalSpider, 0.1f, 2, 6);
                            break;
                        case InventoryItem.Color:
                            CurrentWave.InsertInTime(4, GameplayObjectType.SideRightSpider, 0.1f, LineChanceType.OneLineDistanceLeft, 8);
                            CurrentWave.InsertInTime(4.3f, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.OneLineDistanceLeft, 9);
                            CurrentWave.InsertInTime(4.45f, GameplayObjectType.SideRightSpider, 0.1f, LineChanceType.OneLineDistanceRight, 6.5f);
                            CurrentWave.InsertInTime(4.6f, GameplayObjectType.CenterGoodSpider, 0.1f, LineChanceType.OneLineDistanceRight, 6);
                            CurrentWave.InsertInTime(4.75f, GameplayObjectType.SideRightSpider, 0.1f, LineChanceType.TwoLineDistanceLeft, 6);
                            break;
                    }
                    // IntroduceItem sends itemIntroduce, so it must be set before this timer
                    // fires.
                    Timer.Main.Set(7f, IntroduceItem, true);
                    break;
                }
            }
            GameController.Main.hud.Reset();
            GameController.Main.hud.JarooMustBeInScene();
            GameController.Main.hud.JumpIn(new Animator.HandleAnimatorEvent(Gameplay.Main.SetJarooPos));
        }
    }
    /// <summary>
    /// Returns the lowest wave index in the type's list, 100 when the list is empty (so no wave
    /// matches), and 0 for types without a list.
    /// </summary>
    public int FirstTimeOfMinigameAppearance(MiniGameType miniGameType)
    {
        int appear = 100;
        switch (miniGameType)
        {
            case MiniGameType.AllStars:
                foreach (int wave in GameController.Main.minigames.StarsMiniGameWaves)
                    if (wave < appear)
                        appear = wave;
                return appear;
            case MiniGameType.AllEvils:
                foreach (int wave in GameController.Main.minigames.EvilsMiniGameWaves)
                    if (wave < appear)
                        appear = wave;
                return appear;
            case MiniGameType.Candy:
                foreach (int wave in GameController.Main.minigames.CandyMiniGameWaves)
                    if (wave < appear)
                        appear = wave;
                return appear;
            case MiniGameType.Lights:
                foreach (int wave in GameController.Main.minigames.LightsMiniGameWaves)
                    if (wave < appear)
                        appear = wave;
                return appear;
            case MiniGameType.BroomStick:
                foreach (int wave in GameController.Main.minigames.BroomStickMinigameWaves)
                    if (wave < appear)
                        appear = wave;
                return appear;
        }
        return 0;
    }
    void IntroduceItem()
    {
        GameController.Main.god.Send(itemIntroduce);
    }
    Web introducingWeb;
    public Web IntroducingWeb
    {
        get { return introducingWeb; }
    }
    InventoryItem itemIntroduce;
    /// <summary>
    /// Puts the first free web into play with fixed placement values, raises it to its top combo
    /// level, and points the combo introduction at its curve.
    /// </summary>
    void IntroduceCombo()
    {
        introducingWeb = Gameplay.Main.FirstFreeWeb;
        introducingWeb.Activate(0, 1, -58.15f, -49.5f, true);
        introducingWeb.MaxComboLevel();
        GameController.Main.introducer.Introduce(IntroduceScenario.Combo, 1, introducingWeb.curveTransform);
    }
    /// <summary>
    /// Seconds spent in the Free state of the current wave; WaveTextGone resets it.
    /// </summary>
    float waveTime;
    public float WaveTime
    {
        get { return waveTime; }
    }
    /// <summary>
    /// Starts the active minigame; WaveTextGone calls it directly for tutorials.
    /// </summary>
    public void CountingFinished()
    {
        GameController.Main.minigames.ActivateMinigame();
    }
    /// <summary>
    /// Adds one second to the remaining delay rather than setting it; after a countdown that ended
    /// at -0.02, the new delay is 0.98 s.
    /// </summary>
    void ResumeGameplay()
    {
        Gameplay.Main.Paused = false;
        delayTime++;
        state = GamePlayFlowState.Delay;
    }

    /// <summary>
    /// Chooses what follows a finished minigame: nothing after the final one, the index-50 step
    /// after a story broomstick game at wave 49, the next level at the level's last wave, or
    /// otherwise the normal wave at the same index.
    /// </summary>
    public void MiniGameFinished()
    {
        if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.Final)
            return;
        if (!GameController.Main.JustMinigame && GameController.Main.minigames.CurrentMinigameType == MiniGameType.BroomStick && waveIndex == 49)
            Wave = 50;
        else
        {
            GameController.Main.minigames.IsActive = false;
            // The restart flag must be false before Wave is assigned again, so the Wave setter
            // skips the minigame it just finished.
            GameController.Main.ThisIsARestart(false);
            // Compares the wave-within-level with WavesPerLevel; if that value were 9, wave 19
            // would move on to the next level.
            if (waveIndex != 0 && waveIndex % 10 == GameController.Main.WavesPerLevel)
                NextLevel();
            else
                Wave = waveIndex;
        }
    }
    /// <summary>
    /// Waits one second before asking GameController to load the next level.
    /// </summary>
    public void NextLevel()
    {
        Timer.Main.Set(1f, new Lock.breakingFinished(NextLevelSeriously));
    }
    void NextLevelSeriously()
    {
        GameController.Main.NextLevel();
    }
    /// <summary>
    /// Acts on the choice made on the end-wave tablet; the restart flag is set before Wave is
    /// assigned because the setter reads it, and the component is re-enabled after the setter
    /// because Update disabled it when the wave ended.
    /// </summary>
    public void EndWaveTabletGone(AfterTabletAction action)
    {
        switch (action)
        {
            case AfterTabletAction.NextWave:
                GameController.Main.hud.SaveLevelHUD();
                GameController.Main.ThisIsARestart(false);
                // Wave++ runs the setter with index + 1, starting the next wave the same way as
                // Activate.
                Wave++;
                enabled = true;
                break;
            case AfterTabletAction.RestartWave:
                GameController.Main.ThisIsARestart(true);
                Wave = waveIndex;
                enabled = true;
                break;
            case AfterTabletAction.BackToLevelSelect:
                if (GameController.Main.JustMinigame)
                    GameController.Main.BackToMainMenuFromMinigame();
                else
                    GameController.Main.BackToLevelSelect();
                break;
        }
    }
    /// <summary>
    /// Sets an absolute delay, unlike ResumeGameplay which adds one second.
    /// </summary>
    public void Delay(float time)
    {
        delayTime = time;
        state = GamePlayFlowState.Delay;
    }
    /// <summary>
    /// Gives the score at the third star threshold and ends spawning; the wave then closes as soon
    /// as the scene is empty.
    /// </summary>
    public void SkipWave()
    {
        GameController.Main.hud.scoreboard.SetScore(CurrentWave.GetScoreOfPercent(WaveDetails.starsPercent[2]));
        state = GamePlayFlowState.WaveChangingDelay;
    }
    /// <summary>
    /// Undoes the pause from CheckForConditionsAndSendGodHeart, but only while the flow is still
    /// enabled.
    /// </summary>
    public void GodHeartDeactivated()
    {
        if (enabled)
        {
            LayerManager.SetLayer(Layers.Gameplay);
            Gameplay.Main.Paused = false;
        }
    }
    /// <summary>
    /// Sets the flat index from the current level without starting the wave; with level 3 and index
    /// 4 it becomes 34, and Activate later starts it.
    /// </summary>
    public void SetWaveIndex(int index)
    {
        waveIndex = GameController.Main.LevelIndex * 10 + index;
    }
    /// <summary>
    /// Makes every enabled sound star immune to hits and tells it to die with 0.8 as the argument.
    /// </summary>
    public void DieAllSoundStars()
    {
        foreach (SoundStar star in Gameplay.Main.stars)
        {
            if (star.enabled)
            {
                star.IsVolenurable = false;
                star.Die(0.8f);
            }
        }
    }
    /// <summary>
    /// Returns the first frozen spider inside the margins, searching big, normal, fast, then good
    /// spiders; falling bad spiders are skipped. Returns null when none is found.
    /// </summary>
    public Spider OneFreezedSpiderInScene
    {
        get
        {
            foreach (BadBigSpider spider in Gameplay.Main.BigBadSpiders)
                if (spider.IsActive && !spider.IsFalling && spider.freezed && spider.IsInMargins())
                    return spider;
            foreach (BadBigSpider spider in Gameplay.Main.NormalBadSpiders)
                if (spider.IsActive && !spider.IsFalling && spider.freezed && spider.IsInMargins())
                    return spider;
            foreach (FastBadSpider spider in Gameplay.Main.fastBadSpiders)
                if (spider.IsActive && !spider.IsFalling && spider.freezed && spider.IsInMargins())
                    return spider;
            foreach (GoodSpider spider in Gameplay.Main.GoodSpiders)
                if (spider.IsActive && spider.freezed && spider.IsInMargins())
                    return spider;
            return null;
        }
    }
    /// <summary>
    /// Force-deactivates every enabled candy, gift and champagne, the same subset that
    /// DeactiveEveryThings clears.
    /// </summary>
    public void DisableCandies()
    {
        foreach (Candy candy in Gameplay.Main.candies)
            if (candy.enabled)
                candy.ForceDeactivate();
        foreach (GiftChampagne gift in Gameplay.Main.gifts)
            if (gift.enabled)
                gift.ForceDeactivate();
        foreach (GiftChampagne champ in Gameplay.Main.champagnes)
            if (champ.enabled)
                champ.ForceDeactivate();
    }

    #endregion
    #endregion
}
