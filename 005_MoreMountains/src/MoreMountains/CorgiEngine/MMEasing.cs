using Pixelplacement;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Eases a spline follower's progress (0..1) into its percentage; the multiplicator is the
    /// power of the curve.
    /// </summary>
    public static class MMEasing
    {
        public static float GetEaseValue(EasingType type, float progress, float multiplicator)
        {
            float t = Mathf.Clamp01(progress);
            switch (type)
            {
                case EasingType.EaseIn:
                    return Mathf.Pow(t, multiplicator);
                case EasingType.EaseOut:
                    return 1f - Mathf.Pow(1f - t, multiplicator);
                case EasingType.EaseInOut:
                    return t < 0.5f
                        ? 0.5f * Mathf.Pow(2f * t, multiplicator)
                        : 1f - 0.5f * Mathf.Pow(2f - 2f * t, multiplicator);
                default:
                    return t;
            }
        }
    }
}
