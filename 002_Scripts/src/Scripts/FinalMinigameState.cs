/*
 * Three internal final-minigame states, valued 0 to 2, declared on one line.
 */
using UnityEngine;

enum FinalMinigameState
{
    BadSpiderComming,BadSpiderRunningOut, GoodSpidersComming
}
