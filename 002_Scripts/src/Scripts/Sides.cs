/*
 * Four sides ordered Bottom, Left, Right, Top, valued 0 to 3.
 */
using UnityEngine;

public enum Sides
{
    Bottom,
    Left,
    Right,
    Top
}
