/*
 * Places an ice item at a random angle on a level line and spins it around Z. A touch calls
 * Gameplay.Main.Ice, then grows and fades the item over the same duration. The fade's callback
 * deactivates it and restores its size and alpha for the next spawn.
 */
using UnityEngine;

public class Ice : Item {

    protected override void Hitted(TouchColliderEvent ev, TouchData t) {
        Gameplay.Main.Ice();
        // Scales from the current size rather than originalSize.
        Sprite.animator.ScaleTo(Sprite.Size * Settings.Main.IceLargeK, 
            new ActionSetting(Settings.Main.IceHitEffectTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, null));
        Sprite.animator.FadeTo(0f,
            new ActionSetting(Settings.Main.IceHitEffectTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, ResetAndDeactive));
    }

    protected override void PostDie() { }

    void ResetAndDeactive(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            Deactivate();
            // SetNewRandomSettings does not reset size or alpha, so without this the next spawn
            // would appear enlarged and invisible.
            Sprite.Size = originalSize;
            Sprite.SetAlpha(1f);
        }
    }

    public override void SetNewRandomSettings(int lineIndex) {
        this.lineIndex = lineIndex;
        currnetLine = CameraMover.Main.CurrentLevel.lines[lineIndex];
        degree = Random.Range(currnetLine.StartDegreeForItems, currnetLine.FinishDegreeForItems);
        Activate((Vector3)currnetLine.GetPointOnCirlceArea(degree));

        // Rotation is zeroed so each spin starts from the same angle.
        myTransform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
        Sprite.animator.RotateZTo(180f, 
            new ActionSetting(Settings.Main.ItemEffectFullAroundTime, 0, true, EaseMode.Linear, AnimatorEndAct.Nothing, null));
    }
}
