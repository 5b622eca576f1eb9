/*
 * Six text states, InitializingDelay 0 through TurnLight 5, in declaration order.
 */
using UnityEngine;

public enum TextState
{
    InitializingDelay,
    TurnToBlack,
    GoingIn,
    Stay,
    GoingOut,
    TurnLight
}
