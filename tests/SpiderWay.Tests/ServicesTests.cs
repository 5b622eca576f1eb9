// Jobs 31-32: achievements, leaderboards, ads, Facebook, the rate suggestion, news and AppBlade, through the Host.
// The Java side (Swarm, AdMob, Facebook, URL connection, AppBlade) is a device that is not here: every call is in
// Engine.Log, and a test plays the device's answer with UnitySendMessage's message to the named object.
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a Game with chosen saved PlayerPrefs and drives it with taps and waits. It then
/// checks three outputs: PlayerPrefs, the screen text from game.Look(), and Engine.Log lines such
/// as "[Java] …" or "[OpenURL] …" that record calls going out. A device's answer is played by
/// SendMessage on the object that receives it, and the test then checks what the game did with that
/// answer.
/// </summary>
public class ServicesTests
{
    /// <summary>A fresh start with these saved values, run for the given seconds.</summary>
    static Game StartWith(float seconds, params (string key, object value)[] saved)
    {
        // The prefs are written after the Game is constructed and before Start, so the start-up
        // code reads these values.
        var game = new Game();
        foreach (var (key, value) in saved)
        {
            // The value's runtime type picks the store: int goes to SetInt, float to SetFloat, and
            // anything else is cast to string. A double such as 10801.0 would throw
            // InvalidCastException at the cast, so play time must be written as 10801f.
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        }
        game.Start();
        // The wait lets the start-up coroutines and the first unlocks run before the test looks.
        game.Wait(seconds);
        return game;
    }

    static void Run(Game game, string commands)
    {
        // The script is split on '|', and each command must answer "". Any other reply fails the
        // test at that command, so a tap on a name that is not touchable stops the test there.
        foreach (var c in commands.Split('|')) Assert.Equal("", game.Do(c));
    }

    /// <summary>
    /// Counts log lines by prefix, so a test can require that a Java call happened exactly once or
    /// never.
    /// </summary>
    static int Count(string start) { return Engine.Log.Count(l => l.StartsWith(start)); }

    // ------------------------------------------------------------------ 31: achievements

    [Fact]
    public void AchievementsUnlockedTogetherAreSavedReportedAndShownInTurn()
    {
        // three hours played: both play-time achievements unlock at once, at the start
        var game = StartWith(1, ("timePlayed", 10801f));
        // A saved value of 100 under "Achievement" + id marks an unlocked achievement;
        // AnUnlockedAchievementIsNotShownAgain seeds the same value to start already unlocked.
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.YouAreAFan));
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.BigFanMySon));
        // Each of the two unlocks reaches Swarm exactly once, even though both happen in the same
        // start.
        Assert.Equal(1, Count("[Java] com.galvelio.SwarmAgent.UnlockAchievement(30)"));
        Assert.Equal(1, Count("[Java] com.galvelio.SwarmAgent.UnlockAchievement(31)"));
        // Only the first achievement's popup is on screen; the second waits in a queue until the
        // first has gone.
        Assert.Contains("\"You Are A Fan\", \"Play the game for 1 hour\"", game.Look());
        Assert.DoesNotContain("Big Fan My Son", game.Look());

        game.Wait(4);                                       // the first goes up, the queued one comes down
        Assert.Contains("\"Big Fan My Son\"", game.Look());
        Assert.DoesNotContain("You Are A Fan", game.Look());
        game.Wait(4);
        Assert.DoesNotContain("Big Fan My Son", game.Look());
        Assert.DoesNotContain("You Are A Fan", game.Look());
        // The count is still 1 after the queued popup has been shown, so showing it does not
        // report the unlock a second time.
        Assert.Equal(1, Count("[Java] com.galvelio.SwarmAgent.UnlockAchievement(31)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnUnlockedAchievementIsNotShownAgain()
    {
        var game = StartWith(4, ("Achievement" + (int)AchievementIDs.HitWitch, 100));
        // Polls in 0.25 s steps for at most 60 steps (15 s) until the Witch object exists; if she
        // never comes, the Tap below fails.
        for (int i = 0; i < 60 && Game.Find("Witch") == null; i++) game.Wait(0.25f);   // she flies in
        game.Tap("Witch");
        game.Wait(1);
        // With the achievement already saved at 100, hitting the Witch neither reports to Swarm
        // nor shows a popup.
        Assert.Equal(0, Count("[Java] com.galvelio.SwarmAgent.UnlockAchievement(54)"));
        Assert.DoesNotContain("Hit Witch", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------------ 32: ads

    [Fact]
    public void AdsBannerIsShownAndPlacedForTheGame()
    {
        var game = StartWith(4, ("FOW", 1));
        // The lite game turns the small banner on during start-up.
        Assert.Equal(1, Count("[Java] com.galvelio.AdmobAgent.SetBannerStatus(\"DroidSmall\", True)"));

        Run(game, "tap Play|wait 3|tap Level1|wait 3");
        LevelSelectTests.TapWaveTablet(game, "WaveTablet2");
        game.Wait(8);
        // top centre of the 960 wide screen, then 120 left for an even level
        int top = Engine.Log.IndexOf("[Java] com.galvelio.AdmobAgent.SetBannerPosition(\"DroidSmall\", 320, 0)");
        Assert.True(top >= 0);
        // The next Java call of any kind after the centred placement must be the shifted one.
        // First throws if no Java call follows, which also fails the test.
        Assert.Equal("[Java] com.galvelio.AdmobAgent.SetBannerPosition(\"DroidSmall\", 200, 0)", Engine.Log.Skip(top + 1).First(l => l.StartsWith("[Java]")));
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------------ 32: Facebook

    [Fact]
    public void StatisticsShareOpensASessionSharesAndHandlesTheAnswers()
    {
        var game = StartWith(4);
        Run(game, "tap Options|wait 3|tap Statistics|wait 2|tap ShareStatistics|wait 1");
        // Handle IDs go up with each Facebook request: 1 opens the session, 2 shares the story and
        // 3 asks for user info, and the answers below are matched by these IDs.
        Assert.Contains("[Java] com.galvelio.FacebookAgent.OpenSession(1, \"[\"publish_stream\"]\")", Engine.Log);
        Assert.Contains("Android Facebook Event: {\"ID\":" + (int)FacebookAgentEvent.SessionOpened + ",\"HandleID\":1}", Engine.Log);
        string share = Engine.Log.Single(l => l.StartsWith("[Java] com.galvelio.FacebookAgent.ShareStory(2, "));
        Assert.Contains("\"caption\":\"My SpiderWay Statistics!\"", share);
        Assert.Contains("\"description\":\"I have played SpiderWay for ", share);
        Assert.Contains("\"link\":\"market://details?id=", share);
        Assert.Contains("[Java] com.galvelio.FacebookAgent.GrabUserInfo(3)", Engine.Log);

        // the user's data goes to the lite version's ads, and the banners are refreshed
        var facebook = GameObject.Find("FacebookAgent");
        // The user info is a JSON string nested inside the event's "Data" field, so its quotes are
        // escaped twice: \\\" in the source becomes \" in the message.
        facebook.SendMessage("Droid_FacebookAgentEvent", "{\"ID\":3,\"HandleID\":3,\"Data\":\"{\\\"name\\\":\\\"Ann\\\",\\\"birthday\\\":\\\"01/02/1990\\\",\\\"gender\\\":\\\"female\\\"}\"}");
        Assert.Equal("Ann", FacebookAgent.instance.Name);
        // The gender from the user info is passed to AdMob, and then all active banners are
        // refreshed.
        Assert.Contains("[Java] com.galvelio.AdmobAgent.SetGender(20)", Engine.Log);
        Assert.Contains("[Java] com.galvelio.AdmobAgent.RefreshAllActiveBanners()", Engine.Log);

        // the share's answer came and was handled once
        Assert.Contains("Android Facebook Event: {\"ID\":" + (int)FacebookAgentEvent.Succeeded + ",\"HandleID\":2}", Engine.Log);
        // Sending the share's answer a second time finds no handle 2, because the first answer
        // already removed it. The game logs this instead of throwing.
        facebook.SendMessage("Droid_FacebookAgentEvent", "{\"ID\":" + (int)FacebookAgentEvent.Succeeded + ",\"HandleID\":2}");
        Assert.Contains("Facebook Handle with ID: 2 could not be found!", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------------ 32: rate suggestion

    static void SeventhWaveWon(Game game)
    {
        // Plays the wave on the ninth tablet of level 1 and waits long enough for it to be won. It
        // then skips the score count and taps Next, which is where the rate suggestion can appear.
        Run(game, "tap Play|wait 3|tap Level1|wait 3");
        LevelSelectTests.TapWaveTablet(game, "WaveTablet9");
        Run(game, "wait 8|tap 160 620|wait 40|tap SkipCounting|tap Next|wait 3");
    }

    [Fact]
    public void RateSuggestionComesAfterItsWaveAndRatingPaysAndGoesOn()
    {
        // the debug overlay's Skip Level (GUI 110,5) wins the wave; many hearts so that no spider ends it first
        var game = StartWith(4, ("FOW", 7), ("Hearts", 99));
        SeventhWaveWon(game);
        Assert.Contains("\"If so, please do not rate us!\"", game.Look());
        // Coins are read after the wave's own reward, so the +500 below is measured from that
        // total alone.
        int coins = PlayerPrefs.GetInt("Coins");

        Run(game, "tap RateYes|wait 3");
        Assert.Contains("[OpenURL] market://details?id=com.solderex.spiderway", Engine.Log);
        // FbAndRate holds flags; flag 1 is the value 1 << 1 = 2.
        Assert.Equal(2, PlayerPrefs.GetInt("FbAndRate"));   // flag 1: rated
        Assert.Equal(coins + 500, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(Layers.WaveSpider, LayerManager.CurrnetLayer);   // the next wave comes
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateSuggestionDoesNotComeOnceRated()
    {
        // FbAndRate already at 2 marks the game as rated, so the won wave goes straight on to the
        // next one.
        var game = StartWith(4, ("FOW", 7), ("Hearts", 99), ("FbAndRate", 2));
        SeventhWaveWon(game);
        Assert.DoesNotContain("rate us", game.Look());
        Assert.Equal(Layers.WaveSpider, LayerManager.CurrnetLayer);
        Assert.Empty(Engine.Exceptions);
    }

    // ------------------------------------------------------------------ 32: news, AppBlade

    [Fact]
    public void NewsCheckAtStartReachesTheJavaConnectionAndReadsItsAnswer()
    {
        // The saved news time goes into the request's news parameter as it is, space included,
        // together with the device's unique identifier.
        StartWith(4, ("PPNewsVisited", "2013-05-01 10:00:00"));
        Assert.Contains("[Java] nemo.Unity3DURLConnection.getAsynchData(\"http://news.example/online_data/news.php?job=any&appid=com.solderex.spiderway"
            + "&news=2013-05-01 10:00:00&uid=" + SystemInfo.deviceUniqueIdentifier + "\", 0)", Engine.Log);

        // ID 0 matches the 0 passed to getAsynchData. The response begins with "yes" and carries
        // the newest time inside <latest> tags, which is logged and sets GotNews.
        URLConnection.main.gameObject.SendMessage("Droid_URLConnection_Responde",
            "{\"Event\":" + (int)URLConnectionEvent.ConnectionCompleted + ",\"Response\":\"yes<latest>2013-06-02 09:30:00</latest>\",\"ID\":0}");
        Assert.Contains("Latest News Found On: 2013-06-02 09:30:00", Engine.Log);
        Assert.True(_News.main.GotNews);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AppBladeStartCallsReachItsJavaClass()
    {
        StartWith(1);
        // Assert.Equal on the sequence checks both the count and the order, so exactly these four
        // AppBlade calls are made at start, and in this order.
        var blade = Engine.Log.Where(l => l.StartsWith("[Java] galvelio.AppBladeAgent.")).ToList();
        Assert.Equal(new[]
        {
            "[Java] galvelio.AppBladeAgent.initAppBlade(\"spiderway\", \"spiderway-token\", \"spiderway-secret\", \"2013-01-01\")",
            "[Java] galvelio.AppBladeAgent.CatchAndReportCrashes()",
            "[Java] galvelio.AppBladeAgent.CheckApproval()",
            "[Java] galvelio.AppBladeAgent.AllowFeedbackReporting()",
        }, blade);
    }
}
