/*
 * Three bat states, implicitly valued 0 to 2 in declaration order.
 */
using UnityEngine;

public enum BatState
{
    Hiding,
    Flying,
    Hide
}
