/*
 * Two circle point states, Inside as 0 and Outside as 1.
 */
using UnityEngine;

public enum CirclePointState
{
    Inside,
    Outside
}
