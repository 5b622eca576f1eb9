/*
 * Plays a cutscene that drops a heart. Nozul pauses music and, after 0.3 s, drops the heart at the
 * given position offset by (100, -60), but only if GameplayFlow is enabled and in the Free state.
 * Fall animates the light, branch and line layers while the heart fades in and moves down, and
 * finished starts looping effects, sound 33 and a heartbeat pulse driven by beat. Releasing the
 * heart flies it to the HUD hearts position at HUD icon size. DeactivateHelper then adds one heart
 * and notifies GameplayFlow through Deactivate(true).
 */
using UnityEngine;

public class GodHeart : MonoBehaviour {

    /// <summary>
    /// Seconds used by the fall animations in Fall.
    /// </summary>
    public float duration;

    public Transform branchesBackTransform;
    public Transform[] linesTransform;
    public NSpriteBase underLight;
    public NSpriteBase branchesBack;
    public NSpriteBase backLight;
    public NSpriteBase bigLight;
    public NSpriteBase[] lines;
    public NSpriteBase heart;
    public Transform heartTransform;
    public BoxCollider heartCollider;
    public ParticleEmitter particles;
    public ParticleRenderer particleRenderer;

    private Vector2 originalSize;
    /// <summary>
    /// Restored by Nozul, and the base for each heartbeat pulse.
    /// </summary>
    private Vector2 heartOriginalSize;
    private Vector2 bigLightOriginalSize;
    private Vector2 bigLightSecondSize;

    private Transform myTransform;

    private ActionSetting finalSetting;
    private ActionSetting setting;
    private ActionSetting heartSetting;
    private ActionSetting fadeSetting;

    /// <summary>
    /// Set by Nozul and read by FallHelper, because the timer callback takes no arguments.
    /// </summary>
    private Vector3 fallpos;

    public Vector3 HeartPosition { get { return heartTransform.position; } }

    void Start(){
        setting = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        finalSetting = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, finished);
        // One pulse step of 0.125 s; beat receives its animator events.
        heartSetting = new ActionSetting(.125f, 4, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, beat);
        fadeSetting = new ActionSetting(.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        bigLightOriginalSize = bigLight.Size;
        bigLightSecondSize = new Vector2(bigLightOriginalSize.x * 0.95f, bigLightOriginalSize.y);

        originalSize = backLight.Size;
        heartOriginalSize = heart.Size;

        myTransform = transform;
        // Starts hidden without reporting to GameplayFlow.
        Deactivate(false);

        SharedManager.TouchManager.RegisterColliderListener(Hitted, heartCollider);
    }

    public void Deactivate(){
        Deactivate(false);
    }

    /// <summary>
    /// Hides every layer and stops Update. Only the path after the heart reaches the HUD passes
    /// true, so the initial hide in Start is not reported.
    /// </summary>
    private void Deactivate(bool tellGameFlow){
        underLight.Visible = branchesBack.Visible = backLight.Visible = false;
        for(int i=0; i<3; i++){
            lines[i].Visible = false;
        }
        DoParticles(false);
        heart.Visible = false;
        enabled = false;
        if (tellGameFlow){
            GameplayFlow.Main.GodHeartDeactivated();
        }
    }

    private void AllVisible(){
        heart.Visible = underLight.Visible = branchesBack.Visible = backLight.Visible = true;
        for(int i=0; i<3; i++){
            lines[i].Visible = true;
        }
    }

    private void DoParticles(bool enable){
        particles.emit = particleRenderer.enabled = enable;
    }

    private byte changeMusic;
    private float musicVolume;

    public void Nozul(Vector3 pos){
        LayerManager.SetLayer(Layers.GodHeart);
        MusicOff();
        // The previous run shrank the heart to HUD icon size, so its full size is restored here.
        heart.Size = heartOriginalSize;
        fallpos = pos + new Vector3(100f, -60f, 0f);
        Timer.Main.Set(.3f, FallHelper, false);
    }

    private void MusicOff(){
        GameController.PauseMusic();
    }

    private void MusicOn(){
        GameController.ResumeMusic();
    }

    void Update(){
    }

    /// <summary>
    /// The flow state is checked when the 0.3 s timer fires. If the flow is disabled or not Free,
    /// the fall is skipped, the gameplay pause is cleared and this component stays disabled.
    /// </summary>
    private void FallHelper(){
        if (GameplayFlow.Main.enabled && GameplayFlow.Main.State == GamePlayFlowState.Free){
            Fall(fallpos);
        }else{
            Gameplay.Main.Paused = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Sets the same start states as God's fall: lights transparent, backLight at zero width,
    /// branches and lines at y 940. The heart starts at local y 470, and each layer animates into
    /// place over duration.
    /// </summary>
    private void Fall(Vector3 pos){
        DoParticles(true);
        myTransform.position = new Vector3(pos.x, pos.y, myTransform.position.z);
        enabled = true;
        bigLight.SetAlpha(0f);
        underLight.SetAlpha(0f);
        backLight.Size = new Vector2(0f, backLight.Size.y);
        backLight.SetAlpha(.1f);
        branchesBackTransform.localPosition = new Vector3(branchesBackTransform.localPosition.x, 940f, branchesBackTransform.localPosition.z);
        branchesBack.SetAlpha(.7f);
        for(int i=0; i<3; i++){
            linesTransform[i].localPosition = new Vector3(linesTransform[i].localPosition.x, 940f, linesTransform[i].localPosition.z);
            lines[i].SetAlpha(1f);
        }
        heart.SetAlpha(0f);
        heartTransform.localPosition = new Vector3(0f, 470f, heartTransform.localPosition.z);

        underLight.animator.FadeTo(1f, setting);
        bigLight.animator.FadeTo(.7f, setting);
        backLight.animator.ScaleTo(originalSize, setting);
        branchesBack.animator.MoveTo(new Vector3(branchesBackTransform.localPosition.x, 470f, branchesBackTransform.localPosition.z), setting);
        for(int j=0; j<3; j++){
            lines[j].animator.MoveTo(new Vector3(linesTransform[j].localPosition.x, 470f, linesTransform[j].localPosition.z), setting);
        }
        AllVisible();
        lines[1].animator.StopRotate();
        lines[2].animator.StopRotate();
        linesTransform[1].rotation = Quaternion.AngleAxis(4f, Vector3.forward);
        linesTransform[2].rotation = Quaternion.AngleAxis(-4f, Vector3.forward);

        heart.animator.FadeTo(1f, setting);
        // finished runs when the heart's move ends.
        heart.animator.MoveTo(new Vector3(heartTransform.localPosition.x, 0f, heartTransform.localPosition.z), finalSetting);

        SharedManager.SoundManager.PlaySFXSound(17);

        touchable = false;
    }

    /// <summary>
    /// Lowers sound 17 to 0.3 volume, starts the looping effects and the heartbeat, then allows
    /// touch.
    /// </summary>
    private void finished(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            SharedManager.SoundManager.SetVolume(17, 0.3f);
            backLight.animator.FadeTo(0.5f, new ActionSetting(2.6f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            branchesBack.animator.FadeTo(.25f, new ActionSetting(.8f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            bigLight.animator.ScaleTo(bigLightSecondSize, new ActionSetting(1f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));

            lines[1].animator.RotateZTo(0f, new ActionSetting(1f, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
            lines[2].animator.RotateZTo(360f, new ActionSetting(1f, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));

            SharedManager.SoundManager.PlaySFXSound(33);
            playbeat = true;
            heart.animator.ScaleTo(heartOriginalSize*Settings.Main.HeartLargeK, heartSetting);

            touchable = true;
        }

    }

    /// <summary>
    /// Only an Ended event while playbeat is set does anything: it schedules the beat sound 0.5 s
    /// later and starts the next pulse. Events after the release are ignored.
    /// </summary>
    private void beat(object sender, AnimatorEvent ev){
        if ((ev == AnimatorEvent.Started) && !playbeat){
            return;
        }
        if ((ev == AnimatorEvent.Ended) && playbeat){
            Timer.Main.Set(.5f, PlayBeatSound);
            heart.animator.ScaleTo(heartOriginalSize*Settings.Main.HeartLargeK, .5f, heartSetting);
        }
    }

    /// <summary>
    /// Rechecks playbeat because the heart may be released during the 0.5 s wait.
    /// </summary>
    private void PlayBeatSound(){
        if (playbeat){
            SharedManager.SoundManager.PlaySFXSound(33);
        }
    }

    private bool touchable = false;
    /// <summary>
    /// True from finished until the heart is released.
    /// </summary>
    private bool playbeat;

    /// <summary>
    /// Acts only on a release (Detouched) while touchable.
    /// </summary>
    private void Hitted(TouchColliderEvent ev, TouchData t){
        if (touchable && ev == TouchColliderEvent.Detouched){
            SharedManager.SoundManager.PlaySFXSound( 38 );
            DoParticles(false);
            InvisibleEverythingExceptHeart();
            SharedManager.SoundManager.StopSFXSound(33);
            SharedManager.SoundManager.StopSFXSound(17);
            heart.animator.StopScale();
            // Over 1 s, the heart shrinks to the HUD heart icon size and moves to 25 units below
            // the HUD hearts position. The end of the move runs DeactivateHelper.
            heart.animator.ScaleTo(GameController.Main.hud.HeartIconSize, new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            heart.animator.MovePosTo(GameController.Main.hud.HeartsPosition + new Vector3(0f, -25f), new ActionSetting(1f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, DeactivateHelper));
            MusicOn();
            // Clearing playbeat ends the beat loop and any pending beat sound.
            touchable = playbeat = false;
        }
    }

    /// <summary>
    /// Adds the heart only after it arrives at the HUD, then reports to GameplayFlow.
    /// </summary>
    private void DeactivateHelper(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            GameController.Main.hud.AddOneHeart();
            Deactivate(true);
        }
    }

    /// <summary>
    /// Fades every layer except the heart to zero over 0.5 s.
    /// </summary>
    private void InvisibleEverythingExceptHeart(){
        underLight.animator.FadeTo(0f, fadeSetting);
        branchesBack.animator.FadeTo(0f, fadeSetting);
        bigLight.animator.FadeTo(0f, fadeSetting);
        backLight.animator.FadeTo(0f, fadeSetting);
        for(int i=0; i<3; i++){
            lines[i].animator.FadeTo(0f, fadeSetting);
        }
    }

    private void ResetAndDeactive(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            Deactivate(true);
        }
    }
}
