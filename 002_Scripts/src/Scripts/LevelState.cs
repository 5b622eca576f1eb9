/*
 * Three level states: Locked 0, Unlocked 1, AllPassed 2.
 */
using UnityEngine;

public enum LevelState
{
    Locked,
    Unlocked,
    AllPassed
}
