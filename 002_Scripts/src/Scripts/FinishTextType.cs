/*
 * Three finish-text kinds: ByUserTap 0, ByItSelf 1, CompletelyGone 2.
 */
using UnityEngine;

public enum FinishTextType
{
    ByUserTap , ByItSelf , CompletelyGone
}
