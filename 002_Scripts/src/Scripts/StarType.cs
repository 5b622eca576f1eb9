using UnityEngine;

/// <summary>
/// Three star types, Golden 0, Silver 1 and Bronze 2, on one line.
/// </summary>
public enum StarType
{
    Golden, Silver, Bronze
}
