/*
 * Three wave-text states: goingDown 0, Delay 1, goingUp 2.
 */
using UnityEngine;

public enum WaveTextState
{
    goingDown , Delay , goingUp
}
