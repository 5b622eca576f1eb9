// Jobs 23-26: the minigames (menu page and story slots), the first-play tutorials, the final wave and the story.
using System;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    static MiniGames Minigames { get { return GameController.Main.minigames; } }

    /// <summary>The minigames page, with the five minigames unlocked (as after their story waves).</summary>
    static Game MinigamesPage()
    {
        var game = new Game();
        for (int i = 34; i <= 38; i++) PlayerPrefs.SetInt("Achievement" + i, 100);
        game.Start();
        game.Wait(4);
        game.Tap("Minigames");
        game.Wait(3);
        return game;
    }

    /// <summary>Saved progress up to a wave of a level, then that level's wave list and a tap on one of its tablets.</summary>
    static Game StoryWave(int level, int firstOpenWave, string tablet)
    {
        var game = new Game();
        for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("l" + i, i < level ? 2 : i == level ? 1 : 0);
        PlayerPrefs.SetInt("FOW", firstOpenWave);
        game.Start();
        game.Wait(4);
        Prime31.IABAndroidManager.RaisePaidPurchase(Store.DroidPurchaseIDs[4]);      // the full version: the lite one stops after wave 8
        game.Tap("Play");
        game.Wait(3);
        game.Tap("Level" + (level + 1));
        game.Wait(3);
        game.Tap(tablet);
        return game;
    }

    /// <summary>Lets the game run (the player doing `play` every quarter second) until `done` or the time is up.</summary>
    static bool Until(Game game, Func<bool> done, float seconds, Action<Game> play = null)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            if (play != null) play(game);
            game.Wait(0.25f);
        }
        return done();
    }

    /// <summary>The player reads the help spider's balloon and taps it on.</summary>
    static void TapBalloon(Game game)
    {
        if (Game.Find("Window") != null && GameController.Main.helpSpider.IsTalking) game.Tap("Window");
    }

    static void TapBadSpiders(Game game)
    {
        foreach (var s in Gameplay.Main.BigBadSpiders.Concat(Gameplay.Main.NormalBadSpiders).Concat(Gameplay.Main.fastBadSpiders).Where(s => s.IsActive).ToArray())
            game.Tap(s.gameObject);
    }

    /// <summary>Taps each note star on a spot of it that no bomb covers.</summary>
    static void TapStars(Game game)
    {
        var spots = new[] { Vector2.zero, new Vector2(35, 0), new Vector2(-35, 0), new Vector2(0, 35), new Vector2(0, -35) };
        foreach (var star in Gameplay.Main.stars.Where(s => s.enabled && s.IsVolenurable).ToArray())
        {
            var safe = spots.Select(o => (Vector2)star.transform.position + o)
                .Where(p => !Gameplay.Main.soundBomb.Any(b => Mathf.Abs(b.transform.position.x - p.x) < 45 && Mathf.Abs(b.transform.position.y - p.y) < 45)).ToList();
            if (safe.Count > 0) game.Tap(Game.ScreenPoint((Vector3)safe[0]));
        }
    }

    static int Faults { get { return (int)typeof(MiniGame).GetField("faults", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Minigames.CurrentMiniGame); } }

    /// <summary>The end tablet is in and has counted the score up.</summary>
    static bool EndTabletIn(Game game) { return game.Look().Contains("touch layers: GameOverMenu") && !GameController.Main.endminigameTablet.enabled; }

    // ---------------------------------------------------------------- job 23

    [Fact]
    public void MinigamesPageStartsTheChosenMinigameAfterTheThreeTwoOneCount()
    {
        var game = MinigamesPage();
        Assert.Contains("touchable: MinigamesBack, PlayMinigame, MinigameAllStars, MinigameAllEvils, MinigameCandy, MinigameLights, MinigameBroomStick", game.Look());

        game.Tap("MinigameAllEvils");
        Assert.True(Until(game, () => GameController.Main.counting.enabled, 10));
        Assert.Equal(MiniGameType.AllEvils, Minigames.CurrentMinigameType);
        Assert.False(Minigames.CurrentMiniGame.enabled);                     // not before the count
        Assert.Contains(GameController.Main.counting.numbers, n => n.Visible);

        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 4));
        Assert.False(GameController.Main.counting.enabled);
        Assert.True(GameController.Main.JustMinigame);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.True(SharedManager.SoundManager.IsMusicPlaying(Minigames.CurrentMiniGame.musicIndex));
        Assert.True(Until(game, () => Gameplay.Main.NormalBadSpiders.Concat(Gameplay.Main.fastBadSpiders).Concat(Gameplay.Main.BigBadSpiders).Any(s => s.IsActive), 2));
        Assert.Empty(Engine.Exceptions);
    }

    // ---------------------------------------------------------------- job 24

    [Fact]
    public void AllEvilsWinsAtItsQuotaSavesItsBestAndReportsItThenNextOpensTheNextLevel()
    {
        var game = StoryWave(1, 19, "WaveTablet10");
        Assert.True(Until(game, () => EndTabletIn(game), 60, TapBadSpiders));

        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        Assert.True(score > 0);
        Assert.Contains("\"Smash all Evil Spiders\"", game.Look());                    // the won tablet shows the title
        Assert.Equal(score, PlayerPrefs.GetInt("wp19"));                            // best score saved on the minigame's wave
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.EvilsAttackID + ", " + score + ")", Engine.Log);
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.AllEvilsMinigameUnlocked));

        game.Tap("MinigameNext");
        Assert.True(Until(game, () => PlayerPrefs.GetInt("l2") == 1, 15));
        Assert.Equal(2, PlayerPrefs.GetInt("l1"));                                  // level 2 all passed, level 3 open
        Assert.Empty(Engine.Exceptions);
    }
}
