using System;
using UnityEngine;

/// <summary>
/// Frame animation definition -- inherit "AnimDef.cs".
/// </summary>
[Serializable]
public class AnimFrame : AnimDef {
    public string[] framesGUID;
    public string[] framesPath;
    [HideInInspector]
    public Rect[] FrameRect;

}
