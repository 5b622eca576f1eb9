using UnityEngine;

public enum HandState
{
    FollowAndOrTap,
    DrawLine,
    Point2Points
}
