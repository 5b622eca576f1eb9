/*
 * Four tutorial lock levels, AllLocked 0 up to CleaningAllowed 3.
 */
using UnityEngine;

public enum TutorialLockState
{
    AllLocked , DrawAllowed , SpeedEffectAllowed , CleaningAllowed
}
