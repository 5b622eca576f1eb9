/*
 * Reports a tap to SharedManager when a touch on this button is released; touch start, move and
 * exit do nothing.
 */
using UnityEngine;

public class ExitButton : UIEvent {


	// Use this for initialization
	void Start () {

        base.Start();
	}


    public override void OnDetouch(TouchData d)
    {

        SharedManager.RecieveUIEvent(this, UIEventType.ButtonTapped);
    }

    public override void OnTouched(TouchData d)
    {
        
    }

    public override void OnTouchExit(TouchData d)
    {
        
    }

    public override void OnTouchMoved(TouchData d)
    {
        
    }
}
