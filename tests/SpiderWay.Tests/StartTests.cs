// Job 1: the start, through the Host as the program joins the game.
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>A fresh start of the game, run until the first camera move has shown the main menu.</summary>
    public static Game Menu(string prefs = null)
    {
        // StoreTests pass a file path here so that saved values outlive a Quit and a second start.
        var game = new Game(prefs);
        game.Start();
        game.Wait(4);
        return game;
    }

    [Fact]
    public void StartLoadsTheMainSceneAndShowsTheMainMenu()
    {
        var game = Menu();
        Assert.Equal(Layers.MenuAndOptions, LayerManager.CurrnetLayer);
        // The cast drops z, so only x and y must be within 1 unit of the origin.
        Assert.True(((Vector2)Camera.main.transform.position).magnitude < 1);
        Assert.Contains("touchable: Play, Options, About, CheatA", game.Look());         // no minigame unlocked: its sign is away
        Assert.True(SharedManager.SoundManager.IsMusicPlaying((int)BackGroundMusic.Menu));
        Assert.All(GameController.Main.pumpkins, p => Assert.True(p.lights[0].animator.isFading()));
        // A fresh start counts itself as the first run.
        Assert.Equal(1, PlayerPrefs.GetInt("RunCount"));
        Assert.Contains("[Java] com.galvelio.AdmobAgent.SetBannerStatus(\"DroidSmall\", True)", Engine.Log);
        // The loading scene's controller is gone once the main scene is up.
        Assert.Null(GameObject.Find("SceneController"));
        Assert.Empty(Engine.Exceptions);
    }
}
