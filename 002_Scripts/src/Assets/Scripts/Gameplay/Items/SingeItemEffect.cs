/*
 * Animates four quarter sprites as a spinning ring. Activate grows them from zero to 110 by 110,
 * NextLevel shrinks them back to their original size, and a looping rotation spins the whole
 * object in the chosen direction. Deactive grows them to the large size, and End stops the spin
 * and marks the effect free.
 */
using UnityEngine;

public class SingeItemEffect : MonoBehaviour {
    public NSpriteBase[] quarters = new NSpriteBase[4];
    private Vector2 originalSize;
    private GOAnimator animator;
    public Color color;
    private bool isClockwise;
    private bool isActive;
    /// <summary>
    /// Each quarter's grow fires NextLevel, so this flag lets only the first one start the shrink.
    /// Activate clears it.
    /// </summary>
    private bool enlargement;

    public bool IsActive {
        get { return isActive; }
    }

    public void Activate(bool clockwise) {
        isClockwise = clockwise;
        isActive = true;
        for (int i = 0; i < 4; i++) {
            quarters[i].Size = Vector2.zero;
            quarters[i].SetAlpha(0.2f);
            quarters[i].SetColor(color);
            quarters[i].animator.ScaleTo(new Vector2(110, 110), new ActionSetting(Settings.Main.ItemEffectEnlargementTime, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, NextLevel));
        }
        // Clockwise turns toward -359 and counterclockwise toward 359.
        if (isClockwise) animator.RotateZTo(-359, new ActionSetting(Settings.Main.ItemEffectFullAroundTime, -1, false, EaseMode.Linear, AnimatorEndAct.Nothing)); else animator.RotateZTo(359, new ActionSetting(Settings.Main.ItemEffectFullAroundTime, -1, false, EaseMode.Linear, AnimatorEndAct.Nothing));
        enlargement = false;
    }

    public void Deactive() {
        for (int i = 0; i < 4; i++) {
            quarters[i].SetColor(color);
            quarters[i].SetAlpha(0.2f);
            quarters[i].animator.ScaleTo(Settings.Main.LargeSizeOfItemEffect, new ActionSetting(Settings.Main.ItemEffectDieTime, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing, End));
        }
    }

    /// <summary>
    /// Called once for each of the four quarters.
    /// </summary>
    private void End(object sender, AnimatorEvent ev) {
        animator.StopRotate();
        isActive = false;
    }


    private void NextLevel(object sender, AnimatorEvent ev) {
        if (!enlargement) {
            enlargement = true;
            for (int i = 0; i < 4; i++) {
                quarters[i].animator.ScaleTo(originalSize, new ActionSetting(Settings.Main.ItemEffectEnlargementTime, 1, false, EaseMode.CubicIn, AnimatorEndAct.Nothing));
            }
        }
    }


    // Use this for initialization
    void Start() {
        animator = GetComponent<GOAnimator>();
            // Taken from quarter 0 and used for all four, so the quarters must share one size.
            originalSize = quarters[0].Size;
    }

    // Update is called once per frame
    void Update() {
    }
}
