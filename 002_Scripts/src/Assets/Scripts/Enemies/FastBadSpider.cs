/*
 * An enemy spider that walks along a level line and can be blown back by wind, made to turn
 * around, or smashed by a touch or a broom attack. A smash can start in three places: Hitted in
 * the Free state goes straight to Smashed, while Hitted in the Deleting state and a broom contact
 * both go through Smashed1. Smashed swaps in the beaten sprites and starts a countdown that Update
 * runs. When the countdown ends, the spider awards points, calls Falling and is deactivated once
 * its fall animation ends. Wind and turn-around moves are animated first, and their callbacks
 * write the new degree, line and speed back into the walking state.
 */
using UnityEngine;

public class FastBadSpider : Spider
{
    public NSprite sprite;
    public NSprite eye1; 
    public NSprite eye2;
    public ASprite walking;
    public GOAnimator animator;
    public NSpriteBase beatenBody;
    public NSpriteBase beatenFeet;

    /// <summary>
    /// Set by HittedByBomb so that the next Hitted call skips the pause check. It is cleared when a
    /// hit gets past that check, and again on respawn.
    /// </summary>
    private bool pauseDonotMatter;

    /// <summary>
    /// Jumping, JumpingBack and OnWeb always count as in the scene. Otherwise degree is moved into
    /// the range (-360, 0] and compared with the line's start degree, with the comparison flipped
    /// by the level's direction.
    /// </summary>
    public override bool IsInScene
    {
        get
        {
            if (state == SpiderState.Jumping || state == SpiderState.JumpingBack || state == SpiderState.OnWeb)
                return true;

            // C# % keeps the sign of the dividend, so only positive values need the shift: 30
            // becomes -330, while -400 becomes -40 and is left alone.
            float testDegree = degree % 360f;
            if (testDegree > 0)
                testDegree -= 360f;

            if (GameController.Main.CurrentLevel.IsClockwise)
                return testDegree < currentLine.StartDegree;
            else
                return testDegree > currentLine.StartDegree;

        }
    }

    public float Degree
    {
        get { return degree; }
        set { degree = value; }
    }

    /// <summary>
    /// Hides the base member so that other classes can read the transform publicly.
    /// </summary>
    public new Transform myTransform
    {
        get
        {
            return base.myTransform;
        }
    }

    /// <summary>
    /// In clockwise levels this does nothing once degree is above StartDegree + 15, and in other
    /// levels once degree is below StartDegree - 15. A positive degree is first folded below zero,
    /// the same way IsInScene does it.
    /// </summary>
    public override void TakeEffectByWind()
    {
        if (locked) return;
        float startOffset = 15f;
        if (degree > 0f)
        {
            degree %= 360;
            degree -= 360;
        }

        if (GameController.Main.CurrentLevel.IsClockwise)
        {
            if (degree > currentLine.StartDegree + startOffset)
                return;
        }
        else
        {
            if (degree < currentLine.StartDegree - startOffset)
                return;
        }


        // The target goes into the afterWind fields, and the walking state is left unchanged until
        // WindCompleted commits it.
        afterWindLineIndex = lineIndex;
        afterWindDegree = degree;

        state = SpiderState.EffectingByWind;

        // Frozen spiders are pushed 7 degrees instead of 15. For example, a clockwise level with
        // degree -100 and no ice gives -100 + 15 + 360 = 275.
        float offset = freezed ? 7f : startOffset;
        if (GameController.Main.CurrentLevel.IsClockwise)
        {
            afterWindDegree += offset;
            afterWindDegree += 360;
        }
        else
            afterWindDegree -= offset;

        Vector2 windPoint = GameController.Main.CurrentLevel.lines[afterWindLineIndex].GetPointOnCirlceArea(afterWindDegree);
        Vector3 windTarget = new Vector3(windPoint.x, windPoint.y, myTransform.position.z);

        // The ice cube is parented to the sprite so it moves with the spider during the push;
        // WindCompleted puts back the saved parent.
        if (freezed)
        {
            iceCubeParent = iceCube.myTransform.parent;
            iceCube.myTransform.parent = sprite.transform;
        }
        animator.MovePosTo(windTarget, new ActionSetting(1, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));

        // Only the rotation carries the WindCompleted callback. Both tweens get the same first
        // setting, so the commit happens when the rotation ends.
        if (!currentLine.IsClockwise)
            animator.RotateZTo(afterWindDegree + 180f, new ActionSetting(1, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, WindCompleted));
        else
            animator.RotateZTo(afterWindDegree, new ActionSetting(1, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, WindCompleted));
    }

    /// <summary>
    /// Writes the animated target back as the real position, returns to Walking and unlinks the
    /// spider from any web, so the web no longer points at it.
    /// </summary>
    private void WindCompleted(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            if (freezed)
                iceCube.myTransform.parent = iceCubeParent;

            degree = afterWindDegree;
            lineIndex = afterWindLineIndex;
            state = SpiderState.Walking;

            if (lastWeb != null)
                lastWeb.LastSpider = null;
            lastWeb = web = null;

        }
    }

    /// <summary>
    /// While smash is true, Hitted and Contact ignore the spider; Update counts smashTime down to
    /// zero.
    /// </summary>
    private bool smash;
    private float smashTime;
    /// <summary>
    /// Kill counters go up here, so this should run once for each kill. UnSmash restores only the
    /// visuals.
    /// </summary>
    public void Smash()
    {
        GameController.Main.FastBadKilled++;
        GameController.Main.BadSpidersKilled++;

        sprite.Visible = eye1.Visible = eye2.Visible = walking.Visible = false;
        beatenBody.Visible = beatenFeet.Visible = true;
    }
    public void UnSmash()
    {

        sprite.Visible = eye1.Visible = eye2.Visible = walking.Visible = true;
        beatenBody.Visible = beatenFeet.Visible = false;
    }

    public override void SetColor(Color color)
    {
        sprite.SetColor(color);
    }

    public override Vector2 GetSize()
    {
        return walking.Size;
    }

    /// <summary>
    /// Acts as a touch with empty TouchData, so a bomb can kill the spider even while the game is
    /// paused.
    /// </summary>
    public void HittedByBomb()
    {
        pauseDonotMatter = true;
        Hitted(TouchColliderEvent.Touched, new TouchData());
    }

    public override void Hitted(TouchColliderEvent ev, TouchData t)
    {
        // Ignored for the first intro spider, while drawing, and once the spider is already
        // smashed.
        if (FirstSample == 1 || Gameplay.Main.GState == NormalGameplayState.Drawing || smash)
            return;

        // A paused game blocks the hit unless the introducer is running or a bomb caused it. Any
        // hit that gets past this check clears the bomb flag.
        if (!GameController.Main.introducer.JustIntroducing && !pauseDonotMatter && Gameplay.Main.Paused)
            return;
        else
            pauseDonotMatter = false;

        // A release while deleting swings the jaroo to -90 and then to 360, each over 0.1, before
        // Smashed runs.
        if (Gameplay.Main.GState == NormalGameplayState.Deleting && ev == TouchColliderEvent.Detouched)
        {
            Gameplay.Main.jaroo.animator.RotateZTo(-90, new ActionSetting(0.1f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Smashed1));
        }

        // A touch in the Free state smashes the spider at once, with no swing.
        if (Gameplay.Main.GState == NormalGameplayState.Free && ev == TouchColliderEvent.Touched)
            Smashed(null, AnimatorEvent.Ended);
    }

    /// <summary>
    /// Marks the spider as dying as soon as the first swing ends, then starts the second swing,
    /// which ends in Smashed.
    /// </summary>
    private void Smashed1(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            dying = true;
            Gameplay.Main.jaroo.animator.RotateZTo(360, new ActionSetting(0.1f, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Smashed));
        }
    }
    private void Smashed(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            // The second intro spider tells the introducer that it has died.
            if (FirstSample == 2)
                GameController.Main.introducer.FirstSampleDied();


            SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.WormKilled);

            Smash();
            smash = dying = true;
            walking.StopAnim();
            // The countdown is handled by Update; Delay receives the same duration.
            smashTime = Settings.Main.SmashDelayTime;
            Delay(Settings.Main.SmashDelayTime);
        }
    }

    private void Start()
    {
        // Recorded before base.Start so that Update can restore the sprite size after a smash.
        originalSize = sprite.Size;
        base.Start();
    }

    public override void SetNewRandomSettings()
    {
        // Picks a random line from the current level and a random speed between the settings'
        // minimum and maximum.
        lineIndex = Random.Range(0, CameraMover.Main.CurrentLevel.lines.Length);
        float speed = Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
        SetNewRandomSettings(lineIndex, speed);
    }
    public override void SetNewRandomSettings(int lineIndex)
    {
        this.lineIndex = lineIndex;
        float speed = Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
        SetNewRandomSettings(lineIndex, speed);
    }
    /// <summary>
    /// Full respawn: clears the smash and fall state, sets the line and speeds, moves the spider to
    /// the line's start degree and sets k to -1 on clockwise lines and 1 otherwise.
    /// </summary>
    public override void SetNewRandomSettings(int lineIndex, float speed)
    {
        UnSmash();
        falling = pauseDonotMatter = false;

        this.lineIndex = lineIndex;
        this.speed = speed;
        onWebSpeed = speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
        Degree = currentLine.StartDegree;
        k = currentLine.IsClockwise ? -1 : 1;

        firstSample = 0;
        lastWeb = null;

        walking.PlayAnim(0);
        SharedManager.SoundManager.PlaySFXSound(50);
        Activate();
    }

    public void SetSettingsForFirstOne(float speed)
    {
        // The first spider always uses line index 2.
        SetNewRandomSettings(2, speed);
    }


    protected override void ReachedWeb()
    {
    }
    protected override void JumpingBehavior()
    {
    }
    /// <summary>
    /// Counts the spider as having crossed. In a minigame other than Final this reports a fault on
    /// its line; outside minigames it shows a negative score.
    /// </summary>
    protected override void ReachedEnd()
    {
        GameController.Main.fastBadSurvived++;
        SharedManager.SoundManager.PlaySFXSound(GameSoundIndexes.NormalSpiderCrossed);

        if (GameController.Main.minigames.IsActive)
        {
            if (GameController.Main.minigames.CurrentMinigameType != MiniGameType.Final)
                GameController.Main.minigames.CurrentMiniGame.Fault(lineIndex, true);
        }
        else
            Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.BadSpiderNegativePoints[2]);
    }
    protected override void OnWebBehavior()
    {
    }

    private bool paused;//guaranty that the animation has stopped, sometimes the state changing to paused became fast and the next frame it wuld go by in the same direction 
    /// <summary>
    /// The smash countdown comes before the pause check, so it keeps running while the game is
    /// paused or the spider is frozen. The paused flag makes sure StopAnim and ResumeAnim fire once
    /// per change, and base.Update only runs when the game is neither paused nor frozen.
    /// </summary>
    private void Update()
    {
        if (smash)
        {
            smashTime -= Time.deltaTime;
            if (smashTime <= 0)
            {
                smash = false;
                walking.ResumeAnim();
                sprite.Size = originalSize;
                if (GameController.Main.minigames.IsFinalMinigame)
                {
                    Final fm = (Final)GameController.Main.minigames.CurrentMiniGame;
                    // The Final minigame is told about every smashed bad spider, in addition to
                    // the score popup below.
                    fm.BadSpiderKilled();
                }

                Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.BadSpiderPositivePoints[2]);

                if (freezed)
                {
                    freezed = false;
                    iceCube.Deactivate();
                }

                Falling();
            }
        }

        if (Gameplay.Main.Paused || freezed)
        {
            if (!paused)
            {
                walking.StopAnim();
                paused = true;
            }
            return;
        }
        else
        {
            if (paused)
            {
                walking.ResumeAnim();
                paused = false;
            }
        }
        base.Update();
    }

    private void Falling()
    {
        // The level-out rotation is started, and NowFall is called right away instead of being its
        // callback, so the tilt and the fall run together.
        animator.RotateZTo(0, new ActionSetting(.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
        NowFall(null, AnimatorEvent.Ended);
    }

    private void NowFall(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            falling = true;
            // Falls straight down to y = -600 over 0.7, keeping x and z, and Deactivate runs at
            // the end.
            Vector3 dest = new Vector3(myTransform.position.x, -600, myTransform.position.z);
            float time = .7f;
            animator.MovePosTo(dest, new ActionSetting(time, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Deactivate));
        }
    }


    private bool falling;
    public bool IsFalling
    {
        get
        {
            return falling;
        }
    }

    /// <summary>
    /// Stay also calls Contact, so a spider that is already overlapping is hit once the jaroo's
    /// animator stops.
    /// </summary>
    private void OnTriggerEnter(Collider cl)
    {
        Contact(cl);
    }
    private void OnTriggerStay(Collider cl)
    {
        Contact(cl);
    }

    private void Contact(Collider cl)
    {
        // Only a live spider that is not the first intro spider is hit. The animator check keeps a
        // running swing from starting another, and Smashed1 joins the same path used for deleting
        // hits.
        if (cl == Gameplay.Main.jarooCollider && !falling && !smash && !Gameplay.Main.jaroo.animator.enabled && FirstSample != 1)
        {
            Gameplay.Main.BroomStickAttack(Smashed1);
        }
    }

    public override void DisableAnimator()
    {

    }

    public override void TurnAround(float wait, float targetSpeed)
    {
        targetSpeedAfterTurnAround = targetSpeed;
        // Keeps the speed for TurnAroundCompleted and calls the parameterless overload after the
        // wait.
        Timer.Main.Set(wait, TurnAround);
    }

    private void TurnAround()
    {
        state = SpiderState.TurnAround;
        reverse = true;
        // Random.Range with ints excludes the upper bound, so this adds either 0 or 360 degrees.
        float deg = Random.Range(0, 2) * 360;
        animator.RotateZTo(degree + deg, new ActionSetting(.5f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, TurnAroundCompleted));
    }
    private void TurnAroundCompleted(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            // The new speed only applies once the rotation ends; the spider then walks again.
            speed = targetSpeedAfterTurnAround;
            state = SpiderState.Walking;
        }
    }

}
