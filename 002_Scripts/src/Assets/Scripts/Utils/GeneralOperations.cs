using UnityEngine;

namespace Irrelevant.Assets.Scripts
{
    public class GeneralOperations
    {
        public static float Cubic(float flow, EaseMode ActionEase)
        {
            switch (ActionEase)
            {
                case EaseMode.EaseInOut:
                    return (flow < 0.5f ? (flow * flow * flow) * 4f : ((flow - 1f) * (flow - 1f) * (flow - 1f) * 8f + 1f) / 2f + 0.5f);
                case EaseMode.EaseIn:
                    return (flow * flow * flow);
                case EaseMode.EaseOut:
                    return ((flow - 1f) * (flow - 1f) * (flow - 1f) + 1f);
            }
            return flow;
        }
    }
}
