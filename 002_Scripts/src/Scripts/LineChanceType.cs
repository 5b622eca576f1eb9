/*
 * Distance members run -2 to 2 around SameColor 0, Random is 3 and Static 7.
 */
using UnityEngine;

public enum LineChanceType
{
    TwoLineDistanceLeft = -2,
    OneLineDistanceLeft = -1,

    SameColor,

    OneLineDistanceRight,
    TwoLineDistanceRight,

    Random,

    Static = 7
}
