/*
 * A colored spider walks along a level line. Tapping it toggles a speed boost. It picks up candies
 * of its own color, one gift and one champagne through trigger contacts, hops across webs, and can
 * be pushed back by wind. When it reaches the line's end it scores, or it loses points when its
 * color doesn't match the line. SetNewRandomSettings resets all per-run state and activates the
 * spider. After that, the inherited hooks (OnWebBehavior, ReachedWeb, ReachedEnd) and the public
 * calls JumpingFinished, Hitted and TakeEffectByWind move it through its SpiderState values.
 * Static counters shared by every good spider cycle through the sound effect ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodSpider : Spider
{
    /// <summary>
    /// Main body sprite. The Color setter sets its frame to the color's enum value, and ToRainBow
    /// fades it to zero alpha.
    /// </summary>
    public FSprite sprite;

    /// <summary>
    /// Shown while a same-line matching candy is near, or permanently once BeHappy runs. Its frame
    /// follows Color.
    /// </summary>
    public FSprite happyHead;

    /// <summary>
    /// Visibility doubles as the "carrying a gift" flag. It blocks picking up a second gift and
    /// adds GiftPoints at a happy exit.
    /// </summary>
    public NSpriteBase gift;

    /// <summary>
    /// Visibility doubles as the "carrying champagne" flag, in the same way as gift, and adds
    /// ChampagnePoints at a happy exit.
    /// </summary>
    public NSpriteBase champagne;

    public NSpriteBase rainbowBody;

    /// <summary>
    /// Replaces happyHead whenever isInRainbowMode is set.
    /// </summary>
    public NSpriteBase rainbowHead;

    public ParticleSystem gettingColored;

    public ParticleSystem gettingColored2;

    /// <summary>
    /// Static, so the rotation is shared by all good spiders and is not reset per spider.
    /// </summary>
    private static int speedEffectIndex = 0;

    private static int candySoundIndex = 0;

    /// <summary>
    /// Last collider handled by OnTriggerEnter. It is set before any checks, so a repeated
    /// OnTriggerStay call with the same collider does nothing until OnTriggerExit clears it.
    /// </summary>
    private Collider inProgressCollider;

    /// <summary>
    /// Written by getLandingPoint and applied as the walking degree when JumpingFinished lands the
    /// spider on its target line.
    /// </summary>
    private float targetDegree;

    private float lastDistance;

    /// <summary>
    /// Spawn speed, restored as targetSpeed when a tap turns the boost off.
    /// </summary>
    private float originalSpeed;

    public GoodSpiderAnim gAnim;

    private SpiderColor color;

    /// <summary>
    /// Seconds left in the "Crazy" size. Update counts it down and switches back to Normal size
    /// when it reaches zero or less.
    /// </summary>
    private float crazyTime;

    private bool isInRainbowMode;

    /// <summary>
    /// Foot frame time saved before the boost sets 0.01, so the next toggle can restore it.
    /// </summary>
    private float lastWalkingFrameTime;

    private static int happyExitIndex;

    private static int goodSpiderBadExitSoundIndex;

    /// <summary>
    /// Line captured at a wrong exit so that FlyNegativePoints, called one second later, scores on
    /// that line even if lineIndex has changed.
    /// </summary>
    private int wrongLineIndex;

    /// <summary>
    /// Once BeHappy sets this, Update stops toggling the head, so the happy head stays visible.
    /// </summary>
    private bool isHappy;

    /// <summary>
    /// Parameter along the current web, passed to web.GetPosition and GetNormal. It runs from 0.1
    /// up to 0.4 on the web's first line and from 0.4 down to 0.1 otherwise.
    /// </summary>
    private float onwebPos = 0.1f;

    /// <summary>
    /// Increments first, then wraps at 4, so the returned values cycle 1, 2, 3, 0. SwitchSpeed adds
    /// this to 13, giving sound ids 13 to 16.
    /// </summary>
    public static int SpeedEffectIndex
    {
        get
        {
            GoodSpider.speedEffectIndex++;
            if (GoodSpider.speedEffectIndex == 4)
            {
                GoodSpider.speedEffectIndex = 0;
            }
            return GoodSpider.speedEffectIndex;
        }
    }

    /// <summary>
    /// Spiders that are jumping, jumping back or on a web always count as in the scene. Walking
    /// spiders count only once they have passed their line's start degree in the level's direction.
    /// </summary>
    public override bool IsInScene
    {
        get
        {
            if (this.state == SpiderState.Jumping || this.state == SpiderState.JumpingBack || this.state == SpiderState.OnWeb)
            {
                return true;
            }
            // C# % keeps the dividend's sign, and positives are then shifted down by 360, so
            // testDegree ends in (-360, 0]. For example, 30 becomes -330, and -400 becomes -40.
            float testDegree = this.degree % 360f;
            if (testDegree > 0f)
            {
                testDegree = testDegree - 360f;
            }
            if (!GameController.Main.CurrentLevel.IsClockwise)
            {
                return testDegree > this.currentLine.StartDegree;
            }
            return testDegree < this.currentLine.StartDegree;
        }
    }

    /// <summary>
    /// Same rotation as SpeedEffectIndex: 1, 2, 3, 0, added to 34 for sound ids 34 to 37.
    /// </summary>
    public static int CandySoundIndex
    {
        get
        {
            GoodSpider.candySoundIndex++;
            if (GoodSpider.candySoundIndex == 4)
            {
                GoodSpider.candySoundIndex = 0;
            }
            return GoodSpider.candySoundIndex;
        }
    }

    public GoodSpider()
    {
    }

    /// <summary>
    /// Handles candy, gift and champagne contacts in that order. Each branch first records the
    /// collider in inProgressCollider, which also blocks the later branches for the same collider.
    /// </summary>
    private void OnTriggerEnter(Collider cl)
    {
        if (cl != this.inProgressCollider && cl.tag == "Candy")
        {
            this.inProgressCollider = cl;
            using (IEnumerator<Candy> enumerator = ((IEnumerable<Candy>)Gameplay.Main.candies).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Candy candy = enumerator.Current;
                    if (candy.enabled && candy.myCollider == cl)
                    {
                        // A candy is eaten only if its color matches or the spider is in rainbow
                        // mode, and only if it is not already eaten.
                        if ((candy.CandyColor == this.color || this.IsInRainbowMode) && !candy.Eaten)
                        {
                            // A candy with FirstSample equal to 1 is left uneaten. Because
                            // inProgressCollider is already set, it is not retried until the
                            // spider leaves and re-enters it.
                            if (candy.FirstSample == 1)
                            {
                                return;
                            }
                            SharedManager.SoundManager.PlaySFXSound(34 + GoodSpider.CandySoundIndex);
                            candy.Eated();
                            if (!GameController.Main.minigames.IsActive)
                            {
                                Gameplay.Main.FlyScore(candy.GetPosition(), SettingsPoints.Main.CandyPoints);
                            }
                            else
                            {
                                // In a minigame the score still flies, and the candy minigame is
                                // also told which color was taken.
                                Gameplay.Main.FlyScore(candy.GetPosition(), SettingsPoints.Main.CandyPoints);
                                GameController.Main.minigames.candyMinigame.CandyTaken(candy.CandyColor);
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Only one gift can be carried: the branch is skipped while the gift overlay is visible.
        if (!this.gift.Visible && cl != this.inProgressCollider && cl.tag == "Gift")
        {
            this.inProgressCollider = cl;
            using (IEnumerator<GiftChampagne> giftEnumerator = ((IEnumerable<GiftChampagne>)Gameplay.Main.gifts).GetEnumerator())
            {
                while (giftEnumerator.MoveNext())
                {
                    GiftChampagne giftItem = giftEnumerator.Current;
                    if (giftItem.enabled && giftItem.myCollider == cl && !giftItem.Eaten)
                    {
                        SharedManager.SoundManager.PlaySFXSound(76);
                        giftItem.Eated();
                        this.gift.Visible = true;
                        break;
                    }
                }
            }
        }
        // Champagne follows the same one-at-a-time rule as gifts, with its own overlay and sound
        // 77.
        if (!this.champagne.Visible && cl != this.inProgressCollider && cl.tag == "Champagne")
        {
            this.inProgressCollider = cl;
            using (IEnumerator<GiftChampagne> champagneEnumerator = ((IEnumerable<GiftChampagne>)Gameplay.Main.champagnes).GetEnumerator())
            {
                while (champagneEnumerator.MoveNext())
                {
                    GiftChampagne champagneItem = champagneEnumerator.Current;
                    if (champagneItem.enabled && champagneItem.myCollider == cl && !champagneItem.Eaten)
                    {
                        SharedManager.SoundManager.PlaySFXSound(77);
                        champagneItem.Eated();
                        this.champagne.Visible = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forgets the remembered collider, so re-entering it is handled again.
    /// </summary>
    private void OnTriggerExit(Collider c)
    {
        if (c == this.inProgressCollider)
        {
            this.inProgressCollider = null;
        }
    }

    /// <summary>
    /// Repeats the enter logic every physics contact frame. The guard only remembers one collider,
    /// so with two overlapping colliders each can be re-handled in turn. The Eaten and Visible
    /// checks keep the effects from repeating.
    /// </summary>
    private void OnTriggerStay(Collider c)
    {
        this.OnTriggerEnter(c);
    }

    public override Vector2 GetSize()
    {
        return this.gAnim.walking.Size;
    }

    /// <summary>
    /// Tints the sprite only. The SpiderColor overload changes the logical color and sprite frames.
    /// </summary>
    public override void SetColor(Color color)
    {
        this.sprite.SetColor(color);
    }

    private void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Counts down the crazy size, then, unless already happy, shows the happy or rainbow head
    /// while a matching candy is close on the same line. Runs before base.Update.
    /// </summary>
    private void Update()
    {
        if (this.crazyTime > 0f)
        {
            this.crazyTime -= Time.deltaTime;
            if (this.crazyTime <= 0f)
            {
                this.gAnim.Size(SizeType.Normal);
            }
        }
        if (!this.isHappy)
        {
            bool candyNear = false;
            if (this.State == SpiderState.Walking)
            {
                using (IEnumerator<Candy> enumerator = ((IEnumerable<Candy>)Gameplay.Main.candies).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Candy candy = enumerator.Current;
                        // A candy qualifies when it is enabled, not deactivating, on this spider's
                        // line, and of its color (any color in rainbow mode).
                        if (candy.enabled && (candy.enabled && !candy.IsDeactiving) && (candy.LineIndex == this.lineIndex && (this.IsInRainbowMode || candy.CandyColor == this.Color)))
                        {
                            float distance = this.GetDistance(candy.position, this.MyTransform.position);
                            // && binds tighter than ||, so the reach is 120 units, or 150 for
                            // candies with FirstSample above zero. For example, a candy 130 units
                            // away counts only when its FirstSample is positive.
                            if (distance <= 120f || candy.FirstSample > 0 && distance <= 150f)
                            {
                                candyNear = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Only the head for the current mode is toggled; the other keeps whatever visibility
            // it had.
            if (this.isInRainbowMode)
            {
                this.rainbowHead.Visible = candyNear;
            }
            else
            {
                this.happyHead.Visible = candyNear;
            }
        }
        base.Update();
    }

    /// <summary>
    /// Planar distance that ignores z, so sprite depth doesn't affect candy proximity.
    /// </summary>
    private float GetDistance(Vector3 a, Vector3 b)
    {
        Vector2 flatA = new Vector2(a.x, a.y);
        Vector2 flatB = new Vector2(b.x, b.y);
        return (flatA - flatB).magnitude;
    }

    /// <summary>
    /// Called when the rainbow body fade-in ends. It sets speed straight to the maximum rather than
    /// through targetSpeed.
    /// </summary>
    private void Painted(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            this.speed = Settings.Main.SpiderMaxSpeed;
        }
    }

    public void SetColor(SpiderColor color)
    {
        this.Color = color;
    }

    public void SetRandomColor()
    {
        // The integer Range excludes its upper bound, so only enum values 0, 1 and 2 are chosen.
        int colorIndex = UnityEngine.Random.Range(0, 3);
        this.Color = (SpiderColor)colorIndex;
    }

    /// <summary>
    /// Picks a random line from the current level and a random speed in the configured range, then
    /// does the full reset.
    /// </summary>
    public override void SetNewRandomSettings()
    {
        this.lineIndex = UnityEngine.Random.Range(0, CameraMover.Main.CurrentLevel.lines.Length);
        float speed = UnityEngine.Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
        this.SetNewRandomSettings(this.lineIndex, speed);
    }

    public override void SetNewRandomSettings(int lineIndex)
    {
        float speed = UnityEngine.Random.Range(Settings.Main.MinSpiderSpeed, Settings.Main.MaxSpiderSpeed);
        this.SetNewRandomSettings(lineIndex, speed);
    }

    /// <summary>
    /// Full per-run reset: line, speeds, foot animation, on-web speed, start degree, direction,
    /// state, animation, wind and crazy state, web links and every overlay. It ends with
    /// base.Activate.
    /// </summary>
    public override void SetNewRandomSettings(int lineIndex, float speed)
    {
        this.lineIndex = lineIndex;
        this.originalSpeed = speed;
        this.speed = speed;
        this.SetFeetSpeed();
        this.onWebSpeed = speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
        // The Degree setter writes the raw degree, without the animation offset that the getter
        // adds.
        this.Degree = this.currentLine.StartDegree;
        // k is the walking sign: +1 on counterclockwise lines and -1 on clockwise lines, and it
        // multiplies each degree step in OnWebBehavior.
        this.k = (!this.currentLine.IsClockwise ? 1 : -1);
        this.state = SpiderState.Walking;
        this.gAnim.Reset();
        this.crazyTime = 0f;
        this.lastWeb = null;
        this.web = null;
        this.gAnim.UnWind();
        this.rainbowHead.Visible = false;
        this.isInRainbowMode = false;
        this.champagne.Visible = false;
        this.gift.Visible = false;
        this.happyHead.Visible = false;
        this.isHappy = false;
        this.rainbowBody.Visible = false;
        // Restores alpha because ToRainBow fades this sprite to zero.
        this.sprite.SetAlpha(1f);
        this.sprite.Visible = true;
        base.Activate();
    }

    /// <summary>
    /// Faster spiders get shorter foot frame times. The cast truncates the speed, so 2.7 gives 0.1
    /// - 0.04 = 0.06 and 0.5 gives 0.1. Speeds of 4.8 and above use 0.03 directly.
    /// </summary>
    public void SetFeetSpeed()
    {
        if (this.speed >= 4.8f)
        {
            this.gAnim.walkingFrameTime = 0.03f;
            return;
        }
        this.gAnim.walkingFrameTime = 0.1f - 0.02f * (int)this.speed;
    }

    /// <summary>
    /// Toggles the tap boost, deciding by an exact comparison of the current speed with the
    /// maximum. Off restores the saved frame time and original speed. On notifies the tutorial or
    /// lights minigame, speeds up the feet and plays a rotating sound. Both directions enlarge the
    /// spider, delay it and show the speed effect.
    /// </summary>
    private void SwitchSpeed()
    {
        if (this.speed == Settings.Main.SpiderMaxSpeed)
        {
            this.gAnim.walkingFrameTime = this.lastWalkingFrameTime;
            this.targetSpeed = this.originalSpeed;
        }
        else
        {
            if (GameController.Main.minigames.IsActive)
            {
                if (GameController.Main.minigames.IsTutorials)
                {
                    GameController.Main.minigames.tutorials.SpeedEffectDone();
                }
                else if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.Lights)
                {
                    GameController.Main.minigames.lightsMinigame.SpiderTapped();
                }
            }
            this.gAnim.NormalFeet();
            // Saved before the overwrite below, so the next toggle can restore it.
            this.lastWalkingFrameTime = this.gAnim.walkingFrameTime;
            this.gAnim.walkingFrameTime = 0.01f;
            this.targetSpeed = Settings.Main.SpiderMaxSpeed;
            SharedManager.SoundManager.PlaySFXSound(13 + GoodSpider.SpeedEffectIndex);
        }
        this.crazyTime = Settings.Main.SpiderDelayTime;
        this.gAnim.Size(SizeType.Crazy);
        this.Delay(Settings.Main.SpiderDelayTime);
        Gameplay.Main.SetSpeedEffect(this.myTransform.position);
    }

    /// <summary>
    /// Ignored while the wind is moving the spider. Outside tutorials the web scores and raises its
    /// combo, and a combo of 3 or more plays sound 18. The jump then starts.
    /// </summary>
    protected override void ReachedWeb()
    {
        if (this.state == SpiderState.EffectingByWind)
        {
            return;
        }
        if (!GameController.Main.minigames.IsTutorials)
        {
            this.web.FlyScore();
            this.web.IncreaseLevel();
            if (this.web.LevelOfCombo >= 3)
            {
                SharedManager.SoundManager.PlaySFXSound(18);
            }
        }
        this.State = SpiderState.Jumping;
        this.gAnim.Jump();
    }

    public float CalculateTargetDegree()
    {
        return this.web.CalculateTargetDegree(this.myTransform.position, this.lineIndex);
    }

    /// <summary>
    /// Stores the landing degree returned by the web, so JumpingFinished can place the spider
    /// there.
    /// </summary>
    public void getLandingPoint(out Vector2 landingPoint)
    {
        this.targetDegree = this.web.GetLandingPoint(this.lineIndex, out landingPoint);
    }

    public void GetJumpingPoint(out Vector2 targetJumpingPoint, out Vector2 endPoint)
    {
        this.web.GetJumpingPoint(this.lineIndex, out targetJumpingPoint, out endPoint);
    }

    /// <summary>
    /// Taps are ignored while paused, for events other than Touched, and during an item
    /// introduction with 3 or fewer good spiders in the scene. Frozen spiders never toggle.
    /// </summary>
    public override void Hitted(TouchColliderEvent ev, TouchData t)
    {
        if (Gameplay.Main.Paused || ev != TouchColliderEvent.Touched || (GameController.Main.introducer.Introducing && GameController.Main.introducer.Type == IntroduceType.Item && GameplayFlow.Main.GoodSpidersInScene <= 3))
        {
            return;
        }
        if (!this.freezed)
        {
            this.SwitchSpeed();
        }
    }

    protected override void JumpingBehavior()
    {
    }

    /// <summary>
    /// Landing from a jump back, or from any state other than Jumping, puts the spider on the web's
    /// target line at targetDegree and sets it walking. Landing from a forward jump puts it on the
    /// web at the end that matches its entry line.
    /// </summary>
    public void JumpingFinished()
    {
        if (this.State == SpiderState.EffectingByWind)
        {
            return;
        }
        if (this.State != SpiderState.Jumping)
        {
            this.lineIndex = this.web.TargetLine(this.lineIndex);
            this.Degree = this.targetDegree;
            this.State = SpiderState.Walking;
        }
        else
        {
            this.onWebSpeed = this.speed * Settings.Main.SpiderIncreaseSpeedKOnWeb;
            // 0.4 and 0.1 are the two end values that OnWebBehavior checks, so the spider starts
            // at one end and runs to the other.
            if (this.lineIndex != this.web.firstLineIndex)
            {
                this.onwebPos = 0.4f;
            }
            else
            {
                this.onwebPos = 0.1f;
            }
            this.web.Shake(10f);
            this.State = SpiderState.OnWeb;
        }
    }

    public override void DisableAnimator()
    {
        this.gAnim.DisableAnimator();
        this.gAnim.enabled = false;
    }

    /// <summary>
    /// Moves the spider along the web each frame. When it reaches the far end, it either continues
    /// to the next web or jumps back.
    /// </summary>
    protected override void OnWebBehavior()
    {
        if (this.State == SpiderState.EffectingByWind)
        {
            return;
        }
        float delta = 0f;
        if (!Gameplay.Main.ItIsWind)
        {
            // Under wind the degree advance is halved; k keeps the line's direction.
            delta = this.speed * this.currentLine.SpeedK * Time.deltaTime * this.k;
        }
        else
        {
            delta = this.speed / 2f * this.currentLine.SpeedK * Time.deltaTime * this.k;
        }
        // At maximum speed the web parameter moves 4 per second instead of 0.5. Crossing the 0.3
        // span then takes about 0.075 s instead of 0.6 s.
        float webStep = (this.speed != Settings.Main.SpiderMaxSpeed ? Time.deltaTime / 2f : Time.deltaTime * 4f);
        if (this.lineIndex != this.web.firstLineIndex)
        {
            this.onwebPos -= webStep;
        }
        else
        {
            this.onwebPos += webStep;
        }
        this.Degree += delta;
        Vector3 normal = this.web.GetNormal(this.onwebPos);
        // The sprite faces along the web normal. On the second line it is flipped 180 degrees with
        // the tilt sign mirrored, then tilted 30 degrees one way or the other depending on
        // web.ToBottom.
        float degrees = this.ToDegrees(Mathf.Atan2(normal.y, normal.x));
        int sign = (GameController.Main.CurrentLevel.IsClockwise ? -1 : 1);
        if (this.lineIndex == this.web.secondLineIndex)
        {
            sign = sign * -1;
            degrees = degrees + 180f;
        }
        degrees = (!this.web.ToBottom(this.lineIndex) ? degrees - 30 * sign : degrees + 30 * sign);
        this.myTransform.rotation = Quaternion.AngleAxis(degrees, Vector3.forward);
        Vector2 position = this.web.GetPosition(this.onwebPos);
        this.myTransform.position = new Vector3(position.x, position.y, this.myTransform.position.z);
        // End reached: at 0.4 or above on the first line, or 0.1 or below on the second line.
        // Progress counters are reset.
        if (this.lineIndex == this.web.firstLineIndex && this.onwebPos >= 0.4f || this.lineIndex == this.web.secondLineIndex && this.onwebPos <= 0.1f)
        {
            this.movingOnWeb = 0f;
            this.time = 0f;
            float frontSpiderExtraDegree = (!this.currentLine.IsClockwise ? Settings.Main.FrontSpiderExtraDegree : -Settings.Main.FrontSpiderExtraDegree);
            // The spider goes on to the next web only outside rainbow mode, and only when a web is
            // near on the target line, ahead of the landing degree by the configured extra, not
            // conquered and not already visited in webIDs. Otherwise it reverts to lastWeb and
            // jumps back.
            if (!this.IsInRainbowMode && this.IsWebNear(this.web.TargetLine(this.lineIndex), this.web.TargetDegree(this.lineIndex), this.web.GetLandingPoint(this.lineIndex) + frontSpiderExtraDegree, false) && (!Gameplay.Main.IsThisWebConquerred(this.web) && !this.webIDs.Contains(this.web.WebID)))
            {
                if (this.lastWeb != null)
                {
                    this.lineIndex = this.lastWeb.TargetLine(this.lineIndex);
                    this.lastWeb = this.web;
                }
                else
                {
                    this.lineIndex = this.lastWebTargetLineIndex;
                }
                this.ReachedWeb();
            }
            else
            {
                this.web = this.lastWeb;
                this.State = SpiderState.JumpingBack;
                this.gAnim.Jump();
            }
        }
    }

    private float ToDegrees(float radians)
    {
        // 57.295776 is 180/π. Negative atan2 results are shifted into [0, 360), so -90 becomes
        // 270.
        float degrees = radians * 57.295776f;
        if (degrees < 0f)
        {
            return 360f + degrees;
        }
        return degrees;
    }

    private void PlayGiftDeliveredSound()
    {
        SharedManager.SoundManager.PlaySFXSound(74);
    }

    private void PlayChampagneDeliveredSound()
    {
        SharedManager.SoundManager.PlaySFXSound(75);
    }

    /// <summary>
    /// Pushes the spider back along its line with an animated move and rotation. WindCompleted then
    /// restores walking.
    /// </summary>
    public override void TakeEffectByWind()
    {
        if (this.locked)
        {
            return;
        }
        // Clearing the visited web IDs lets the spider use those webs again after the wind.
        this.webIDs.Clear();
        // Walking spiders more than 10 degrees beyond the start degree are left alone: above it on
        // clockwise levels, below it on counterclockwise levels.
        if (this.state == SpiderState.Walking)
        {
            if (GameController.Main.CurrentLevel.IsClockwise)
            {
                if (this.degree > this.currentLine.StartDegree + 10f)
                {
                    return;
                }
            }
            else if (this.degree < this.currentLine.StartDegree - 10f)
            {
                return;
            }
        }
        this.afterWindLineIndex = this.lineIndex;
        // A walking spider keeps its own degree. One on a web or jumping asks the web for its
        // equivalent degree on the line.
        if (this.state == SpiderState.Walking || this.state == SpiderState.EffectingByWind)
        {
            this.afterWindDegree = this.degree;
        }
        else
        {
            this.afterWindDegree = this.web.DegreeOnLine(this.lineIndex);
        }
        this.state = SpiderState.EffectingByWind;
        if (!this.freezed)
        {
            this.gAnim.Wind();
        }
        // The push is 4 degrees when frozen and 10 otherwise, against the walking direction. On
        // clockwise levels 360 is also added, and WindCompleted takes it off again. For example,
        // -50 becomes -40, then 320, then -40 again.
        int windDegree = this.freezed ? 4 : 10;
        if (GameController.Main.CurrentLevel.IsClockwise)
        {
            this.afterWindDegree += windDegree;
            this.afterWindDegree = this.afterWindDegree + 360f;
        }
        else
        {
            this.afterWindDegree -= windDegree;
        }
        Vector2 pointOnCirlceArea = GameController.Main.CurrentLevel.lines[this.afterWindLineIndex].GetPointOnCirlceArea(this.afterWindDegree);
        Vector3 windTarget = new Vector3(pointOnCirlceArea.x, pointOnCirlceArea.y, this.myTransform.position.z);
        if (this.freezed)
        {
            // The ice cube is parented to the sprite so it travels with the wind move.
            // WindCompleted restores its parent.
            this.iceCubeParent = this.iceCube.myTransform.parent;
            this.iceCube.myTransform.parent = this.sprite.transform;
        }
        this.sprite.animator.MovePosTo(windTarget, new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing));
        if (!this.currentLine.IsClockwise)
        {
            // The rotation on counterclockwise lines is offset by 180 degrees. Only this rotation
            // carries the WindCompleted callback.
            this.sprite.animator.RotateZTo(this.afterWindDegree + 180f, new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.WindCompleted)));
        }
        else
        {
            this.sprite.animator.RotateZTo(this.afterWindDegree, new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.WindCompleted)));
        }
    }

    /// <summary>
    /// Runs when the wind rotation ends. It writes back the pushed degree in the walking range,
    /// resets jumping, and detaches the spider from any web, including clearing lastWeb's
    /// LastSpider.
    /// </summary>
    private void WindCompleted(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
        {
            if (this.freezed)
            {
                this.iceCube.myTransform.parent = this.iceCubeParent;
            }
            this.degree = this.afterWindDegree;
            if (GameController.Main.CurrentLevel.IsClockwise && this.degree > 0f)
            {
                this.degree = this.degree - 360f;
            }
            this.lineIndex = this.afterWindLineIndex;
            this.state = SpiderState.Walking;
            this.gAnim.jState = GoodSpiderJumpingState.None;
            if (this.lastWeb != null)
            {
                this.lastWeb.LastSpider = null;
            }
            this.lastWeb = null;
            this.web = null;
        }
    }

    /// <summary>
    /// Does nothing when the spider is already at maximum speed. Otherwise it targets maximum
    /// speed, keeps the crazy size and happy head, and delays for three times the usual time.
    /// </summary>
    private void BeHappy()
    {
        if (this.speed != Settings.Main.SpiderMaxSpeed)
        {
            this.targetSpeed = Settings.Main.SpiderMaxSpeed;
            this.crazyTime = Settings.Main.SpiderDelayTime;
            this.isHappy = true;
            if (this.isInRainbowMode)
            {
                this.rainbowHead.Visible = true;
            }
            else
            {
                this.happyHead.Visible = true;
            }
            this.Delay(Settings.Main.SpiderDelayTime * 3f);
        }
    }

    internal void BreakIce()
    {
        if (this.iceCube != null)
        {
            this.iceCube.Break();
        }
    }

    /// <summary>
    /// Called by the one-second timer set in ReachedEnd. It uses wrongLineIndex because lineIndex
    /// may have changed by then.
    /// </summary>
    private void FlyNegativePoints()
    {
        Gameplay.Main.FlyScore(GameController.Main.CurrentLevel.lines[this.wrongLineIndex].GetScorePosition(), SettingsPoints.Main.GoodSpiderNegative);
    }

    public float OriginalSpeed
    {
        get
        {
            return this.originalSpeed;
        }
        set
        {
            this.originalSpeed = value;
        }
    }

    /// <summary>
    /// The getter adds the animation's CurrentDeg offset but the setter stores the raw value, so
    /// reading back after a write differs whenever that offset is nonzero.
    /// </summary>
    public float Degree
    {
        get
        {
            return this.degree + this.gAnim.CurrentDeg;
        }
        set
        {
            this.degree = value;
        }
    }

    /// <summary>
    /// Sprite and happy-head frames are indexed by the enum value, so the color order must match
    /// their frame order.
    /// </summary>
    public SpiderColor Color
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = value;
            this.happyHead.CurrentFrame = (int)this.color;
            this.sprite.CurrentFrame = (int)this.color;
        }
    }

    /// <summary>
    /// A color that doesn't match the line, outside rainbow mode, is a sad exit; anything else is a
    /// happy exit. Nothing happens while the final minigame is ending.
    /// </summary>
    protected override void ReachedEnd()
    {
        if (GameController.Main.minigames.IsFinalMinigameEnding)
        {
            return;
        }
        if (this.color != this.currentLine.LineColor && !this.isInRainbowMode)
        {
            // GoodSpiderBadExitSoundIndex alternates 1, 0, so the sound id alternates 27, 26.
            SharedManager.SoundManager.PlaySFXSound(26 + GoodSpider.GoodSpiderBadExitSoundIndex);
            GameController.Main.goodSadSpiders++;
            if (!GameController.Main.minigames.IsActive)
            {
                Gameplay.Main.ShowWrongSign(this.lineIndex);
                if (this.gift.Visible)
                {
                    GameController.Main.giftsWrong++;
                }
                if (this.champagne.Visible)
                {
                    GameController.Main.champagnesWrong++;
                }
                // In GOD mode the wrong sign and counters still apply, but there are no negative
                // points, wave flag or lost heart.
                if (!GUIHelper.GODMode)
                {
                    this.wrongLineIndex = this.lineIndex;
                    Timer.Main.Set(1f, new Lock.breakingFinished(this.FlyNegativePoints));
                    GameplayFlow.Main.CurrentWave.AGoodSpiderGoesWrong = true;
                    GameController.Main.hud.MinusHearts();
                }
            }
            else
            {
                GameController.Main.minigames.CurrentMiniGame.Fault(this.lineIndex, true);
                if (GameController.Main.minigames.CurrentMinigameType == MiniGameType.InitTutorials)
                {
                    Gameplay.Main.ShowWrongSign(this.lineIndex);
                }
            }
        }
        else
        {
            if (!this.gift.Visible && !this.champagne.Visible)
            {
                // The plain happy sound plays only when nothing is carried. Carried items get
                // their own delayed sounds below.
                SharedManager.SoundManager.PlaySFXSound(10 + GoodSpider.HappyExitIndex);
            }
            this.BeHappy();
            // BeHappy only sets targetSpeed, so this counts spiders that were already at maximum
            // speed on arrival.
            if (this.speed == Settings.Main.SpiderMaxSpeed && !GameController.Main.minigames.IsActive)
            {
                GameplayFlow.Main.CurrentWave.FastSpidersDone++;
            }
            GameController.Main.GoodHappySpiders++;
            if (GameController.Main.minigames.IsTutorials)
            {
                if (GameController.Main.minigames.tutorials.GoalIsReachSpiders)
                {
                    Gameplay.Main.ShowCorrectSign(this.lineIndex);
                }
                GameController.Main.hud.scoreboard.AddScore(10);
                return;
            }
            if (GameController.Main.minigames.IsActive && GameController.Main.minigames.CurrentMinigameType == MiniGameType.Candy)
            {
                return;
            }
            // Points add up. A spider carrying both items scores EachSpiderPoints + GiftPoints +
            // ChampagnePoints, and only the champagne sound plays, at 0.7 s.
            int eachSpiderPoints = SettingsPoints.Main.EachSpiderPoints;
            if (this.gift.Visible)
            {
                if (!this.champagne.Visible)
                {
                    Timer.Main.Set(0.25f, new Lock.breakingFinished(this.PlayGiftDeliveredSound));
                }
                GameController.Main.giftsDelivered++;
                eachSpiderPoints += SettingsPoints.Main.GiftPoints;
            }
            if (this.champagne.Visible)
            {
                Timer.Main.Set(0.7f, new Lock.breakingFinished(this.PlayChampagneDeliveredSound));
                GameController.Main.champagnesDelivered++;
                eachSpiderPoints += SettingsPoints.Main.ChampagnePoints;
            }
            Gameplay.Main.FlyScore(this.currentLine.GetScorePosition(), eachSpiderPoints);
        }
    }

    /// <summary>
    /// Wraps at 3, so it returns 1, 2, 0 and happy exits use sound ids 11, 12, 10 in turn.
    /// </summary>
    public static int HappyExitIndex
    {
        get
        {
            GoodSpider.happyExitIndex++;
            if (GoodSpider.happyExitIndex == 3)
            {
                GoodSpider.happyExitIndex = 0;
            }
            return GoodSpider.happyExitIndex;
        }
    }

    /// <summary>
    /// Wraps at 2, so it alternates 1 and 0.
    /// </summary>
    public static int GoodSpiderBadExitSoundIndex
    {
        get
        {
            GoodSpider.goodSpiderBadExitSoundIndex++;
            if (GoodSpider.goodSpiderBadExitSoundIndex == 2)
            {
                GoodSpider.goodSpiderBadExitSoundIndex = 0;
            }
            return GoodSpider.goodSpiderBadExitSoundIndex;
        }
    }

    public bool IsInRainbowMode
    {
        get
        {
            return this.isInRainbowMode;
        }
    }

    /// <summary>
    /// Empty override: good spiders ignore turn-around requests.
    /// </summary>
    public override void TurnAround(float wait, float targetSpeed)
    {
    }

    /// <summary>
    /// Crossfades to the rainbow body over 0.5 s with particle bursts. Painted raises speed to
    /// maximum when the fade ends. Rainbow mode starts at once, so any candy color matches, web
    /// hopping stops, and a mismatched exit is no longer penalized.
    /// </summary>
    public void ToRainBow()
    {
        this.rainbowBody.SetAlpha(0f);
        this.rainbowBody.Visible = true;
        this.gettingColored.Emit(40);
        this.gettingColored2.Emit(10);
        this.sprite.animator.FadeTo(0f, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing));
        this.rainbowBody.animator.FadeTo(1f, new ActionSetting(0.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, new Animator.HandleAnimatorEvent(this.Painted)));
        this.isInRainbowMode = true;
    }

    /// <summary>
    /// Sets speed directly, not through targetSpeed, so the change is immediate.
    /// </summary>
    public void SetToOriginalSpeed()
    {
        this.speed = this.originalSpeed;
    }

    /// <summary>
    /// Plays only the wind animation, without the push or any state change.
    /// </summary>
    public void SetWindAppearances()
    {
        this.gAnim.Wind();
    }
}
