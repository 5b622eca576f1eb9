/*
 * Animates a two-part spider arm into a raised pose. Raise builds one shared setting, rotates the
 * top and bottom sprites to mirrored angles chosen by isRight, and then shifts the bottom part up
 * by two units.
 */
using UnityEngine;

public class HelpSpiderArm : MonoBehaviour
{
    public NSpriteBase topPartSprite, bottomPartSprite;
    public Transform topPartTransform, bottomPartTransform;
    public bool isRight;
    private ActionSetting settings;

    public void Raise(float time)
    {
        // The setting is kept in a field so that BackToNormal reuses the same timing and easing.
        settings = new ActionSetting(time, 2, true, EaseMode.CubicInOut,AnimatorEndAct.Nothing,null);

        if (isRight)
        {
            topPartSprite.animator.RotateZTo(315, settings);
            bottomPartSprite.animator.RotateZTo(50, settings);
        }
        else
        {
            topPartSprite.animator.RotateZTo(35, settings);
            bottomPartSprite.animator.RotateZTo(310, settings);
        }
        // The target is the bottom part's current local position plus 2 on y, so (0,1,0) becomes
        // (0,3,0).
        Vector3 downedPos = new Vector3(bottomPartTransform.localPosition.x, bottomPartTransform.localPosition.y + 2, bottomPartTransform.localPosition.z);
        bottomPartSprite.animator.MoveTo(downedPos, settings);
    }

    private void BackToNormal(object sender, AnimatorEvent ev)
    {
        if (ev == AnimatorEvent.Ended)
            if (!isRight)
            {
                topPartSprite.animator.RotateZTo(45, settings);
                bottomPartSprite.animator.RotateZTo(310, settings);
            }
    }
}
