/*
 * Tints the target sprite while it is touched and restores the default color on release, on exit
 * or after a delay. Depending on OnDetouched, it reports a tap to SharedManager on touch or on
 * release, and plays SoundSFX when that value is zero or more.
 */
using UnityEngine;
using System.Collections;


public class ColorButton : UIEvent {
    public NSpriteBase TargetSpr;

    public Color DefaultColor;
    public Color TouchedColor;

    public bool OnDetouched = false;

    public int SoundSFX = -1; // set to negative for disable sound

    protected override void Start () {
        base.Start();

        if(TargetSpr == null) {
            // Falls back to a sprite on the same GameObject.
            TargetSpr = GetComponent(typeof(NSpriteBase)) as NSpriteBase;
        }
    }
    
    public override void OnTouched (TouchData d) {
        TargetSpr.VertexColor = TouchedColor;
        // Restores DefaultColor after 0.5 seconds even if the touch is still held.
        StartCoroutine("ChangeBackColor");
        
        if(!OnDetouched) {
            NotifyTapped();
        }
    }

    private void NotifyTapped() {
        SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
        
        if(SoundSFX >= 0) {
            SharedManager.SoundManager.PlaySFXSound(SoundSFX);
        }
    }


    IEnumerator ChangeBackColor() {
        yield return new WaitForSeconds(0.5f);
        TargetSpr.VertexColor = DefaultColor;
    }
    
    public override void OnDetouch (TouchData d) {
        TargetSpr.VertexColor = DefaultColor;
        
        if(OnDetouched) {
            NotifyTapped();
        }
    }

    public override void OnTouchExit (TouchData d) {
        TargetSpr.VertexColor = DefaultColor;
    }
    public override void OnTouchMoved (TouchData d) {}

}
