/*
 * Three normal-gameplay states: Free 0, Drawing 1, Deleting 2.
 */
using UnityEngine;

public enum NormalGameplayState
{
    Free , Drawing , Deleting
}
