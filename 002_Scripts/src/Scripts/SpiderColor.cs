/*
 * Three spider colors: Red 0, Blue 1, Yellow 2.
 */
using UnityEngine;

public enum SpiderColor
{
    Red,
    Blue,
    Yellow
}
