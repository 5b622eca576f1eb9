/*
 * Seven minigame types, AllStars 0 through BroomStick 6, on one line.
 */
using UnityEngine;

public enum MiniGameType
{
    AllStars, AllEvils, Candy, Lights, Final, InitTutorials, BroomStick
}
