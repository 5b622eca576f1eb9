#region

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// Runs in three phases: bad spiders stream down all three lines until the second counted kill
/// stops them, then the game waits for the scene to empty, then good spiders, candy, gifts and
/// champagne are sent until timeToClose runs out and the screen fades to black.
/// </summary>
public class Final : MiniGame {
    /// <summary>
    /// state of final minigame
    /// </summary>
    private FinalMinigameState state;

    /// <summary>
    /// Time to close game
    /// </summary>
    private float timeToClose;

    /// <summary>
    /// Time since the last good spider is sent
    /// </summary>
    private float time;

    /// <summary>
    /// Time the candy is sent
    /// </summary>
    private float candyTime;

    /// <summary>
    /// Time of the gift is sent
    /// </summary>
    private float giftTime;

    /// <summary>
    /// Cached time of the champagne to send
    /// </summary>
    private float champagneTime;

    /// <summary>
    /// Bad spider killed counter
    /// </summary>
    private int badSpiderKilled;

    /// <summary>
    /// The cached spiders in scene
    /// </summary>
    private readonly List<Spider> spiders = new List<Spider>();

    /// <summary>
    /// Last revealed spiders in line
    /// </summary>
    private readonly float[] lastSpiderReaveledOnLine = new[] {0f, .5f, 1f};
    /// <summary>
    /// Cast straight to SpiderColor and cycled 0, 1, 2, so each good spider takes the next of the
    /// first three colors.
    /// </summary>
    private int goodSpiderTurn;
    /// <summary>
    /// Cleared only by the second counted kill in BadSpiderKilled, which is what moves the game out
    /// of the bad spider phase.
    /// </summary>
    private bool continueSpiders;

    /// <summary>
    /// Start the final minigame, not hughly require in this minigame
    /// </summary>
    public override void Start() {
    }

    /// <summary>
    /// Handle the touch event
    /// </summary>
    /// <param name="e">The touch event</param>
    /// <param name="t">The data of the touch</param>
    public override void OnScreenTouchEvent(TouchEvent e, TouchData t) {
    }

    /// <summary>
    /// Update the final minigame by delta time
    /// </summary>
    public override void Update() {
        if (Gameplay.Main.Paused) {
            return;
        }

        switch (state) {
            case FinalMinigameState.BadSpiderComming:
                if (continueSpiders) {
                    for (int i = 0; i < 3; i++) {
                        lastSpiderReaveledOnLine[i] += Time.deltaTime;

                        if (lastSpiderReaveledOnLine[i] >= 0.3f) {
                            // The int overload of Random.Range excludes the maximum, so this picks
                            // 0, 1 or 2.
                            BadSpiderType badSpiderType = (BadSpiderType) Random.Range(0, 3);

                            Spider sp = SendBadSpider(badSpiderType, i);
                            if (sp != null) {
                                spiders.Add(sp);
                                // The timer resets only when the pool had a free spider, so an
                                // exhausted pool makes the line retry every frame.
                                lastSpiderReaveledOnLine[i] = 0;
                            }
                        }
                    }
                } else {
                    state = FinalMinigameState.BadSpiderRunningOut;
                }
                break;

            case FinalMinigameState.BadSpiderRunningOut:
                // The music pause and the good phase wait until every creature has left the scene.
                if (!GameplayFlow.Main.IsAnyCreatureInScene) {
                    GameController.PauseMusic(1f);
                    state = FinalMinigameState.GoodSpidersComming;
                }
                break;

            case FinalMinigameState.GoodSpidersComming:
                // Four independent timers. Each one drops any overshoot when it is set back to
                // zero.
                time += Time.deltaTime;
                candyTime += Time.deltaTime;
                giftTime += Time.deltaTime;
                champagneTime += Time.deltaTime;

                /* Send the good spider */
                if (time >= .1f) {
                    SpiderColor color = (SpiderColor) goodSpiderTurn;
                    GameplayFlow.Main.SendSpider(color,
                                                 GameController.Main.CurrentLevel.GetLineIndexOfColor(color),
                                                 Random.Range(8f, 11f));
                    goodSpiderTurn++;
                    if (goodSpiderTurn == 3) {
                        goodSpiderTurn = 0;
                    }
                    time = 0;
                }

                if (candyTime >= 2.3f) {
                    SpiderColor color = (SpiderColor) Random.Range(0, 3);
                    GameplayFlow.Main.SendCandy(
                        color,
                        GameController.Main.CurrentLevel.GetLineIndexOfColor(color),
                        Random.Range(0, 3));
                    candyTime = 0;
                }

                if (giftTime >= 1.2f) {
                    GameplayFlow.Main.SendGift(Random.Range(0, 3), Random.Range(0, 3));

                    giftTime = 0;
                }

                if (champagneTime >= 1.5f) {
                    GameplayFlow.Main.SendChampagne(Random.Range(0, 3), Random.Range(0, 3));

                    champagneTime = 0;
                }

                timeToClose -= Time.deltaTime;

                // The black screen check keeps the close sequence from being started again while
                // the screen is active, since timeToClose stays at or below zero on later frames.
                if (timeToClose <= 0 && !GameController.Main.blackScreen.IsActive) {
                    continueMinigame = false;

                    GameController.Main.hud.JumpOut(null);
                    GameController.Main.hud.BringOutMinigamesSigns();
                    GameController.Main.blackScreen.SetZ(0);

                    GameController.Main.blackScreen.SetColor(Color.black);

                    GameController.Main.blackScreen.GetDark(1.5f, ScreenIsDark);
                }

                break;
        }
    }

    /// <summary>
    /// Control the final minimgame if the screen is dark
    /// </summary>
    private void ScreenIsDark() {
        // This runs 1.5 seconds later, after the fade, and does nothing if the minigame was
        // disabled in the meantime.
        if (enabled) {
            LeaderboardManager.main.ReportElement(
                LeaderboardIDMap.GameFinish,
                GameController.Main.TotalScores);

            FinishMinigame();

            GameController.Main.CurrentLevel.ChangeStateTo(LevelState.AllPassed);
            GameController.Main.StoryTelling = false;
            GameController.Main.TellStory();
        }
    }

    /// <summary>
    /// Send the bad spider in the given line
    /// </summary>
    /// <param name="type">spider type</param>
    /// <param name="lineIndex">index of the line</param>
    /// <returns>returns the spider</returns>
    private Spider SendBadSpider(BadSpiderType type, int lineIndex) {
        // Null when every spider of this type is already active. The caller then keeps that line's
        // timer running.
        Spider spider = FirstAvailableBadSpider(type);

        if (spider != null) {
            if (type == BadSpiderType.Fast) {
                // The int overload of Random.Range gives 10 or 11 here, and 6, 7 or 8 below.
                float speed = Random.Range(10, 12);
                spider.SetNewRandomSettings(lineIndex, speed);
            } else {
                float speed = Random.Range(6, 9);
                spider.SetNewRandomSettings(lineIndex, speed);
            }
        }

        return spider;
    }

    /// <summary>
    /// Finds the first availabe spider 
    /// </summary>
    /// <param name="type">Type of the spider</param>
    /// <returns>The free spider</returns>
    private Spider FirstAvailableBadSpider(BadSpiderType type) {
        Spider[] currentSpiders = null;
        switch (type) {
            case BadSpiderType.Big:
                currentSpiders = Gameplay.Main.BigBadSpiders;
                break;

            case BadSpiderType.Normal:
                currentSpiders = Gameplay.Main.NormalBadSpiders;
                break;

            case BadSpiderType.Fast:
                currentSpiders = Gameplay.Main.fastBadSpiders;
                break;
        }

        foreach (var item in currentSpiders) {
            if (!item.IsActive) {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// reset the final minigame
    /// </summary>
    protected override void _Reset() {
        time = 0;
        // The good phase lasts 5.5 seconds after the scene has emptied.
        timeToClose = 5.5f;
        badSpiderKilled = 0;
        spiders.Clear();

        foreach (var web in Gameplay.Main.allWebs) {
            web.Deactivate();
        }

        state = FinalMinigameState.BadSpiderComming;

        enabled = continueSpiders = true;

        // The reported score is the sum of BestPoints across all waves.
        int score = 0;
        for (int i = 0; i < GameplayFlow.Main.waves.Length; i++) {
            score += GameplayFlow.Main.waves[i].BestPoints;
        }

        LeaderboardManager.main.ReportElement(LeaderboardIDMap.GameFinish, score);
    }

    /// <summary>
    /// control if one of bad spider is killed, so fall the spiders speed, throw all spiders back.
    /// </summary>
    public void BadSpiderKilled() {
        // Kills count only after more than 12 bad spiders have been sent. The list grows until
        // _Reset, so once past 12 every kill counts.
        if (spiders.Count <= 12) {
            return;
        }

        badSpiderKilled++;
        switch (badSpiderKilled) {
            case 1:
                foreach (Spider sp in spiders) {
                    if (sp != null) {
                        // The first counted kill slows every sent spider by 1.
                        sp.speed--;
                    }
                }
                break;

            case 2:
                continueSpiders = false;
                foreach (Spider sp in spiders) {
                    if (sp != null) {
                        // The second counted kill stops new spiders, then halves and reverses each
                        // speed. For example, 8 becomes 7 after the first kill and -3.5 here.
                        sp.speed /= -2;
                    }
                }
                break;

            case 3:
                float turnTime = 0;
                foreach (Spider sp in spiders) {
                    if (sp != null) {
                        // The third counted kill turns the spiders around 0.02 seconds apart. A
                        // speed of -3.5 gives (-3.5 - 4) * 3 = -22.5. Later kills fall through
                        // without effect.
                        sp.TurnAround(turnTime, (sp.speed - 4) * 3);
                        sp.speed = 0;
                        turnTime += .02f;
                    }
                }
                break;
        }
    }
}
