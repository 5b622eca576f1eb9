// The studio framework's jobs (001_Scripts), each through its real classes on the host's framework objects.
using System.Collections.Generic;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds a host Game and the framework scene, drives frames through Engine.Step or
/// Engine.Run with simulated input, and checks one framework job: button taps on the UI event bus,
/// music fades and saved volumes, animator tweens, pause on focus loss, frame animation,
/// accelerometer calibration and the rate prompt. Tests that need saved state across runs pass one
/// temp prefs file to two Game instances in turn. Parallel runs are turned off for the assembly
/// because every test goes through the same static Input, Time, PlayerPrefs and Engine state.
/// </summary>
public class FrameworkTests
{
    /// <summary>
    /// Replaced on every Start, so game.Tap always goes to the Game of the test that is running.
    /// </summary>
    static Game game;

    /// <summary>
    /// Creates the Game before Scenes.Framework builds the framework objects, and returns that
    /// scene's SharedManager, whose events and components the tests use.
    /// </summary>
    static SharedManager Start()
    {
        game = new Game();
        return Scenes.Framework();
    }

    [Fact]
    public void TapOnButtonReachesTheUIEventBusWithItsID()
    {
        var shared = Start();
        var go = new GameObject("Play", typeof(BoxCollider), typeof(SimpleButton));
        go.GetComponent<BoxCollider>().size = new Vector3(100, 50, 10);
        go.GetComponent<SimpleButton>().ID = 101;
        var ids = new List<int>();
        shared.OnUIEvent += (ev, type) => ids.Add(ev.ID);

        Engine.Step();
        // Each SetMouse is followed by its own Step, so the button sees the press and the release
        // in separate frames.
        Input.SetMouse(Game.ScreenPoint(go), true); Engine.Step();
        Assert.Empty(ids);                                  // a SimpleButton answers on release
        Input.SetMouse(Game.ScreenPoint(go) + new Vector2(200, 0), false); Engine.Step();
        Assert.Empty(ids);                                  // released elsewhere: no tap

        // Tap does a full press and release on the button's screen point, which must give exactly
        // one event, carrying ID 101.
        game.Tap(go);
        Assert.Equal(new[] { 101 }, ids);

        // Placed 200 units up, so its 100 by 50 box does not overlap the first button's box; the
        // FSprite gets one frame GUID and one frame rect below.
        var framed = new GameObject("Next", typeof(BoxCollider), typeof(FSprite), typeof(FramedButton));   // its sound left off (-1)
        framed.GetComponent<BoxCollider>().size = new Vector3(100, 50, 10);
        framed.transform.position = new Vector3(0, 200, 0);
        framed.GetComponent<FramedButton>().ID = 102;
        framed.GetComponent<FSprite>().framesGUID = new string[1];
        framed.GetComponent<FSprite>().FrameRects = new Rect[1];
        // Stepped once before its tap, as the first button was.
        Engine.Step();
        game.Tap(framed);
        Assert.Equal(new[] { 101, 102 }, ids);
        // The list must stay empty, so no error was recorded while the frames ran.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MusicFadesInAndOutOverTimeAndVolumesAreSaved()
    {
        var sound = Start().GetComponent<SoundManager>();
        Engine.Step();
        sound.MusicVolume = 0.5f;
        // MusicVolume 0.5 is the fade's target: after 0.5 s of the 1 s fade the volume must lie
        // between 0.1 and 0.4, near the 0.25 of a linear fade, and after 1.1 s in all it must be
        // 0.5 to two decimals.
        sound.FadePlayMusic(2, 1f);
        Engine.Run(0.5f);
        Assert.True(sound.IsMusicPlaying(2));
        Assert.InRange(sound.musics[2].volume, 0.1f, 0.4f);
        Engine.Run(0.6f);
        Assert.Equal(0.5f, sound.musics[2].volume, 2);

        // Fading out over 1 s and then running 1.2 s must leave track 2 stopped.
        sound.FadeStopMusic(2, 1f);
        Engine.Run(1.2f);
        Assert.False(sound.IsMusicPlaying(2));

        // Mute must set AudioListener.volume to 0, while the saved MusicVolume stays 0.5 and Mute
        // is saved as 1.
        sound.SFXVolume = 0.25f;
        sound.Mute = true;
        sound.SaveSoundSettings();
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
    }

    [Fact]
    public void AnimatorTweenEasesToItsTargetAndRaisesEnded()
    {
        Start();
        var sprite = new GameObject("Sprite", typeof(NSprite)).GetComponent<NSprite>();
        var events = new List<AnimatorEvent>();
        // MoveTo and FadeTo run together on one animator, each over 1 s; only the move has a
        // handler, so the events list holds the move's Started and Ended alone.
        sprite.animator.MoveTo(new Vector3(100, 0, 0), new ActionSetting(1f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, (a, e) => events.Add(e)));
        sprite.animator.FadeTo(0f, new ActionSetting(1f));
        // Cubic out at half time gives 1 - 0.5³ = 0.875 of the way, that is 87.5, inside the 80 to
        // 95 range.
        Engine.Run(0.5f);
        Assert.InRange(sprite.transform.localPosition.x, 80f, 95f);   // cubic out: well past half way
        Engine.Run(0.6f);
        Assert.Equal(100f, sprite.transform.localPosition.x, 3);
        Assert.Equal(0f, sprite.GetColor().a, 3);
        Assert.Equal(new[] { AnimatorEvent.Started, AnimatorEvent.Ended }, events);
        // Once both tweens are done, the animator must have turned itself off.
        Assert.False(sprite.animator.enabled);

        sprite.animator.FadeTo(1f, 0.5f, new ActionSetting(0.2f));   // a delayed fade, stopped while it waits
        sprite.animator.StopFade();
        // A full second covers the 0.5 s wait and the 0.2 s fade, so an alpha still at 0 shows the
        // stop took effect.
        Engine.Run(1f);
        Assert.Equal(0f, sprite.GetColor().a, 3);

        sprite.CustomPivot = Vector2.zero;                            // the sprite's bottom left stands at its origin
        sprite.Anchor = AnchorPoint.CustomPivot;
        // PlayAndDie must leave the GameObject inactive when the 0.2 s scale ends; the mesh is
        // read after that and keeps its final size, spanning 0 to 10 on x and y from the bottom
        // left pivot.
        sprite.animator.ScaleTo(new Vector2(10, 10), ActionSetting.PlayAndDie(0.2f));
        Engine.Run(0.3f);
        Assert.Equal(new Vector2(10, 10), sprite.Size);
        var bounds = sprite.GetComponent<MeshFilter>().mesh.bounds;
        Assert.Equal((new Vector3(0, 0, 0), new Vector3(10, 10, 0)), (bounds.min, bounds.max));
        Assert.False(sprite.gameObject.active);

        // HSprite has its own animator for the hole; the resize and the move run at once, and both
        // must land exactly on their targets after 0.3 s.
        var hole = new GameObject("Hole", typeof(HSprite)).GetComponent<HSprite>();   // hole tweens with no event handler
        hole.animator_Hole.ResizeTo(new Vector2(40, 40), new ActionSetting(0.2f));
        hole.animator_Hole.MoveCenterTo(new Vector2(5, 5), new ActionSetting(0.2f));
        Engine.Run(0.3f);
        Assert.Equal((new Vector2(40, 40), new Vector2(5, 5)), (hole.HoleSize, hole.HoleCenter));
    }

    [Fact]
    public void PauseOnFocusLossStopsTimeAndRunsAreCounted()
    {
        // A fresh temp file holds no saved run, so isFirstRun is true; the second Game reads the
        // same file back.
        string prefs = System.IO.Path.GetTempFileName();
        var game = new Game(prefs);
        var shared = Scenes.Framework();
        Assert.True(shared.isFirstRun());
        // With TimeScalePause on, an app pause must set Time.timeScale to 0 and the resume must
        // set it back to 1, raising each event once.
        shared.TimeScalePause = true;
        int paused = 0, resumed = 0;
        shared.OnGamePause += () => paused++;
        shared.OnGameResume += () => resumed++;

        game.Do("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(shared.isGamePaused());
        game.Do("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal((1, 1), (paused, resumed));

        shared.SetPause(true);                              // paused in the game, then the app leaves and comes back
        game.Do("pause");
        game.Do("resume");
        // A pause the player made outlasts the app leaving and coming back; only SetPause(false)
        // brings time back to 1.
        Assert.True(shared.isGamePaused());
        shared.SetPause(false);
        Assert.Equal(1f, Time.timeScale);
        // Quit must write the prefs to the file that the next Game reads.
        game.Quit();

        new Game(prefs);
        // On the second start with the same file, the stored RunCount must be 2 while
        // getAppRunCount returns 1.
        Assert.Equal(1, Scenes.Framework().getAppRunCount());
        Assert.Equal(2, PlayerPrefs.GetInt("RunCount"));
        System.IO.File.Delete(prefs);
    }

    [Fact]
    public void AnimatedSpritePlaysItsFramesAndEnds()
    {
        Start();
        var go = new GameObject("Bat");
        var anim = go.AddComponent<ASprite>();
        // One animation of four frames at 10 FPS, played once, each frame a quarter of the texture
        // wide, so ManualCoord.x steps 0, 0.25, 0.5, 0.75; EndAction Disable must turn the
        // GameObject off at the end.
        anim.Animations = new[] { new AnimFrame { FPS = 10, PlayCount = 1, framesGUID = new string[4], FrameRect = Enumerable.Range(0, 4).Select(i => new Rect(i * 0.25f, 0, 0.25f, 1)).ToArray(), EndAction = AnimationEndAct.Disable } };
        bool ended = false;
        anim.OnAnimationEnded += a => ended = true;
        Engine.Step();
        anim.PlayAnim(0);
        var frames = new List<float>();
        // At most 30 steps, stopping as soon as OnAnimationEnded fires; Distinct keeps each frame
        // once, however many steps it lasted.
        for (int i = 0; i < 30 && !ended; i++) { Engine.Step(); frames.Add(anim.ManualCoord.x); }
        Assert.Equal(new[] { 0f, 0.25f, 0.5f, 0.75f }, frames.Distinct());
        Assert.True(ended);
        Assert.False(go.active);

        var sheet = new GameObject("Flag").AddComponent<CSprite>();   // three frames on a 2x2 sheet: its last row is half full
        sheet.TextureSize = new Vector2(20, 20);
        // Cells of 10 on a 20 wide sheet make each UV step 0.5; the expected order runs along the
        // top row at y 0.5, left to right, then ends after the third frame at (0, 0) on the bottom
        // row.
        sheet.Clips = new[] { new AnimClip { Frames = 3, Rows = 2, Columns = 2, CellWidth = 10, CellHeight = 10, FPS = 10, PlayCount = 1 } };
        sheet.PlayAnim(0);
        var cells = new List<Vector2>();
        for (int i = 0; i < 30 && sheet.isAnimPlaying(); i++) { Engine.Step(); cells.Add(new Vector2(sheet.ManualCoord.x, sheet.ManualCoord.y)); }
        Assert.Equal(new[] { new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0, 0) }, cells.Distinct());
    }

    [Fact]
    public void AccelerometerCalibrationIsSavedAndReadBack()
    {
        string prefs = System.IO.Path.GetTempFileName();
        var game = new Game(prefs);
        Scenes.Framework();
        // Calibrate takes the current reading as its zero, so getAcceleration right after must
        // give zero.
        Input.acceleration = new Vector3(0.1f, 0.2f, -0.9f);
        SharedManager.Device.Calibrate();
        Assert.Equal(Vector3.zero, SharedManager.Device.getAcceleration());
        SharedManager.Device.SaveCalibration();
        game.Quit();

        // A new Game on the same file must read back the saved calibration exactly.
        new Game(prefs);
        Scenes.Framework();
        Assert.Equal(new Vector3(0.1f, 0.2f, -0.9f), SharedManager.Device.getCalibration());
        System.IO.File.Delete(prefs);
    }

    [Fact]
    public void RatePromptGoesToJavaOnceAndItsAnswerIsHandled()
    {
        var shared = Start();
        // The Android ID becomes the id in the market link that is opened when the player agrees.
        shared.AndroidLiteVersionID = "com.solderex.spiderway";
        XcodeBridge.main.ShowRateMessage("SpiderWay", true);
        // Single: the prompt must reach Java exactly once, as a ShowMessageBox call for message 0.
        Assert.Single(Engine.Log, l => l.StartsWith("[Java] galvelio.DroidBridge.ShowMessageBox(0, 7"));

        // the Java side answers "Sure" for message 0
        XcodeBridge.main.gameObject.SendMessage("Droid_XcodeBridge_MessageResult", "{\"ID\":0,\"Button\":" + (int)XcodeMessageResult.Sure + "}");
        // Answering Sure must open the market page for the ID set above and mark this version as
        // rated.
        Assert.Contains("[OpenURL] market://details?id=com.solderex.spiderway", Engine.Log);
        Assert.True(XcodeBridge.main.RatedForThisVersion());

        // Asked again after rating, the log must still hold a single ShowMessageBox line, so no
        // second prompt went to Java.
        XcodeBridge.main.ShowRateMessage("SpiderWay", true);
        Assert.Single(Engine.Log, l => l.Contains("ShowMessageBox"));
    }
}
