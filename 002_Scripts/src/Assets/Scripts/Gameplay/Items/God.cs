/*
 * Plays a cutscene that grants an inventory item. Send sets the item's count to 5 and saves the
 * HUD, pauses gameplay and music, moves the item's HUD icon under this object and hangs the touch
 * collider on the icon. After 0.3 s, Fall drops the light, branch and line sprites into place
 * while the icon fades in, moves down and grows. The end of the icon's move runs finished, which
 * starts looping effects and allows touch. Releasing the icon sends it back to its HUD parent and
 * position, and when that shrink ends, Deactivate(true) hides everything, unpauses gameplay and
 * starts the introducer scenario for the item.
 */
using UnityEngine;

public class God : MonoBehaviour {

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
    public ParticleEmitter particles;
    public ParticleRenderer particleRenderer;

    public BoxCollider targetCollider;
    public Transform targetColliderTransform;

    private Vector2 originalSize;
    /// <summary>
    /// The icon's size before Send; Hitted shrinks it back to this value.
    /// </summary>
    private Vector2 iconOriginalSize;
    private Vector2 bigLightOriginalSize;
    /// <summary>
    /// 95% of bigLight's width; finished animates bigLight toward it.
    /// </summary>
    private Vector2 bigLightSecondSize;

    private Transform myTransform;

    /// <summary>
    /// Fires finished when the icon's move in Fall ends.
    /// </summary>
    private ActionSetting finalSetting;
    private ActionSetting finalSetting2;
    private ActionSetting setting;
    private ActionSetting fadeSetting;

    /// <summary>
    /// Set by Send and read by FallHelper, because the timer callback takes no arguments.
    /// </summary>
    private Vector3 fallpos;
    /// <summary>
    /// The icon's HUD local position, saved in Send so Hitted can move it back.
    /// </summary>
    private Vector3 defaultPos;

    private NSpriteBase iconSprite;
    private Transform iconTransform;
    /// <summary>
    /// The icon's HUD parent, saved in Send so Hitted can reattach the icon to it.
    /// </summary>
    private Transform parent;

    void Start(){
        setting = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        finalSetting = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, finished);
        finalSetting2 = new ActionSetting(duration, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        fadeSetting = new ActionSetting(.5f, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null);
        bigLightOriginalSize = bigLight.Size;
        bigLightSecondSize = new Vector2(bigLightOriginalSize.x * 0.95f, bigLightOriginalSize.y);

        originalSize = backLight.Size;

        // Registered once in Start; touches on targetCollider go to Hitted.
        SharedManager.TouchManager.RegisterColliderListener(Hitted, targetCollider);

        myTransform = transform;
        // Starts hidden without starting any introducer.
        Deactivate(false);
    }

    public void Deactivate(){
        Deactivate(false);
    }

    /// <summary>
    /// Hides every layer, stops particles, disables Update and clears the gameplay pause that Send
    /// set. With tellIntroducer, the scenario follows the stored item and points at that item's HUD
    /// icon; items other than the four listed start no scenario.
    /// </summary>
    private void Deactivate(bool tellIntroducer){
        underLight.Visible = branchesBack.Visible = backLight.Visible = false;
        for(int i=0; i<3; i++){
            lines[i].Visible = false;
        }
        DoParticles(false);
        enabled = Gameplay.Main.Paused = false;
        if (tellIntroducer){
            var pos = GameController.Main.hud.inventory.iconTransforms[ (int)item ];
            switch(item){
                case InventoryItem.Ice:
                    GameController.Main.introducer.Introduce(IntroduceScenario.Ice, 0f, pos);
                    break;
                case InventoryItem.Bomb:
                    GameController.Main.introducer.Introduce(IntroduceScenario.Bomb, 0f, pos);
                    break;
                case InventoryItem.Wind:
                    GameController.Main.introducer.Introduce(IntroduceScenario.Wind, 0f, pos);
                    break;
                case InventoryItem.Color:
                    GameController.Main.introducer.Introduce(IntroduceScenario.ColorPallete, 0f, pos);
                    break;
            }
        }
    }

    private void AllVisible(){
        underLight.Visible = branchesBack.Visible = backLight.Visible = true;
        for(int i=0; i<3; i++){
            lines[i].Visible = true;
        }
    }

    private void DoParticles(bool enable){
        particles.emit = particleRenderer.enabled = enable;
    }
    
    private InventoryItem item;
    private byte changeMusic;
    private float musicVolume;

    /// <summary>
    /// The item's count is set to 5, written and saved before any animation, so it is granted even
    /// if the icon is never tapped.
    /// </summary>
    public void Send(InventoryItem item){
        GameController.Main.hud.inventory[item] = 5;
        GameController.Main.hud.inventory.WriteItem(item);
        GameController.Main.hud.inventory.SaveLevelHUD();
        LayerManager.SetLayer(Layers.GodHeart);
        MusicOff();

        Gameplay.Main.Paused = true;
        this.item = item;

        iconSprite = GameController.Main.hud.inventory.mainIcons[ (int)item ];
        iconOriginalSize = iconSprite.Size;
        iconTransform = GameController.Main.hud.inventory.mainIconsTransforms[ (int)item ];
        defaultPos = iconTransform.localPosition;
        parent = iconTransform.parent;
        // Moves the icon under this object so it travels with the cutscene, keeping its x and y.
        iconTransform.parent = myTransform;
        iconTransform.localPosition = new Vector3(iconTransform.localPosition.x, iconTransform.localPosition.y, -1f);

        // The collider follows the icon and is twice the icon's original size.
        targetColliderTransform.parent = iconTransform;
        targetColliderTransform.localPosition = Vector3.zero;
        targetCollider.size = iconOriginalSize * 2f;

        fallpos = new Vector3(100f, -60f, 0f);
        // FallHelper runs after 0.3 s.
        Timer.Main.Set(.3f, FallHelper, false);
    }

    private void MusicOff(){
        GameController.PauseMusic();
    }

    private void MusicOn(){
        GameController.ResumeMusic();
    }

    private void FallHelper(){
        Fall(fallpos);
    }

    /// <summary>
    /// Places this object at fallpos, keeping z, then sets start states: lights transparent,
    /// backLight at zero width, branches and lines raised to y 940. Each then animates to y 470 or
    /// to full alpha over duration.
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
        iconSprite.SetAlpha(0f);
        // The icon starts at local y 470 and moves to 0.
        iconTransform.localPosition = new Vector3(0f, 470f, iconTransform.localPosition.z);

        underLight.animator.FadeTo(1f, setting);
        bigLight.animator.FadeTo(.7f, setting);
        backLight.animator.ScaleTo(originalSize, setting);
        branchesBack.animator.MoveTo(new Vector3(branchesBackTransform.localPosition.x, 470f, branchesBackTransform.localPosition.z), setting);
        for(int j=0; j<3; j++){
            lines[j].animator.MoveTo(new Vector3(linesTransform[j].localPosition.x, 470f, linesTransform[j].localPosition.z), setting);
        }
        AllVisible();

        iconSprite.animator.FadeTo(1f, setting);
        // finished runs when this move ends, which allows touch.
        iconSprite.animator.MoveTo(new Vector3(iconTransform.localPosition.x, 0f, iconTransform.localPosition.z), finalSetting);
        // Grows the icon to 1.75 times its size; Hitted cancels this with StopScale.
        iconSprite.animator.ScaleTo(iconSprite.Size*1.75f, finalSetting2);

        SharedManager.SoundManager.PlaySFXSound(17);

        touchable = false;
    }

    /// <summary>
    /// Starts the looping glow, branch fade, light resize and line rotations after the icon
    /// arrives, then allows touch.
    /// </summary>
    private void finished(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            backLight.animator.FadeTo(0.5f, new ActionSetting(2.6f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            branchesBack.animator.FadeTo(.25f, new ActionSetting(.8f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            bigLight.animator.ScaleTo(bigLightSecondSize, new ActionSetting(1f, 0, true, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));

            lines[1].animator.RotateZTo(0f, new ActionSetting(1f, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
            lines[2].animator.RotateZTo(360f, new ActionSetting(1f, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));

            touchable = true;
        }
    }

    /// <summary>
    /// True only between finished and the first release on the icon.
    /// </summary>
    private bool touchable = false;

    /// <summary>
    /// Acts only on a release (Detouched) while touchable.
    /// </summary>
    private void Hitted(TouchColliderEvent ev, TouchData t){
        if (touchable && ev == TouchColliderEvent.Detouched){
            DoParticles(false);
            InvisibleEverythingExceptHeart();
            SharedManager.SoundManager.StopSFXSound(33);
            SharedManager.SoundManager.StopSFXSound(17);

            // Takes the world position before reparenting, then sets the local position relative
            // to the HUD parent by subtracting the parent's world position.
            var pos = iconTransform.position;
            iconSprite.animator.StopScale();
            iconTransform.parent = parent;
            // Detaches the collider from the icon so it no longer follows it.
            targetColliderTransform.parent = null;
            iconTransform.localPosition = pos - parent.position;

            SharedManager.SoundManager.PlaySFXSound( 90 );

            GameController.Main.hud.inventory.SetItemVisibleAnimation(item, true);

            // Shrinks the icon and moves it back over GiveNewPowerTime. The end of the shrink runs
            // DeactivateHelper.
            iconSprite.animator.ScaleTo(iconOriginalSize, new ActionSetting(Settings.Main.GiveNewPowerTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, DeactivateHelper));
            iconSprite.animator.MoveTo(defaultPos, new ActionSetting(Settings.Main.GiveNewPowerTime, 1, false, EaseMode.CubicInOut, AnimatorEndAct.Nothing, null));
            MusicOn();
            // Blocks a second release from repeating the return.
            touchable = false;
        }
    }

    private void DeactivateHelper(object sender, AnimatorEvent ev){
        if (ev == AnimatorEvent.Ended){
            Deactivate(true);
        }
    }

    /// <summary>
    /// Fades every layer except the icon to zero over 0.5 s.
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
