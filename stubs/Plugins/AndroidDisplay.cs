// Stand-in for the Galvelio AndroidDisplay plugin (not in the repo): the device's pixel size, read from Screen.
using UnityEngine;

public static class AndroidDisplay
{
    public static int WidthPixels { get { return Screen.width; } }
    public static int HeightPixels { get { return Screen.height; } }
}
