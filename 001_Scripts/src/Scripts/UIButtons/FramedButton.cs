/*
 * Gives an FSprite button a pressed look by swapping frames on touch, and reports a tap to
 * SharedManager on release.
 */
using UnityEngine;


public class FramedButton : UIEvent {
    public FSprite TargetSpr;

    public int DefaultFrame;
    public int TouchedFrame;

    public int SoundSFX = -1; // set to negative for disable sound

    protected override void Start () {
        base.Start();

        // Falls back to the FSprite on the same GameObject.
        if(TargetSpr == null) {
            TargetSpr = GetComponent(typeof(FSprite)) as FSprite;
        }
    }
    
    public override void OnTouched (TouchData d) {
        TargetSpr.CurrentFrame = TouchedFrame;
    }
    
    public override void OnDetouch (TouchData d) {
        TargetSpr.CurrentFrame = DefaultFrame;

        SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
        if(SoundSFX >= 0) {
            SharedManager.SoundManager.PlaySFXSound(SoundSFX);
        }
    }

    public override void OnTouchExit (TouchData d) {
        // Leaving the button restores the frame without reporting a tap or playing a sound.
        TargetSpr.CurrentFrame = DefaultFrame;
    }
    
    public override void OnTouchMoved (TouchData d) {}
}
