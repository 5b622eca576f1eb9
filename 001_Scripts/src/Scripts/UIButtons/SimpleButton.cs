/*
 * Reports a tap to SharedManager on release and plays SoundSFX when it is zero or more; touch,
 * exit and move events are ignored.
 */
using UnityEngine;


public class SimpleButton : UIEvent {

    public int SoundSFX = -1; // set to negative for disable sound

    protected override void Start () {
        base.Start();
    }
    
    public override void OnTouched (TouchData d) {}
    
    public override void OnDetouch (TouchData d) {
        SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);

        if(SoundSFX >= 0) {
            SharedManager.SoundManager.PlaySFXSound(SoundSFX);
        }
    }

    public override void OnTouchExit (TouchData d) {}
    public override void OnTouchMoved (TouchData d) {}
}
