/*
 * Maps animation progress through cubic easing curves chosen by EaseMode.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class GeneralOperations
    {
        /// <summary>
        /// flow is progress from 0 to 1. CubicInOut maps 0.25 to 0.0625 and 0.75 to 0.9375, and any
        /// other mode returns flow unchanged.
        /// </summary>
        public static float Cubic(float flow, EaseMode ActionEase)
        {
            switch (ActionEase)
            {
                case EaseMode.CubicInOut:
                    return (flow < 0.5f ? (flow * flow * flow) * 4f : ((flow - 1f) * (flow - 1f) * (flow - 1f) * 8f + 1f) / 2f + 0.5f);
                case EaseMode.CubicIn:
                    return (flow * flow * flow);
                case EaseMode.CubicOut:
                    return ((flow - 1f) * (flow - 1f) * (flow - 1f) + 1f);
            }
            return flow;
        }
    }
}
