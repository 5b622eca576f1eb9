using UnityEngine;

public enum IntroduceType
{
    Spider,
    Item,
    Minigame,
    Info
}
