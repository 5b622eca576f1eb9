#region

using Assets.Scripts.MyScripts;
using UnityEngine;

#endregion

/// <summary>
/// Waves are loaded from disk in Start and rebuilt by RefreshWave on every reset.
/// </summary>
public class BroomStick : MiniGame {
    /// <summary>
    /// Wave to control the staff of this mini game
    /// </summary>
    private WaveDetails wave;

    /// <summary>
    /// The wave to sent items
    /// </summary>
    public WaveDetails Wave {
        get { return wave; }
    }

    /// <summary>
    /// Create the information of the wave
    /// </summary>
    public override void Start() {
        wave = WaveDetails.CreateEmpty();
        wave.LoadFromDisk();
    }

    /// <summary>
    /// Handle the touch event
    /// </summary>
    /// <param name="e">The touch event</param>
    /// <param name="t">The data of the touch</param>
    public override void OnScreenTouchEvent(TouchEvent e, TouchData t) {
    }

    /// <summary>
    /// Reset the wave details of this minigame
    /// </summary>
    protected override void _Reset() {
        // Faults are cleared before the wave is rebuilt, so a restarted round begins with none.
        faults = 0;
        RefreshWave();
    }


    /// <summary>
    /// refresh the wave to appropriate level
    /// </summary>
    private void RefreshWave() {
        wave.Clear();
        wave.SetStaticSpeed(2);
        // Nine packages numbered 1 to 9; only the first has no delay. i / 3f is float division, so
        // the third argument climbs by a third per step: i=2 gives about 4.67, i=9 gives 7.
        for (int i = 1; i < 10; i++) {
            if (i == 1) {
                wave.AddPackage(i, 0, 4f);
            } else {
                wave.AddPackage(i, 10, 4f + i / 3f);
            }
        }
    }

    /// <summary>
    /// Handles the game play part of this minigame, if it is running
    /// </summary>
    public override void Update() {
        if (Gameplay.Main.Paused) {
            return;
        }

        if (ContinueMinigame) {
            if (GameplayFlow.Main.DoGameplayStuff(wave)) {
                ItemSended++;

                // When NextItem reports the end of the wave, the wave is reset, so its packages
                // repeat while the minigame continues.
                if (wave.NextItem()) {
                    wave.Reset();
                }
            }
        } else if (UserWins) {
            // After a win, finishing and reporting wait until every creature has left the scene.
            if (!GameplayFlow.Main.IsAnyCreatureInScene) {
                FinishMinigame();
                LeaderboardManager.main.ReportElement(
                    LeaderboardIDMap.BroomStick,
                    GameController.Main.hud.scoreboard.CurrentLevelScore);
            }
        } else {
            FinishMinigame();
            LeaderboardManager.main.ReportElement(
                LeaderboardIDMap.BroomStick,
                GameController.Main.hud.scoreboard.CurrentLevelScore);
        }
    }
}
