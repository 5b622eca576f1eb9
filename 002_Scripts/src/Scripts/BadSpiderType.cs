/*
 * Three bad spider kinds, numbered 0 to 2 in declared order.
 */
using UnityEngine;

public enum BadSpiderType
{
    Big,
    Normal,
    Fast
}
