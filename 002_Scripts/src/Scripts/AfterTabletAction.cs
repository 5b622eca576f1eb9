/*
 * Three post-tablet actions with explicit values 0, 1 and 2.
 */
using UnityEngine;

public enum AfterTabletAction
{
    NextWave = 0,
    RestartWave = 1,
    BackToLevelSelect = 2,
}
