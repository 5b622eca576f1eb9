/*
 * Places a heart pickup at a random angle on one of the current level's lines and makes it pulse
 * by scaling up from its original size. A touch stops the pulse and moves the heart to the HUD
 * hearts position while scaling it back to the original size. Completion is chained through
 * animator callbacks: the move ends in Beat3, and Beat3's pulse ends in ResetAndDeactive, which
 * deactivates the item.
 */
using UnityEngine;

public class Heart : Item {

    public override void SetNewRandomSettings(int lineIndex) {
        this.lineIndex = lineIndex;
        currnetLine = CameraMover.Main.CurrentLevel.lines[lineIndex];
        degree = Random.Range(currnetLine.StartDegreeForItems, currnetLine.FinishDegreeForItems);
        Activate((Vector3)currnetLine.GetPointOnCirlceArea(degree));

        // Size is reset first so the pulse always grows from the original size, even if an earlier
        // scale left it enlarged.
        Sprite.Size = originalSize;
        Sprite.animator.ScaleTo(originalSize * Settings.Main.HeartLargeK, 
            new ActionSetting(Settings.Main.HeartBeatingTime, 0, true, EaseMode.CubicOut, AnimatorEndAct.Nothing, null));
    }

    protected override void PostDie() { }

    protected override void Hitted(TouchColliderEvent ev, TouchData t) {
        ReadyToDeactivate(false);
        currentEffect.Die();
        Sprite.animator.StopScale();
        Vector3 heartsPosition = GameController.Main.hud.HeartsPosition;
        // Only x and y come from the HUD; z keeps the heart's own depth.
        Sprite.animator.MovePosTo(new Vector3(heartsPosition.x, heartsPosition.y, myTransform.position.z), 
            new ActionSetting(Settings.Main.IceHitEffectTime, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, Beat3));
        Sprite.animator.ScaleTo(originalSize, 
            new ActionSetting(Settings.Main.IceHitEffectTime, 1, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
    }

    void Beat3(object sender, AnimatorEvent ev) {
        // The callback also receives other animator events, and only Ended restarts the pulse.
        if (ev == AnimatorEvent.Ended) {
            Sprite.Size = originalSize;
            Sprite.animator.ScaleTo(originalSize * Settings.Main.HeartLargeK,
                new ActionSetting(Settings.Main.HeartBeatingTime, 6, true, EaseMode.CubicOut, AnimatorEndAct.Nothing, ResetAndDeactive));
        }
    }

    void ResetAndDeactive(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            // Deactivation waits for the final pulse to finish.
            Deactivate();
        }
    }
}
