/*
 * Bundles a float time, a mindPause flag and a Lock.breakingFinished value.
 */
using UnityEngine;

public struct TimeLimit
{
    public float time;
    public bool mindPause;
    public Lock.breakingFinished finished;
}
