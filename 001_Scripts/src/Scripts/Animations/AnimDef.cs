using System;
using UnityEngine;

/// <summary>
/// A base class for animation definitions per animation block (set)
/// </summary>
[Serializable]
public class AnimDef {

    /// <summary>
    /// Animation Speed in frame per second
    /// </summary>
    public float FPS;

    /// <summary>
    /// How many times the animations should played. Could be 
    /// negative for infinity numbers of loops.
    /// </summary>
    public int PlayCount;

    /// <summary>
    /// To let the animation play bidirectionaly
    /// </summary>
    public bool PingPong;

    /// <summary>
    /// Apply animation to coord1
    /// </summary>
    public bool DoCoord1;

    /// <summary>
    /// The movement flow type of the animation
    /// </summary>
    public EaseMode PlayEase;

    /// <summary>
    /// Which end action to execute when the animation has ended
    /// </summary>
    public AnimationEndAct EndAction;

    /// <summary>
    /// Which frame to display as default/ending frame.
    /// </summary>
    public int DefaultFrame;


}
