/*
 * A touchable minigame bomb that travels along one of the current level's lines, from its finish
 * degree toward its start. SetNewRandomSetting places it and turns on Update and the particles.
 * Update moves it each unpaused frame at the shared SoundStar.Speed and deactivates it once it
 * passes the start. A touch triggers the flash, the explosion and the stars minigame's Boom, then
 * deactivates it.
 */
using UnityEngine;

public class SoundBomb : MonoBehaviour {
    public ParticleEmitter particles;
    private Transform myTransform;
    public Transform MyTransform {
        get { return myTransform; }
    }
    private NSpriteBase sprite;
    public NSpriteBase MySprite {
        get { return sprite; }
    }
    private bool isVolenurable;
    public bool IsVolenurable {
        get { return isVolenurable; }
        set { isVolenurable = value; }
    }
    private Vector3 defaultPos;
    private int lineIndex;
    private float degree;
    private float speed;
    private Vector2 originalSize;

    // Use this for initialization
    void Start() {
        myTransform = transform;
        sprite = GetComponent<NSprite>();
        originalSize = sprite.Size;
        SharedManager.TouchManager.RegisterColliderListener(Touched, GetComponent<BoxCollider>());
        defaultPos = myTransform.position;
        enabled = particles.emit = false;
    }

    public void Deactivate() {
        myTransform.position = defaultPos;
        // Clearing touchable ignores later touches and stops movement until SetNewRandomSetting
        // restores it.
        enabled = touchable = particles.emit = false;
    }

    private bool touchable = true;
    private void Touched(TouchColliderEvent ev, TouchData t) {
        if (!touchable || !IsVolenurable) return;

        if (ev == TouchColliderEvent.Touched) {
            touchable = false;
            Gameplay.Main.Flash();
            Gameplay.Main.Boom(myTransform.position);
            GameController.Main.minigames.starsMinigame.Boom();
            Deactivate();
        }
    }

    public void SetNewRandomSetting() {
        int lineIndex = UnityEngine.Random.Range(0, 3);

        SetNewRandomSetting(lineIndex);
    }

    public void SetNewRandomSetting(int lineIndex) {
        float speed = UnityEngine.Random.Range(1f, 5f);
        SetNewRandomSetting(lineIndex, speed);
    }

    public void SetNewRandomSetting(int lineIndex, float speed) {
        isVolenurable = true;
        this.lineIndex = lineIndex;
        this.speed = speed;
        degree = GameController.Main.CurrentLevel.lines[lineIndex].FinishDegree;
        SetPlace();
        sprite.Size = originalSize;
        enabled = touchable = particles.emit = true;
    }

    private bool paused;
    // Update is called once per frame
    void Update() {
        // While paused, Update returns before moving; the paused flag only records the state.
        if (Gameplay.Main.Paused) {
            if (!paused) {
                paused = true;
            } return;
        } else {
            if (paused) paused = false;
        }

        if (!touchable) return;

        float change = 0;

        // The stored speed only decides whether the bomb moves; the step itself uses the static
        // SoundStar.Speed.
        if (speed != 0) {
            change = SoundStar.Speed * Time.deltaTime;

            if (GameController.Main.CurrentLevel.lines[lineIndex].IsClockwise) {
                degree += change;
                // On clockwise lines the degree rises and the bomb leaves 3 degrees past the
                // start; otherwise the degree falls and it leaves 3 degrees below the start.
                if (degree > GameController.Main.CurrentLevel.lines[lineIndex].StartDegree + 3) {
                    Deactivate();
                    return;
                }
            } else {
                degree -= change;
                if (degree < GameController.Main.CurrentLevel.lines[lineIndex].StartDegree - 3) {
                    Deactivate();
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
}
