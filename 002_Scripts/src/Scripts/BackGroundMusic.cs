/*
 * Eleven background music tracks, implicitly numbered 0 to 10 by order.
 */
using UnityEngine;

public enum BackGroundMusic
{
    Menu,
    Gameplay,
    EvilSpiders,
    CandyMinigame,
    Lights,
    BroomStick,
    Final,
    Free,
    JeerJeer,
    Intro,
    EndGame
}
