// Jobs 2-12: the menus, options, sound, statistics, credits, reset, cheats, outside links, Swarm screens,
// the witch and the menu decor, and the app losing the focus, each through the Host as the program joins them.
using System;
using System.IO;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the main menu and its pages from a fresh start with saved PlayerPrefs: Menu runs to the
/// main menu and Options goes on to the options page, then each test taps or drags by name and
/// checks the camera position, LayerManager.CurrnetLayer, saved prefs, achievements and the Look
/// text. Calls out of the game are checked as lines in Engine.Log, such as OpenURL and Java calls.
/// Achievements are read from PlayerPrefs as "Achievement" + id, where 100 marks one as unlocked.
/// Playing borrows LevelSelectTests.TapWaveTablet to reach a running wave for the focus tests.
/// </summary>
public class MenuTests
{
    static GameController GC { get { return GameController.Main; } }

    /// <summary>A fresh start with saved progress ("key=int" or "key=f:float"), run to the main menu.</summary>
    static Game Menu(params string[] saved)
    {
        // No prefs file: every run starts from an empty store plus the given keys.
        var game = new Game();
        foreach (string s in saved)
        {
            // The entry is split on '=' and only the first two parts are read, so a value cannot
            // itself contain '='.
            string[] kv = s.Split('=');
            // An "f:" prefix stores a float parsed with the invariant culture, so
            // "timePlayed=f:3700" sets 3700f in any locale; anything else goes through int.Parse.
            if (kv[1].StartsWith("f:")) PlayerPrefs.SetFloat(kv[0], float.Parse(kv[1].Substring(2), System.Globalization.CultureInfo.InvariantCulture));
            else PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
        }
        game.Start();
        // Four seconds take the game from start to the main menu.
        game.Wait(4);
        return game;
    }

    static Game Options(params string[] saved)
    {
        var game = Menu(saved);
        // The options page sits to the right of the menu, with the camera at (960, 0).
        game.Tap("Options");
        game.Wait(3);
        return game;
    }

    /// <summary>
    /// The taps come one after another with no Wait between them, so a run lands within the
    /// one-second window the cheat code allows between presses.
    /// </summary>
    static void Press(Game game, string button, int times)
    {
        for (int i = 0; i < times; i++) game.Tap(button);
    }

    static int Achievement(AchievementIDs id) { return PlayerPrefs.GetInt("Achievement" + (int)id); }

    /// <summary>
    /// Drops the camera's z so positions compare in the menu plane.
    /// </summary>
    static Vector2 CameraAt() { return Camera.main.transform.position; }

    // ------------------------------------------------------------ 2. Play -> level select

    [Fact]
    public void PlayGoesToLevelSelectWithTheSavedLevelsAndTheArrowOnTheOpenLevel()
    {
        // l0 = 2 and l1 = 1 make level 1 all passed and level 2 the open one, so the arrow stands
        // over levels[1].
        var game = Menu("l0=2", "l1=1", "FOW=10");
        game.Tap("Play");
        game.Wait(3);

        Assert.Equal(Layers.LevelSelect, LayerManager.CurrnetLayer);
        // The level select sits above the menu, with the camera at (0, 2000).
        Assert.True(Vector2.Distance(new Vector2(0, 2000), CameraAt()) < 1);
        Assert.Equal(new[] { LevelState.AllPassed, LevelState.Unlocked, LevelState.Locked, LevelState.Locked, LevelState.Locked }, GC.levels.Select(l => l.LevelState));
        Assert.Equal(1, GC.LevelIndex);
        var arrow = GC.arrowsController.arrow;
        Assert.True(arrow.Visible);
        // The last argument rounds both values to 1 decimal place before comparing.
        Assert.Equal(GC.levels[1].myTransform.position.x, arrow.transform.position.x, 1);
        Assert.Contains("touchable: Level1, Level2, Level3, Level4, Level5", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 3. options, minigames page

    [Fact]
    public void OptionsAndBackThenTheMinigamesPageAndBack()
    {
        // Unlocking one minigame is enough for the menu to show its Minigames sign.
        var game = Options("Achievement35=100");                    // one minigame unlocked: the menu shows the minigames sign
        Assert.True(Vector2.Distance(new Vector2(960, 0), CameraAt()) < 1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.Contains("Credits, Reset, Sound, Statistics, OptionsBack", game.Look());

        game.Tap("OptionsBack");
        game.Wait(3);
        Assert.True(CameraAt().magnitude < 1);
        Assert.Contains("touchable: Play, Options, About, Minigames", game.Look());

        game.Tap("Minigames");
        game.Wait(3);
        // The minigames page lies below the menu, at camera y −1500.
        Assert.Equal(-1500, CameraAt().y, 1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        string look = game.Look();
        Assert.Contains("\"Unlock it after level 9.\"", look);
        Assert.DoesNotContain("MinigameAllStars", look);          // locked minigames cannot be tapped

        game.Tap("MinigamesBack");
        game.Wait(3);
        Assert.True(CameraAt().magnitude < 1);
        Assert.True(SharedManager.SoundManager.IsMusicPlaying((int)BackGroundMusic.Menu));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMinigamesPageShowsTheSavedBestsOfUnlockedMinigames()
    {
        // wts09 = 2075 is 75 s after the thousands are dropped, shown as "1 min 15 sec"; wp09 is
        // the best score.
        var game = Menu("Achievement34=100", "Achievement38=100", "wp09=1234", "wts09=2075");
        game.Tap("Minigames");
        game.Wait(3);
        string look = game.Look();
        Assert.Contains("\"highest score: 1234\"", look);
        Assert.Contains("\"best time: 1 min 15 sec\"", look);
        Assert.Contains("MinigameAllStars", look);
        Assert.Contains("MinigameBroomStick", look);
        Assert.Contains("\"Collect all Stars\"", look);
        Assert.DoesNotContain("MinigameAllEvils", look);             // locked ones are not offered
        Assert.Contains("\"Locked Minigame\"", look);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 4. sound settings

    [Fact]
    public void SoundBarsSetTheVolumesAndClosingTheTabletSavesThem()
    {
        var game = Options();
        game.Tap("Sound");
        game.Wait(1);
        // The sound tablet runs on the Credits touch layer.
        Assert.Equal(Layers.Credits, LayerManager.CurrnetLayer);
        var sound = SharedManager.SoundManager;

        // Dragging the handle to the bar's centre sets the music to half volume, and the menu
        // music's source follows at once.
        game.Drag(Game.ScreenPoint(GC.musicBar.handleTransform.gameObject), Game.ScreenPoint(GC.musicBar.transform.position));
        Assert.Equal(0.5f, sound.MusicVolume, 1);
        Assert.Equal(sound.MusicVolume, sound.musics[(int)BackGroundMusic.Menu].volume);
        // The handle is dragged 400 px past the bar's left end.
        game.Drag(Game.ScreenPoint(GC.sfxBar.handleTransform.gameObject), Game.ScreenPoint(GC.sfxBar.transform.position) - new Vector2(400, 0), 60);
        Assert.Equal(0f, sound.SFXVolume);                         // the handle stops at the bar's end
        // Volumes change live but are saved only when the tablet closes.
        Assert.False(PlayerPrefs.HasKey("MusicVolume"));

        game.Tap("Close");
        game.Wait(1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.Equal(sound.MusicVolume, PlayerPrefs.GetFloat("MusicVolume"));
        // A default of 1 proves a stored 0 rather than a missing key.
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume", 1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMuteButtonMutesAndSavesAndMovingABarUnmutes()
    {
        var game = Options();
        game.Tap("Sound");
        game.Wait(1);
        // Mute sets the listener volume to 0 and saves 1; a second tap restores volume 1 and saves
        // 0.
        game.Tap("Mute");
        Assert.True(SharedManager.SoundManager.Mute);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
        game.Tap("Mute");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("Mute"));

        game.Tap("Mute");
        // Muted again, then moving the music bar clears the mute.
        game.Drag(Game.ScreenPoint(GC.musicBar.handleTransform.gameObject), Game.ScreenPoint(GC.musicBar.transform.position));
        Assert.False(SharedManager.SoundManager.Mute);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 5. statistics

    [Fact]
    public void StatisticsPagesShowTheSavedCounters()
    {
        // timePlayed 3700 s is 1 h 1 min 40 s; the page shows it as "1 hour and 1 minute".
        var game = Options("GoodHappySpiders=42", "GoodSadSpiders=3", "victoryWaves=7", "losedWaves=2", "timePlayed=f:3700");
        game.Tap("Statistics");
        game.Wait(1);
        string look = game.Look();
        Assert.Contains("\"Good Spiders: 42 leaded - 3 lost\"", look);
        Assert.DoesNotContain("PreviousPage", look);               // first page: no way back

        // Four NextPage taps move from the first page to the last.
        Press(game, "NextPage", 4);
        look = game.Look();
        Assert.Contains("\"Successful Levels: 7\"", look);
        Assert.Contains("\"Loses: 2\"", look);
        Assert.Contains("\"1 hour and 1 minute", look);
        Assert.DoesNotContain("NextPage", look);                   // last page
        Assert.Equal(42, PlayerPrefs.GetInt("GoodHappySpiders"));  // the tablet saved the counters

        // Sharing logs a Java call that opens a Facebook session.
        game.Tap("ShareStatistics");
        Assert.Contains(Engine.Log, l => l.StartsWith("[Java] com.galvelio.FacebookAgent.OpenSession("));
        game.Tap("Close");
        game.Wait(1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 6. credits

    [Fact]
    public void CreditsComeInAndGoingOutUnlocksAppreciate()
    {
        var game = Options();
        game.Tap("Credits");
        game.Wait(1);
        Assert.Equal(Layers.Credits, LayerManager.CurrnetLayer);
        // Credits slide in to (960, 0); the achievement is not granted on the way in.
        Assert.True(Vector2.Distance(new Vector2(960, 0), GC.creditsPage.transform.position) < 1);
        Assert.Equal(0, Achievement(AchievementIDs.Appreciate));

        game.Tap("CreditsBack");
        game.Wait(1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        // Leaving moves the page back up to y 1000 and only then grants Appreciate, reported
        // through a Java call.
        Assert.Equal(1000, GC.creditsPage.transform.position.y, 1);
        Assert.Equal(100, Achievement(AchievementIDs.Appreciate));
        Assert.Contains("[Java] com.galvelio.SwarmAgent.UnlockAchievement(" + (int)AchievementIDs.Appreciate + ")", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 7. reset

    static readonly string[] progress = { "l0=2", "l1=1", "FOW=10", "Coins=900", "Ca$h=5", "item1=3", "item2=2", "ItemsVisible=15", "GoodHappySpiders=42",
        "wp00=500", "wts00=3040", "FbAndRate=3", "Achievement30=100", "timePlayed=f:3700" };

    [Fact]
    public void ResetClearsProgressScoresCoinsItemsAndAchievementsAndUnlocksIronMan()
    {
        var game = Options(progress);
        game.Tap("Reset");
        game.Wait(1);
        Assert.Contains("touchable: Close, ResetYes", game.Look());
        game.Tap("ResetYes");
        game.Wait(2);

        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        // The key is the failure message, so a failing assert names the key that survived.
        foreach (string key in new[] { "l0", "l1", "FOW", "Coins", "Ca$h", "item1", "item2", "ItemsVisible", "GoodHappySpiders", "wp00", "wts00", "FbAndRate" })
            Assert.True(PlayerPrefs.GetInt(key) == 0, key);
        // An achievement set beforehand is cleared too, while the reset itself grants IronMan.
        Assert.Equal(0, Achievement((AchievementIDs)30));
        Assert.Equal(100, Achievement(AchievementIDs.IronMan));
        Assert.Equal(0, GC.hud.inventory[InventoryItem.Ice]);

        // After the reset the level select opens with only level 1 unlocked.
        game.Tap("OptionsBack");
        game.Wait(3);
        game.Tap("Play");
        game.Wait(3);
        Assert.Equal(LevelState.Unlocked, GC.levels[0].LevelState);
        Assert.Equal(LevelState.Locked, GC.levels[1].LevelState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClosingTheResetTabletKeepsEverything()
    {
        var game = Options(progress);
        game.Tap("Reset");
        game.Wait(1);
        game.Tap("Close");
        game.Wait(1);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.Equal(900, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("l0"));
        Assert.Equal(0, Achievement(AchievementIDs.IronMan));
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 8. cheats

    [Fact]
    public void CheatA7B4C3OpensAllLevelsAndGivesItems()
    {
        // item1 starts at 5 to show the cheat keeps a larger count and raises the others to 3.
        var game = Menu("item1=5");
        Press(game, "CheatA", 7);
        Press(game, "CheatB", 4);
        Press(game, "CheatC", 3);
        // The cheat sets levels 1-4 to all passed, level 5 to unlocked, and FOW to 48.
        Assert.Equal(new[] { 2, 2, 2, 2, 1 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("l" + i)));
        Assert.Equal(48, PlayerPrefs.GetInt("FOW"));
        Assert.Equal(new[] { 5, 3, 3, 3 }, Enumerable.Range(1, 4).Select(i => PlayerPrefs.GetInt("item" + i)));  // saved: play starts from them
        Assert.Equal(15, PlayerPrefs.GetInt("ItemsVisible"));

        game.Tap("Play");
        game.Wait(3);
        Assert.Equal(LevelState.Unlocked, GC.levels[4].LevelState);
        Assert.Equal(GC.levels[4].myTransform.position.x, GC.arrowsController.arrow.transform.position.x, 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OtherCheatsUnlockMinigamesShowHiddenCreditsAndUnlockForHardCoresOnly()
    {
        // No minigame is unlocked yet, so the menu shows no Minigames sign.
        var game = Menu();
        Assert.DoesNotContain("Minigames", game.Look());
        // A5 B6 C4 unlocks achievements 34-38, each reported to the leaderboard service exactly
        // once.
        Press(game, "CheatA", 5);
        Press(game, "CheatB", 6);
        Press(game, "CheatC", 4);
        foreach (int id in Enumerable.Range(34, 5)) Assert.Equal(100, Achievement((AchievementIDs)id));
        foreach (int id in Enumerable.Range(34, 5)) Assert.Single(Engine.Log, "[Java] com.galvelio.SwarmAgent.UnlockAchievement(" + id + ")");
        game.Wait(1);
        Assert.DoesNotContain("Minigame Unlocked", game.Look());                        // reported, but no popup
        Assert.Contains("touchable: Play, Options, About, Minigames", game.Look());    // the menu's minigames sign is shown
        // The 1.5 s waits exceed the one-second gap, so each code starts afresh rather than
        // running on from the previous one.
        game.Wait(1.5f);

        // A7 B7 C7 opens the hidden credits.
        Press(game, "CheatA", 7);
        Press(game, "CheatB", 7);
        Press(game, "CheatC", 7);
        game.Wait(1);
        Assert.Contains("HiddenCreditsBack", game.Look());
        game.Tap("HiddenCreditsBack");
        game.Wait(1.5f);

        // Thirty-two B presses in a row unlock ForHardCoresOnly.
        Press(game, "CheatB", 32);
        Assert.Equal(100, Achievement(AchievementIDs.ForHardCoresOnly));
        game.Wait(1.5f);
        // A4 B4 C4 adds 10 to Ca$h.
        Press(game, "CheatA", 4);
        Press(game, "CheatB", 4);
        Press(game, "CheatC", 4);
        Assert.Equal(10, PlayerPrefs.GetInt("Ca$h"));                // the code adds to Ca$h, which the store does not read
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));

        game.Tap("Minigames");                                      // the five unlocked show their titles
        game.Wait(3);
        string page = game.Look();
        Assert.Contains("MinigameAllStars, MinigameAllEvils, MinigameCandy, MinigameLights, MinigameBroomStick", page);
        Assert.DoesNotContain("Locked Minigame", page);
        Assert.Contains("\"Forget the Broom stick!\"", page);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CheatPressesMoreThanASecondApartDoNotCount()
    {
        var game = Menu();
        Press(game, "CheatA", 7);
        // A 1.2 s gap breaks the sequence, so the following B4 C3 alone open no levels.
        game.Wait(1.2f);
        Press(game, "CheatB", 4);
        Press(game, "CheatC", 3);
        Assert.Equal(0, PlayerPrefs.GetInt("l1"));
        Press(game, "CheatA", 6);                                   // a wrong count does nothing either
        Press(game, "CheatB", 4);
        Press(game, "CheatC", 3);
        Assert.Equal(0, PlayerPrefs.GetInt("l1"));
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 9, 10. outside links, Swarm screens

    [Fact]
    public void OutsideLinksReachTheirStandIns()
    {
        var game = Menu();
        // Each link tap is logged as an OpenURL line.
        game.Tap("About");
        Assert.Contains("[OpenURL] market://search?q=studio.example", Engine.Log);
        game.Tap("Options");
        game.Wait(3);
        game.Tap("FacebookPage");
        Assert.Contains("[OpenURL] http://m.facebook.com/SpiderWayGame", Engine.Log);
        game.Tap("WebSite");
        Assert.Contains("[OpenURL] http://www.studio.example", Engine.Log);
        game.Tap("Rate");
        Assert.Contains("[OpenURL] market://details?id=com.solderex.spiderway", Engine.Log);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));                // no coins for rating from the options
        game.Tap("TellAFriend");
        // Tell a Friend logs a mail with an empty recipient and GC.EMailContent as its body.
        Assert.Contains("[Java] galvelio.DroidBridge.SendMail(\"\", \"" + GC.EMailContent.text + "\", \"SpiderWay Cool iOS Game!\")", Engine.Log);
        game.Tap("Credits");
        game.Wait(1);
        game.Tap("CreditsWebSite");
        // The credits' website link opens the same address as the options one, so it appears
        // twice.
        Assert.Equal(2, Engine.Log.Count(l => l == "[OpenURL] http://www.studio.example"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeaderboardsAndAchievementsStartSwarmThenLogInThenShowTheirScreens()
    {
        var game = Options();
        Press(game, "Leaderboards", 3);
        game.Tap("Achievements");
        // Lines containing ".is" are status queries and are filtered out, leaving only the actions
        // in order.
        var swarm = Engine.Log.Where(l => l.StartsWith("[Java] com.galvelio.SwarmAgent.") && !l.Contains(".is")).ToArray();
        // Four taps give four actions: the first Leaderboards tap only initialises, the second
        // shows the dashboard, the third the leaderboards, and Achievements shows its screen.
        Assert.Equal(new[] { "initSwarm(2194, \"spiderway-swarm-key\")", "ShowDashboard()", "ShowLeaderboards()", "ShowAchievements()" },
            swarm.Select(l => l.Substring("[Java] com.galvelio.SwarmAgent.".Length)));
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 11. the witch and the decor

    [Fact]
    public void TheWitchFliesHerWaysAndHittingHerUnlocksHitWitchAndSheFalls()
    {
        var game = Menu();
        // After 14 s the witch is on her second flight, from points[2] to points[3].
        game.Wait(14);                                              // second flight: from points[2] to points[3]
        var witch = GC.witch.transform;
        var points = GC.witch.points;
        Vector2 way = (points[3] - points[2]).normalized;
        Vector2 heading = witch.rotation * Vector3.right;
        // A near-zero cross product means her heading is parallel to the flight's way.
        Assert.True(Mathf.Abs(way.x * heading.y - way.y * heading.x) < 0.01f, heading + " vs " + way);   // along this flight's way
        Assert.InRange(witch.position.x, -400f, points[2].x - 200);
        Assert.Equal(0, Achievement(AchievementIDs.HitWitch));

        float y = witch.position.y;
        game.Tap("Witch");
        // 0.35 s after the hit she has dropped more than 50 units and HitWitch is granted.
        game.Wait(0.35f);
        Assert.Equal(100, Achievement(AchievementIDs.HitWitch));
        Assert.True(witch.position.y < y - 50);
        game.Wait(1);
        Assert.Equal(points[3].x, witch.position.x, 1);             // fallen: she hides at her flight's end
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMenuDecorRuns()
    {
        var game = Menu();
        var bat = UnityEngine.Object.FindObjectOfType(typeof(Bat)) as Bat;
        // At start the bat sits at its first appear point, showing its first sprite.
        Assert.Equal(bat.appearPoints[0], (Vector2)bat.transform.position);
        Assert.True(bat.sprite[0].Visible);
        var cloud = UnityEngine.Object.FindObjectOfType(typeof(Cloud)) as Cloud;
        Assert.NotEqual(0f, cloud.transform.position.x);
        var stars = UnityEngine.Object.FindObjectOfType(typeof(Stars)) as Stars;
        // At least one star is already fading when the menu is reached.
        Assert.Contains(stars.stars, s => s.animator.isFading());
        game.Wait(6);                                               // the bat hid and comes out at the next point
        Assert.Equal(bat.appearPoints[1], (Vector2)bat.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DraggingTheOptionsRopeScrollsTheWebAndATapDoesNot()
    {
        var game = Options();
        var rope = GC.optionsRopeCollider.gameObject;
        Vector2 at = Game.ScreenPoint(rope);
        float y = GC.proxyTransform.position.y;
        // A 300 px drag down over the rope moves the web down by more than 200 units.
        game.Drag(at + new Vector2(0, 150), at - new Vector2(0, 150));
        Assert.True(GC.proxyTransform.position.y < y - 200);
        game.Wait(3);                                               // the web runs on and slows down
        float stopped = GC.proxyTransform.position.y;
        // After 3 s the web has stopped, and the spiders stay within −500 to 2370 because they
        // wrap round.
        Assert.All(GC.optionsSpidersTransform, s => Assert.InRange(s.position.y, -500f, 2370f));  // spiders wrap round
        // A tap without movement leaves the stopped web where it is.
        game.Tap(at);
        game.Wait(1);
        Assert.Equal(stopped, GC.proxyTransform.position.y);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HoldingTheHouse30SecondsUnlocksWhatsUpInTheHouseAndItsLampBlinks()
    {
        var game = Menu();
        var house = (House)UnityEngine.Object.FindObjectOfType(typeof(House));
        Assert.False(house.lamps[0].Visible);
        var lamps = (HouseLamps)UnityEngine.Object.FindObjectOfType(typeof(HouseLamps));
        Vector2 at = Game.ScreenPoint(lamps.colliders[0].gameObject);
        // A plain tap on the house does not grant the achievement.
        game.Tap(at);
        Assert.Equal(0, Achievement(AchievementIDs.WhatsUpInTheHouse));
        // The host holds the house for 31 s, past the 30 s the achievement needs.
        game.Do("hold House 31");
        game.Wait(0.1f);
        Assert.Equal(100, Achievement(AchievementIDs.WhatsUpInTheHouse));
        Assert.All(lamps.lamps, l => Assert.True(l.active));        // let go: the lamps are back on
        // Waits until Time.time reaches 51 s.
        game.Wait(51 - Time.time);
        Assert.True(house.lamps[0].Visible);                        // 50 s on, lamp 0 turns on again
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------ 12. app pause

    static Game Playing()
    {
        // l0 = 1 and FOW = 5 leave level 1 unlocked with waves 1-6 open; WaveTablet4 is index 3,
        // wave 2.
        var game = Menu("l0=1", "FOW=5");
        game.Tap("Play");
        game.Wait(3);
        game.Tap("Level1");
        game.Wait(2);
        LevelSelectTests.TapWaveTablet(game, "WaveTablet4");
        // Polls for up to 20 s until the wave start has handed the touch to Gameplay.
        for (int i = 0; i < 40 && LayerManager.CurrnetLayer != Layers.Gameplay; i++) game.Wait(0.5f);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        return game;
    }

    [Fact]
    public void LosingTheFocusDuringPlayPausesTheGame()
    {
        var game = Playing();
        Assert.False(Gameplay.Main.Paused);
        // The host's "pause" stands for the app losing focus: the pause menu opens and the flow
        // stops.
        game.Do("pause");
        Assert.Equal(Layers.PauseMenu, LayerManager.CurrnetLayer);
        Assert.True(Gameplay.Main.Paused);
        Assert.False(GameplayFlow.Main.isActive);
        game.Do("resume");
        game.Wait(1);
        Assert.True(Gameplay.Main.Paused);                          // the player resumes from the pause menu
        Assert.Equal(Layers.PauseMenu, LayerManager.CurrnetLayer);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LosingTheFocusAtTheMenuChangesNothing()
    {
        var game = Menu();
        // At the menu, losing and regaining focus leaves the layer and the touchable buttons as
        // they were, and nothing is paused.
        game.Do("pause");
        game.Do("resume");
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.False(Gameplay.Main.Paused);
        Assert.Contains("touchable: Play", game.Look());
        Assert.Empty(Engine.Exceptions);
    }
}
