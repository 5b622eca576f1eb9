using UnityEngine;

public class Leaf : MonoBehaviour {
    public FSprite sprite;
    public Transform myTransform;
    private float distanceGrow;
    private float rotateDuration;
    private float degree;
    private float speed;
    private float distance;
    /// <summary>
    /// Shared by all leaves and flipped on each setup, so consecutive leaves alternate between
    /// inside and outside the line.
    /// </summary>
    private static bool inside;
    private CirclePointState state;
    private bool increaseDegrees;
    private Line targetLine;
    private Quaternion q;
    private Vector3 defaultLocalPos;
    private bool isDot;

    public bool IsActive {
        get { return enabled; }
    }
    public bool IsDot {
        get { return isDot; }
    }

    private bool lastPaused;

    // Use this for initialization
    void Start() {
        defaultLocalPos = myTransform.localPosition;
        enabled = false;
    }

    public void SetNewRandomSettings(bool isDot) {
        SetNewRandomSettings(isDot, -1);
    }

    public void SetNewRandomSettings(bool isDot, float duration) {
        this.isDot = isDot;
        // One random value drives colour, growth, spin time, speed and starting distance. With
        // rand 0.5, a plain leaf gets growth 3, spin time 4, speed 22.5 and distance 40.
        float rand = UnityEngine.Random.value;
        if (!isDot) {
            int frame = UnityEngine.Random.Range(0, sprite.FrameRects.Length);
            // Frame 4 is kept for dots, so a random 4 becomes 5.
            if (frame == 4) frame = 5;
            sprite.CurrentFrame = frame; 
            sprite.Size *= UnityEngine.Random.Range(0.3f, 0.7f);
        } else {
            sprite.CurrentFrame = 4;
            sprite.Size = new Vector2(10,10);
        }

        sprite.SetColor(Color.Lerp(Settings.Main.LeafColor[0],Settings.Main.LeafColor[1], rand));
        distanceGrow = rand * 6f;
        state = inside ? CirclePointState.Inside : CirclePointState.Outside;
        inside = !inside;
        rotateDuration = rand * 2+3;
        // A duration of -1 means none was given, so the speed is random. Otherwise the added 13
        // matches the 3-degree start offset plus the 10-degree end margin. A line length of 167
        // with duration 10 gives 18 degrees per second.
        if (duration == -1) {
            if (!IsDot) speed = rand * 15 + 15;
            else speed = rand * 30 + 30;
        } else speed = (GameController.Main.CurrentLevel.lines[1].Length + 13) / duration; 
        distance = rand * 60 + 10;
        increaseDegrees = GameController.Main.CurrentLevel.IsClockwise;
        targetLine = GameController.Main.CurrentLevel.lines[1];
        myTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        sprite.animator.RotateZTo(360, new ActionSetting(rotateDuration, -1, false, EaseMode.Linear, AnimatorEndAct.Nothing));
        // Starts 3 degrees before the finish, on the side the leaf moves away from.
        if (increaseDegrees) degree = targetLine.FinishDegree - 3; else degree = targetLine.FinishDegree + 3;
        enabled = true;
    }

    public void Deactivate() {
        myTransform.localPosition = defaultLocalPos;
        sprite.animator.StopRotate();
        enabled = false;
    }

    void Update() {
        // The animator is switched off on the first paused frame; later paused frames return at
        // once.
        if (GameController.Main.PausedByUser) {
            if (!lastPaused) { sprite.animator.enabled = false; lastPaused = true; } else return;
        }
        if (!GameController.Main.PausedByUser && lastPaused) {
            sprite.animator.enabled = true; lastPaused = false;
        }
        if (increaseDegrees) {
            degree += Time.deltaTime * speed;
            if (degree >= targetLine.StartDegree + 10) { Deactivate(); return; }
        } else {
            degree -= Time.deltaTime * speed;
            if (degree <= targetLine.StartDegree - 10) { Deactivate(); return; }
        }
        // Growth is added once per frame and is not scaled by frame time.
        distance += distanceGrow;
        Vector2 p = targetLine.GetPoint(degree, distance, state);
        myTransform.position = new Vector3(p.x, p.y, myTransform.position.z);
    }
}
