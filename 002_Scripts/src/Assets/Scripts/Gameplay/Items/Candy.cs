/*
 * Runs a collectible candy that appears at a point on a web line and removes itself when eaten or
 * when Settings.Main.CandyDuration runs out. Start leaves it disabled until Activate places and
 * shows it. Deactivate, ForceDeactivate or Eated start removal, and the animator end handler
 * finishes it by parking the candy off-screen. The static fullHouses table records which of a
 * line's three houses hold a candy. Activate marks a house and the end handler frees it.
 */
using UnityEngine;

public class Candy : MonoBehaviour {

    [SerializeField]
    public ParticleEmitter particles;
    [SerializeField]
    public ParticleAnimator particleAnimator;
    [SerializeField]
    public BoxCollider myCollider;
    [SerializeField]
    public ASprite backlight;

    SpiderColor color;

    int posOnWeb;

    public SpiderColor CandyColor {
        get { return color; }
    }

    public int PosOnWeb {
        get { return posOnWeb; }
        set { posOnWeb = value; }
    }

    public FSprite sprite;
    public Transform myTransform;
    bool eaten;

    /// <summary>
    /// Per line, which of three houses hold a candy, indexed [lineIndex][houseNumber].
    /// </summary>
    public static bool[][] fullHouses = new bool[3][];

    Vector2 originalSize;

    bool paused;
    public Vector3 position {
        get { return myTransform.position; }
    }

    public bool Eaten {
        get { 
            return eaten;
        }
    }

    public Vector3 GetPosition() {
        return myTransform.position;
    }

    ActionSetting settings;
    ActionSetting settings2;

    float time;

    /// <summary>
    /// The spin is started and then frozen by disabling the animator, together with emission and
    /// Update, until Activate. originalSize is captured before Activate zeroes the size.
    /// </summary>
    void Start() {
        sprite.animator.RotateZTo(360f, new ActionSetting(1f, 0, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));
        originalSize = sprite.Size;

        bool state = false;
        particles.emit = state;
        sprite.animator.enabled = state;
        enabled = state;

        settings = new ActionSetting(0.6f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, null);
        settings2 = new ActionSetting(0.6f, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, Deactivate);
    }

    /// <summary>
    /// 0 after Activate, 1 after ItIsFirstSample, 2 after ItIsVolnerableNow.
    /// </summary>
    int firstSample;
    public int FirstSample {
        get { return firstSample; }
    }

    public void ItIsFirstSample() {
        firstSample = 1;
    }

    public void ItIsVolnerableNow() {
        firstSample = 2;
    }

    int lineIndex;
    public int LineIndex {
        get { return lineIndex; }
    }

    /// <summary>
    /// Keeps the candy's own z and picks the sprite frame from the color's enum value. It grows
    /// from zero to originalSize and fades the tinted backlight to 0.5 over 0.6 s.
    /// </summary>
    public void Activate(int lineIndex, Vector3 pos, SpiderColor c) {
        this.lineIndex = lineIndex;

        myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
        sprite.animator.enabled = enabled = true;
        eaten = isDeactiving = false;
        color = c;
        sprite.CurrentFrame = (int)c;

        time = 0;
        firstSample = 0;

        sprite.Visible = true;
        sprite.Size = Vector2.zero;                
        sprite.animator.ScaleTo(originalSize, settings);

        switch (color) {
            case SpiderColor.Red:
                backlight.SetColor(Color.red);
                break;
            case SpiderColor.Blue:
                backlight.SetColor(Color.blue);
                break;
            case SpiderColor.Yellow:
                backlight.SetColor(Color.yellow);
                break;
        }
        backlight.Visible = true;
        backlight.SetAlpha(0);
        backlight.animator.FadeTo(0.5f, settings);
        backlight.PlayAnim(0);

        // A houseNumber of -1 leaves fullHouses untouched.
        if (houseNumber != -1) {
            fullHouses[lineIndex][houseNumber] = true;
        }
    }

    private bool isDeactiving;
    public bool IsDeactiving {
        get { return isDeactiving; }
    }

    /// <summary>
    /// Timed-out removal: the shrink ends in the Deactivate handler, and the flow is notified. The
    /// isDeactiving guard makes repeat calls do nothing.
    /// </summary>
    public void Deactivate() {
        if (!isDeactiving) {
            backlight.Visible = false;
            force = false;
            isDeactiving = true;
            sprite.animator.ScaleTo(Vector2.zero, settings2);

            GameplayFlow.Main.InSceneItemDestroyed();
        }
    }

    /// <summary>
    /// Stops Update at once, skips the flow notification and sets force, so the candy minigame does
    /// not count it as escaped.
    /// </summary>
    public void ForceDeactivate() {
        if (!isDeactiving) {
            enabled = backlight.Visible = false;
            force = true;
            isDeactiving = true;

            sprite.animator.ScaleTo(Vector2.zero, settings2);
        }
    }

    bool force;

    void Deactivate(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            enabled = false;
            if (GameController.Main.minigames.IsActive
              && GameController.Main.minigames.CurrentMinigameType == MiniGameType.Candy
              && !force && !eaten) {
                GameController.Main.minigames.candyMinigame.CandyEscaped(myTransform.position);
            }
            // Parked far off-screen, not destroyed, so the same object can be activated again.
            myTransform.position = new Vector3(-2000f, 0, myTransform.position.z);

            sprite.animator.enabled = enabled = false;

            if (!eaten) {
                // Добавляем конфету, которая убежала
                GameController.Main.candyEscaped++;
            }

            if (houseNumber != -1) {
                fullHouses[lineIndex][houseNumber] = false;
            }
        }
    }

    int houseNumber;

    /// <summary>
    /// Uses PosOnWeb for the angle and keeps the current color, so SetRandomColor or SetColor
    /// should run first.
    /// </summary>
    public void SetNewRandomSettings(int lineIndex, int houseNumber) {
        this.houseNumber = houseNumber;
        float step = GetStep(lineIndex, PosOnWeb);
        Activate(lineIndex, (Vector3)currnetLine.GetPointOnCirlceArea(step), color);
    }

    public void SetSettingsForFirstOne() {
        houseNumber = 0;

        lineIndex = 1;
        currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];

        float step = 0f;

        if (GameController.Main.CurrentLevel.IsClockwise) {
            step = currnetLine.StartDegreeForItems - 6f;
        }
        else {
            step = currnetLine.StartDegreeForItems + 6f;
        }

        Activate(lineIndex, (Vector3)currnetLine.GetPointOnCirlceArea(step), color);
    }

    Line currnetLine;

    /// <summary>
    /// Returns the angle for slot posOnWeb. For example, StartDegree 0, FinishDegree 90, clockwise,
    /// MyFinishDegree 80 and WebMargin 3 give firstStep 45 and lastStep 90, so positions 0, 1 and 2
    /// map to 45, 67.5 and 90.
    /// </summary>
    private float GetStep(int lineIndex, int posOnWeb) {
        currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];
                
        float end = currnetLine.FinishDegree - currnetLine.StartDegree;
        end /= 2f;

        float firstStep = currnetLine.StartDegree + end;

        float lastStep = 0;
        if (currnetLine.IsClockwise) {
            lastStep = currnetLine.MyFinishDegree + 7f + Settings.Main.WebMargin;
        } else {
            lastStep = currnetLine.MyFinishDegree - 7f - Settings.Main.WebMargin;
        }

        float segment = lastStep - firstStep;
        segment /= 2f;

        return firstStep + segment * (posOnWeb);
    }

    public void SetRandomColor() {
        // The integer Range excludes its upper bound, so only values 0, 1 and 2 are picked.
        color = (SpiderColor)Random.Range(0, 3);
    }

    public void SetColor(SpiderColor c) {
        color = c;
    }

    /// <summary>
    /// Pause is caught on its edges: the first paused frame stops the sprite and backlight
    /// animation, and the first unpaused frame resumes them. The lifetime clock runs only while
    /// unpaused and not removing.
    /// </summary>
    void Update() {
        if (!paused && Gameplay.Main.Paused) {
            sprite.animator.enabled = false;
            backlight.StopAnim();
            paused = true;
            return;
        }

        if (paused && !Gameplay.Main.Paused) {
            sprite.animator.enabled = true;
            backlight.ResumeAnim();
            paused = false;
        }

        if (!paused && !isDeactiving) {
            time += Time.deltaTime;
            if (time >= Settings.Main.CandyDuration) {
                Deactivate();
            }
        }
    }

    /// <summary>
    /// Builds a five-step particle gradient from the color's two settings colors. For example, c[2]
    /// lies halfway between them, and alpha fades 1, 0.7, 0.5, 0.2, 0.
    /// </summary>
    public void Eated() {
        Color[] c = new Color[5];

        switch (color) {
            case SpiderColor.Red:
                c[0] = Settings.Main.Red1;
                c[4] = Settings.Main.Red2;
                break;
            case SpiderColor.Blue:
                c[0] = Settings.Main.Blue1;
                c[4] = Settings.Main.Blue2;
                break;
            case SpiderColor.Yellow:
                c[0] = Settings.Main.Yellow1;
                c[4] = Settings.Main.Yellow2;
                break;
        }

        c[1] = Color.Lerp(c[0], c[4], .25f);
        c[2] = Color.Lerp(c[0], c[4], .5f);
        c[3] = Color.Lerp(c[0], c[4], .75f);

        c[0].a = 1f; c[1].a = .7f; c[2].a = .5f; c[3].a = .2f; c[4].a = 0f;

        particleAnimator.colorAnimation = c;

        particles.Emit();

        sprite.Visible = backlight.Visible = false;

        GameController.Main.CandiesEated++;
        // Setting isDeactiving stops the lifetime clock and makes Deactivate do nothing. After 1 s
        // the end handler runs directly so particles can play before the candy is parked.
        eaten = isDeactiving = true;
        Timer.Main.Set(1f, DeactivateHelp);
    }

    void DeactivateHelp() {
        Deactivate(null, AnimatorEvent.Ended);
    }

    #region Help

    /// <summary>
    /// Свободен ли сектор. Возвращает индекс свободного сектора
    /// </summary>
    /// <param name="lineIndex">индекс линии</param>
    public static float GetFreeHouse(int lineIndex) {
        // Returns the first free house of three as a float, or -1 when all three are taken.
        for (int i = 0; i < 3; i++) {
            if (!fullHouses[lineIndex][i]) {
                return i;
            }
        }
        return -1f;
    }

    #endregion
}
