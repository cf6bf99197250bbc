// Stands in for the ZestKit tween library: ITweenable (the base that src/Prime31's ITweenControl
// extends), EaseType and Zest.ease, which computes the named easing curve.
using System;

namespace Prime31.ZestKit
{
    public interface ITweenable
    {
    }

    public enum EaseType
    {
        Linear,
        ExpoIn,
        ExpoOut,
        ExpoInOut
    }

    public static class Zest
    {
        // The value between from and to after t of duration seconds; t is held to [0, duration].
        public static float ease(EaseType easeType, float from, float to, float t, float duration)
        {
            if (duration <= 0f || t >= duration)
                return to;
            if (t <= 0f)
                return from;
            float p = t / duration;
            float k;
            switch (easeType)
            {
                case EaseType.ExpoIn:
                    k = MathF.Pow(2f, 10f * (p - 1f));
                    break;
                case EaseType.ExpoOut:
                    k = 1f - MathF.Pow(2f, -10f * p);
                    break;
                case EaseType.ExpoInOut:
                    k = p < 0.5f ? 0.5f * MathF.Pow(2f, 20f * p - 10f) : 1f - 0.5f * MathF.Pow(2f, -20f * p + 10f);
                    break;
                default:
                    k = p;
                    break;
            }
            return from + (to - from) * k;
        }
    }
}
