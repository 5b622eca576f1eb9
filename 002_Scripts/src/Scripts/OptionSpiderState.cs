/*
 * Two option-spider directions, goingDown as 0 and goingTop as 1.
 */
using UnityEngine;

public enum OptionSpiderState
{
    goingDown, goingTop
}
