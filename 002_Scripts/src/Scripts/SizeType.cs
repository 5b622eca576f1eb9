/*
 * Four size types: Normal 0, Prepare 1, Jumping 2, Crazy 3.
 */
using UnityEngine;

public enum SizeType
{
    Normal,
    Prepare,
    Jumping,
    Crazy
}
