using UnityEngine;

public enum DrawLineState
{
    Pointing,
    Dragging,
    Releasing
}
