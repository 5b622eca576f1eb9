/*
 * Four cloud states, implicitly valued 0 to 3 in declared order.
 */
using UnityEngine;

public enum CloudState
{
    FreeMoving,
    DecreasingSpeed,
    Delay,
    IncreasingSpeed
}
