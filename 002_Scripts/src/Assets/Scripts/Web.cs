/*
 * A web strand spans two lines of the current level, with each end given as a line index and a
 * degree around that line. It is drawn as a straight sprite plus a RageSpline curve whose bend is
 * animated. Activate places it, resets its combo level and starts the bend animation. Update then
 * runs the overshoot-and-settle bend, a three-swing shake started by Shake, and a steady wobble
 * while Gameplay.Main.ItIsWind holds; the bend and the shake share the time and state fields. The
 * combo level drives particles, colour, score and achievements. The other queries tell a spider on
 * a given line where the opposite end is and where a jump lands.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts;

public class Web : MonoBehaviour {
    public int WebID { get; set; }

    static int currentWebID = 0;
    public static int CurrentWebID {
        get {
            // Reading pre-increments, so each read hands out a new id; after setting it to 0, the
            // next read returns 1.
            return ++currentWebID;
        }

        set {
            currentWebID = value;
        }
    }

    public WebParticles webParticle;

    public NSpriteBase webLeft, webRight;
    public Transform webLeftTransform, webRightTransform;

    public Transform spriteTransform, myTransform;
    public NSprite sprite;

    public Vector2 firstPoint, secondPoint;

    public RageSpline curve;
    public Transform curveTransform;
    public GameObject curveGameObject;

    public int firstLineIndex, secondLineIndex;
    public float firstDegree, secondDegree;
    Vector3 defaultPos;

    int level = 0;
    float activateTime;
    bool uselessWeb;

    public Spider LastSpider { get; set; }

    /// <summary>
    /// Temporarily if push a item back for some reason and want to create again at same time this property must set to false
    /// </summary>
    bool noThunder;

    bool reachedMaxCombo;

    public bool IsActive {
        get {
            // Tied to the component's enabled flag, so Unity calls Update only while the web is
            // active; Start turns it off until Activate.
            return enabled;
        }

        set {
            enabled = value;
        }
    }

    void Start() {
        defaultPos = myTransform.position;
        IsActive = false;
    }

    /// <summary>
    /// Returns false if line not on web
    /// </summary>
    /// <param name="lineIndex">Line index which will controlled</param>
    /// <returns>if line not on web returns false</returns>
    public bool IsInLine(int lineIndex) {
        return (firstLineIndex == lineIndex || secondLineIndex == lineIndex);
    }

    /// <summary>
    /// True when this web's end degree on lineIndex lies between lastDeg and currentDeg inclusive,
    /// in either order. For example, firstDegree 45 with 50 then 40 gives true. A line not on the
    /// web gives false.
    /// </summary>
    public bool IsInRange(int lineIndex, float lastDeg, float currentDeg) {
        float min = Mathf.Min(lastDeg, currentDeg);
        float max = Mathf.Max(lastDeg, currentDeg);
        if (lineIndex == firstLineIndex)
            return min <= firstDegree && max >= firstDegree;
        else if (lineIndex == secondLineIndex)
            return min <= secondDegree && max >= secondDegree;
        return false;
    }

    /// <summary>
    /// Returns -1 if line not on web
    /// </summary>
    /// <param name="lineIndex">Line index which will controlled</param>
    /// <returns>if line not on web returns -1</returns>
    public float DegreeOnLine(int lineIndex) {
        if (lineIndex == firstLineIndex)
            return firstDegree;
        else if (lineIndex == secondLineIndex)
            return secondDegree;
        return -1;
    }

    public int LevelOfCombo { get { return level; } }

    /// <summary>
    /// Each set clamps to 0..MaxCombo and then refreshes particles, colour and alpha, so
    /// ResetLevel's set redraws too.
    /// </summary>
    int Level {
        get { return level; }
        set {
            level = value;
            if (level >= SettingsPoints.Main.MaxCombo) {

                if(!noThunder) {
                    // Thunder needs max combo within a number of seconds after Activate equal to
                    // the MaxCombo value itself.
                    if (Time.time - activateTime <= SettingsPoints.Main.MaxCombo)
                        GameController.Main.UnlockAchivement(AchievementIDs.Thunder);
                }

                // The wave and game counters count each activation once, however often the level
                // hits the cap.
                if (!reachedMaxCombo) {
                    GameplayFlow.Main.CurrentWave.WebsWithMaxCombo++;
                    GameController.Main.WebsReachedToMaxCombo++;
                    reachedMaxCombo = true;
                }

                level = SettingsPoints.Main.MaxCombo;
            } 
            if (level < 0) level = 0;


            Color c = webParticle.SetLevel(level);
            webParticle.SetPosition(CenterPoint);
            sprite.SetColor(c);
            curve.outlineColor1 = c;
            curve.RefreshMesh();

            sprite.SetAlpha(0.7f);
        }
    }

    public Vector3 GetNormal(float t) {
        return curve.GetNormal(t);
    }

    public void MaxComboLevel() {
        // Clearing uselessWeb counts the web as used even when a minigame or wave 0 keeps the
        // level from rising.
        uselessWeb = false;
        if (!GameController.Main.minigames.IsActive && GameplayFlow.Main.Wave > 0) Level = SettingsPoints.Main.MaxCombo;
    }

    public void IncreaseLevel() {
        uselessWeb = false;
        // Combos only count from wave ComboIntroLevel on, and never during a minigame.
        if(!GameController.Main.minigames.IsActive && GameplayFlow.Main.Wave >= SettingsLevels.Main.ComboIntroLevel)
            Level++;
    }

    public void ResetLevel() {
        Level = 0;
        webParticle.SetDegree(firstDegree);
    }

    public void Activate(int firstLineIndex, int secondLineIndex, float firstDegree, float secondDegree) {
        Activate(firstLineIndex, secondLineIndex, firstDegree, secondDegree, false);
    }

    public void Activate(int firstLineIndex, int secondLineIndex, float firstDegree, float secondDegree, bool noThunder) {
        reachedMaxCombo = false;
        this.noThunder = noThunder;
        // Start of the Thunder window checked in Level.
        activateTime = Time.time;
        uselessWeb = true;

        WebID = CurrentWebID;

        this.firstLineIndex = firstLineIndex;
        this.secondLineIndex = secondLineIndex;

        this.firstDegree = firstDegree;
        this.secondDegree = secondDegree;

        Line lineFirst = CameraMover.Main.CurrentLevel.lines[firstLineIndex];
        Line lineSecond = CameraMover.Main.CurrentLevel.lines[secondLineIndex];

        myTransform.rotation = Quaternion.AngleAxis(firstDegree, Vector3.forward);

        Vector2 pFirst = lineFirst.GetPointOnCirlceArea(firstDegree), pSec = lineSecond.GetPointOnCirlceArea(secondDegree);

        // The anchor side follows index order, so the sprite grows from the first point toward the
        // second with its width set to the distance between them.
        sprite.Anchor = firstLineIndex < secondLineIndex ? AnchorPoint.MiddleLeft : AnchorPoint.MiddleRight;
        myTransform.position = new Vector3(pFirst.x, pFirst.y, myTransform.position.z);
        sprite.Size = new Vector2((pFirst - pSec).magnitude, sprite.Size.y);

        firstPoint = lineFirst.GetPointOnCirlceArea(firstDegree);
        secondPoint = lineSecond.GetPointOnCirlceArea(secondDegree);

        webLeftTransform.position = new Vector3(pFirst.x, firstPoint.y, webLeftTransform.position.z);
        webRightTransform.position = new Vector3(secondPoint.x, secondPoint.y, webRightTransform.position.z);

        webRightTransform.rotation = Quaternion.AngleAxis(secondDegree, Vector3.zero);
        
        if (firstLineIndex < secondLineIndex) {
            webLeftTransform.rotation = Quaternion.AngleAxis(firstDegree + 270, Vector3.forward);
            webRightTransform.rotation = Quaternion.AngleAxis(firstDegree + 98, Vector3.forward);
        }
        else {
            webRightTransform.rotation = Quaternion.AngleAxis(firstDegree + 270, Vector3.forward);
            webLeftTransform.rotation = Quaternion.AngleAxis(firstDegree + 98, Vector3.forward);
        }

        webParticle.Clear();
        // ResetLevel moves the particles to CenterPoint, then SetLength replaces their local
        // position with half the length, so this order decides where they sit.
        ResetLevel();
        webParticle.SetLength(sprite.Size.x, firstLineIndex < secondLineIndex);

        GameController.Main.websUsed++;

        // A spider whose last web was this one is told to forget it, since the web now stands
        // somewhere new.
        if (LastSpider != null && LastSpider.lastWeb == this) LastSpider.SetLastWebNull();

        IsActive = true;

        Vector2 curvePos = (firstPoint + secondPoint) / 2;
        curveTransform.position = new Vector3(curvePos.x, curvePos.y, curveTransform.position.z);
        // Drawn straight first; CurveAnimation then bends it from 0 to WebCurveDegree.
        DrawCurve(0);

        curveGameObject.SetActiveRecursively(true);
        CurveAnimation(0, Settings.Main.WebCurveDegree);
    }

    public Vector3 GetPosition(float t) {
        return curve.spline.GetPoint(t) + curveTransform.position;
    }

    void DrawCurve(float degree) {
        // The handles are half the chord long, set at the chord direction minus and plus degree.
        // For example, a 200-long chord along +x with degree 30 gives (86.6,-50) and (86.6,50).
        float lineLength = (secondPoint - firstPoint).magnitude;
        float half = lineLength / 2;

        float midDegree = MathHelper.ToDegrees(Mathf.Atan2((secondPoint.y - firstPoint.y), (secondPoint.x - firstPoint.x)));
        
        float midDeg = midDegree - degree;
        float r1x = Mathf.Cos(MathHelper.ToRadians(midDeg)) * half;
        float r1y = Mathf.Sin(MathHelper.ToRadians(midDeg)) * half;

        midDeg = midDegree + degree;
        float r2x = Mathf.Cos(MathHelper.ToRadians(midDeg)) * half;
        float r2y = Mathf.Sin(MathHelper.ToRadians(midDeg)) * half;

        // When the first point lies right of the second, the handles swap, so each handle goes
        // with the left or right end rather than with first or second.
        if (firstPoint.x <= secondPoint.x) {
            curve.SetPointWorldSpace(0, firstPoint, new Vector3(r1x, r1y));
            curve.SetPointWorldSpace(1, secondPoint, new Vector3(r2x, r2y));
        }
        else {
            curve.SetPointWorldSpace(0, firstPoint, new Vector3(r2x, r2y));
            curve.SetPointWorldSpace(1, secondPoint, new Vector3(r1x, r1y));
        }

        curve.RefreshMesh();
    }

    /// <summary>
    /// Flag which of Update's animations is running.
    /// </summary>
    bool DegreeAnimation = false, Shaking = false;

    float startDegree, finishDegree, shakingDuration, targetDegree, diff, curveDegree, swingStartDegree;

    float time;
    int state;

    void CurveAnimation(float startDegree, float finishDegree) {
        // A span under 0.5, including a negative one, snaps straight to finishDegree with no
        // animation.
        if (finishDegree - startDegree < 0.5f) {
            DrawCurve(finishDegree);
            return;
        }

        this.startDegree = curveDegree = startDegree;
        this.finishDegree = finishDegree;

        diff = finishDegree - startDegree;

        // The overshoot target is finish plus a fifth of the span. For example, 0 to 30 aims at
        // 36, and spans over 20 use the longer durations of 0.4 and 0.2 seconds.
        targetDegree = finishDegree + diff / 5;

        if (diff > 20)
            durations = new float[] { 0.4f, 0.20f };
        else
            durations = new float[] { 0.2f, 0.15f };

        state = 0;
        time = 0;
        Shaking = false;
        DegreeAnimation = true;
    }

    public void Deactivate() {
        // uselessWeb stays true from Activate unless IncreaseLevel or MaxComboLevel ran.
        if (uselessWeb) GameController.Main.uselessWebs++;

        ResetLevel();
        IsActive = sprite.Visible = false;
        curveGameObject.SetActiveRecursively(false);
        myTransform.position = defaultPos;
    }

    /// <summary>
    /// Returns -1 if line not on web
    /// </summary>
    /// <param name="lineIndex">Line index which will controlled</param>
    /// <returns>if line not on web returns -1</returns>
    public float TargetDegree(int lineIndex) {
        if (lineIndex == firstLineIndex) return secondDegree;
        else if (lineIndex == secondLineIndex) return firstDegree;
        return -1;
    }

    /// <summary>
    /// Returns -1 if line not on web
    /// </summary>
    /// <param name="lineIndex">Line index which will controlled</param>
    /// <returns>if line not on web returns -1</returns>
    public int TargetLine(int lineIndex) {
        if (lineIndex == firstLineIndex) return secondLineIndex;
        else if (lineIndex == secondLineIndex) return firstLineIndex;
        return -1;
    }

    /// <summary>
    /// Compare the degrees
    /// </summary>
    /// <param name="lineIndex">line index which will be controled</param>
    /// <returns>Returns true if second line is lower than first line</returns>
    public bool ToBottom(int lineIndex) {
        // True when the other end's line index is larger than lineIndex; any line not on the web
        // throws.
        if (lineIndex == firstLineIndex) {
            if (firstLineIndex < secondLineIndex) return true;
            return false;
        }
        else if (lineIndex == secondLineIndex) {
            if (secondLineIndex < firstLineIndex) return true;
            return false;
        }

        throw new Exception("wrong line index");
    }

    public void GetJumpingPoint(int lineIndex, out Vector2 jumpingPoint, out Vector2 endPoint) {
        // From the first line the spider leaves at spline position 0.1 and ends at 0.4; for any
        // other index the two are swapped.
        Vector2 goingPoint = GetPosition(0.1f);
        Vector2 landingPoint = GetPosition(0.4f);

        if (lineIndex == firstLineIndex) {
            jumpingPoint = goingPoint;
            endPoint = landingPoint;
        }
        else if (lineIndex == secondLineIndex) {
            jumpingPoint = landingPoint;
            endPoint = goingPoint;
        }
        else {
            jumpingPoint = landingPoint;
            endPoint = goingPoint;
        }
    }

    /// <summary>
    /// Returns degree of landing point
    /// </summary>
    /// <param name="lineIndex">LineIndex of current line</param>
    /// <returns>Returns degree of landing point</returns>
    public float GetLandingPoint(int lineIndex, out Vector2 landingPoint) {
        float degree = GetLandingPoint(lineIndex);
        // Any index other than firstLineIndex is treated as the second line, so the point is taken
        // on the first line.
        landingPoint = CameraMover.Main.CurrentLevel.lines[lineIndex == firstLineIndex ? secondLineIndex : firstLineIndex].GetPointOnCirlceArea(degree);
        return degree;
    }

    public float GetLandingPoint(int lineIndex) {
        float deg = 0;
        Line targetLine;
        if (lineIndex == firstLineIndex) {
            targetLine = GameController.Main.CurrentLevel.lines[secondLineIndex];
            // The landing moves FreeSpaceAfterJumpDegree along the target line, backward when that
            // line is clockwise. For example, secondDegree 90 with a space of 10 on a clockwise
            // line gives 80.
            deg = secondDegree + (targetLine.IsClockwise ? -Settings.Main.FreeSpaceAfterJumpDegree : Settings.Main.FreeSpaceAfterJumpDegree);
        }
        else {
            targetLine = GameController.Main.CurrentLevel.lines[firstLineIndex];
            deg = firstDegree + (targetLine.IsClockwise ? -Settings.Main.FreeSpaceAfterJumpDegree : Settings.Main.FreeSpaceAfterJumpDegree);
        }

        return deg;
    }

    public float CalculateTargetDegree(Vector3 myPos, int lineIndex) {
        Vector2 nextPos = Vector2.zero;
        if (lineIndex == firstLineIndex)
            nextPos = CameraMover.Main.CurrentLevel.lines[secondLineIndex].GetPointOnCirlceArea(secondDegree);
        else
            nextPos = CameraMover.Main.CurrentLevel.lines[firstLineIndex].GetPointOnCirlceArea(firstDegree);

        // Angle from myPos to the opposite end's point.
        return MathHelper.AngleBetween(myPos, nextPos, true);
    }

    public bool Intersects(Vector2 lastP, Vector2 thisP, out Vector2 intersection) {
        intersection = Vector2.zero;
        // Tests against the straight chord between firstPoint and secondPoint, not the bent curve.
        return MathHelper.DoLinesIntersect(lastP, thisP, firstPoint, secondPoint, ref intersection);
    }

    public Vector2 CenterPoint {
        get {
            return GetPosition(0.25f);
        }
    }

    public void FlyScore() {
        if (level > 0) {
            // For example, ComboUnit 10 at level 3 flies 30 points; level 0 flies nothing.
            int score = SettingsPoints.Main.ComboUnit * (level);
            Gameplay.Main.FlyScore(CenterPoint, score, string.Empty);
        }
    }

    #region " shaking effect"
    /// <summary>
    /// Per-phase durations of the bend animation, indexed by state 0 and 1.
    /// </summary>
    float[] durations;

    float shakingStartDegree;
    float shakingAmount, shakingDifference;
    bool shakingDown;

    bool lastItIsWind;
    float windDuration;

    void Update() {
        // While paused nothing advances, the shared time included.
        if (GameController.Main.PausedByUser) return;

        if (DegreeAnimation) {
            time += Time.deltaTime;
            float percentage = time / durations[state];
            // Wind cancels the bend: the degree jumps to finishDegree and WindStarted takes over
            // from there.
            if (Gameplay.Main.ItIsWind) {
                curveDegree = finishDegree;
                WindStarted();
                DegreeAnimation = false;
            }

            float factor = 0;
            switch (state) {
                case 0:
                    factor = ease_flow(EaseMode.CubicIn, percentage);
                    // Phase 0 eases in from 0 to the overshoot targetDegree; phase 1 eases out
                    // from there to a new, lower targetDegree.
                    curveDegree = factor * targetDegree;
                    break;
                case 1:
                    factor = 1 - ease_flow(EaseMode.CubicOut, percentage);
                    curveDegree = targetDegree - factor * diff;
                    break;
            }

            DrawCurve(curveDegree);

            if (percentage >= 1) {
                if (state == 0) {
                    swingStartDegree = curveDegree;
                    // The second target undershoots by a fifth of the first swing. In the 0-to-30
                    // example it is 30 - 36/5 = 22.8, with diff -13.2.
                    targetDegree = finishDegree - (targetDegree - startDegree) / 5;
                    diff = targetDegree - curveDegree;
                }
                else {
                    DegreeAnimation = false;
                    // Re-entering CurveAnimation starts a smaller overshoot from the current
                    // degree, or snaps when less than 0.5 short. For example, 22.8 to 30 next aims
                    // at 31.44 with the shorter durations.
                    CurveAnimation(curveDegree, finishDegree);
                }
                time = 0;
                state++;
            }
        }

        if (Shaking) {
            time += Time.deltaTime;
            float percentage = time / shakingDuration;
            switch (state) {
                case 1:
                    // Three swings: up by the amount, down by 1.5 times it, then up by 0.75 times
                    // it. For example, amount 4 from 10 goes 10, 14, 8, 11, and then back to 10.
                    curveDegree = swingStartDegree + percentage * shakingDifference;
                    break;
                case 2:
                    curveDegree = swingStartDegree - percentage * shakingDifference;
                    break;
                case 3:
                    curveDegree = swingStartDegree + percentage * shakingDifference;
                    break;
            }

            DrawCurve(curveDegree);

            if (percentage >= 1) {
                if (state == 1) {
                    swingStartDegree = curveDegree;
                    shakingDifference = shakingAmount * 1.5f;
                }
                else if (state == 2) {
                    swingStartDegree = curveDegree;
                    shakingDifference = shakingAmount * 0.75f;
                }
                else {
                    DrawCurve(shakingStartDegree);
                    Shaking = false;
                }
                // Phase k uses shakeDurations[k-1]; if the array is shorter, 0.1 seconds is used
                // instead.
                try {
                    shakingDuration = Gameplay.Main.shakeDurations[state];
                }
                catch (IndexOutOfRangeException) {
                    shakingDuration = 0.1f;
                }
                time = 0;
                state++;
            }
        }

        if(Gameplay.Main.ItIsWind) {
            time += Time.deltaTime;
            // The wind wobble switches every 0.1 seconds between sweeping up and sweeping down
            // from swingStartDegree, by up to shakingDifference.
            float percentage = time / 0.1f;
            if(windGoesUp)
                curveDegree = swingStartDegree + percentage * shakingDifference;
            else
                curveDegree = swingStartDegree - percentage * shakingDifference;


            DrawCurve(curveDegree);

            if(percentage >= 1) {
                windGoesUp = !windGoesUp;
                time = 0;
            }

            lastItIsWind = true;
        }else if(lastItIsWind) {
            lastItIsWind = false;
            DrawCurve(shakingStartDegree);
        }

    }
    bool windGoesUp = false;
    public void WindStarted() {
        windGoesUp = true;
        // shakingStartDegree keeps the resting degree to restore after wind; the wind swings are 5
        // degrees.
        shakingStartDegree = swingStartDegree = curveDegree;
        shakingDifference = 5;
    }


    public void Shake(float amount) {
        // A shake never interrupts the bend animation, another shake or wind; amounts under 1 only
        // redraw.
        if (DegreeAnimation || Shaking || Gameplay.Main.ItIsWind) return;
        if (amount < 1) {
            DrawCurve(curveDegree);
            return;
        }
        // Shakes start from the resting WebCurveDegree, not from the current bend.
        curveDegree = Settings.Main.WebCurveDegree;

        shakingStartDegree = swingStartDegree = curveDegree;
        time = 0;
        targetDegree = curveDegree + amount;
        shakingAmount = shakingDifference = amount;
        shakingDuration = Gameplay.Main.shakeDurations[0];
        state = 1;
        Shaking = true;
    }

    #endregion

    /// <summary>
    /// Set in Activate to the distance between the two ends.
    /// </summary>
    public float Length { get { return sprite.Size.x; } }

    public float ease_flow(EaseMode ActionEase, float flow) {
        switch (ActionEase) {
            case EaseMode.CubicInOut:
                // CubicInOut gives 4f³ below 0.5 and 4(f-1)³+1 above; for example, 0.75 gives
                // 0.9375. Unlisted modes are linear.
                return flow * 2.0f < 1.0f ? (flow * flow * flow * 4.0f) : (((((flow - 1.0f) * (flow - 1.0f) * (flow - 1.0f)) * 8.0f) + 1.0f) / 2.0f) + 0.5f;
            case EaseMode.CubicIn:
                return flow * flow * flow;
            case EaseMode.CubicOut:
                return ((flow - 1.0f) * (flow - 1.0f) * (flow - 1.0f)) + 1.0f;
            default: return flow;
        }
    }

    public float Distance(int lineIndex, float deg) {
        // Any index other than firstLineIndex is measured against secondDegree.
        if (lineIndex == firstLineIndex)
            return Math.Abs(firstDegree - deg);

        return Math.Abs(secondDegree - deg);
    }
}
