/*
 * A touchable star for the melody minigame that travels along one of the level's lines, from its
 * finish degree toward its start. SetNewRandomSetting places it and adds it to InSceneStars. A
 * touch shrinks it away, scores when its speed is positive and plays the next melody. If it passes
 * the start without a touch, it reports a fault on its line. Both outcomes lower InSceneStars.
 */
using UnityEngine;

public class SoundStar : MonoBehaviour {
    public Transform myTransform;
    public NSpriteBase sprite;
    public StarType type;
    /// <summary>
    /// Step size in degrees per second, shared by every star and SoundBomb.
    /// </summary>
    public static float Speed;
    /// <summary>
    /// Counts stars that have been set up and not yet touched or escaped.
    /// </summary>
    public static int InSceneStars = 0;

    private bool isVolenurable;
    public NSpriteBase MySprite {
        get { return sprite; }
    }
    public bool IsVolenurable {
        get { return isVolenurable; }
        set { isVolenurable = value; }
    }
    private Vector3 defaultPos;
    private int lineIndex;
    private float degree;
    private float speed;
    private Vector2 originalSize;
    private int melodyIndex;

    // Use this for initialization
    void Start() {
        originalSize = sprite.Size;
        SharedManager.TouchManager.RegisterColliderListener(Touched, GetComponent<BoxCollider>());
        defaultPos = myTransform.position;
        enabled = false;
    }

    /// <summary>
    /// Animator-callback form, so the end of a shrink can deactivate the star.
    /// </summary>
    private void Deactivate(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) Deactivate();
    }

    public void Deactivate() {
        myTransform.position = defaultPos;
        enabled = touchable = false;
    }

    private bool touchable = true;
    private void Touched(TouchColliderEvent ev, TouchData t) {
        // Ignored once touched, when not vulnerable, or while Gameplay.Main.ThingsTouched is set.
        if (!touchable || !IsVolenurable || Gameplay.Main.ThingsTouched) return;

        if (ev == TouchColliderEvent.Touched) {
            Gameplay.Main.ItemTouched();
            // Clearing touchable at once blocks further touches and stops Update from moving the
            // star during the 0.2 second shrink.
            touchable = false;
            sprite.animator.ScaleTo(Vector2.zero, new ActionSetting(0.2f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, Deactivate));
            --InSceneStars;
            if (speed > 0) Gameplay.Main.FlyScore(myTransform.position, SettingsPoints.Main.MelodyPoints);
            GameController.Main.minigames.starsMinigame.PlayNextMelody(melodyIndex);
        }
    }

    public void SetNewRandomSetting() {
        int lineIndex = UnityEngine.Random.Range(0, 3);
        SetNewRandomSetting(lineIndex);
    }

    public void SetNewRandomSetting(int lineIndex) {
        float speed = UnityEngine.Random.Range(1f, 5f);
        // Melody 0 is used when no melody is given.
        SetNewRandomSetting(lineIndex, speed, 0);
    }

    public void SetNewRandomSetting(int lineIndex, float speed, int melody) {
        melodyIndex = melody;
        isVolenurable = true;
        this.lineIndex = lineIndex;
        this.speed = speed;
        degree = GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree;
        SetPlace();
        ++InSceneStars;
        sprite.Size = originalSize;
        enabled = touchable = true;
    }

    private bool paused;
    // Update is called once per frame
    void Update() {
        if (Gameplay.Main.Paused) {
            if (!paused) {
                paused = true;
            } return;
        } else {
            if (paused) paused = false;
        }

        if (!touchable) return;

        float change = 0;

        if (speed != 0) {
            change = Speed * Time.deltaTime;

            if (GameController.Main.CurrentLevel.lines[lineIndex].IsClockwise) {
                degree += change;
                if (degree > GameController.Main.CurrentLevel.lines[lineIndex].StartDegree + 3) {
                    // Deactivate is called directly, so an escaping star disappears without the
                    // shrink.
                    Deactivate();
                    --InSceneStars;
                    GameController.Main.minigames.CurrentMiniGame.Fault(lineIndex, false);
                    return;
                }
            } else {
                degree -= change;
                if (degree < GameController.Main.CurrentLevel.lines[lineIndex].StartDegree - 3) {
                    Deactivate();
                    --InSceneStars;
                    GameController.Main.minigames.CurrentMiniGame.Fault(lineIndex, false);
                    return;
                }
            }

            SetPlace();
        }
    }

    private void SetPlace() {
        Vector2 p = GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(degree);
        myTransform.position = new Vector3(p.x, p.y, myTransform.position.z);
    }

    /// <summary>
    /// Shrinks after wait, then deactivates through the animator callback. Touchable is cleared at
    /// once, so the star stops moving and ignores touches.
    /// </summary>
    public void Die(float wait) {
        touchable = false;
        sprite.animator.ScaleTo(Vector2.zero, wait, new ActionSetting(0.2f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, Deactivate));
    }
}
