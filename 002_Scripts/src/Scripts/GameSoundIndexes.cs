using UnityEngine;

// Indexes into SoundManager.SFXSounds of the sounds that are called by name
// (the others are called by their literal index).
public static class GameSoundIndexes
{
    public const int WebDown = 0;
    public const int StartGame = 1;
    public const int ChangeMenu = 2;
    public const int DadaHuhuh = 3;
    public const int Spidering = 6;
    public const int ClickSpider = 8;
    public const int CheatA = 28;           // CheatB and CheatC follow it
    public const int BilbilButtonRun = 31;
    public const int Active = 32;
    public const int BigSpiderCrossed = 40;
    public const int NormalSpiderCrossed = 51;
    public const int WormKilled = 52;
    public const int WindFX = 82;
}
