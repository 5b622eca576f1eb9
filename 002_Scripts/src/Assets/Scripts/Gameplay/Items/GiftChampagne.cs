/*
 * Runs one collectible gift or champagne item that sits on a level line at one of three slots,
 * called houses, that all instances share through the static fullHouses table.
 * SetNewRandomSettings claims a slot, GetStep turns the slot into an angle, and Activate places
 * the item at that point on the line and scales it in. Start builds the animation settings that
 * Activate and Deactivate use, so it must run first. While active, Update counts unpaused time and
 * calls Deactivate after CandyDuration. Eated takes the eaten path, and the end handler parks the
 * item offscreen, counts an escape if it was not eaten, and frees its slot.
 */
using UnityEngine;

public class GiftChampagne : MonoBehaviour {

    /// <summary>
    /// Shared by every instance and indexed [lineIndex][houseNumber]; true marks a slot held by a
    /// live item. GetFreeHouse scans slots 0 to 2.
    /// </summary>
    public static bool[][] fullHouses = new bool[3][];
    public ParticleEmitter particles;
    public ParticleAnimator particleAnimator;
    public BoxCollider myCollider;
    public ASprite backlight;
    public Color color1;
    public Color color2;
    public bool isGift = false;
    private int posOnWeb;
    public int PosOnWeb { get { return posOnWeb; } set { posOnWeb = value; } }
    public NSprite sprite;
    public Transform myTransform;
    public Vector3 position { get { return myTransform.position; } }
    private ActionSetting settings;
    private ActionSetting settings2;

    private bool eaten = false;
    public bool Eaten { get { return eaten; } }

    /// <summary>
    /// Captured in Start; Activate scales from zero back up to it.
    /// </summary>
    private Vector2 originalSize;

    private int lineIndex;
    public int LineIndex { get { return lineIndex; } }
    private bool isDeactiving = false;
    public bool IsDeactiving { get { return isDeactiving; } }

    private Line currnetLine;
    /// <summary>
    /// -1 means no slot was free, and then the slot table is neither marked nor cleared.
    /// </summary>
    private int houseNumber;

    private bool paused = false;

    void Start(){
        sprite.animator.MoveTo(new Vector3(0.0f, 20f, 0.0f), new ActionSetting(0.4f, 0, true, EaseMode.CubicIn, AnimatorEndAct.Nothing, null));

        originalSize = sprite.Size;

        // Keeps Update, the sprite animator and particle emission off until Activate switches them
        // on.
        enabled = sprite.animator.enabled = particles.emit = false;

        settings = new ActionSetting(0.6f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        // Carries the private end handler, so the scale-to-zero started by either deactivate
        // method finishes the teardown.
        settings2 = new ActionSetting(0.6f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, Deactivate);
    }

    public void Activate(int lineIndex, Vector3 pos){
        this.lineIndex = lineIndex;
        myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
        sprite.animator.enabled = enabled = true;
        isDeactiving = eaten = false;
        paused = false;
        // Restarts the lifetime clock that Update compares with CandyDuration.
        time = 0f;

        sprite.Visible = true;
        sprite.Size = Vector2.zero;
        sprite.animator.ScaleTo(originalSize, settings);
        backlight.SetColor(color1);
        backlight.Visible = true;
        // The backlight starts fully transparent and fades up to 0.5 alpha.
        backlight.SetAlpha(0f);
        backlight.animator.FadeTo(0.5f, settings);
        backlight.PlayAnim(0);
    }

    /// <summary>
    /// Guarded by isDeactiving, so GameplayFlow is told at most once per activation. Eated sets the
    /// flag, so a later timeout does not report an eaten item.
    /// </summary>
    public void Deactivate(){
        if (!isDeactiving){
            backlight.Visible = false;
            isDeactiving = true;
            sprite.animator.ScaleTo(Vector2.zero, settings2);
            GameplayFlow.Main.InSceneItemDestroyed();
        }
    }

    /// <summary>
    /// Same as Deactivate but does not notify GameplayFlow.
    /// </summary>
    public void ForceDeactivate(){
        if (!isDeactiving){
            backlight.Visible = false;
            isDeactiving = true;
            sprite.animator.ScaleTo(Vector2.zero, settings2);
        }
    }

    /// <summary>
    /// Runs when the settings2 scale ends, or directly from DeactivateHelp with Ended.
    /// </summary>
    private void Deactivate(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            // x = -2000 moves the item off the visible area while keeping its z.
            myTransform.position = new Vector3(-2000f, 0f, myTransform.position.z);
            sprite.animator.enabled = enabled = false;
            if (!eaten){
                if (isGift){
                    GameController.Main.giftEscaped ++;
                }else{
                    GameController.Main.champagneEscaped ++;
                }
            }
            // Releases the slot claimed in SetNewRandomSettings.
            if (houseNumber != -1){
                fullHouses[lineIndex][houseNumber] = false;
            }
        }

    }

    /// <summary>
    /// If the requested slot is taken, the first free slot is used instead. Example: request 1 with
    /// slots [true, true, false] gives 2. If all three are full, houseNumber becomes -1, no slot is
    /// marked, and GetStep still runs with -1.
    /// </summary>
    public void SetNewRandomSettings(int lineIndex, int houseNumber){
        currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];
        if (fullHouses[lineIndex][houseNumber]){
            houseNumber = GetFreeHouse(lineIndex);
        }
        this.houseNumber = houseNumber;
        if (houseNumber != -1){
            fullHouses[lineIndex][houseNumber] = true;
        }
        var step = GetStep(lineIndex, houseNumber);
        Activate(lineIndex, GameController.Main.CurrentLevel.lines[lineIndex].GetPointOnCirlceArea(step));
    }

    public void SetSettingsForFirstOne(){
        houseNumber = 0;
        float step;
        if (isGift){
            lineIndex = 1;
            currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];
            step = currnetLine.StartDegreeForItems + 6f;
        }else{
            lineIndex = 2;
            currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];
            step = currnetLine.StartDegreeForItems + 4.5f;
        }

        Activate(lineIndex, currnetLine.GetPointOnCirlceArea(step));
    }

    /// <summary>
    /// from is halfway between StartDegree and FinishDegree. to is MyFinishDegree pushed 7 +
    /// WebMargin further in the line's direction, and the result steps half of that span per slot.
    /// Example: Start 0, Finish 100, MyFinish 100, clockwise, margin 3 gives from 50 and to 110, so
    /// slots 0, 1 and 2 map to 50, 80 and 110.
    /// </summary>
    private float GetStep(int lineIndex, int posOnWeb){
        currnetLine = GameController.Main.CurrentLevel.lines[lineIndex];
        float fullStep = currnetLine.FinishDegree - currnetLine.StartDegree;
        fullStep /= 2;
        float from = currnetLine.StartDegree + fullStep;
        float to;
        if (currnetLine.IsClockwise){
            to = currnetLine.MyFinishDegree+7 + Settings.Main.WebMargin;
        }else{
            to = currnetLine.MyFinishDegree-7 - Settings.Main.WebMargin;
        }
        float segment = to - from;
        segment /= 2;
        return from+segment*posOnWeb;
    }

    /// <summary>
    /// Seconds since Activate, counted only while not paused.
    /// </summary>
    private float time = 0.0f;

    void Update(){
        // Reacts only when the pause state changes, so the animator and backlight are toggled once
        // per transition.
        if (!paused && Gameplay.Main.Paused){
            sprite.animator.enabled = false;
            paused = true;
            backlight.StopAnim();
        }else if (paused && !Gameplay.Main.Paused){
            sprite.animator.enabled = true;
            backlight.ResumeAnim();
            paused = false;
        }
        if (!paused){
            time += Time.deltaTime;
            if (time >= Settings.Main.CandyDuration){
                Deactivate();
            }
        }
    }

    /// <summary>
    /// Builds a five-stop particle gradient from color1 to color2, blended at quarter steps, with
    /// alpha falling 1, 0.7, 0.5, 0.2, 0.
    /// </summary>
    public void Eated(){
        Color[] collors = new Color[5];
        collors[0] = color1;
        collors[4] = color2;
        collors[1] = Color.Lerp(collors[0], collors[4], .25f);
        collors[2] = Color.Lerp(collors[0], collors[4], .5f);
        collors[3] = Color.Lerp(collors[0], collors[4], .75f);

        collors[0].a = 1f;
        collors[1].a = 0.7f;
        collors[2].a = 0.5f;
        collors[3].a = 0.2f;
        collors[4].a = 0f;

        particleAnimator.colorAnimation = collors;

        particles.Emit();
        sprite.Visible = backlight.Visible = false;
        if (isGift){
            GameController.Main.GiftEaten++;
        }else{
            GameController.Main.ChampagneEaten++;
        }
        // Setting isDeactiving makes the timeout in Update hit the guard in Deactivate, so
        // GameplayFlow is not notified for an eaten item.
        isDeactiving = eaten = true;
        // The sprite is already hidden, so after one second the end handler runs directly and
        // skips the shrink animation.
        Timer.Main.Set(1f, DeactivateHelp);
    }

    private void DeactivateHelp(){
        Deactivate(null, AnimatorEvent.Ended);
    }

    /// <summary>
    /// Returns the first empty slot index from 0 to 2 on the line, or -1 when all three are full.
    /// </summary>
    public static int GetFreeHouse(int lineIndex){
        for(int i=0; i<3; i++){
            if (!fullHouses[lineIndex][i]){
                return i;
            }
        }
        return -1;
    }
}
