/*
 * Holds static math helpers: easing curves, degree and radian conversion, angles between points
 * and between level lines, the average of two angles, and segment intersection.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class MathHelper
    {
        public static float Ease(float flow, EaseMode ActionEase)
        {
            switch (ActionEase)
            {
                case EaseMode.Linear:
                    return flow;
                case EaseMode.CubicIn:
                    return flow * flow * flow;
                case EaseMode.CubicOut:
                    // Cubic ease-out mirrors ease-in: at 0.5 it gives 0.875.
                    return (flow - 1) * (flow - 1) * (flow - 1) + 1;
                case EaseMode.CubicInOut:
                    // The first half follows 4t³; for example, 0.25 gives 0.0625. The second half
                    // mirrors it, so 0.75 gives 0.9375, and both halves meet at 0.5.
                    if ((flow * 2) < 1)
                        return (flow * flow * flow * 4);
                    return (((flow - 1) * (flow - 1) * (flow - 1)) * 8 + 1) / 2 + 0.5f;
                default:
                    break;
            }
            return flow;
        }

        public static float ToRadians(float degrees)
        {
            // The factor is π/180.
            return (float)(degrees * 0.0174532925199432957692369076848861);
        }

        public static float ToDegrees(float radians)
        {
            return (float)(radians * 57.2957795130823208767981548160963);
        }

        public static float AngleBetween(Vector2 p1, Vector2 p2, bool inDegrees)
        {
            // Atan2 gives the direction of p1 as seen from p2, in radians between -π and π.
            float angle = Mathf.Atan2(p1.y - p2.y, p1.x - p2.x); // angle between center and current point

            if (inDegrees)
                return MathHelper.ToDegrees(angle);

            return angle;
        }

        //this method if for getting an angle of second line is near first line's point
        public static float AngleBetweenLines(int firstLineIndex, int secondLineIndex, float firstDegree)
        {
            Line firstLine = GameController.Main.CurrentLevel.lines[firstLineIndex];
            Line secondLine = GameController.Main.CurrentLevel.lines[secondLineIndex];

            float t = 0;
            float t_step = 0.5f;
            if (secondLineIndex > firstLineIndex)
            {
                float rotateDegree = Settings.Main.RotateWebsDegree;
                if (GameController.Main.CurrentLevel.IsClockwise)
                    rotateDegree = -rotateDegree;
                while (true)
                {
                    t += t_step;
                    Vector2 p1 = firstLine.GetPoint(firstDegree + rotateDegree, t, CirclePointState.Outside);

                    if (!secondLine.IsInCircle(p1))
                    {
                        return AngleBetween(p1, secondLine.Center, true);
                    }
                }
            }
            else
            {
                float rotateDegree = Settings.Main.RotateWebsDegree;
                if (GameController.Main.CurrentLevel.IsClockwise)
                    rotateDegree = -rotateDegree;
                while (true)
                {
                    t += t_step;
                    Vector2 p1 = firstLine.GetPoint(firstDegree - rotateDegree, t, CirclePointState.Inside);

                    if (secondLine.IsInCircle(p1))
                    {
                        return AngleBetween(p1, secondLine.Center, true);
                    }
                }
            }
        }

        /// <summary>
        /// Averages two angles along the shorter arc. For 350 and 10 the difference is 340, so 10
        /// becomes 370 and the result is 360. A negative input is raised by 360 only once.
        /// </summary>
        public static float NimSaaz(float d1, float d2)
        {
            if (d1 < 0) d1 += 360;
            else if (d1 > 360) d1 %= 360;

            if (d2 < 0) d2 += 360;
            else if (d2 > 360) d2 %= 360;

            float delta = d1 - d2;

            if (delta > 180) d2 += 360;
            else if (delta < -180) d1 += 360;

            return (d1 + d2) / 2;
        }

        public static bool DoLinesIntersect(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, ref Vector2 ptIntersection)
        {
            double cmpX = p2.x - p1.x;
            double cmpY = p2.y - p1.y;
            // d1 is the cross product of the two segment directions; zero means parallel or
            // collinear, which is reported as no intersection.
            double d1 = (p4.y - p3.y) * (cmpX) - (p4.x - p3.x) * (cmpY);
            double d2 = (p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x);
            double d3 = (cmpX) * (p1.y - p3.y) - (cmpY) * (p1.x - p3.x);
            if (d1 == 0) return false;
            double t1 = d2 / d1;
            double t2 = d3 / d1;
            // t1 and t2 are the positions along each segment; both must lie in [0, 1] for the
            // segments themselves to cross. Only x and y are used, and ptIntersection is written
            // only on success.
            if (t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1)
            {            
                ptIntersection.x = (float)(p1.x + t1 * (cmpX));
                ptIntersection.y = (float)(p1.y + t1 * (cmpY));
                return true;            
            }
            return false;
        }
    }
}
