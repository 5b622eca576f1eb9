/*
 * Colours a sprite and parents it to an item's transform at a small z offset. Die fades it out,
 * and the fade's end, in Deactive, returns it to its start position and marks it free.
 */
using UnityEngine;

public class SimpleItemEffect : MonoBehaviour {
    private bool isActive;

    public Transform myTransform;

    private Vector3 defaultPos;

    public NSpriteBase sprite;

    public bool IsActive {
        get { return isActive; }
    }

    // Use this for initialization
    void Start() {
        defaultPos = myTransform.position;
    }

    public void Activate(Vector3 pos, Color color, Transform trns) {
        sprite.SetColor(color);
        sprite.SetAlpha(Settings.Main.ItemEffectAlpha);
        myTransform.parent = trns;
        myTransform.localPosition = new Vector3(0, 0, 0.1f);
        isActive = true;
    }

    public void Die() {
        sprite.animator.FadeTo(0f, new ActionSetting(Settings.Main.ItemEffectDieTime, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, Deactive));
    }

    /// <summary>
    /// Only the Ended event resets it; other animator events leave it active.
    /// </summary>
    public void Deactive(object sender, AnimatorEvent ev) {
        if (ev == AnimatorEvent.Ended) {
            myTransform.position = defaultPos;
            isActive = false;
        }
    }
}
