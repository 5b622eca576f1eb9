/*
 * Runs one tutorial introduction at a time: a dimmed screen, a helper spider that speaks pages of
 * text, and a pointing hand. Start fills a table of pages per scenario and disables the component.
 * Introduce then picks a type, tints the black screen, lifts the target and starts a countdown.
 * When the countdown ends, Update pauses gameplay and dims the screen, and a callback chain
 * (ScreenBlacked, HelpSpiderIsIn, TalkingDone) brings in the helper and pages through the text.
 * Deactivate undoes this through timed callbacks: DeactivateHelper unpauses and AfterDeactivate
 * restores positions.
 */
using UnityEngine;

/// <summary>
/// The numeric value of each member indexes backColors, so the order here must match the order of
/// colors set on the component.
/// </summary>
public enum IntroduceType
{
    Spider,
    Item,
    Minigame,
    Info
}

/// <summary>
/// The numeric value of each member indexes the lines table, which Start sizes to 17 and fills for
/// each of these 17 members; adding a member means growing that table too.
/// </summary>
public enum IntroduceScenario
{
    BadSpider,
    BigBadSpider,
    FastBadSpider,
    SickBadSpider,
    Ice,
    Bomb,
    ColorPallete,
    Wind,
    Stars,
    AllStarsMinigame,
    NoBroomstickMinigame,
    CandiesMinigame,
    SwitchLightsMinigame,
    Combo,
    Candy,
    GiftAndChampagne,
    Store
}

public class Introducer : MonoBehaviour
{
    public BlackScreen blackScreen;
    public HelpSpider helpSpider;
    public Hand hand;
    public Transform allHitsTransform;
    /// <summary>
    /// Sprite at index n is the marker shown when n further hits are represented; only indices 0 to
    /// 2 are used.
    /// </summary>
    public NSpriteBase[] hitsSprite;

    /// <summary>
    /// The object the hand points at; its z is changed while introducing and put back from lastZ.
    /// </summary>
    private Transform targetTransform;
    private IntroduceScenario scenario;
    private float lastZ;
    /// <summary>
    /// Positive while the pre-darkening delay runs; Update does its darkening step only on the
    /// frame this drops to zero or below.
    /// </summary>
    private float waitTime;

    /// <summary>
    /// Indexed as [scenario][page][line]; each page is one call to helpSpider.Speak.
    /// </summary>
    private string[][][] lines;
    private int pageNumber;
    private bool lastPaused;

    private Vector3 hitsTextDefaultPos;
    private Vector2 hitsDefaultSize;
    private Vector2 hitsLargeSize;
    private IntroduceType type;
    private bool introducing;

    /// <summary>
    /// Indexed by IntroduceType; the alpha of each color is also the dim level passed to GetDark.
    /// </summary>
    public Color[] backColors = new Color[4];

    public IntroduceScenario Scenario
    {
        get { return scenario; }
    }
    public IntroduceType Type
    {
        get { return type; }
    }
    public bool Introducing
    {
        get
        {
            return introducing;
        }
    }
    public bool Waiting
    {
        get
        {
            return waitTime > 0;
        }
    }
    /// <summary>
    /// True once the delay has run out, meaning the screen is dark or darkening and the helper
    /// sequence has begun.
    /// </summary>
    public bool JustIntroducing
    {
        get
        {
            return introducing && waitTime <= 0;
        }
    }

    void Start()
    {
        // One slot per IntroduceScenario value; every slot is filled below, so a lookup by
        // scenario never finds null.
        lines = new string[17][][];

        int i = 0;

        // Worked example: a 40x40 sprite gives a default of 60x60 and a large size of 120x120, the
        // scale SetHits grows a marker to before it hides it.
        hitsDefaultSize = hitsSprite[0].Size * 1.5f;
        hitsLargeSize = hitsDefaultSize * 2;

        // Saved so AfterDeactivate can return the markers after a spider introduction moved them
        // next to the target.
        hitsTextDefaultPos = allHitsTransform.position;

        i = (int)IntroduceScenario.BadSpider;
        //BadSpider
        lines[i] = new string[2][];
        lines[i][0] = new string[]{
		"This is a bad spider. They are your",
		"enemies, They jump on web threads",
		"and do not let your spiders pass",
		"through."
		};
        lines[i][1] = new string[]{
		"Tap on them to get them smashed."
		};


        i = (int)IntroduceScenario.BigBadSpider;
        //BigBadSpider
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"A big bad spider. They are your",
		"enemies too, but bigger and stronger",
		"Tap twice on them to get them",
		"smashed."
		};

        i = (int)IntroduceScenario.FastBadSpider;

        //FastBadSpider	    
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"This is a bad speedy spider. They are",
		"very fast enemies. Tap on them to get",
		"them smashed.",
		"Be Quick or Dead!"
        };

        i = (int)IntroduceScenario.SickBadSpider;

        //SickBadSpider
        lines[i] = new string[2][];
        lines[i][0] = new string[]{
		"Big evil spider. Don't panic...!"
		};
        lines[i][1] = new string[]{
		"They are protected by the devil",
		"spider sprit. So tap 3 times on them ",
		"to get them smashed.",
		"Good Luck...!"
		};

        i = (int)IntroduceScenario.Stars;

        //Star 
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"Catch stars to gain points.",
		"Golden ones are more valuable than",
		"silver and bronze ones."
		};

        i = (int)IntroduceScenario.Candy;
        //Candy
        lines[i] = new string[4][];
        lines[i][0] = new string[]{
		"Our spiders love candies...",
		"Really, very badly!"
		};
        lines[i][1] = new string[]{
		"But they only love the ones matching",
		"the color of their skin."
		};
        lines[i][2] = new string[]{
		"For instance the red spiders are keen",
		"on the red ones."
		};
        // Point values are formatted into the text once here, so the message shows SettingsPoints
        // as they were at Start.
        lines[i][3] = new string[]{
		"Oh, I forgot to mention that candies",
		string.Format("have an extra {0} points!",SettingsPoints.Main.CandyPoints)
		};
        //GiftAndChampagne
        i = (int)IntroduceScenario.GiftAndChampagne;
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"Our spiders are traditional.",
		"Take a present or a bottle of champagne",
		string.Format("to get {0} or {1} points respectively as",SettingsPoints.Main.GiftPoints,SettingsPoints.Main.ChampagnePoints),
		"rewards!"
		};

        //Combo
        i = (int)IntroduceScenario.Combo;
        lines[i] = new string[3][];
        lines[i][0] = new string[]{
		"You better try to cross more spiders",
		"across a web thread before you clean",
		"it."
		};
        lines[i][1] = new string[]{
		"Each spider that crosses a web ",
		"thread increases the value of that ",
		"specific thread and the web shininess",
		"of its golden color."
		};
        // The figure is per-thread maximum: for example ComboUnit 10 and MaxCombo 5 print 50.
        lines[i][2] = new string[]{
		"Perfectly Golden web threads will",
		string.Format("give you {0} points for each spider that",SettingsPoints.Main.ComboUnit * SettingsPoints.Main.MaxCombo),
		"crosses the junction."};


        i = (int)IntroduceScenario.AllStarsMinigame;

        //AllStarsMinigame
        lines[i] = new string[2][];
        lines[i][0] = new string[]{
		"In this minigame, you just have to",
		"tap on the stars that are comming from",
		"the corner of the screen and to avoid",
		"bombs."
		};
        lines[i][1] = new string[]{
		"Oh, Don't forget to have fun!"
		};

        i = (int)IntroduceScenario.NoBroomstickMinigame;
        //NoBroomstickMinigame
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"In this minigame, you just have to",
		"do the usual. For the record, you",
		"CAN NOT use the broomstick!!"
		};

        i = (int)IntroduceScenario.CandiesMinigame;
        //CandiesMinigame
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"In this minigame, you just have to",
		"collect as many candies as you can",
		"to pass through."
		};

        i = (int)IntroduceScenario.SwitchLightsMinigame;
        //SwitchLightsMinigame
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"In this minigame, instead of guiding",
		"spiders, you have to re-arrange the",
		"lights of their destination party houses."
		};

        i = (int)IntroduceScenario.Ice;

        //Ice 
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"You now have the power of Ice.",
		"You can freeze everything and buy some",
		"time for managing a spider rush."
		};

        i = (int)IntroduceScenario.Bomb;
        //Bomb 
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"You now have the power of Explosion.",
		"You can easily blow up bad",
		"spiders at once. Sweet Revenge, huh?"
		};

        i = (int)IntroduceScenario.Wind;
        //Wind 
        lines[i] = new string[2][];
        lines[i][0] = new string[]{
		"You now have the power of the Wind."
		};
        lines[i][1] = new string[]{
		"You can command the wind to push",
		"back all spiders. So you will gain more",
		"time to lead them."
		};
        i = (int)IntroduceScenario.ColorPallete;
        //ColorPallete 
        lines[i] = new string[2][];
        lines[i][0] = new string[]{
		"Sometimes it is hard to cope with",
		"color arrangements!"
		};
        lines[i][1] = new string[]{
		"In this case, just tap the paint bucket,",
		"then all spiders will be painted with",
		"a magical color!"
		};

        i = (int)IntroduceScenario.Store;
        //Store 
        lines[i] = new string[1][];
        lines[i][0] = new string[]{
		"Big News! Store is now open!",
		"You can buy items like lives and Ice.",
		"Just tap on Store icon to open it."
		};

        // Keeps Update from running until Introduce sets enabled to true.
        enabled = false;
    }

    public void Introduce(IntroduceScenario scenario, float wait)
    {
        Introduce(scenario, wait, null);
    }

    public void Introduce(IntroduceScenario scenario, float wait, Transform targetTransform)
    {
        // A request made while gameplay is paused is dropped, not queued; since Update sets Paused
        // during an introduction, a second Introduce in that time is ignored.
        if (Gameplay.Main.Paused)
            return;

        introducing = enabled = true;
        this.targetTransform = targetTransform;
        this.scenario = scenario;

        // Maps the scenario to its type, which picks the background color and the end-of-text
        // behavior in TalkingDone. Stars counts as an item, but unlike the other item scenarios it
        // leaves the inventory buttons reacting.
        switch (scenario)
        {
            case IntroduceScenario.BadSpider:
            case IntroduceScenario.BigBadSpider:
            case IntroduceScenario.FastBadSpider:
            case IntroduceScenario.SickBadSpider:
                type = IntroduceType.Spider;
                break;
            case IntroduceScenario.Ice:
            case IntroduceScenario.Bomb:
            case IntroduceScenario.ColorPallete:
            case IntroduceScenario.Wind:
            case IntroduceScenario.Stars:
                if (scenario != IntroduceScenario.Stars)
                {
                    GameController.Main.hud.inventory.ButtonsDonotReact = true;
                }
                if (scenario == IntroduceScenario.Ice)
                {
                    Settings.Main.IceTimeDouble = true;
                }
                type = IntroduceType.Item;
                break;
            case IntroduceScenario.AllStarsMinigame:
            case IntroduceScenario.NoBroomstickMinigame:
            case IntroduceScenario.CandiesMinigame:
            case IntroduceScenario.SwitchLightsMinigame:
                type = IntroduceType.Minigame;
                break;
            case IntroduceScenario.Combo:
            case IntroduceScenario.Candy:
            case IntroduceScenario.GiftAndChampagne:
            case IntroduceScenario.Store:
                type = IntroduceType.Info;
                break;
        }

        // The black screen goes to z 9 and the target to z 8.4 below, with lastZ kept for the
        // restore in AfterDeactivate.
        blackScreen.SetColor(backColors[(int)type]);
        blackScreen.SetZ(9);


        if (targetTransform != null)
        {
            lastZ = targetTransform.position.z;
            targetTransform.position = new Vector3(targetTransform.position.x, targetTransform.position.y, 8.4f);
        }

        // The first good spider gets z 8.45 now and again in SpiderHelper after 0.15 seconds. That
        // callback also makes it ignore taps until the Candy text ends. Gameplay.Main.GoodSpiders
        // must not be empty here.
        if (scenario == IntroduceScenario.Candy)
        {
            Timer.Main.Set(0.15f, new Lock.breakingFinished(SpiderHelper));
            Vector3 sPos = Gameplay.Main.GoodSpiders[0].MyTransform.position;
            Gameplay.Main.GoodSpiders[0].MyTransform.position = new Vector3(sPos.x, sPos.y, 8.45f);
        }

        if (scenario == IntroduceScenario.GiftAndChampagne)
        {
            // For gifts and champagne SpiderHelper only blocks taps on the first good spider;
            // TalkingDone gives taps back when the text ends.
            Timer.Main.Set(1.15f, new Lock.breakingFinished(SpiderHelper));
        }

        if (scenario == IntroduceScenario.Store)
        {
            // The store stops responding until TalkingDone re-enables it, and the end-wave tablet
            // is raised to z 10 until AfterDeactivate sets it to -3.
            GameController.Main.store.UnResponsible(true);
            GameController.Main.endWaveTablet.SetZ(10);
        }

        pageNumber = 0;
        waitTime = wait;
        // A non-positive wait is raised to 0.1 so that Update still sees a positive countdown and
        // runs the pause-and-darken step; for example, wait 0 starts darkening after about 0.1
        // seconds.
        if (waitTime <= 0)
            waitTime = 0.1f;
    }
    /// <summary>
    /// Timer callback from Introduce for Candy and GiftAndChampagne; it depends on the scenario
    /// still being set when the timer fires.
    /// </summary>
    private void SpiderHelper()
    {
        if (scenario == IntroduceScenario.Candy)
        {
            Vector3 sPos = Gameplay.Main.GoodSpiders[0].MyTransform.position;
            Gameplay.Main.GoodSpiders[0].MyTransform.position = new Vector3(sPos.x, sPos.y, 8.45f);
        }

        Gameplay.Main.GoodSpiders[0].DonotAcceptTap = true;
    }

    void Update()
    {
        // The countdown is frozen while gameplay is paused, so the delay counts only unpaused
        // time.
        if (waitTime > 0)
        {
            if (Gameplay.Main.Paused)
                return;

            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {

                if (scenario == IntroduceScenario.GiftAndChampagne)
                {
                    // The first champagne is moved to z 8.4 next to the target, so
                    // Gameplay.Main.champagnes must not be empty for this scenario.
                    Vector3 champPos = Gameplay.Main.champagnes[0].myTransform.position;
                    Gameplay.Main.champagnes[0].myTransform.position = new Vector3(champPos.x, champPos.y, 8.4f);
                }

                Gameplay.Main.SetFreeState(false);
                // Gameplay stays paused from here until DeactivateHelper runs after the helper
                // spider has left.
                Gameplay.Main.Paused = true;
                if (scenario != IntroduceScenario.Store)
                {
                    LayerManager.SetLayers(Layers.Baloon, Layers.Gameplay);
                }
                else
                {
                    LayerManager.SetLayers(Layers.Baloon, Layers.Credits);

                }
                // Dims over 1 to the alpha of the type's color, then ScreenBlacked starts the
                // helper sequence.
                blackScreen.GetDark(1, backColors[(int)type].a, new BlackScreen.finished(ScreenBlacked));
            }
        }
    }



    void ScreenBlacked()
    {
        helpSpider.ComeIn(-300, 100, -5.5f, new Lock.breakingFinished(HelpSpiderIsIn));

    }

    void HelpSpiderIsIn()
    {
        // Shows page zero, set by Introduce; TalkingDone is called back with whether the text
        // finished.
        helpSpider.Speak(new HelpSpider.textLineEvent(TalkingDone), lines[(int)scenario][pageNumber]);
    }

    /// <summary>
    /// While later pages remain, only a true textfinished moves to the next page and false
    /// callbacks are ignored. On the last page the scenario group decides whether the introduction
    /// ends here or waits for the player.
    /// </summary>
    void TalkingDone(bool textfinished)
    {
        if (pageNumber + 1 < lines[(int)scenario].Length)
        {
            if (textfinished)
            {
                pageNumber++;
                helpSpider.Speak(new HelpSpider.textLineEvent(TalkingDone), lines[(int)scenario][pageNumber]);
            }
        }
        else
            switch (scenario)
            {
                case IntroduceScenario.BadSpider:
                case IntroduceScenario.BigBadSpider:
                case IntroduceScenario.FastBadSpider:
                case IntroduceScenario.SickBadSpider:
                case IntroduceScenario.Ice:
                case IntroduceScenario.Bomb:
                case IntroduceScenario.ColorPallete:
                case IntroduceScenario.Wind:
                case IntroduceScenario.Stars:
                case IntroduceScenario.Store:
                    // For these scenarios a false callback on the last page hands control to the
                    // player: the target becomes tappable and the hand points at it. A true
                    // callback only sends the helper away. The introduction then ends when
                    // Deactivate is called, for example through FirstSampleDied, FirstItemDied,
                    // ItemHitted or StoreTapped.
                    if (!textfinished)
                    {
                        float yDiff = 0;
                        switch (type)
                        {
                            case IntroduceType.Spider:
                                GameplayFlow.Main.introducingSpider.HeIsVolunerableNow();
                                if (scenario == IntroduceScenario.BigBadSpider || scenario == IntroduceScenario.SickBadSpider)
                                {
                                    // SickBadSpider shows the marker at index 2 and BigBadSpider
                                    // the one at index 1; all three markers are reset to default
                                    // size and full alpha, and only that one is made visible.
                                    int hits = scenario == IntroduceScenario.SickBadSpider ? 2 : 1;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        hitsSprite[i].Visible = (i == hits);
                                        hitsSprite[i].Size = hitsDefaultSize;
                                        hitsSprite[i].SetAlpha(1);
                                    }

                                    if (scenario == IntroduceScenario.SickBadSpider)
                                    {
                                        // Uses targetTransform, so spider introductions of these
                                        // scenarios must be started with a target.
                                        allHitsTransform.position = targetTransform.position + new Vector3(-100, 55, -1);
                                    }
                                    else
                                    {
                                        allHitsTransform.position = targetTransform.position + new Vector3(-100, 55, -1);
                                    }
                                }
                                // Vertical offset passed to FollowAndTap; spider introductions
                                // always use 65.
                                yDiff = 65;
                                break;
                            case IntroduceType.Item:
                                // Undoes the button lock set in Introduce, marks the golden star
                                // as vulnerable, and offsets the hand by 330 only on clockwise
                                // levels, otherwise 0.
                                GameController.Main.hud.inventory.ButtonsDonotReact = false;
                                Gameplay.Main.Items[(int)Items.GoldenStar].IsVulenrable = true;
                                if (GameController.Main.CurrentLevel.IsClockwise)
                                    yDiff = 330;
                                break;
                            case IntroduceType.Minigame:
                                break;
                            case IntroduceType.Info:
                                // In this group only Store reaches the Info branch, so this always
                                // undoes the UnResponsible(true) from Introduce.
                                GameController.Main.store.UnResponsible(false);
                                if (scenario == IntroduceScenario.Store)
                                    yDiff = 65;
                                break;
                        }
                        // The hand has to keep moving even though Gameplay is paused for the whole
                        // introduction.
                        hand.DonotDependOnPause(true);
                        hand.FollowAndTap(targetTransform, yDiff);
                    }
                    else
                    {
                        helpSpider.Silence();
                        helpSpider.GoOut(null);

                    }
                    break;
                case IntroduceScenario.AllStarsMinigame:
                case IntroduceScenario.NoBroomstickMinigame:
                case IntroduceScenario.CandiesMinigame:
                case IntroduceScenario.SwitchLightsMinigame:
                case IntroduceScenario.Combo:
                    // These scenarios need no player action and end as soon as the last page
                    // finishes.
                    if (textfinished)
                    {
                        Deactivate();
                    }
                    break;
                case IntroduceScenario.Candy:
                    if (textfinished)
                    {
                        // Gives back taps on the first good spider, blocked by SpiderHelper,
                        // before closing.
                        GameplayFlow.Main.introducingCandy.ItIsVolnerableNow();
                        Gameplay.Main.GoodSpiders[0].DonotAcceptTap = false;
                        Deactivate();
                    }
                    break;
                case IntroduceScenario.GiftAndChampagne:
                    if (textfinished)
                    {
                        Gameplay.Main.GoodSpiders[0].DonotAcceptTap = false;
                        Deactivate();
                    }
                    break;

            }
    }

    /// <summary>
    /// The resistance value must be 0 to 2. The marker at that index fades and grows to
    /// hitsLargeSize, and ScaleFinished hides it when the scale ends. The next lower marker is
    /// revealed; for example, SetHits(2) fades marker 2 and shows marker 1, and SetHits(0) reveals
    /// nothing.
    /// </summary>
    public void SetHits(int resistance)
    {

        hitsSprite[resistance].animator.FadeTo(0, new ActionSetting(0.25f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));
        hitsSprite[resistance].animator.ScaleTo(hitsLargeSize, new ActionSetting(0.25f, 2, true, EaseMode.CubicIn, AnimatorEndAct.Nothing, ScaleFinished));
        if (resistance > 0)
            hitsSprite[resistance - 1].Visible = true;

    }

    /// <summary>
    /// Hides whichever marker sprite the finished scale animation was driving.
    /// </summary>
    void ScaleFinished(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            ((Animator)sender).TargetSprite.Visible = false;
        }
    }

    /// <summary>
    /// Gameplay stays paused and introducing stays true until the helper spider has gone out and
    /// DeactivateHelper runs. Separately, AfterDeactivate fires after 1.1 seconds to put positions
    /// back while the screen lightens.
    /// </summary>
    public void Deactivate()
    {
        Timer.Main.Set(1.1f, new Lock.breakingFinished(AfterDeactivate));
        helpSpider.Silence();
        blackScreen.LightOn(1, null);
        helpSpider.GoOut(new Lock.breakingFinished(DeactivateHelper));
        hand.Deactivate();
    }

    /// <summary>
    /// Restores what Introduce and TalkingDone moved, and for minigames reports to GameplayFlow
    /// that the introduction is over.
    /// </summary>
    void AfterDeactivate()
    {
        if (type == IntroduceType.Minigame)
        {
            GameplayFlow.Main.IntroduceMinigameFinished();
        }

        if (scenario == IntroduceScenario.Store)
        {
            GameController.Main.endWaveTablet.SetZ(-3);
        }

        if (type == IntroduceType.Spider)
        {
            allHitsTransform.position = hitsTextDefaultPos;
        }

        if (targetTransform != null)
        {
            targetTransform.position = new Vector3(targetTransform.position.x, targetTransform.position.y, lastZ);
        }
    }

    /// <summary>
    /// Unlike Deactivate, this schedules no AfterDeactivate and does not change
    /// Gameplay.Main.Paused, so target z, tablet z and hit markers keep their current values.
    /// </summary>
    public void DeactivateImmediately()
    {
        helpSpider.Silence();
        blackScreen.Disapear();
        helpSpider.GoOutImmediately();
        hand.Deactivate();
        introducing = enabled = false;
    }

    /// <summary>
    /// Callback for when the helper spider has left; the last step of Deactivate, ending the pause
    /// set in Update.
    /// </summary>
    void DeactivateHelper()
    {
        introducing = enabled = false;
        Gameplay.Main.Paused = false;
    }

    public void FirstSampleDied()
    {
        hand.Deactivate();
        Deactivate();
    }

    public void FirstItemDied()
    {
        hand.Deactivate();
        Deactivate();
    }

    /// <summary>
    /// Speeds are reset before closing so the spiders move at the current wave speed once gameplay
    /// unpauses.
    /// </summary>
    public void ItemHitted()
    {
        SetSpidersSpeedToNormal();
        hand.Deactivate();
        Deactivate();
    }

    /// <summary>
    /// Applies the current wave speed to every active spider in the four lists. Fast bad spiders
    /// get 3 more; for example, wave speed 5 gives 8. Only good spiders also get OriginalSpeed and
    /// a foot animation update.
    /// </summary>
    void SetSpidersSpeedToNormal()
    {
        foreach (GoodSpider gs in Gameplay.Main.GoodSpiders)
        {
            if (gs.IsActive)
            {
                gs.OriginalSpeed = gs.speed = GameplayFlow.Main.CurrentWave.CurrentSpeed;
                gs.SetFeetSpeed();
            }
        }

        foreach (Spider gs in Gameplay.Main.BigBadSpiders)
        {
            if (gs.IsActive)
            {
                gs.speed = GameplayFlow.Main.CurrentWave.CurrentSpeed;
            }
        }

        foreach (Spider gs in Gameplay.Main.NormalBadSpiders)
        {
            if (gs.IsActive)
            {
                gs.speed = GameplayFlow.Main.CurrentWave.CurrentSpeed;
            }
        }
        foreach (Spider gs in Gameplay.Main.fastBadSpiders)
        {
            if (gs.IsActive)
            {
                gs.speed = GameplayFlow.Main.CurrentWave.CurrentSpeed + 3;
            }
        }
    }

    public void StoreTapped()
    {
        hand.Deactivate();
        Deactivate();
    }

    /// <summary>
    /// Passed straight to the helper spider, whose own handling decides what a skip does to the
    /// current page.
    /// </summary>
    public void Skip()
    {
        helpSpider.Skip();
    }
}
