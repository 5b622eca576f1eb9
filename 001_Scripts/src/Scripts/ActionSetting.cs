using System;
using UnityEngine;

// ====================================================================
/*** 
 * Action defitnition easily played on Animator.
 * Also with various EndAction modes.
 ***/


public struct ActionSetting {

    /// <summary>
    /// ActionSetting is a struct: an animator stores its own copy, so the caller's value never
    /// shows playing progress.
    /// </summary>
    public float Duration; // duration in seconds
    public bool PingPong; // play backward after playing forward
    /// <summary>
    /// In the animators any value of 0 or less never ends, not only -1.
    /// </summary>
    public int PlayCount; // how many times in total should be played. -1 for infinity
    public EaseMode ActionEase; // applied ease funciton
    public AnimatorEndAct ActionEnd; // what to do after playing is finished
    public Animator.HandleAnimatorEvent hanleEvent; // notify a class in receiver

    // play states;
    public bool playing;
    /// <summary>
    /// flow is progress from 0 to 1, playDir is 1 or -1, and playedcount counts passes; each
    /// PingPong direction counts as one.
    /// </summary>
    public float flow;
    public int playDir;
    public int playedcount;

    // --------------------------
    // constructor
    // --------------------------
    public ActionSetting (float dur, int pc = 1, bool pp = false, EaseMode em = EaseMode.Linear, AnimatorEndAct end = AnimatorEndAct.Nothing, Animator.HandleAnimatorEvent ev = null) {
        playing = false;
        flow = 0;
        playedcount = 0;
        playDir = 1;
        ActionEnd = end;

        Duration = dur;
        PlayCount = pc;
        ActionEase = em;
        PingPong = pp;
        hanleEvent = ev;
    }

    /// <summary>
    /// The event handler is left unchanged.
    /// </summary>
    public void ResetAction (float dur, int pc, bool pp, EaseMode em, AnimatorEndAct end) {
        ResetPlayParams();

        Duration = dur;
        PlayCount = pc;
        ActionEase = em;
        PingPong = pp;
        ActionEnd = end;
    }

    public void ResetPlayParams () {
        playing = false;
        flow = 0;
        playedcount = 0;
        playDir = 1;
    }

    // given the value of 0-1 flow, return the float value of it easing based on the ease function
    public float ease_flow () {
        switch(ActionEase) {
            case EaseMode.CubicInOut:
                // Below 0.5 this is 4f³ (0.25 gives 0.0625); above it mirrors that curve (0.75
                // gives 0.9375). Both halves meet at 0.5.
                return (flow * 2.0f) < 1.0f ?
                    (flow * flow * flow) * 4
                            : ((flow - 1) * (flow - 1) * (flow - 1) * 8 + 1 ) / 2 + 0.5f;
            case EaseMode.CubicIn:
                return (flow * flow * flow);
            case EaseMode.CubicOut:
                // Example: 0.5 gives 0.875.
                return ( (flow-1) * (flow-1) * (flow-1) + 1);
        }

        // Linear, and any mode not listed above, returns flow unchanged.
        return flow;
    }

    // --------------------------
    // static helper function
    // --------------------------
    public static ActionSetting PlayAndDie (float duration, EaseMode mode = EaseMode.Linear, Animator.HandleAnimatorEvent ev = null) {
        // Plays one pass, then deactivates the whole object hierarchy.
        return new ActionSetting(duration, 1, false, mode, AnimatorEndAct.DisableGOResc, ev);
    }

    public static ActionSetting PlayOnce (float duration, Animator.HandleAnimatorEvent ev) {
        return new ActionSetting(duration, 1, false, EaseMode.Linear, AnimatorEndAct.Nothing, ev);
    }

    public static ActionSetting PlayComeIn (float duration, Animator.HandleAnimatorEvent ev) {
        return new ActionSetting(duration, 1, false, EaseMode.CubicOut, AnimatorEndAct.Nothing, ev);
    }

    public static ActionSetting PlayGoAndDie (float duration, Animator.HandleAnimatorEvent ev) {
        return new ActionSetting(duration, 1, false, EaseMode.CubicIn, AnimatorEndAct.DisableGOResc, ev);
    }

    public static ActionSetting PlayPingPong (float duratuin, int count, Animator.HandleAnimatorEvent ev) {
        return new ActionSetting(duratuin, count, true, EaseMode.Linear, AnimatorEndAct.Nothing, ev);
    }

    public static ActionSetting PlayPingPongAndDie (float duration, int count, Animator.HandleAnimatorEvent ev) {
        return new ActionSetting(duration, count, true, EaseMode.Linear, AnimatorEndAct.DisableGOResc, ev);
    }
}
