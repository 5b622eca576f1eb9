/*
 * Twelve layers with implicit values 0 to 11, None being 0.
 */
using UnityEngine;

public enum Layers
{
    None,
    MenuAndOptions,
    LevelSelect,
    Gameplay,
    PauseMenu,
    GameOverMenu,
    WaveSpider,
    Credits,
    Baloon,
    SkipTutorialsButton,
    WaveDetails,
    GodHeart
}
