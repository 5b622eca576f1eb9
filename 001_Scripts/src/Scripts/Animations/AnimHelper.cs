/*
 * Maps linear progress in 0..1 to an eased value using cubic curves, and returns 0 for unhandled
 * modes. CubicIn at 0.5 gives 0.125; CubicInOut at 0.5 gives 0.5.
 */
using UnityEngine;

public static class AnimHelper {

    public static float getEaseFlow(float flow, EaseMode easemode) {
        switch(easemode) {
            case EaseMode.CubicInOut:
                return (flow * 2.0f) < 1.0f ?
                    (flow * flow * flow) * 4
                            : ((flow - 1) * (flow - 1) * (flow - 1) * 8 + 1 ) / 2 + 0.5f;
            case EaseMode.Linear:
                return flow;
            case EaseMode.CubicIn:
                return (flow * flow * flow);
            case EaseMode.CubicOut:
                return ( (flow-1) * (flow-1) * (flow-1) + 1);
        }

        return 0f;
    }

}
