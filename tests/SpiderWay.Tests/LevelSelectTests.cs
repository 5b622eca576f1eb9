// Jobs 13-15: choosing a level and its wave tablets, starting a wave / minigame slot / story / tutorials, the next level.
using System.IO;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game from a fresh start to the level select and checks the wave tablets each level
/// shows, starting a wave from a tablet, and winning the minigame that closes a level. LevelSelect
/// seeds PlayerPrefs, starts a Game and taps Play; the tests then tap or drag by object name or
/// screen point, advance time with Wait, and read the screen text from Look alongside
/// GameController.Main, Gameplay.Main and GameplayFlow.Main. Tablet names are one-based on
/// waveDetailsTablet, so WaveTablet5 is waveDetailsTablet[4]. Saved keys as the asserts read them:
/// l0, l1… give 2 for all passed and 1 for unlocked, and FOW is the zero-based index of the
/// furthest open wave.
/// </summary>
public class LevelSelectTests
{
    static GameController GC { get { return GameController.Main; } }

    /// <summary>A fresh start (keeping PlayerPrefs in that file, if any) with this saved progress (full version if asked), then Play: the camera at the level select.</summary>
    static Game LevelSelect(string prefsFile, bool fullVersion, params (string key, int value)[] saved)
    {
        // A null prefs file, as the short overload passes, gives a start with no PlayerPrefs
        // carried over from a file.
        var game = new Game(prefsFile);
        // The saved progress is written before Start, so it is in place when the game starts up.
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        game.Start();
        game.Wait(4);
        // The paid purchase is raised only after the 4 s wait, once the game is running, and
        // before Play is tapped.
        if (fullVersion) Prime31.IABAndroidManager.RaisePaidPurchase(Store.DroidPurchaseIDs[4]);
        game.Tap("Play");
        game.Wait(3);
        return game;
    }

    /// <summary>
    /// Shorthand for a fresh start with no prefs file and no full version.
    /// </summary>
    static Game LevelSelect(params (string key, int value)[] saved) { return LevelSelect(null, false, saved); }

    /// <summary>The player drags the wave list by a tablet on the screen until that tablet is there too, then taps it.</summary>
    internal static void TapWaveTablet(Game game, string tablet)
    {
        // The target is looked up among all tablets, including those scrolled off screen, so its
        // screen position can steer the drags.
        var target = GameController.Main.waveDetailsTablet.First(t => t.name == tablet).gameObject;
        // Game.Find returns null while the tablet is off screen; after 20 drags the loop gives up
        // and taps anyway.
        for (int i = 0; i < 20 && Game.Find(tablet) == null; i++)
        {
            // Drags start on the first tablet currently on screen, so the finger always lands on
            // the list.
            Vector2 from = Game.ScreenPoint(GameController.Main.waveDetailsTablet.Select(t => Game.Find(t.name)).First(t => t != null));
            // The step is the height gap to the target, clamped to ±100 px so the list does not
            // fling past it: a visible tablet at y 500 and a target at y 150 give +350, clamped to
            // a 100 px drag upward.
            game.Drag(from, from + new Vector2(0, Mathf.Clamp(from.y - Game.ScreenPoint(target).y, -100, 100)));
            // Waits so the list settles before the next visibility check.
            game.Wait(1);
        }
        game.Tap(tablet);
    }

    /// <summary>Waits until the screen shows that text (or the time is up).</summary>
    static string WaitFor(Game game, string text, float seconds)
    {
        // Polls every 0.25 s and returns the last screen text either way, so on a timeout the
        // caller's Contains assert fails and shows the text.
        for (float t = 0; t < seconds && !game.Look().Contains(text); t += 0.25f) game.Wait(0.25f);
        return game.Look();
    }

    /// <summary>The player's finger on every evil spider that is on the screen and not dying yet.</summary>
    static void SmashEvilSpiders(Game game)
    {
        // The three lists hold different spider types; Cast<Spider> lets them be joined into one
        // sequence.
        var evil = Gameplay.Main.NormalBadSpiders.Concat(Gameplay.Main.BigBadSpiders).Cast<Spider>().Concat(Gameplay.Main.fastBadSpiders);
        // ToList fixes the set of live spiders before any tap, so taps that change their state do
        // not change what this loop visits.
        foreach (var spider in evil.Where(s => s.IsActive && !s.Dying).ToList())
        {
            Vector2 p = Game.ScreenPoint(spider.gameObject);
            // Spiders outside the screen rectangle are skipped, since a tap there cannot reach
            // them.
            if (p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < Screen.height) game.Tap(p);
        }
    }

    [Fact]
    public void ALockedLevelOpensNothingAnOpenOneBringsItsWaveTabletsThatScrollAndEmptySpaceLeadsBackToTheMenu()
    {
        // FOW 3 with no saved levels: only level 1 is open, and only its waves 1-4.
        var game = LevelSelect(("FOW", 3));
        // Level 2 is locked: the tap only logs the offer and opens no tablets.
        game.Tap("Level2");
        game.Wait(1);
        Assert.Contains("Cant Wait?", Engine.Log);
        Assert.DoesNotContain("WaveTablet", game.Look());

        game.Tap("Level1");
        game.Wait(1);
        string look = game.Look();
        Assert.Contains("WaveTablet12, WaveTabletsRope", look);
        Assert.DoesNotContain("WaveTablet13", look);
        Assert.Equal(new[] { 825, 826, 801, 802, 803, 804, 805, 806, 807, 808, 809, 1810 }, GC.waveDetailsTablet.Take(12).Select(t => t.ID));
        Assert.Equal(new[] { "", "", "1", "2", "3", "4", "5", "6", "7", "8", "9", "?" }, GC.waveDetailsTablet.Take(12).Select(t => t.levelNumber.text));
        Assert.Equal(new[] { false, false, false, false, true }, GC.waveDetailsTablet.Skip(2).Take(5).Select(t => t.IsLocked));   // waves 1-4 open
        // The level's summary line shows 0 pts and 0:00 because no wave has a saved best.
        Assert.Contains("\"0 pts\", \"0:00\"", look);
        // Index 6 is wave 5, the first locked one: the lock shows and the points are hidden.
        Assert.True(GC.waveDetailsTablet[6].lockSprite.Visible && !GC.waveDetailsTablet[6].points.renderer.enabled);
        Assert.True(GC.waveDetailsTablet[11].IsLocked);                                     // the minigame slot
        Assert.True(GC.waveDetailsTablet[5].haale.Visible);                                 // the last open wave is pointed at

        float top = GC.wavesProxyTransform.localPosition.y;
        // Dragging from tablet 9 up to tablet 6 moves the list up by the gap between them, more
        // than 200 units.
        game.Drag(Game.ScreenPoint(GC.waveDetailsTablet[9].gameObject), Game.ScreenPoint(GC.waveDetailsTablet[6].gameObject));
        float dragged = GC.wavesProxyTransform.localPosition.y;
        Assert.True(dragged > top + 200);
        game.Wait(1);
        Assert.True(GC.wavesProxyTransform.localPosition.y > dragged);                       // it runs on by itself a little
        Assert.Equal(Layers.LevelSelect, LayerManager.CurrnetLayer);

        // A tap on empty space at (100, 600) leaves the level select; after 3 s the camera is back
        // at the origin.
        game.Tap(new Vector2(100, 600));
        game.Wait(3);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.True(((Vector2)Camera.main.transform.position).magnitude < 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TabletsShowTheSavedBestsAndStarsOfAPassedLevelAndPointAtItsFirstWaveShortOfThreeStars()
    {
        // Waves 1-9 get wts0w = stars × 1000 + 65 (three stars, two for w = 4) and wp0w = 100 + w
        // points, so wave 1 shows 100 pts and wave 9 shows 108 pts.
        var saved = Enumerable.Range(0, 9).Select(w => ("wts0" + w, (w == 4 ? 2 : 3) * 1000 + 65)).Concat(Enumerable.Range(0, 9).Select(w => ("wp0" + w, 100 + w)));
        var game = LevelSelect(saved.Concat(new[] { ("l0", 2), ("l1", 1), ("FOW", 10) }).ToArray());
        Assert.True(GC.levels[0].stars[1].Visible && !GC.levels[0].stars[2].Visible);    // the sign: two stars on average

        game.Tap("Level1");
        game.Wait(1);
        Assert.Contains("\"105 pts\", \"1:05\"", game.Look());
        Assert.Equal(new[] { "100 pts", "108 pts" }, new[] { 2, 10 }.Select(i => GC.waveDetailsTablet[i].points.text));
        Assert.Equal(new[] { 3, 2 }, new[] { 5, 6 }.Select(i => GC.waveDetailsTablet[i].stars.Count(s => s.Visible)));
        Assert.True(GC.waveDetailsTablet[6].haale.Visible);                                 // wave 5, the one with two stars
        Assert.False(GC.waveDetailsTablet[11].IsLocked);                                    // the minigame of a passed level is open

        game.Tap("Level2");
        game.Wait(1);
        // FOW 10 is wave 11, the first of level 2, so only its first tablet is open.
        Assert.Equal(new[] { false, true, true }, GC.waveDetailsTablet.Take(3).Select(t => t.IsLocked));
        Assert.Equal(new[] { "11", "12", "13" }, GC.waveDetailsTablet.Take(3).Select(t => t.levelNumber.text));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWaveTabletStartsItsWaveTheWaveSpiderShowsItsNumberThenPlayGoesOn()
    {
        var game = LevelSelect(("FOW", 3));
        game.Tap("Level1");
        game.Wait(1);
        game.Wait(5);                                                                       // then the spider comes while it looks at the player
        // WaveTablet5 is index 4, wave 3 of level 1; GameplayFlow.Wave is zero-based, hence Wave 2
        // and the title "Level 3".
        TapWaveTablet(game, "WaveTablet5");
        string look = WaitFor(game, "\"Level 3\"", 8);
        Assert.Contains("touch layers: WaveSpider", look);
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
        Assert.Equal(2, GameplayFlow.Main.Wave);

        game.Wait(0.5f);                                                                    // it hangs there; pulled down it closes its eyes, let go it opens them
        var spider = Object.FindObjectOfType(typeof(MenuSpider)) as MenuSpider;
        Vector2 at = Game.ScreenPoint(Game.Find("WaveSpider"));
        game.Drag(at, at - new Vector2(0, 60));
        Assert.True(!spider.sprites[2].Visible && (spider.sprites[0].Visible || spider.sprites[1].Visible));

        // The wave spider hands the touch over to Gameplay; the extra 4 s let the wave get going
        // before the checks.
        WaitFor(game, "touch layers: Gameplay", 5);
        game.Wait(4);
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.HurryTrophy));
        Assert.Equal(GamePlayFlowState.Free, GameplayFlow.Main.State);
        Assert.Contains(Gameplay.Main.GoodSpiders, s => s.IsActive);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WinningALevelsLastMinigameBreaksTheNextLevelsLockPlayGoesOnAndTheProgressIsThereAtTheNextStart()
    {
        // A unique temporary prefs file keeps this test's progress apart from other runs and lets
        // the restart below load it.
        string prefs = Path.Combine(Path.GetTempPath(), "spiderway-levelselect-" + System.Guid.NewGuid() + ".prefs");
        // FOW 19 opens wave 20 of level 2, the minigame slot that WaveTablet10 (index 9) holds.
        var game = LevelSelect(prefs, true, ("l0", 2), ("l1", 1), ("FOW", 19));
        game.Tap("Level2");
        game.Wait(1);
        TapWaveTablet(game, "WaveTablet10");                                                // 1810: the minigame that ends level 2
        Assert.Contains("\"Smash all Evil Spiders\"", WaitFor(game, "Smash all Evil Spiders", 8));
        // Up to 80 rounds of 0.5 s, about 40 s of play, smashing until the MinigameNext button
        // becomes touchable.
        for (int i = 0; i < 80 && !game.Look().Contains("touchable: MinigameNext"); i++)
        {
            game.Wait(0.5f);
            SmashEvilSpiders(game);
        }
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        Assert.True(score > 0);
        Assert.Contains("\"Smash all Evil Spiders\"", game.Look());                    // the won tablet shows the title
        // wp19 is the zero-based key of wave 20, the minigame's wave.
        Assert.Equal(score, PlayerPrefs.GetInt("wp19"));                            // best score saved on the minigame's wave
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.EvilsAttackID + ", " + score + ")", Engine.Log);
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.AllEvilsMinigameUnlocked));
        game.Tap("MinigameNext");
        if (game.Look().Contains("touchable: MinigameNext")) game.Tap("MinigameNext");   // the first tap may only end the counting

        // FOW goes from 19 to 20 and play goes on with zero-based wave 20, shown as "Level 21".
        Assert.Contains("\"Level 21\"", WaitFor(game, "\"Level 21\"", 15));
        Assert.Equal(new[] { LevelState.AllPassed, LevelState.AllPassed, LevelState.Unlocked, LevelState.Locked }, GC.levels.Take(4).Select(l => l.LevelState));
        Assert.Equal(new[] { 2, 2, 1, 20 }, new[] { "l0", "l1", "l2", "FOW" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.Equal(20, GameplayFlow.Main.Wave);
        Assert.Empty(Engine.Exceptions);
        game.Quit();

        // Restarting from the same file without the full version; the file is deleted once the
        // game has loaded it, and the asserts read the game's own state.
        game = LevelSelect(prefs, false);
        File.Delete(prefs);
        Assert.Equal(new[] { LevelState.AllPassed, LevelState.AllPassed, LevelState.Unlocked, LevelState.Locked }, GC.levels.Take(4).Select(l => l.LevelState));
        game.Tap("Level3");
        game.Wait(1);
        Assert.Equal(new[] { false, true }, GC.waveDetailsTablet.Take(2).Select(t => t.IsLocked));
        Assert.Equal("21", GC.waveDetailsTablet[0].levelNumber.text);
        Assert.Empty(Engine.Exceptions);

        // A null prefs file gives a fresh store; FOW 25 already opens waves 21-26, so winning the
        // minigame again must leave it at 25 rather than set it back to 20.
        game = LevelSelect(null, true, ("l0", 2), ("l1", 2), ("l2", 1), ("FOW", 25));     // played again later, with waves 21-26 open
        game.Tap("Level2");
        game.Wait(1);
        TapWaveTablet(game, "WaveTablet10");
        for (int i = 0; i < 80 && !game.Look().Contains("touchable: MinigameNext"); i++) { game.Wait(0.5f); SmashEvilSpiders(game); }
        game.Tap("MinigameNext");
        if (game.Look().Contains("touchable: MinigameNext")) game.Tap("MinigameNext");
        game.Wait(8);                                                                       // back at the level select
        game.Tap("Level3");
        game.Wait(1);
        // Level 3 starts at wave 21 at index 0, so index 5 is wave 26, still open, and index 6 is
        // wave 27, locked.
        Assert.Equal(new[] { false, false, true }, new[] { 0, 5, 6 }.Select(i => GC.waveDetailsTablet[i].IsLocked));
        Assert.Equal(25, PlayerPrefs.GetInt("FOW"));
        Assert.Empty(Engine.Exceptions);
    }
}
