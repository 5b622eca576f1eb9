#region

using Assets.Scripts.MyScripts;
using UnityEngine;

#endregion

public class CandyMinigame : MiniGame {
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

        wave.SetStaticSpeed(2);
        Reset();
    }

    /// <summary>
    /// refresh the wave to appropriate level
    /// </summary>
    private void RefreshWave() {
        wave.Clear();

        float bigDelay = 10f;
        float smallDelay = 0.5f;
        int candyDelay = 2;
        float delay = 0;

        for (int i = 1; i <= 4; i++) {
            // The wave was just cleared, so only the very first package starts with no delay;
            // every later one waits bigDelay.
            if (wave.gameplayObjects.Count == 0) {
                wave.AddOneSpiderOneCandyPackage(i, 0, smallDelay, candyDelay);
            } else {
                wave.AddOneSpiderOneCandyPackage(i, bigDelay, smallDelay, candyDelay);
            }
        }

        delay = 1;
        // Pairs: index i after bigDelay, then 4 - i after the shorter delay (1 here, 0.5 in the
        // next loop). This gives 1 and 3, then 2 and 2, then 3 and 1.
        for (int i = 1; i <= 3; i++) {
            wave.AddOneSpiderOneCandyPackage(i, bigDelay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage(4 - i, delay, smallDelay, candyDelay);
        }

        delay = 0.5f;
        for (int i = 1; i <= 3; i++) {
            wave.AddOneSpiderOneCandyPackage(i, bigDelay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage(4 - i, delay, smallDelay, candyDelay);
        }

        delay = 1f;
        // Triples: i, then (i + 1) % 4 + 1 and (i + 2) % 4 + 1, which stay within 1..4. For i=1
        // that is 1, 3, 4; for i=2 it is 2, 4, 1.
        for (int i = 1; i <= 2; i++) {
            wave.AddOneSpiderOneCandyPackage(i, bigDelay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage((i + 1) % 4 + 1, delay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage((i + 2) % 4 + 1, delay, smallDelay, candyDelay);
        }
        delay = 0.5f;
        for (int i = 1; i <= 2; i++) {
            wave.AddOneSpiderOneCandyPackage(i, bigDelay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage((i + 1) % 4 + 1, delay, smallDelay, candyDelay);
            wave.AddOneSpiderOneCandyPackage((i + 2) % 4 + 1, delay, smallDelay, candyDelay);
        }
    }


    /// <summary>
    /// control the fault if candy is escaped
    /// </summary>
    /// <param name="pos"></param>
    public void CandyEscaped(Vector3 pos) {
        Debug.Log("Candy fault happened");
        FaultHappedned(pos);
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
        RefreshWave();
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
                // Items are not counted here; CandyTaken increments ItemSended instead.
                if (wave.NextItem()) {
                    wave.Reset();
                }
            }
        } else if (UserWins) {
            // After a win, finishing and reporting wait until no creature remains in the scene.
            if (!GameplayFlow.Main.IsAnyCreatureInScene) {
                FinishMinigame();
                LeaderboardManager.main.ReportElement(
                    LeaderboardIDMap.Candies,
                    GameController.Main.hud.scoreboard.CurrentLevelScore);
            }
        } else {
            FinishMinigame();
            LeaderboardManager.main.ReportElement(
                LeaderboardIDMap.Candies,
                GameController.Main.hud.scoreboard.CurrentLevelScore);
        }
    }

    /// <summary>
    /// count the taken candy as a sent item
    /// </summary>
    /// <param name="spiderColor"></param>
    public void CandyTaken(SpiderColor spiderColor) {
        // The spider colour is ignored; every taken candy counts once as a sent item.
        ItemSended++;
    }
}
