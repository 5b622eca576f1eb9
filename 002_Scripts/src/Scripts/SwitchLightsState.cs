using UnityEngine;

/// <summary>
/// Three light-switching states: Free 0, FirstLeg 1, Moving 2.
/// </summary>
public enum SwitchLightsState
{
    Free , FirstLeg , Moving
}
