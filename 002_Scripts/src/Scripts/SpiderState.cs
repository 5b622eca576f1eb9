/*
 * Six spider states, Walking 0 through TurnAround 5, in declaration order.
 */
using UnityEngine;

public enum SpiderState
{
    Walking,
    Jumping,
    OnWeb,
    JumpingBack,
    EffectingByWind,
    TurnAround
}
