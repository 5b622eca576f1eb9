/*
 * Five camera locations, Menu through Minigames, implicitly valued 0 to 4.
 */
using UnityEngine;

public enum CameraLocation
{
    Menu,
    Options,
    LevelSelect,
    Gameplay,
    Minigames
}
