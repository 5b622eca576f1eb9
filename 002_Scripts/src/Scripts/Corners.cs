/*
 * Four corners numbered 0 to 3, bottom pair before top pair.
 */
using UnityEngine;

public enum Corners
{
    BottomLeft,
    BottomRight,
    TopLeft,
    TopRight
}
