// Jobs 16-22b: a running wave, played through the Host with real touches.
using System;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;
using Assets.Scripts.MyScripts;

/// <summary>
/// Each test starts a Game with saved progress, taps through the menus into one wave, and then
/// plays it with simulated drags and taps, waiting in game time until a state is reached. Helpers
/// turn a playfield line and degree into a screen point, count the active webs, find the active
/// spider in a pool, and poll a condition with a time limit, so a test fails with a message instead
/// of waiting forever. The tests read the running game through the static Main objects
/// (GameController, Gameplay, GameplayFlow) and the HUD, and read game.Look for labels and
/// touchable buttons. Every test ends by requiring that no exception was recorded.
/// </summary>
public class GameplayTests
{
    /// <summary>Saved progress (first open wave, power-ups known), then Play, level 1 and a wave tablet (WaveTablet3 = wave 0 ... WaveTablet11 = wave 8), until the wave runs.</summary>
    public static Game Wave(string tablet, int firstOpenWave = 8, Action prefs = null)
    {
        // The prefs are set after new Game but before Start, so the game finds them as saved
        // progress when it starts; the prefs callback lets a test add its own keys (hearts, coins,
        // items) at that same point.
        var game = new Game();
        PlayerPrefs.SetInt("FOW", firstOpenWave);
        PlayerPrefs.SetInt("ItemsVisible", 15);      // the four power-ups introduced already
        if (prefs != null) prefs();
        game.Start();
        // The waits are fixed game time, not polled, so each screen has finished coming in before
        // the next tap.
        game.Wait(4);
        game.Tap("Play"); game.Wait(3);
        game.Tap("Level1"); game.Wait(3);
        LevelSelectTests.TapWaveTablet(game, tablet); game.Wait(9);
        return game;
    }

    /// <summary>Screen point on a line of the playfield at a degree.</summary>
    public static Vector2 On(int line, float degree) { return Game.ScreenPoint(GameController.Main.CurrentLevel.lines[line].GetPointOnCirlceArea(degree)); }

    /// <summary>
    /// Counts the webs in the pool that are drawn and still in play.
    /// </summary>
    static int ActiveWebs { get { return Gameplay.Main.allWebs.Count(w => w.IsActive); } }

    [Fact]
    public void DrawingAWebFromOneLineToTheNextUsesOneWeb()
    {
        // WaveTablet5 is wave 2, whose HUD starts with 8 webs.
        var game = Wave("WaveTablet5");
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.Equal(8, GameController.Main.hud.WebsRemains);

        game.Drag(On(0, -90), On(1, -90));
        Assert.Equal(7, GameController.Main.hud.WebsRemains);
        var web = Gameplay.Main.allWebs.Single(w => w.IsActive);
        Assert.Equal(130, web.firstPoint.magnitude, 1);
        Assert.Equal(220, web.secondPoint.magnitude, 1);
        Assert.Contains("\"7\"", game.Look());

        game.Drag(On(2, -15), On(1, -15));     // the end of the lines is forbidden
        game.Drag(On(1, -120), On(1, -100));   // never reaching the next line
        Assert.Equal(1, ActiveWebs);
        // The loop stops on the web count, not on a fixed number of drags, because some drags make
        // no web; 13 drags from -150 to -30 leave room for the 7 webs that are left.
        for (int d = -150; d <= -30 && GameController.Main.hud.WebsRemains > 0; d += 10) game.Drag(On(2, d), On(1, d));   // (a press on a spider is no drawing)
        Assert.Equal(0, GameController.Main.hud.WebsRemains);
        game.Drag(On(1, -100), On(0, -100));   // none left
        // All 8 webs stay in play, and the wave counts all 8 as used.
        Assert.Equal(8, ActiveWebs);
        Assert.Equal(8, GameplayFlow.Main.CurrentWave.UsedWebs);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBroomstickSweptOverAWebRemovesIt()
    {
        var game = Wave("WaveTablet5");
        game.Drag(On(0, -90), On(1, -90));
        game.Wait(1);
        Assert.Equal(7, GameController.Main.hud.WebsRemains);
        // A raw drag in screen coordinates; afterwards no web may be active, the count must be
        // back to 8, and the wave must record the broomstick as used.
        game.Do("drag 880 100 180 60");
        Assert.Equal(0, ActiveWebs);
        Assert.Equal(8, GameController.Main.hud.WebsRemains);
        Assert.True(GameplayFlow.Main.CurrentWave.BroomStickUsed);
        game.Wait(1);
        game.Drag(On(0, -90), On(1, -90));        // drawing again after the broom went back
        Assert.Equal(1, ActiveWebs);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Polls in steps of 0.25 s of game time, checking the condition before each wait, so a limit
    /// of 20 s allows at most 80 waits; the final assert puts the limit in the failure message.
    /// </summary>
    static void WaitUntil(Game game, Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.25f) game.Wait(0.25f);
        Assert.True(condition(), "not reached in " + seconds + " s");
    }

    /// <summary>The end-of-wave tablet is in and its buttons answer.</summary>
    static bool Tablet(Game game) { return game.Look().Contains("touchable: Next, Restart") || game.Look().Contains("touchable: Restart"); }

    /// <summary>
    /// The first active spider in a pool, or null when none is active.
    /// </summary>
    static Spider Active(Spider[] pool) { return pool.FirstOrDefault(s => s.IsActive); }

    [Fact]
    public void SpidersSpawnCrossWebsAndScoreOrCostAHeart()
    {
        // WaveTablet4 is wave 1; the Hearts pref makes it start with 3 hearts.
        var game = Wave("WaveTablet4", prefs: () => PlayerPrefs.SetInt("Hearts", 3));
        Assert.Equal(3, GameController.Main.hud.HeartsRemains);
        var red = (GoodSpider)Active(Gameplay.Main.GoodSpiders);     // wave 1 starts with a red spider on the red line
        Assert.Equal(SpiderColor.Red, red.Color);
        Assert.Equal(0, red.lineIndex);
        game.Drag(On(2, -120), On(1, -120));     // the bad spider of line 2 sits on this one

        // The tap comes only once a bad spider is active and OnWeb, within 20 s.
        WaitUntil(game, () => Active(Gameplay.Main.NormalBadSpiders) != null && Active(Gameplay.Main.NormalBadSpiders).State == SpiderState.OnWeb, 20);
        var bad = Active(Gameplay.Main.NormalBadSpiders);
        Assert.Equal(2, bad.lineIndex);
        game.Tap(bad.collider.gameObject);
        WaitUntil(game, () => !bad.IsActive, 3);
        game.Wait(1);
        // Killing the bad spider gives 20 points; the red spider reaching home later adds 10,
        // which makes 30.
        Assert.Equal(20, GameController.Main.hud.scoreboard.CurrentScore);
        Assert.Equal(1, GameController.Main.NormalBadKilled);
        Assert.Equal(1, GameController.Main.BadSpidersKilled);

        WaitUntil(game, () => !red.IsActive, 20);                   // home on its own colour
        game.Wait(1);
        Assert.Equal(30, GameController.Main.hud.scoreboard.CurrentScore);
        Assert.Equal(1, GameController.Main.GoodHappySpiders);

        game.Drag(On(0, -80), On(1, -80));       // red ones are led onto the blue line
        WaitUntil(game, () => GameController.Main.hud.HeartsRemains == 2, 25);
        Assert.Equal(1, GameController.Main.goodSadSpiders);
        Assert.True(Gameplay.Main.wrongSigns[0].enabled);
        Assert.True(GameplayFlow.Main.CurrentWave.AGoodSpiderGoesWrong);
        Assert.Contains("\"2\"", game.Look());
        WaitUntil(game, () => game.Look().Contains("\"-10\""), 2);    // and costs points
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseStopsTheWaveAndResumeRetryOrMenuLeaveIt()
    {
        var game = Wave("WaveTablet5");
        game.Drag(On(0, -90), On(1, -90));
        game.Tap("Pause");
        game.Wait(1);
        Assert.Equal(Layers.PauseMenu, LayerManager.CurrnetLayer);
        Assert.True(Gameplay.Main.Paused);
        Assert.Contains("touchable: Resume, Retry, MainMenu", game.Look());
        var spider = Active(Gameplay.Main.GoodSpiders);
        // The spider's degree is read while paused and must not change over 2 s; after Resume it
        // must have moved within a second.
        float degree = spider.Degree;
        game.Wait(2);
        Assert.Equal(degree, spider.Degree);

        game.Tap("Resume");
        game.Wait(1);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.False(Gameplay.Main.Paused);
        Assert.DoesNotContain("Resume", game.Look());
        game.Wait(1);
        Assert.NotEqual(degree, spider.Degree);

        game.Tap("Pause"); game.Wait(1);
        // Retry replays wave 2 from its start, with no webs in play and 8 webs again.
        game.Tap("Retry"); game.Wait(9);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.Equal(2, GameplayFlow.Main.Wave);
        Assert.Equal(0, ActiveWebs);
        Assert.Equal(8, GameController.Main.hud.WebsRemains);
        Assert.InRange(GameplayFlow.Main.CurrentWave.itemIndex, 1, 4);      // the wave starts over

        game.Tap("Pause"); game.Wait(1);
        // MainMenu leaves the wave for the menu layer, where Play, Options and About answer taps.
        game.Tap("MainMenu"); game.Wait(5);
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        Assert.Contains("touchable: Play, Options, About,", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASkippedWaveEndsOnTheTabletThatCountsShowsStarsSavesBestsAndLeadsOn()
    {
        var game = Wave("WaveTablet5");
        game.Do("tap 160 620");                         // GUIHelper "Skip Level"
        // The skip does not end the wave at once: the flow first enters WaveChangingDelay.
        Assert.Equal(GamePlayFlowState.WaveChangingDelay, GameplayFlow.Main.State);
        WaitUntil(game, () => Tablet(game), 40);   // the spiders in the scene go home first
        // Wave 2 is shown as Level 3, one more than its index.
        Assert.Contains("\"Level 3 Completed\"", game.Look());
        Assert.Contains("touchable: Next, Restart, LevelSelect, SkipCounting", game.Look());
        game.Tap("SkipCounting");
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;     // the skip's score, and the spiders that were still out
        // The score must be at least the points for the third star's percentage and at most 300;
        // it is saved under wp02, and the stars as the thousands of wts02, so 3 stars give a value
        // from 3000 to 3999.
        Assert.InRange(score, GameplayFlow.Main.CurrentWave.GetScoreOfPercent(WaveDetails.starsPercent[2]), 300);
        Assert.Contains("\"" + score + " pts\"", game.Look());
        Assert.Equal(3, GameController.Main.endWaveTablet.stars.Count(st => st.Visible));
        Assert.Equal(score, PlayerPrefs.GetInt("wp02"));
        Assert.Equal(3, PlayerPrefs.GetInt("wts02") / 1000);

        game.Tap("Next");                               // 701: on to wave 3
        game.Wait(9);
        Assert.Equal(3, GameplayFlow.Main.Wave);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);

        game.Do("tap 160 620");
        WaitUntil(game, () => Tablet(game), 40);
        game.Tap("LevelSelect");                        // 703: tapped while counting, it skips the counting
        // With the counting over, this second tap goes to level select.
        game.Tap("LevelSelect");
        game.Wait(5);
        Assert.Equal(Layers.LevelSelect, LayerManager.CurrnetLayer);
        Assert.Contains("WaveTablet1", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LosingTheLastHeartEndsInGameOverAndThreeLossesInARowBringAnExtraLife()
    {
        // Without a Hearts pref the wave starts with one heart; the saved coins are spent on the
        // hearts bought in the store later.
        var game = Wave("WaveTablet4", prefs: () => PlayerPrefs.SetInt("Coins", 900));
        Assert.Equal(1, GameController.Main.hud.HeartsRemains);
        game.Drag(On(0, -80), On(1, -80));              // every red spider goes onto the blue line
        // Both red spiders reach the blue line, so the only heart is lost: the tablet shows Game
        // Over and no Next button.
        WaitUntil(game, () => Tablet(game), 60);
        Assert.Equal(2, GameController.Main.goodSadSpiders);
        Assert.False(GameController.Main.endWaveTablet.Win);
        Assert.Contains("\"Game Over\"", game.Look());
        Assert.True(GameController.Main.endWaveTablet.GetComponent<NSpriteBase>().Visible);     // no stars, but the tablet shows
        Assert.DoesNotContain("Next", game.Look());
        game.Tap("SkipCounting");                       // 704
        game.Tap("Restart");                            // 702
        game.Wait(9);
        // A restart after a loss is counted once, replays wave 1, and brings back one heart and no
        // webs.
        Assert.Equal(1, GameController.Main.RestartsForLoseCount);
        Assert.Equal(1, GameplayFlow.Main.Wave);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.Equal(1, GameController.Main.hud.HeartsRemains);
        Assert.Equal(0, ActiveWebs);

        for (int lost = 2; lost <= 3; lost++)           // lost three times in a row: past 60 % of the next try the extra life falls
        {
            game.Drag(On(0, -80), On(1, -80));
            WaitUntil(game, () => Tablet(game), 60);
            game.Tap("SkipCounting");
            if (lost == 3) break;
            game.Tap("Restart");
            game.Wait(9);
        }
        game.Tap("Store");                              // three hearts bought to get that far without a web
        game.Wait(2);
        for (int i = 0; i < 3; i++) { game.Tap("StoreHeart"); game.Wait(1); }
        game.Tap("Store");
        game.Wait(2);
        game.Tap("Restart");
        game.Wait(9);
        // With the hearts bought, the wave runs long enough without webs for its progress to pass
        // 60 %, where the GodHeart layer comes up; tapping its heart must add one to the HUD and
        // let the game run again.
        WaitUntil(game, () => LayerManager.CurrnetLayer == Layers.GodHeart, 90);
        Assert.True(GameplayFlow.Main.CurrentWave.Progress >= 60);
        int hearts = GameController.Main.hud.HeartsRemains;
        game.Wait(2);
        game.Tap("GodHeartHeart");
        WaitUntil(game, () => GameController.Main.hud.HeartsRemains == hearts + 1, 5);
        WaitUntil(game, () => !Gameplay.Main.Paused, 3);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Inventory counts of items 0 to 3, in the enum's order.
    /// </summary>
    static int[] Counts() { return Enumerable.Range(0, 4).Select(n => GameController.Main.hud.inventory[(InventoryItem)n]).ToArray(); }

    [Fact]
    public void PowerUpsFromTheInventoryBombFreezeBlowAndPaint()
    {
        // item1 to item3 get 2 each and item4 gets 1, which the HUD shows as x2, x2, x2, x1.
        var game = Wave("WaveTablet4", prefs: () => { for (int n = 1; n <= 4; n++) PlayerPrefs.SetInt("item" + n, n < 4 ? 2 : 1); });
        Assert.Contains("\"x2\", \"x2\", \"x2\", \"x1\"", game.Look());
        WaitUntil(game, () => Active(Gameplay.Main.NormalBadSpiders) != null, 10);
        var bad = (BadBigSpider)Active(Gameplay.Main.NormalBadSpiders);

        // The bomb must make the bad spider fall and bring one count from 2 to 1; the game stays
        // paused through the quake, and then the kill and the bomb are counted.
        game.Tap("InventoryBomb");
        WaitUntil(game, () => bad.IsFalling, 2);
        Assert.Equal(new[] { 2, 1, 2, 1 }, Counts());
        WaitUntil(game, () => !Gameplay.Main.Paused, 6);     // the quake is over
        Assert.Equal(1, GameController.Main.bombSpiders);
        Assert.Equal(1, GameController.Main.bombsUsed);

        var spider = Active(Gameplay.Main.GoodSpiders);
        // Ice freezes the game and the spider: its degree holds for a second, then changes again
        // once the freeze has ended.
        game.Tap("InventoryIce");
        game.Wait(0.5f);
        Assert.True(Gameplay.Main.Freezed);
        Assert.True(spider.freezed);
        float degree = spider.Degree;
        game.Wait(1);
        Assert.Equal(degree, spider.Degree);
        WaitUntil(game, () => !Gameplay.Main.Freezed && !spider.freezed, 8);
        game.Wait(1);
        Assert.NotEqual(degree, spider.Degree);

        // Leaf positions before the wind; once the wind has blown and every leaf is inactive, each
        // must be back at exactly the same position.
        var leavesWaiting = Gameplay.Main.leaves.Select(l => l.transform.localPosition).ToArray();
        game.Tap("InventoryWind");
        WaitUntil(game, () => Gameplay.Main.ItIsWind, 3);
        WaitUntil(game, () => !Gameplay.Main.ItIsWind, 6);
        WaitUntil(game, () => Gameplay.Main.leaves.All(l => !l.IsActive), 10);
        Assert.Equal(leavesWaiting, Gameplay.Main.leaves.Select(l => l.transform.localPosition));    // blown off the lines, back where they wait

        // Colour must put an active good spider in rainbow mode; after it every count is one below
        // its start, the last one at 0.
        game.Tap("InventoryColor");
        WaitUntil(game, () => Gameplay.Main.GoodSpiders.Any(g => g.IsActive && ((GoodSpider)g).IsInRainbowMode), 3);
        Assert.Equal(new[] { 1, 1, 1, 0 }, Counts());
        Assert.Contains("\"x1\", \"x1\", \"x1\", \"x0\"", game.Look());
        game.Tap("InventoryColor");                         // none left: nothing happens, nothing is counted
        game.Wait(1);
        // Ice, wind and colour each count one use, so the second colour tap was not counted.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { GameController.Main.iceUsed, GameController.Main.windUsed, GameController.Main.colorUsed });

        WaitUntil(game, () => GameController.Main.hud.inventory.Suggesting, 30);    // the pulse on a power-up that would help now
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The help spider's balloon: taps on it until the hand points at what to touch.</summary>
    static void ReadTheHelpSpider(Game game)
    {
        // The balloon window must appear within 5 s; then up to 10 rounds of a 1.5 s wait and a
        // tap on the window, stopping once the hand follows a transform.
        WaitUntil(game, () => Game.Find("Window") != null, 5);
        for (int i = 0; i < 10 && GameController.Main.hand.FollowingTransform == null; i++) { game.Wait(1.5f); if (Game.Find("Window") != null) game.Tap("Window"); }
        Assert.NotNull(GameController.Main.hand.FollowingTransform);
    }

    [Fact]
    public void GodBringsANewPowerAndTheIntroducerShowsIt()
    {
        // With ItemsVisible at 0 no power-up is known, so wave 2 brings the god with the ice and
        // pauses the game; the save already holds 5 ice under item1 before the target is tapped.
        var game = Wave("WaveTablet5", prefs: () => PlayerPrefs.SetInt("ItemsVisible", 0));    // wave 3 brings the ice
        WaitUntil(game, () => game.Look().Contains("touchable: GodTarget"), 12);
        Assert.True(Gameplay.Main.Paused);
        Assert.Equal(5, PlayerPrefs.GetInt("item1"));
        game.Tap("GodTarget");
        game.Wait(2);
        Assert.True(GameController.Main.hud.inventory.GetItemVisible(InventoryItem.Ice));
        // ItemsVisible goes from 0 to 1 once the ice is shown, where the other tests' 15 means all
        // four are known.
        Assert.Equal(1, PlayerPrefs.GetInt("ItemsVisible"));
        Assert.Contains("touchable: BroomStick, Pause, InventoryIce, Window", game.Look());
        Assert.True(GameController.Main.introducer.Introducing);

        ReadTheHelpSpider(game);
        // The hand must point at the ice button; using it freezes the wave and ends the
        // introduction, leaving 4 of the 5 ice.
        Assert.Equal("InventoryIce", GameController.Main.hand.FollowingTransform.name);
        game.Tap("InventoryIce");
        WaitUntil(game, () => Gameplay.Main.Freezed, 2);
        WaitUntil(game, () => !GameController.Main.introducer.Introducing && !Gameplay.Main.Paused, 5);
        Assert.Equal(4, GameController.Main.hud.inventory[InventoryItem.Ice]);
        game.Do("tap 160 620");                         // "Skip Level": the wave's full points, the ice's four good and two bad spiders among them
        Assert.Contains("\"290\"", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheFirstBadSpiderIsIntroducedAndTappedAway()
    {
        // With wave 1 as the first open wave, its first bad spider is introduced.
        var game = Wave("WaveTablet4", firstOpenWave: 1);       // the newest wave: its first bad spider is new
        WaitUntil(game, () => GameController.Main.introducer.Introducing, 10);
        var bad = Active(Gameplay.Main.NormalBadSpiders);
        ReadTheHelpSpider(game);
        // The hand must follow the bad spider's own transform while the game is paused for the
        // introduction.
        Assert.Same(bad.myTransform, GameController.Main.hand.FollowingTransform);
        Assert.True(Gameplay.Main.Paused);
        game.Tap(bad.collider.gameObject);
        WaitUntil(game, () => !bad.IsActive, 5);
        WaitUntil(game, () => !GameController.Main.introducer.Introducing && !Gameplay.Main.Paused, 5);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LineItemsCandyAndGiftAreCarriedByTheSpidersAndAStarIsTapped()
    {
        // WaveTablet7 is wave 4; tapping the golden star must add 30 points.
        var game = Wave("WaveTablet7");                 // wave 4 sends a golden star
        WaitUntil(game, () => Gameplay.Main.Items[(int)Items.GoldenStar].IsActive, 15);
        int score = GameController.Main.hud.scoreboard.CurrentScore;
        game.Tap("GoldenStar");
        WaitUntil(game, () => GameController.Main.collectedGoldenStar == 1, 2);
        Assert.Equal(score + 30, GameController.Main.hud.scoreboard.CurrentScore);

        // Wave makes a fresh Game, so the score starts over, and the candy eaten gives 20.
        game = Wave("WaveTablet6");                     // wave 3 starts with a blue candy on the blue line
        WaitUntil(game, () => GameController.Main.CandiesEated == 1, 10);
        Assert.Equal(20, GameController.Main.hud.scoreboard.CurrentScore);

        game = Wave("WaveTablet9");                     // wave 6 starts with a gift on the blue line, for a yellow spider
        WaitUntil(game, () => Active(Gameplay.Main.GoodSpiders) != null, 5);
        var yellow = (GoodSpider)Active(Gameplay.Main.GoodSpiders);
        Assert.Equal(SpiderColor.Yellow, yellow.Color);
        WaitUntil(game, () => yellow.gift.Visible, 10);
        game.Drag(On(1, -60), On(2, -60));              // led home to the yellow line
        WaitUntil(game, () => GameController.Main.giftsDelivered == 1, 20);
        game.Wait(1);
        // 10 for the spider reaching home and 30 for the gift.
        Assert.Equal(10 + 30, GameController.Main.hud.scoreboard.CurrentScore);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDebugOverlayGivesItemsGodModeAchievementsAndMinigameTablets()
    {
        var game = Wave("WaveTablet4", prefs: () => PlayerPrefs.SetInt("Hearts", 3));
        game.Do("tap 412 620");                          // "Items": five of each
        Assert.Equal(new[] { 5, 5, 5, 5 }, Counts());
        game.Do("tap 235 615");                          // "God": wrong spiders cost nothing
        Assert.True(GUIHelper.GODMode);
        game.Drag(On(0, -80), On(1, -80));
        WaitUntil(game, () => GameController.Main.goodSadSpiders == 1, 30);
        // In God mode the wrong spider is still counted as sad, but no heart is lost and the wave
        // is not marked.
        Assert.Equal(3, GameController.Main.hud.HeartsRemains);
        Assert.False(GameplayFlow.Main.CurrentWave.AGoodSpiderGoesWrong);

        Assert.True(GameController.Main.IsAchivementLocked(AchievementIDs.GodOfSpiders));
        // The typed text is the number that Do reads as the achievement to unlock.
        game.Do("type 3");
        game.Do("tap 315 620");                          // "Do": unlock achievement number 3
        Assert.False(GameController.Main.IsAchivementLocked(AchievementIDs.GodOfSpiders));
        game.Do("tap 360 620");                          // "Reset": the first five wave tablets show the minigames
        Assert.All(GameController.Main.waveDetailsTablet.Take(5), t => Assert.True(t.minigameObject.active));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The finger pressed at the first point, moved through the others, released at the last.</summary>
    static void Sweep(params Vector2[] points)
    {
        // The press and the release get one frame each, and every leg between two points is cut
        // into 12 held frames; a repeated point, as in b, b, b, keeps the finger still for 12
        // frames per repeat.
        Input.SetMouse(points[0], true); Engine.Step();
        for (int p = 1; p < points.Length; p++)
            for (int i = 1; i <= 12; i++) { Input.SetMouse(Vector2.Lerp(points[p - 1], points[p], i / 12f), true); Engine.Step(); }
        Input.SetMouse(points[points.Length - 1], false); Engine.Step();
    }

    [Fact]
    public void TheBroomstickSparesAWebWithAGoodSpiderAndSmashesBadOnes()
    {
        var game = Wave("WaveTablet4", prefs: () => PlayerPrefs.SetInt("Hearts", 5));
        var red = (GoodSpider)Active(Gameplay.Main.GoodSpiders);
        game.Drag(On(0, -100), On(1, -100));
        game.Drag(On(2, -150), On(1, -150));
        WaitUntil(game, () => red.State == SpiderState.OnWeb, 15);
        var web = red.web;
        Vector2 c = Game.ScreenPoint(web.CenterPoint);
        // The sweep starts on the broom's collider and crosses below the web centre in screen
        // space, 120 pixels to either side and 80 lower.
        Sweep(Game.ScreenPoint(Gameplay.Main.backJarooCollider.gameObject), c + new Vector2(120, -80), c + new Vector2(-120, -80));
        Assert.True(web.IsActive);                                  // a good spider is on it
        Assert.Equal(6, GameController.Main.hud.WebsRemains);

        WaitUntil(game, () => Active(Gameplay.Main.NormalBadSpiders) != null && Active(Gameplay.Main.NormalBadSpiders).State == SpiderState.OnWeb, 20);
        game.Wait(1.5f);                                             // the broom is back in its place
        var bad = Active(Gameplay.Main.NormalBadSpiders);
        Vector2 b = Game.ScreenPoint(bad.myTransform.position) - new Vector2(60, 160);   // the broom head is above the finger
        Sweep(Game.ScreenPoint(Gameplay.Main.backJarooCollider.gameObject), b, b, b);   // held on it until the broom is free
        WaitUntil(game, () => !bad.IsActive, 5);
        Assert.Equal(1, GameController.Main.NormalBadKilled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FromWaveSixACrossingRaisesTheWebsCombo()
    {
        var game = Wave("WaveTablet8", prefs: () => PlayerPrefs.SetInt("Hearts", 9));     // wave 5 (from ComboIntroLevel on)
        game.Drag(On(1, -100), On(2, -100));
        bool combo = false;
        for (float t = 0; t < 60 && !combo; t += 0.25f)       // the player smashes the bad spiders that would sit on the web
        {
            foreach (var bad in Gameplay.Main.NormalBadSpiders.Concat(Gameplay.Main.BigBadSpiders).Where(b => b.IsActive).ToArray()) game.Tap(bad.gameObject);
            game.Wait(0.25f);
            combo = game.Look().Contains("\"+5\"");                 // the second spider over the web scores the combo
        }
        Assert.Contains("\"+5\"", game.Look());
        Assert.Empty(Engine.Exceptions);
    }
}
