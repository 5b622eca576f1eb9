// Jobs 23-26: the minigames (menu page and story slots), the first-play tutorials, the final wave and the story.
using System;
using System.Collections.Generic;
using System.Linq;
using SpiderWayHost;
using UnityEngine;
using Xunit;

public class MinigameTests
{
    /// <summary>
    /// Reads GameController.Main on every access, so each test sees the minigames object of the
    /// game it has just started, not one cached from an earlier test.
    /// </summary>
    static MiniGames Minigames { get { return GameController.Main.minigames; } }

    /// <summary>The minigames page, with the five minigames unlocked (as after their story waves).</summary>
    static Game MinigamesPage()
    {
        var game = new Game();
        // Five achievement keys (34 to 38) are stored with 100 before Start, so they are already
        // saved when the game starts and builds the page.
        for (int i = 34; i <= 38; i++) PlayerPrefs.SetInt("Achievement" + i, 100);
        game.Start();
        // The waits give the start and the menu transitions time to finish, so that each tap lands
        // on a page that has settled.
        game.Wait(4);
        game.Tap("Minigames");
        game.Wait(3);
        return game;
    }

    /// <summary>Saved progress up to a wave of a level, then that level's wave list and a tap on one of its tablets.</summary>
    static Game StoryWave(int level, int firstOpenWave, string tablet)
    {
        var game = new Game();
        // Stores 2 for each level before the given one, 1 for that level and 0 for the rest; for
        // level 2 that gives l0=2, l1=2, l2=1, l3=0, l4=0.
        for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("l" + i, i < level ? 2 : i == level ? 1 : 0);
        // The wave number is stored under the FOW key as given, so a test chooses how far the
        // saved progress goes.
        PlayerPrefs.SetInt("FOW", firstOpenWave);
        game.Start();
        game.Wait(4);
        Prime31.IABAndroidManager.RaisePaidPurchase(Store.DroidPurchaseIDs[4]);      // the full version: the lite one stops after wave 8
        game.Tap("Play");
        game.Wait(3);
        // Level buttons are numbered from 1, so level 0 taps "Level1" and level 4 taps "Level5".
        game.Tap("Level" + (level + 1));
        game.Wait(3);
        LevelSelectTests.TapWaveTablet(game, tablet);
        return game;
    }

    /// <summary>Lets the game run (the player doing `play` every quarter second) until `done` or the time is up.</summary>
    static bool Until(Game game, Func<bool> done, float seconds, Action<Game> play = null)
    {
        // The condition is checked before each quarter-second step, so a condition that already
        // holds costs no time; with 10 seconds the loop runs at most 40 steps, and play runs
        // before each wait.
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            if (play != null) play(game);
            game.Wait(0.25f);
        }
        // Checked once more after the loop, so a condition that becomes true on the very last step
        // still counts as done.
        return done();
    }

    /// <summary>The player reads the help spider's balloon and taps it on.</summary>
    static void TapBalloon(Game game)
    {
        // Does nothing unless the window exists and the help spider is talking, so it can be
        // passed to Until and called on every step.
        if (Game.Find("Window") != null && GameController.Main.helpSpider.IsTalking) game.Tap("Window");
    }

    static void TapBadSpiders(Game game)
    {
        // Good spiders are left out; the active bad ones of all three kinds are collected into an
        // array first, so the taps do not run while the sequence is still being filtered.
        foreach (var s in Gameplay.Main.BigBadSpiders.Concat(Gameplay.Main.NormalBadSpiders).Concat(Gameplay.Main.fastBadSpiders).Where(s => s.IsActive).ToArray())
            game.Tap(s.gameObject);
    }

    /// <summary>Taps each note star on a spot of it that no bomb covers.</summary>
    static void TapStars(Game game)
    {
        // Five candidate spots in world units: the star's centre and 35 units right, left, up and
        // down from it.
        var spots = new[] { Vector2.zero, new Vector2(35, 0), new Vector2(-35, 0), new Vector2(0, 35), new Vector2(0, -35) };
        foreach (var star in Gameplay.Main.stars.Where(s => s.enabled && s.IsVolenurable).ToArray())
        {
            // A spot is dropped when any bomb lies within 45 units of it on both x and y, a square
            // rather than a circle; with a star at (100,0) and a bomb at (140,10) the centre and
            // the right spot are covered, so the left spot (65,0) is tapped.
            var safe = spots.Select(o => (Vector2)star.transform.position + o)
                .Where(p => !Gameplay.Main.soundBomb.Any(b => Mathf.Abs(b.transform.position.x - p.x) < 45 && Mathf.Abs(b.transform.position.y - p.y) < 45)).ToList();
            // When every spot is covered the star is skipped for now and tried again on the next
            // call.
            if (safe.Count > 0) game.Tap(Game.ScreenPoint((Vector3)safe[0]));
        }
    }

    /// <summary>The faults the HUD shows: its wrong signs in sight.</summary>
    static int Faults { get { return Gameplay.Main.minigameWrongSigns.Count(s => s.GetComponent<NSpriteBase>().Visible); } }

    /// <summary>The end tablet is in and has counted the score up.</summary>
    static bool EndTabletIn(Game game) { return game.Look().Contains("touch layers: GameOverMenu") && !GameController.Main.endminigameTablet.enabled; }

    // ---------------------------------------------------------------- job 23

    [Fact]
    public void MinigamesPageStartsTheChosenMinigameAfterTheThreeTwoOneCount()
    {
        var game = MinigamesPage();
        // The touchable names must appear in exactly this order and together, so adding or
        // reordering a page button breaks this check.
        Assert.Contains("touchable: MinigamesBack, PlayMinigame, MinigameAllStars, MinigameAllEvils, MinigameCandy, MinigameLights, MinigameBroomStick", game.Look());

        game.Tap("MinigameAllEvils");
        // The count starts within 10 seconds of the tap, and the chosen type is set by then while
        // the minigame itself stays disabled.
        Assert.True(Until(game, () => GameController.Main.counting.enabled, 10));
        Assert.Equal(MiniGameType.AllEvils, Minigames.CurrentMinigameType);
        Assert.False(Minigames.CurrentMiniGame.enabled);                     // not before the count
        // At least one of the count's numbers must be visible while the count runs.
        Assert.Contains(GameController.Main.counting.numbers, n => n.Visible);

        // The minigame is enabled within 4 seconds, and by then the count has already been
        // switched off.
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 4));
        Assert.False(GameController.Main.counting.enabled);
        // JustMinigame marks a minigame started from the menu rather than from a story wave.
        Assert.True(GameController.Main.JustMinigame);
        Assert.Equal(Layers.Gameplay, LayerManager.CurrnetLayer);
        Assert.True(SharedManager.SoundManager.IsMusicPlaying(Minigames.CurrentMiniGame.musicIndex));
        // Any active bad spider of the three kinds within 2 seconds shows that the minigame is
        // spawning.
        Assert.True(Until(game, () => Gameplay.Main.NormalBadSpiders.Concat(Gameplay.Main.fastBadSpiders).Concat(Gameplay.Main.BigBadSpiders).Any(s => s.IsActive), 2));
        Assert.Empty(Engine.Exceptions);
    }

    // ---------------------------------------------------------------- job 24

    [Fact]
    public void AllStarsWinsWhenEveryNoteStarIsTappedAndBombsAvoided()
    {
        // Level 0 with first open wave 9, entered by tablet 12; the best score is later read from
        // the wp09 key.
        var game = StoryWave(0, 9, "WaveTablet12");
        // Bomb positions are recorded by index before play starts, so later steps can compare each
        // bomb with its own starting place.
        var bombsWaiting = Gameplay.Main.soundBomb.Select(b => b.transform.position).ToArray();
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 30, TapBalloon));     // first time: the help spider explains it
        Assert.Equal(MiniGameType.AllStars, Minigames.CurrentMinigameType);
        bool bombLeftOnLine = false;
        // On every step the stars are tapped and the flag is set if any disabled bomb is not at
        // its recorded place; the |= keeps it set once seen, and the comparison relies on
        // soundBomb keeping its order.
        Assert.True(Until(game, () => EndTabletIn(game), 150, g => { TapStars(g); bombLeftOnLine |= Gameplay.Main.soundBomb.Where((b, i) => !b.enabled && b.transform.position != bombsWaiting[i]).Any(); }));
        Assert.False(bombLeftOnLine);                                                // an avoided bomb goes back where it waits

        // Read after the end tablet is in, so the value is the final score that the saved key and
        // the submitted score must both equal.
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        Assert.Equal(0, Faults);
        Assert.Contains("\"Collect all Stars\"", game.Look());
        Assert.Equal(score, PlayerPrefs.GetInt("wp09"));
        // The exact score must be part of the logged submit call, under the AllStars leaderboard
        // ID.
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.AllStarsID + ", " + score + ")", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AllStarsCountsEscapedStarsOutAndATappedBombLosesAtOnce()
    {
        var game = MinigamesPage();
        // Star positions are recorded before the tap for the same index-by-index check used for
        // the bombs.
        var starsWaiting = Gameplay.Main.stars.Select(s => s.transform.position).ToArray();
        game.Tap("MinigameAllStars");
        // Nothing is tapped here, so the first star that runs out makes the first fault.
        Assert.True(Until(game, () => Faults == 1, 40));                              // a star ran out untapped
        // After the escape, the number of enabled stars must equal SoundStar.InSceneStars.
        Assert.Equal(Gameplay.Main.stars.Count(s => s.enabled), SoundStar.InSceneStars);
        Assert.Empty(Gameplay.Main.stars.Where((s, i) => !s.enabled && s.transform.position != starsWaiting[i]));     // gone back where they wait

        // Stars are tapped each step so that no more faults build up before a bomb appears.
        Assert.True(Until(game, () => Gameplay.Main.soundBomb.Any(b => b.enabled), 60, TapStars));   // notes tapped until a bomb comes
        // The first enabled bomb is tapped directly on its object, which must end the game within
        // 10 seconds.
        game.Tap(Gameplay.Main.soundBomb.First(b => b.enabled).gameObject);
        Assert.True(Until(game, () => EndTabletIn(game), 10));
        Assert.Contains("\"Game Over\"", game.Look());
        // Only the prefix is checked, since the score at a loss is not known in advance.
        Assert.Contains(Engine.Log, l => l.StartsWith("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.AllStarsID + ","));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Swaps the lights of two lines, tapping near their ends.</summary>
    static void Swap(Game game, Line a, Line b)
    {
        // Each tap lands 10 degrees past the line's FinishDegree; the 0.2-second waits let the
        // first tap register as a selection before the second one.
        game.Tap(Game.ScreenPoint((Vector3)a.GetPointOnCirlceArea(a.FinishDegree + 10)));
        game.Wait(0.2f);
        game.Tap(Game.ScreenPoint((Vector3)b.GetPointOnCirlceArea(b.FinishDegree + 10)));
        game.Wait(0.2f);
    }

    /// <summary>Gives the front spiders the light of their colour, the first one first.</summary>
    static void SwitchForSpiders(Game game)
    {
        // No swap is started while the lights are still moving, so two swaps never overlap.
        if (GameController.Main.lightsManager.Moving) return;
        var lines = GameController.Main.CurrentLevel.lines;
        var taken = new HashSet<int>();
        // Only active spiders at least 8 degrees short of their line's finish are considered,
        // front-most first; with a finish at 100 a spider at 95 is skipped and one at 90 is kept.
        foreach (var s in Gameplay.Main.GoodSpiders.Cast<GoodSpider>().Where(s => s.IsActive && s.Degree < lines[s.lineIndex].FinishDegree - 8).OrderByDescending(s => s.Degree))
        {
            // A line already settled by a spider further ahead is not touched again for a spider
            // behind it.
            if (taken.Contains(s.lineIndex)) continue;
            int other = Array.FindIndex(lines, l => l.LineColor == s.Color);
            if (other != s.lineIndex && !taken.Contains(other)) { Swap(game, lines[s.lineIndex], lines[other]); return; }
            // A spider that already has its colour, or whose colour line is settled, settles its
            // own line instead.
            taken.Add(s.lineIndex);
        }
    }

    [Fact]
    public void SwitchLightsSwapsLightColoursAndWinsWhenSpidersReachTheirColour()
    {
        // Level 3, first open wave 39, tablet 10; the score is later read from wp39.
        var game = StoryWave(3, 39, "WaveTablet10");
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 30, TapBalloon));
        var lines = GameController.Main.CurrentLevel.lines;
        var before = lines.Select(l => l.LineColor).ToArray();
        Swap(game, lines[1], lines[2]);                                            // the hand shows the first swap; spiders wait for it
        game.Wait(1);
        Assert.Equal(new[] { before[0], before[2], before[1] }, lines.Select(l => l.LineColor).ToArray());

        // SwitchForSpiders runs every quarter second until the end tablet is in, or 120 seconds
        // pass.
        Assert.True(Until(game, () => EndTabletIn(game), 120, SwitchForSpiders));
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        // Fewer than three faults, since three end the minigame as a loss.
        Assert.True(Faults < 3);
        Assert.Contains("\"Switch Lights positions\"", game.Look());
        Assert.Equal(score, PlayerPrefs.GetInt("wp39"));
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.SwitchLightsID + ", " + score + ")", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A player who leads one good spider at a time along webs: in Candy first to the nearest candy of its colour
    /// and from there home, otherwise home past the webs already there; taps it to full speed and the bad ones away, and
    /// sweeps a spider's webs off once it is gone, where the broom may be used.</summary>
    internal class Guide
    {
        /// <summary>
        /// Webs drawn for each spider being led; Play adds a spider only while this is empty, so it
        /// holds at most one entry.
        /// </summary>
        readonly Dictionary<GoodSpider, List<Web>> led = new Dictionary<GoodSpider, List<Web>>();
        /// <summary>
        /// Spiders already led, so no spider is led twice; inactive ones are pruned on each call.
        /// </summary>
        readonly HashSet<GoodSpider> seen = new HashSet<GoodSpider>();
        /// <summary>
        /// Candies already given to a spider, so two spiders never aim at one candy; pruned when a
        /// candy is disabled or eaten.
        /// </summary>
        readonly HashSet<Candy> claimed = new HashSet<Candy>();
        /// <summary>
        /// Time.time of the last speed tap, which keeps speed taps at least one second apart.
        /// </summary>
        float tapped;

        static Line[] Lines { get { return GameController.Main.CurrentLevel.lines; } }

        /// <summary>
        /// All active spiders, good and bad, used to keep web ends and taps away from them.
        /// </summary>
        static Spider[] Spiders { get { return Gameplay.Main.GoodSpiders.Concat(Gameplay.Main.BigBadSpiders).Concat(Gameplay.Main.NormalBadSpiders).Concat(Gameplay.Main.fastBadSpiders).Where(x => x.IsActive).ToArray(); } }

        /// <summary>A web from line a to line b at that degree, drawn from whichever end is free of spiders.</summary>
        static Web Hop(Game game, int a, int b, float degree)
        {
            // Tries drawing from a to b first, then from b to a.
            foreach (var ends in new[] { new[] { a, b }, new[] { b, a } })
            {
                Vector2 start = Lines[ends[0]].GetPointOnCirlceArea(degree);
                // An end within 60 world units of any active spider is skipped, so the drag does
                // not start on a spider.
                if (Spiders.Any(x => ((Vector2)x.transform.position - start).magnitude < 60)) continue;
                // The active webs before the drag are kept, so the new web is the first active one
                // not among them.
                var before = Gameplay.Main.allWebs.Where(w => w.IsActive).ToList();
                game.Drag(Game.ScreenPoint((Vector3)start), Game.ScreenPoint((Vector3)Lines[ends[1]].GetPointOnCirlceArea(degree)));
                var made = Gameplay.Main.allWebs.FirstOrDefault(w => w.IsActive && !before.Contains(w));
                if (made != null) return made;
            }
            // Null when both ends are crowded or no web appeared; callers add this null to their
            // list and the sweep filters it out.
            return null;
        }

        /// <summary>Where a spider walking from that line and degree leaves the webs, and the degree it last landed at.</summary>
        static int Exit(int line, ref float degree)
        {
            // Each web is followed once, so the walk cannot bounce back and forth between the same
            // two lines.
            var used = new HashSet<Web>();
            while (true)
            {
                int on = line; float from = degree;
                // The next web is the active, unused one on the current line with the smallest
                // degree above the current one.
                var next = Gameplay.Main.allWebs.Where(w => w.IsActive && !used.Contains(w) && w.IsInLine(on) && w.DegreeOnLine(on) > from).OrderBy(w => w.DegreeOnLine(on)).FirstOrDefault();
                if (next == null) return line;
                used.Add(next);
                degree = next.GetLandingPoint(line);
                line = next.firstLineIndex == line ? next.secondLineIndex : next.firstLineIndex;
            }
        }

        static float DegreeOf(Candy c)
        {
            // Angle of the candy around its line's centre, between -180 and 180; a candy straight
            // above the centre gives 90.
            Vector2 d = c.position - Lines[c.LineIndex].transform.position;
            return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        }

        /// <summary>The broom held at its place until it is free, then pulled across each web.</summary>
        public static void Sweep(List<Web> webs)
        {
            // The press starts on the broom's back collider and stays down until every web is
            // swept.
            Vector2 finger = Game.ScreenPoint(Gameplay.Main.backJarooCollider.gameObject);
            Input.SetMouse(finger, true); Engine.Step();
            foreach (var w in webs)
            {
                Vector2 c = Game.ScreenPoint((Vector3)w.CenterPoint);
                Vector2 along = (Game.ScreenPoint((Vector3)Lines[w.secondLineIndex].GetPointOnCirlceArea(w.secondDegree)) - Game.ScreenPoint((Vector3)Lines[w.firstLineIndex].GetPointOnCirlceArea(w.firstDegree))).normalized;
                // across is 40 screen units perpendicular to the web, so each stroke goes from one
                // side of the web to the other.
                Vector2 across = new Vector2(-along.y, along.x) * 40, from = c - across - new Vector2(60, 160);     // the broom head is above the finger
                // The held finger is moved to the stroke's start in eight steps instead of jumping
                // there.
                for (int i = 1; i <= 8; i++) { Input.SetMouse(Vector2.Lerp(finger, from, i / 8f), true); Engine.Step(); }
                // Waits up to 60 frames while the broom's animator still reports it is moving.
                for (int i = 0; i < 60 && Gameplay.Main.jaroo.animator.isMoving(); i++) Engine.Step();
                // The finger ends on the far side of the web and stays pressed, so the next web's
                // stroke starts from there.
                Input.SetMouse(finger = c + across, true); Engine.Step();
            }
            Input.SetMouse(finger, false); Engine.Step();
        }

        public void Play(Game game)
        {
            // The balloon is tapped on every call, so tutorials and first-time explanations keep
            // moving on.
            TapBalloon(game);
            if (!Minigames.IsActive || !Minigames.CurrentMiniGame.enabled) return;
            TapBadSpiders(game);
            // Once the led spider is gone its webs are swept when the minigame needs the broom,
            // and the entry is dropped so the next spider can be led.
            foreach (var gone in led.Keys.Where(x => !x.IsActive).ToList())
            {
                if (Minigames.CurrentMiniGame.BroomStickIsNecessary) Sweep(led[gone].Where(w => w != null && w.IsActive).ToList());
                led.Remove(gone);
            }
            seen.RemoveWhere(x => !x.IsActive);
            claimed.RemoveWhere(c => !c.enabled || c.Eaten);
            // A led spider below the maximum speed and walking is tapped, at most once a second.
            foreach (var slow in led.Keys.Where(x => x.speed < Settings.Main.SpiderMaxSpeed && x.State == SpiderState.Walking && Time.time - tapped > 1).ToList())
            {
                var near = Spiders.Where(x => x != slow).OrderBy(x => (x.transform.position - slow.transform.position).magnitude).FirstOrDefault();
                Vector2 at = slow.transform.position;
                // The tap moves 36 units away from the nearest other spider; with the slow one at
                // (0,0) and a neighbour at (10,0) the tap goes to (-36,0).
                if (near != null) at += (at - (Vector2)near.transform.position).normalized * 36;     // on its far side from the next one
                game.Tap(Game.ScreenPoint((Vector3)at));
                tapped = Time.time;
            }
            // The front-most walking good spider that has not been led yet.
            var s = Gameplay.Main.GoodSpiders.Cast<GoodSpider>().Where(x => x.IsActive && x.State == SpiderState.Walking && !seen.Contains(x)).OrderByDescending(x => x.Degree).FirstOrDefault();
            if (led.Count > 0 || s == null) return;
            seen.Add(s);
            var webs = led[s] = new List<Web>();
            int home = Array.FindIndex(Lines, l => l.LineColor == s.Color);
            // Among the free, uneaten candies of the spider's colour, the one with the lowest
            // angle is chosen.
            var candy = Gameplay.Main.candies.Where(c => c.enabled && !c.Eaten && c.CandyColor == s.Color && !claimed.Contains(c)).OrderBy(DegreeOf).FirstOrDefault();
            int target = candy != null ? candy.LineIndex : home;
            for (int tries = 0; tries < 3; tries++)
            {
                // The walk starts 6 degrees behind the spider, so a web right at its position is
                // still followed.
                float landed = s.Degree - 6;
                int exit = Exit(s.lineIndex, ref landed);
                if (exit == target) break;
                // Each new web goes 10 degrees past the last landing, but never below -130
                // degrees.
                webs.Add(Hop(game, exit, exit + Math.Sign(target - exit), Mathf.Max(landed + 10, -130)));
            }
            // Without a candy the route home is already drawn.
            if (candy == null) return;
            claimed.Add(candy);
            float cd = DegreeOf(candy);                                             // from the candy home, in the room left before the end
            // A candy line next to home gets one web 2.5 degrees past the candy.
            if (Math.Abs(home - target) == 1) webs.Add(Hop(game, target, home, cd + 2.5f));
            else if (home != target)
            {
                var first = Hop(game, target, 1, cd - 7);                          // eaten a little before it is reached
                webs.Add(first);
                if (first != null) webs.Add(Hop(game, 1, home, first.DegreeOnLine(1) + 10));
            }
        }
    }

    [Fact]
    public void CandyWinsWhenSpidersLedToTheirCandiesEatItsQuota()
    {
        var game = StoryWave(2, 29, "WaveTablet10");
        // A fresh Guide for each run, so its led, seen and claimed sets start empty.
        Assert.True(Until(game, () => EndTabletIn(game), 150, new Guide().Play));
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        // Fewer than three faults, so the end was a win rather than a loss.
        Assert.True(Faults < 3);
        Assert.True(GameController.Main.CandiesEated >= 12);                        // the quota is eaten candies
        Assert.Contains("\"Candies Matters Now\"", game.Look());
        Assert.Equal(score, PlayerPrefs.GetInt("wp29"));
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.CandiesID + ", " + score + ")", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CandyLosesAtThreeEscapedCandiesOrWrongExits()
    {
        var game = MinigamesPage();
        game.Tap("MinigameCandy");
        // No play at all, so faults pile up until the third ends it.
        Assert.True(Until(game, () => EndTabletIn(game), 120));
        Assert.Equal(MiniGameType.Candy, Minigames.CurrentMinigameType);
        Assert.Equal(3, Faults);
        Assert.Contains("\"Game Over\"", game.Look());
        Assert.DoesNotContain("MinigameNext", game.Look());                        // no next after a loss
        Assert.Contains(Engine.Log, l => l.StartsWith("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.CandiesID + ","));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BroomStickMinigameRefusesTheBroomAndLosesAtThreeFaults()
    {
        var game = MinigamesPage();
        game.Tap("MinigameBroomStick");
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 15));
        Assert.Equal(MiniGameType.BroomStick, Minigames.CurrentMinigameType);

        var lines = GameController.Main.CurrentLevel.lines;
        game.Drag(Game.ScreenPoint((Vector3)lines[0].GetPointOnCirlceArea(-90)), Game.ScreenPoint((Vector3)lines[1].GetPointOnCirlceArea(-90)));
        int webs = Gameplay.Main.allWebs.Count(w => w.IsActive);
        Assert.Equal(1, webs);
        game.Drag(Game.ScreenPoint(Game.Find("BroomStick")), Game.ScreenPoint((Vector3)lines[1].GetPointOnCirlceArea(-90)));
        Assert.Equal(webs, Gameplay.Main.allWebs.Count(w => w.IsActive));           // the broom stays put in this one

        // Again no play, so the run ends on the third fault.
        Assert.True(Until(game, () => EndTabletIn(game), 200));
        Assert.Equal(3, Faults);
        Assert.Contains(Engine.Log, l => l.StartsWith("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.BroomStickID + ","));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BroomStickWinsWhenItsQuotaIsSentAndTheSpidersAreHome()
    {
        var game = StoryWave(4, 49, "WaveTablet10");
        // Here the Guide does not sweep, because it sweeps only where the minigame says the broom
        // is necessary.
        Assert.True(Until(game, () => EndTabletIn(game), 200, new Guide().Play));
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        Assert.True(Faults < 3);
        Assert.Contains("\"Forget the Broom stick!\"", game.Look());
        Assert.Contains("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.BroomStickID + ", " + score + ")", Engine.Log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MenuMinigameEndsOnlyByLosingAndItsBestScoreShowsOnThePageThenPlayReplaysIt()
    {
        var game = MinigamesPage();
        game.Tap("MinigameAllEvils");
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 15));
        // Bad spiders are tapped until the score reaches at least 50, then play stops.
        Assert.True(Until(game, () => GameController.Main.hud.scoreboard.CurrentLevelScore >= 50, 30, TapBadSpiders));
        Assert.True(Until(game, () => EndTabletIn(game), 60));                      // the player stops: three spiders get through
        int score = GameController.Main.hud.scoreboard.CurrentLevelScore;
        Assert.Contains("\"Game Over\"", game.Look());                              // from the menu there is no quota to win by
        // The menu run saves its score under wp19.
        Assert.Equal(score, PlayerPrefs.GetInt("wp19"));

        game.Tap("MinigameLevelSelect");                                            // 707: back where it was chosen
        Assert.True(Until(game, () => LayerManager.CurrnetLayer == Layers.MenuAndOptions, 10));
        game.Wait(1);
        // The camera y must round to -1500, since the precision argument of 0 rounds both values
        // to whole numbers.
        Assert.Equal(-1500, Camera.main.transform.position.y, 0);
        // The page shows the score just saved as its highest score.
        Assert.Contains("\"highest score: " + score + "\"", game.Look());

        game.Tap("PlayMinigame");                                                   // 1007: the same minigame again
        Assert.True(Until(game, () => Minigames.CurrentMiniGame.enabled, 15));
        // PlayMinigame starts the same type again, with no new choice made.
        Assert.Equal(MiniGameType.AllEvils, Minigames.CurrentMinigameType);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------------------------------------------------------------- jobs 25 and 26

    static bool StoryShown { get { return UnityEngine.Object.FindObjectOfType(typeof(Story)) != null; } }

    [Fact]
    public void FirstPlayTellsTheStoryThenTheTutorialsWhichTheSkipButtonEnds()
    {
        // A fresh menu with no saved progress, so Level1 opens in story mode.
        var game = StartTests.Menu();
        game.Tap("Play");
        game.Wait(3);
        game.Tap("Level1");                                                         // never played: story mode
        Assert.True(Until(game, () => StoryShown, 10));
        Assert.True(Until(game, () => game.Look().Contains("\"Oh, There is a party for spiders over there.\""), 10));

        // Taps the screen centre every quarter second until the story object is gone, for up to 40
        // seconds.
        Assert.True(Until(game, () => !StoryShown, 40, g => g.Tap(new Vector2(480, 320))));
        Assert.True(Until(game, () => Minigames.IsTutorials && game.Look().Contains("\"Hello, I am Help Spider. But you\""), 15));
        Assert.Contains("touch layers: Baloon, SkipTutorialsButton", game.Look());      // the skip button comes in with the help spider
        // The balloon is tapped on until the Gameplay layer is active and the skip button is still
        // there.
        Assert.True(Until(game, () => game.Look().Contains("touch layers: Gameplay, SkipTutorialsButton"), 40, TapBalloon));   // the first drawing lesson
        game.Tap("SkipTutorials");                                                  // 602
        game.Wait(1);
        Assert.False(Minigames.IsActive);
        Assert.True(Minigames.TutorialsFinished);
        // After the skip, wave 0 is running as a normal wave.
        Assert.Equal(0, GameplayFlow.Main.Wave);
        Assert.True(GameplayFlow.Main.isActive);                                     // the first wave goes on as a normal wave
        Assert.Contains("touch layers: Gameplay\n", game.Look());                   // the skip button is gone
        Assert.True(Until(game, () => Gameplay.Main.GoodSpiders.Any(s => s.IsActive), 15));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheTutorialsPlayedThroughTeachWebsSpeedAndTheBroomThenTheFirstWaveGoesOn()
    {
        // Level 0, first open wave 3, tablet 2; this slot starts the tutorials.
        var game = StoryWave(0, 3, "WaveTablet2");                                   // 826: the tutorials
        Assert.True(Until(game, () => Minigames.IsTutorials, 15));
        bool lastWords = false;
        Transform tapped = null;
        Assert.True(Until(game, () => !Minigames.IsTutorials, 200, g =>
        {
            TapBalloon(g);
            // |= keeps the flag set once the last line of the tutorials has been shown.
            lastWords |= g.Look().Contains("\"Go on and have some fun!\"");
            var lesson = Minigames.tutorials;
            int webs = Gameplay.Main.allWebs.Count(w => w.IsActive);
            if (lesson.LockState == TutorialLockState.DrawAllowed && lesson.ForbiddenLineIndex == 2 && webs == 0)
                g.Drag(GameplayTests.On(1, -48), GameplayTests.On(0, -48));          // the red spider down to the red line
            if (lesson.LockState == TutorialLockState.DrawAllowed && lesson.ForbiddenLineIndex == 0 && webs == 1)
                g.Drag(GameplayTests.On(2, -24), GameplayTests.On(1, -24));          // the yellow one on, past the first web, to the yellow line
            var shown = GameController.Main.hand.FollowingTransform;                 // the spider the hand taps on
            // Each spider the hand follows is tapped once; tapped remembers the last one so the
            // same spider is not tapped again.
            if (lesson.LockState == TutorialLockState.SpeedEffectAllowed && shown != null && shown != tapped) g.Tap((tapped = shown).gameObject);
            // In the cleaning lesson every active web is swept in a single held stroke.
            if (lesson.LockState == TutorialLockState.CleaningAllowed && webs > 0)
                Guide.Sweep(Gameplay.Main.allWebs.Where(w => w.IsActive).ToList());
        }));
        Assert.True(lastWords);
        Assert.True(Minigames.TutorialsFinished);
        Assert.Equal(3, GameController.Main.GoodHappySpiders);                       // three spiders home
        Assert.Equal(8, GameController.Main.hud.WebsRemains);                       // both webs swept back
        game.Wait(1);
        Assert.False(Minigames.IsActive);
        Assert.Equal(0, GameplayFlow.Main.Wave);
        Assert.Contains("touch layers: Gameplay\n", game.Look());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoryTabletLoadsTheStoryWhoseTapsAdvanceItsFramesBackToGameplay()
    {
        // Level 0, first open wave 9, tablet 1, which loads the story.
        var game = StoryWave(0, 9, "WaveTablet1");                                   // 825
        Assert.True(Until(game, () => StoryShown, 10));
        // The camera stands at the story position, within whole-number rounding.
        Assert.Equal(GameController.Main.cameraPosForStory.position.y, Camera.main.transform.position.y, 0);
        string[] frames = { "Oh, There is a party for spiders over there.", "Our spider friends want to join in.", "But some Evil spiders, block their ways." };
        Action<Game> tap = g => { g.Wait(1); g.Tap(new Vector2(480, 320)); };      // the first tap shows a line whole, the next goes on
        Assert.True(Until(game, () => game.Look().Contains("\"" + frames[0] + "\""), 10));
        Assert.True(SharedManager.SoundManager.IsMusicPlaying(GameController.GetCurrentMusicIndex()));     // the intro music
        // Each later frame must appear within 10 seconds of taps.
        foreach (string text in frames.Skip(1))
            Assert.True(Until(game, () => game.Look().Contains("\"" + text + "\""), 10, tap));
        // Tapping continues until the story object is gone.
        Assert.True(Until(game, () => !StoryShown, 10, tap));
        Assert.Equal(0, Camera.main.transform.position.y, 0);                       // back where the level plays
        Assert.False(GameController.Main.StoryTelling);
        // Afterwards either a normal wave or a minigame starts within 10 seconds.
        Assert.True(Until(game, () => GameplayFlow.Main.isActive || Minigames.IsActive, 10));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FinalOnWaveFiftyEndsInTheEndingStoryAndFunnyCreditsThenTheMenu()
    {
        // Level 4, first open wave 50, tablet 14.
        var game = StoryWave(4, 50, "WaveTablet14");                             // 1811: the last minigame slot
        Assert.True(Until(game, () => Minigames.IsFinalMinigame && Minigames.CurrentMiniGame.enabled, 15));
        Assert.Equal(50, GameplayFlow.Main.Wave);
        // Bad spiders are tapped until the ending story appears, for up to 60 seconds.
        Assert.True(Until(game, () => StoryShown, 60, TapBadSpiders));               // the swarm beaten back, the good spiders' party, darkness
        // Level 4 is stored as 2, the passed value, once the final is won.
        Assert.Equal(2, PlayerPrefs.GetInt("l4"));                                  // the last level all passed
        Assert.Contains(Engine.Log, l => l.StartsWith("[Java] com.galvelio.SwarmAgent.SubmitScore(" + LeaderboardIDMap.GameFinishID + ","));

        Assert.True(Until(game, () => game.Look().Contains("\"Our spiders have joined the party\""), 10));
        // Waits 3 seconds before tapping the ending story on.
        game.Wait(3);
        game.Tap(new Vector2(480, 320));
        // The credits object is found once and then polled until it is enabled and then disabled
        // again.
        var credits = (FunnyCredits)UnityEngine.Object.FindObjectOfType(typeof(FunnyCredits));
        Assert.True(Until(game, () => credits.enabled, 10));
        Assert.True(Until(game, () => game.Look().Contains("\"Thanks for playing!\""), 10));
        Assert.True(Until(game, () => !credits.enabled, 90));                        // scrolled to the end
        // After the credits the tap leads back to the menu.
        game.Tap(new Vector2(480, 320));
        // The SpiderWayLegend achievement is stored as 100.
        Assert.Equal(100, PlayerPrefs.GetInt("Achievement" + (int)AchievementIDs.SpiderWayLegend));
        // The main menu's Play, Options and About buttons must be touchable again, in that order.
        Assert.True(Until(game, () => game.Look().Contains("touchable: Play, Options, About,"), 10));
        Assert.False(StoryShown);
        Assert.Empty(Engine.Exceptions);
    }
}
