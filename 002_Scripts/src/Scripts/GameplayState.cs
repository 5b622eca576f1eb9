/*
 * Three gameplay states: NormalGameplay 0, WaveChanging 1, LevelChanging 2.
 */
using UnityEngine;

public enum GameplayState
{
    NormalGameplay,
    WaveChanging,
    LevelChanging
}
