/*
 * Turns raw touches, or the left mouse button acting as one finger, into began, moved and ended
 * events in each LateUpdate. For each event it converts the screen point to world space and casts
 * a ray along +z through it against the layers in Culling. It then hands the hits to that slot's
 * Finger, and broadcasts the returned TouchData to OnScreenTouchEvent subscribers. Colliders can
 * register one handler each, keyed by Collider, which callColliderTouches looks up and invokes.
 * The last instance to run Awake becomes the static main, and its finger slots are sized there.
 */
using System;
using System.Collections;
using UnityEngine;

public enum TouchEvent {
    Touched,
    Detouched,
    Moved
}

public enum TouchColliderEvent {
    Entered, Exited, Touched, Detouched, Moved
}

public struct TouchData {
    public Vector2 TouchPos;
    public Vector2 World2DPos;
    public int ID;
}

public class FingerManager : MonoBehaviour {

    private static FingerManager manager;
    public bool UnityRemote;
    public LayerMask Culling;
    /// <summary>
    /// One slot per finger id. A touch whose fingerId is at or above the array length is ignored,
    /// and the mouse path always uses slot 0.
    /// </summary>
    private Finger[] fingers;
    public bool ForceMouseTouch = true;
    public int MaxMultitouchFingers = 4;

    /// <summary>
    /// Maps a Collider to its handleTouchColliderEvent. A Hashtable keeps one value per key, so a
    /// second Add for the same collider throws.
    /// </summary>
    private Hashtable touchlisteners;

    public delegate void handleTouchEvent(TouchEvent e, TouchData t);
    public delegate void handleTouchColliderEvent(TouchColliderEvent e, TouchData t);

    public event handleTouchEvent OnScreenTouchEvent;

    #region SINGLETON
    public static FingerManager main {
        get { return manager; }
    }
    #endregion

    #region MONO FUNCTIONS
    void Awake() {

        manager = this;

        // Sized once here, so changing MaxMultitouchFingers afterwards has no effect. With the
        // default 4, finger ids 0 to 3 are tracked.
        fingers = new Finger[MaxMultitouchFingers];
        for (int i = 0; i < fingers.Length; i++) {
            fingers[i] = new Finger();
        }

        touchlisteners = new Hashtable();
    }

    void Start() {

    }
    #endregion

    #region SCREEN CULLING
    /// <summary>
    /// Tests bit l of the mask. For example, layer 8 gives bit 256, so the layer is on when Culling
    /// &amp; 256 is non-zero.
    /// </summary>
    public bool isLayerOn(int l) {
        int bit = 1 << l;
        int mask = (int)Culling;
        return (mask & bit) != 0;
    }

    public void TurnLayerOff(int l) {
        // The index is masked to 0–31, so layer 33 clears bit 1. LayerMask converts to and from
        // int for the bit operations.
        Culling &= ~(1 << (l & 31));
    }

    public void TurnLayerOn(int l) {
        Culling |= (1 << (l & 31));
    }

    public void TurnOnAllLayers() {
        // -1 has all 32 bits set, so every layer takes part in the raycasts.
        Culling = -1;
    }

    public void TurnOffExcept(int mask) {
        // Replaces the whole mask, so any layer not set in mask is turned off.
        Culling = mask;
    }
    #endregion

    #region ADDING/REMOVING EVENTS
    public void RegisterColliderListener(handleTouchColliderEvent e, Collider c) {
        // Hashtable.Add throws ArgumentException if c already has a handler.
        // OverWriteColliderListener replaces one instead.
        touchlisteners.Add(c, e);
    }

    public void OverWriteColliderListener(handleTouchColliderEvent e, Collider c) {
        // A failed Add means the key exists, so the old handler is removed and the new one stored.
        // The collider ends with a single handler.
        try {
            touchlisteners.Add(c, e);
        } catch (Exception) {
            touchlisteners.Remove(c);
            touchlisteners.Add(c, e);
        }
    }

    public void UnregisterColliderListener(Collider c) {
        touchlisteners.Remove(c);
    }

    public void callColliderTouches(Collider c, TouchColliderEvent ev, TouchData data) {
        // The indexer returns null for an unregistered collider, so such calls do nothing.
        var e = touchlisteners[c] as handleTouchColliderEvent;

        if (e != null)
            e(ev, data);
    }
    #endregion

    void LateUpdate() {
        RaycastHit[] hit;
        TouchData data = new TouchData();


        // Real touches are read on an iPhone build, when UnityRemote is set, or when
        // ForceMouseTouch is off; otherwise the mouse stands in for finger 0.
        if ((Application.platform == RuntimePlatform.IPhonePlayer && !Application.isEditor) || UnityRemote || !ForceMouseTouch) {
            Touch[] touches = Input.touches;

            for (int i = 0; i < touches.Length; i++) {
                int f = touches[i].fingerId;   //a finger keeps its slot while others lift
                if (f >= fingers.Length) continue;
                switch (touches[i].phase) {
                    case TouchPhase.Began:

                        // A new touch replaces the slot with a fresh Finger, so nothing from an
                        // earlier touch with the same id carries over.
                        fingers[f] = Finger.resetFinger(touches[i].fingerId, Camera.main.ScreenToWorldPoint(touches[i].position));

                        // The ray starts at z = -1000 and runs 2000 units along +z, reaching
                        // colliders between z -1000 and 1000 at that x,y.
                        hit = Physics.RaycastAll(vector3(fingers[f].world2DPos, -1000), Vector3.forward, 2000, Culling);

                        data = fingers[f].doTouchingColliders(this, hit);

                        if (OnScreenTouchEvent != null)
                            OnScreenTouchEvent(TouchEvent.Touched, data);

                        break;

                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        // Ended and Canceled share this path. The lift position is stored before
                        // the raycast, so colliders under it receive the detouch.
                        fingers[f].world2DPos = Camera.main.ScreenToWorldPoint(touches[i].position);

                        hit = Physics.RaycastAll(vector3(fingers[f].world2DPos, -1000), Vector3.forward, 2000, Culling);

                        data = fingers[f].doDetouchingColliders(this, hit);

                        if (OnScreenTouchEvent != null)
                            OnScreenTouchEvent(TouchEvent.Detouched, data);

                        break;

                    case TouchPhase.Moved:

                        if (fingers[f] != null) {
                            fingers[f].world2DPos = Camera.main.ScreenToWorldPoint(touches[i].position);

                            //We need to find the new hit
                            hit = Physics.RaycastAll(vector3(fingers[f].world2DPos, -1000), Vector3.forward, 2000, Culling);

                            //And then call the move function on those colliders
                            data = fingers[f].doMoveColliders(this, hit);

                            if (OnScreenTouchEvent != null)
                                OnScreenTouchEvent(TouchEvent.Moved, data);

                        } else {
                            Debug.LogWarning("Finger " + f + " is null!");
                        }

                        break;

                    case TouchPhase.Stationary:   //We don't really need this shit

                        break;
                }
            }

        } else { //TOUCH EMULATION WITH MOUSE ON IOS AND EDITOR
            Vector2 MousePos = Input.mousePosition;

            //If there is mousedown, reset the "finger"
            if (Input.GetMouseButtonDown(0)) {
                fingers[0] = Finger.resetFinger(0, Camera.main.ScreenToWorldPoint(MousePos));

                hit = Physics.RaycastAll(vector3(fingers[0].world2DPos, -1000), Vector3.forward, 2000, Culling);

                data = fingers[0].doTouchingColliders(this, hit);

                if (OnScreenTouchEvent != null)
                    OnScreenTouchEvent(TouchEvent.Touched, data);
            } else if (Input.GetMouseButtonUp(0)) {

                fingers[0].world2DPos = Camera.main.ScreenToWorldPoint(MousePos);

                hit = Physics.RaycastAll(vector3(fingers[0].world2DPos, -1000), Vector3.forward, 2000, Culling);

                data = fingers[0].doDetouchingColliders(this, hit);

                if (OnScreenTouchEvent != null)
                    OnScreenTouchEvent(TouchEvent.Detouched, data);

            } else if (Input.GetMouseButton(0)) {
                fingers[0].world2DPos = Camera.main.ScreenToWorldPoint(MousePos);

                hit = Physics.RaycastAll(vector3(fingers[0].world2DPos, -1000), Vector3.forward, 2000, Culling);

                data = fingers[0].doMoveColliders(this, hit);

                if (OnScreenTouchEvent != null)
                    OnScreenTouchEvent(TouchEvent.Moved, data);
            }



        }
    }

    /// <summary>
    /// Lifts a 2D point to 3D with the given z, used to set each ray origin's depth.
    /// </summary>
    public static Vector3 vector3(Vector2 v, float z) {
        return new Vector3(v.x, v.y, z);
    }
}
