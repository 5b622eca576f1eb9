/*
 * Four jump phases: None 0, then PrepareForJump, Jumping, Landing as 1 to 3.
 */
using UnityEngine;

public enum GoodSpiderJumpingState
{
    None,
    PrepareForJump,
    Jumping,
    Landing
}
