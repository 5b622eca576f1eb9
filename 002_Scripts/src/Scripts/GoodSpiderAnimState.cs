/*
 * Four good-spider animation states, Sleep through Sleeping, valued 0 to 3.
 */
using UnityEngine;

public enum GoodSpiderAnimState
{
    Sleep,
    Awaking,
    Awake,
    Sleeping
}
