// Jobs 27-30: the store from the end-of-wave tablet, coin packs, free coins, the full version and the lite limit.
using System.IO;
using System.Linq;
using Prime31;
using SpiderWayHost;
using UnityEngine;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// These are the billing product IDs for the second coin pack and for the full version that
    /// removes ads.
    /// </summary>
    const string Pack2 = "com.solderex.spiderway.tire2", RemoveAd = "com.solderex.spiderway.removead";

    /// <summary>Saved progress up to wave 9 of level 1, then a wave played from its tablet until the end tablet is up.</summary>
    static Game PlayWave(string waveTablet, int coins, int hearts, int itemsVisible, string prefs = null)
    {
        var game = new Game(prefs);
        // Level 1 is unlocked and the first wave is 8, so the wave tablets are open without
        // playing the earlier levels.
        PlayerPrefs.SetInt("l0", (int)LevelState.Unlocked);
        PlayerPrefs.SetInt("FOW", 8);
        PlayerPrefs.SetInt("Coins", coins);
        PlayerPrefs.SetInt("Hearts", hearts);
        PlayerPrefs.SetInt("ItemsVisible", itemsVisible);
        game.Start();
        game.Wait(4);
        game.Tap("Play");
        game.Wait(3);
        game.Tap("Level1");
        game.Wait(2);
        LevelSelectTests.TapWaveTablet(game, waveTablet);
        // Polls once a second for up to 150 s until SkipCounting is touchable, then asserts it, so
        // a wave that never ends fails here.
        for (int i = 0; i < 150 && !Touchable(game).Contains("SkipCounting"); i++) game.Wait(1);
        Assert.Contains("SkipCounting", Touchable(game));
        game.Wait(2);                                       // the tablet counts the score up
        return game;
    }

    /// <summary>Wave 5 lost with one heart: the game-over tablet, and the store's neon beside it.</summary>
    static Game StoreOpen(int coins)
    {
        var game = PlayWave("WaveTablet7", coins, 0, 1);
        game.Tap("Store");
        game.Wait(2);
        return game;
    }

    static string[] Touchable(Game game)
    {
        // First throws if Look() has no "touchable:" line.
        string line = game.Look().Split('\n').First(l => l.StartsWith("touchable:"));
        // "touchable: Play, Options" becomes ["Play", "Options"]: the prefix is cut, then the rest
        // is split on commas and trimmed.
        return line.Substring("touchable:".Length).Split(',').Select(s => s.Trim()).ToArray();
    }

    [Fact]
    public void StoreFromTheEndTabletSellsItemsForCoinsAndCloses()
    {
        var game = StoreOpen(400);
        Assert.Equal(0, PlayerPrefs.GetInt("Hearts"));              // opening it buys nothing
        Assert.Equal(400, PlayerPrefs.GetInt("Coins"));
        // While the store is open, the Credits layer is current and the end tablet's Restart
        // cannot be touched.
        Assert.Equal(Layers.Credits, LayerManager.CurrnetLayer);
        Assert.Contains("StoreIce", Touchable(game));
        Assert.DoesNotContain("Restart", Touchable(game));
        Assert.Contains("\"x 400\"", game.Look());

        game.Tap("StoreIce");
        game.Wait(2);
        Assert.Equal(1, PlayerPrefs.GetInt("item1"));
        // Ice costs 150: 400 − 150 = 250, and the screen shows the new total.
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("\"x 250\"", game.Look());

        game.Tap("StoreHeart");                             // 300 > 250: refused
        game.Wait(0.5f);
        Assert.Contains("x 250 (250<300!!)", game.Look());
        game.Tap("StoreBomb");                              // not met yet: not for sale
        game.Wait(2);
        Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("item2"));
        Assert.Contains("\"Available\"", game.Look());

        // A second tap on Store closes it, and Restart is touchable again.
        game.Tap("Store");
        game.Wait(2);
        Assert.Contains("Restart", Touchable(game));
        Assert.DoesNotContain("StoreIce", Touchable(game));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoinPacksGoThroughBillingAndOnlyAPaidAnswerGivesCoins()
    {
        var game = StoreOpen(0);
        game.Tap("StoreMoreCoins");
        game.Wait(2);
        Assert.Contains("CoinPack2", Touchable(game));
        Assert.Contains("\"just for $1.99\", ", game.Look());

        game.Tap("CoinPack2");
        game.Wait(2);
        Assert.Contains("[Billing] purchaseProduct " + Pack2 + ": not paid", Engine.Log);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));

        // A refund event gives nothing.
        IABAndroidManager.RaiseRefund(Pack2);
        game.Wait(2);
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));

        IABAndroidManager.RaisePaidPurchase(Pack2);
        game.Wait(3);
        // Only the paid purchase credits the pack: 0 + 15000.
        Assert.Equal(15000, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("\"x 15000\"", game.Look());
        Assert.Contains("CoinPack1", Touchable(game));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RatingGivesFreeCoinsOnceAndTheFacebookOfferIsNotAvailable()
    {
        var game = StoreOpen(100);
        game.Tap("StoreMoreCoins");
        game.Wait(2);
        game.Tap("StoreFreeCoins");
        game.Wait(2);
        Assert.Contains("\"Facebook sharing is\", \"not available.\", \"Rate SpiderWay\", \"and earn 500 coins.\"", game.Look());
        Assert.DoesNotContain("StoreFacebook", Touchable(game));

        game.Tap("StoreRate");
        game.Wait(3);
        // Assert.Single needs exactly one such URL opening, so the rate offer opens the store page
        // once.
        Assert.Single(Engine.Log, "[OpenURL] market://details?id=com.solderex.spiderway");
        // 100 + 500 = 600, and FbAndRate gets the same rated flag as the rate suggestion does.
        Assert.Equal(600, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, PlayerPrefs.GetInt("FbAndRate"));
        Assert.Contains("\"You have already rated\", \"SpiderWay.\"", game.Look());
        Assert.DoesNotContain("StoreRate", Touchable(game));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyBannerStaysLiteUnpaidAndAPaidAnswerUnlocksTheFullVersionForGood()
    {
        // A temp prefs file lets the second Game read what the first one saved; finally deletes it
        // even when an assert fails.
        string prefs = Path.GetTempFileName();
        try
        {
            var game = StartTests.Menu(prefs);
            Assert.Contains("BuyBannerButton", Touchable(game));
            game.Tap("BuyBannerButton");
            game.Wait(3);
            Assert.Contains("[Billing] purchaseProduct " + RemoveAd + ": not paid", Engine.Log);
            IABAndroidManager.RaiseRefund(RemoveAd);
            game.Wait(1);
            // GameLocked becomes 2 only for the full version, so neither an unpaid purchase nor a
            // refund unlocks it.
            Assert.NotEqual(2, PlayerPrefs.GetInt("GameLocked"));
            Assert.Contains("BuyBannerButton", Touchable(game));

            IABAndroidManager.RaisePaidPurchase(RemoveAd);
            game.Wait(3);
            Assert.Equal(2, PlayerPrefs.GetInt("GameLocked"));
            // Unlocking turns the banner off at once.
            Assert.Contains("[Java] com.galvelio.AdmobAgent.SetBannerStatus(\"DroidSmall\", False)", Engine.Log);
            Assert.DoesNotContain("BuyBannerButton", Touchable(game));
            Assert.Empty(Engine.Exceptions);
            // The game is quit and started again on the same prefs file, to show that the unlock
            // is kept.
            game.Quit();

            game = StartTests.Menu(prefs);
            // After the restart, the full version is read from the saved prefs, and the banner is
            // not turned on at start.
            Assert.True(SharedManager.main.isFullVersion);
            Assert.DoesNotContain("BuyBannerButton", Touchable(game));
            Assert.DoesNotContain("[Java] com.galvelio.AdmobAgent.SetBannerStatus(\"DroidSmall\", True)", Engine.Log);
            Assert.Empty(Engine.Exceptions);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void LiteVersionStopsAfterLiteVersionEndWave()
    {
        var game = PlayWave("WaveTablet11", 0, 60, 15);    // wave 9 = SettingsLevels.LiteVersionEndWave 8, won
        Assert.Contains("\"Level 9 Completed\"", game.Look());

        // After the lite limit, Next offers the full version instead of the next wave.
        game.Tap("Next");
        game.Wait(2);
        Assert.Contains("BuyFullVersion", Touchable(game));
        game.Tap("BuyFullVersion");
        game.Wait(2);
        Assert.Contains("[Billing] purchaseProduct " + RemoveAd + ": not paid", Engine.Log);
        Assert.Contains("NotNow", Touchable(game));

        // Declining sends the player back to level select.
        game.Tap("NotNow");
        game.Wait(4);
        Assert.Equal(Layers.LevelSelect, LayerManager.CurrnetLayer);
        // Wave and saved FOW both stay at 8, so the lite version cannot get past its last wave.
        Assert.Equal(8, GameplayFlow.Main.Wave);
        Assert.Equal(8, PlayerPrefs.GetInt("FOW"));
        Assert.NotEqual(2, PlayerPrefs.GetInt("GameLocked"));
        Assert.Empty(Engine.Exceptions);
    }
}
