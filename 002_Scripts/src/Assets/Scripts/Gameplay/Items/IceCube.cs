/*
 * Freezes a spider inside an ice cube. The cube either melts when its timer runs out or shatters
 * into four pieces when it is touched or broken from code. Activate binds the cube to a spider and
 * starts the timer that Update advances. When the timer ends, the main sprite fades and Melted
 * unfreezes the spider and deactivates the cube. A break instead hides the cube and throws the
 * pieces; the end of piece 3's move calls EndBreaking, which resets the pieces and deactivates.
 * The breaking and melting flags keep the two endings apart, and Activate or Renew clear them so
 * the cube can be reused.
 */
using UnityEngine;

public class IceCube : MonoBehaviour {
    public Transform myTransform;
    public NSpriteBase sprite;
    public BoxCollider myCollider;
    public NSpriteBase[] slices;
    /// <summary>
    /// World position captured in Start; Deactivate moves the cube back here between uses.
    /// </summary>
    private Vector3 defaultPos;
    public NSpriteBase[] piecesSprite = new NSpriteBase[4];
    public Transform[] piecesTransform = new Transform[4];
    /// <summary>
    /// Local piece positions captured in Start, so each piece can be put back before and after a
    /// break.
    /// </summary>
    private Vector3[] piecesDefaultPos = new Vector3[4];
    public AudioSource iceBreaking;
    private float defaultZ;

    private ActionSetting piecesSetting;
    private ActionSetting mainCubeSettings;
    private ActionSetting moveSetting;
    private ActionSetting rotateSetting;
    private ActionSetting finalMoveSetting;

    private Vector3[] directions = new Vector3[4];

    private float time = 0;
    private float endTime = 0;
    private Spider spider;

    private float crackingTime;

    private bool breaking = false;
    private bool melting = false;

    // Use this for initialization
    void Start() {
        defaultPos = myTransform.position;
        defaultZ = defaultPos.z;
        SharedManager.TouchManager.RegisterColliderListener(Hitted, myCollider);
        // This must run before any break, because JustBreak and EndBreaking restore the pieces
        // from these positions.
        for (int i = 0; i < 4; i++) piecesDefaultPos[i] = piecesTransform[i].localPosition;
        piecesSetting = new ActionSetting(3, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing);
        // Only settings with a trailing callback report their end: mainCubeSettings calls Melted
        // and finalMoveSetting calls EndBreaking.
        mainCubeSettings = new ActionSetting(3, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, Melted);
        moveSetting = new ActionSetting(Settings.Main.IceCubePiecesCrackingTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing);
        rotateSetting = new ActionSetting(Settings.Main.IceCubePiecesCrackingTime, -1, true, EaseMode.Linear, AnimatorEndAct.Nothing);
        finalMoveSetting = new ActionSetting(Settings.Main.IceCubePiecesCrackingTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, EndBreaking);
        directions = new Vector3[] { Vector3.left, Vector3.up, Vector3.down, Vector3.right };
        // Update stays off until Activate or Renew turns it on.
        enabled = false;
    }

    /// <summary>
    /// Entry point for breaking from code. Unlike a touch, it skips the ThingsTouched check, but it
    /// still does nothing once a break has started.
    /// </summary>
    public void Break() {
        if (!breaking) JustBreak();
    }

    private void Hitted(TouchColliderEvent ev, TouchData t) {
        if (breaking || Gameplay.Main.ThingsTouched) return;

        if (ev == TouchColliderEvent.Touched) {
            JustBreak();
        }
    }

    /// <summary>
    /// Activate must have run first, because this unfreezes the bound spider. Setting breaking
    /// stops the melt timer in Update.
    /// </summary>
    private void JustBreak() {
        Gameplay.Main.IceCubeTouched();
        spider.Unfreezed();
        sprite.Visible = false;
        // Stops any melt fade that is already running on the now hidden cube.
        sprite.animator.StopFade();
        breaking = true;
        iceBreaking.Play();
        for (int i = 0; i < 4; i++) {
            piecesSprite[i].SetAlpha(1);
            piecesTransform[i].localPosition = piecesDefaultPos[i];
            piecesSprite[i].Visible = true;
            piecesSprite[i].animator.RotateZTo(360, rotateSetting);
            piecesSprite[i].animator.FadeTo(0, moveSetting);
            // Pieces 0 to 2 move with moveSetting, and piece 3 is moved after the loop with
            // finalMoveSetting, so exactly one callback ends the break. Targets are measured from
            // piece 0's reset position. With a throw amount of 2 and piece 0 at (0,0,0), piece 1
            // goes up to (0,2,0) and piece 3 goes right to (2,0,0).
            if (i != 3)
                piecesSprite[i].animator.MoveTo(piecesTransform[0].localPosition + directions[i] * Settings.Main.IceCubePiecesThrowAmount, moveSetting);
        }

        piecesSprite[3].animator.MoveTo(piecesTransform[0].localPosition + directions[3] * Settings.Main.IceCubePiecesThrowAmount, finalMoveSetting);
    }

    public void Deactivate() {
        myTransform.position = defaultPos;
        sprite.animator.StopAll();
        enabled = false;
    }

    public bool IsActive {
        get {
            return enabled;
        }
    }

    public void Activate(Spider targetSpider) {
        spider = targetSpider;
        // Places the cube over the spider at a z no greater than one below the spider's. With
        // defaultZ 5 and spider z 3 it uses 2; with spider z 8 it keeps 5.
        myTransform.position = new Vector3(targetSpider.Position.x, targetSpider.Position.y, Mathf.Min(defaultZ, targetSpider.Position.z - 1));
        sprite.SetAlpha(1);
        sprite.Visible = true;
        for (int i = 0; i < 4; i++) {
            piecesSprite[i].SetAlpha(1);
            // Pieces stay hidden until a break shows them.
            piecesSprite[i].Visible = false;
        }
        time = 0;
        breaking = melting = false;
        enabled = true;
        // With IceTimeDouble set, an active time of 4 seconds gives an endTime of 8.
        endTime = Settings.Main.IceTimeDouble ? Settings.Main.IceCubeActiveTime * 2 : Settings.Main.IceCubeActiveTime;
    }

    void Update() {
        // The timer advances only while the cube is neither breaking nor melting and the game is
        // unpaused. Once melting is set, this block is skipped, so the fade starts only once.
        if (!breaking && !melting && !Gameplay.Main.Paused) {
            time += Time.deltaTime;
            if (time >= endTime) {
                melting = true;
                sprite.animator.FadeTo(0, mainCubeSettings);
                foreach (NSpriteBase piece in piecesSprite)
                    piece.animator.FadeTo(0, piecesSetting);
            }
        }
        if (melting) {
            // While the spider is being pushed by wind, the fade animators are switched off,
            // holding the melt in place until the state changes.
            sprite.animator.enabled = spider.state == SpiderState.EffectingByWind ? false : true;
            foreach (NSpriteBase piece in piecesSprite) piece.animator.enabled = spider.state == SpiderState.EffectingByWind ? false : true;
        }
    }

    /// <summary>
    /// Shared end callback for the normal melt fade and for SpeedUpMelting's shorter fade.
    /// </summary>
    private void Melted(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            spider.Unfreezed();
            Deactivate();
        }
    }

    /// <summary>
    /// Restarts the main fade as a 0.5 second fade that ends in Melted, the same ending as a normal
    /// melt.
    /// </summary>
    public void SpeedUpMelting() {
        sprite.animator.FadeTo(0, new ActionSetting(0.5f, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, Melted));
    }

    /// <summary>
    /// Fires when piece 3 finishes its move. It resets the rotation, visibility, position and alpha
    /// of every piece, so the next break starts from the same layout.
    /// </summary>
    private void EndBreaking(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            for (int i = 0; i < 4; i++) {
                piecesSprite[i].animator.StopRotate();
                piecesTransform[i].rotation = Quaternion.AngleAxis(0, Vector3.forward);
                piecesSprite[i].Visible = false;
                piecesTransform[i].localPosition = piecesDefaultPos[i];
                piecesSprite[i].SetAlpha(1);
            }
            Deactivate();
        }
    }

    /// <summary>
    /// Works like Activate but keeps the current spider, position and endTime. Stopping all
    /// animations first drops any fade that is in progress.
    /// </summary>
    public void Renew () {
        sprite.animator.StopAll();
        sprite.SetAlpha(1);
        sprite.Visible = true;
        for (int i = 0; i < 4; i++) {
            piecesSprite[i].SetAlpha(1);
            piecesSprite[i].Visible = false;
        }
        time = 0;
        breaking = melting = false;
        enabled = true;
    }
}
