using System;
using UnityEngine;


/// <summary>
/// Clip animation definition -- see "AnimDef.cs", it's inherit from there.
/// </summary>
[Serializable]
public class AnimClip : AnimDef {
    public int Frames;
    public int x, y;
    public int Rows, Columns;
    public int CellWidth, CellHeight;

}
