using UnityEngine;


// ====================================================================
/*** 
 * Base of every touchable UI element: registers its collider with the touch manager
 * and hands each touch phase to the element. ID tells the receiver which one it was.
 ***/
public abstract class UIEvent : MonoBehaviour {

    public int ID;

    protected virtual void Start () {
        SharedManager.TouchManager.OverWriteColliderListener(handleColliderTouched, collider);
    }

    protected virtual void handleColliderTouched (TouchColliderEvent e, TouchData d) {
        switch(e) {
            case TouchColliderEvent.Touched: OnTouched(d); break;
            case TouchColliderEvent.Detouched: OnDetouch(d); break;
            case TouchColliderEvent.Exited: OnTouchExit(d); break;
            case TouchColliderEvent.Moved: OnTouchMoved(d); break;
        }
    }

    public abstract void OnTouched (TouchData d);
    public abstract void OnDetouch (TouchData d);
    public abstract void OnTouchExit (TouchData d);
    public abstract void OnTouchMoved (TouchData d);
}
