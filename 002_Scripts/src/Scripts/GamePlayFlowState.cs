/*
 * Four gameplay flow states: Free 0, WaveChangingDelay 1, Paused 2, Delay 3.
 */
using UnityEngine;



public enum GamePlayFlowState
{
    Free , WaveChangingDelay , Paused , Delay
}
