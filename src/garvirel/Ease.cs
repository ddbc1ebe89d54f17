using UnityEngine;

namespace garvirel
{
    /// <summary>
    /// Easing curves: t elapsed time, b start value, c change, d duration.
    /// </summary>
    public static class Ease
    {
        public static float EaseInCubic(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t * t + b;
        }

        public static float EaseOutCubic(float t, float b, float c, float d)
        {
            t = t / d - 1f;
            return c * (t * t * t + 1f) + b;
        }

        public static float EaseInOutSine(float t, float b, float c, float d)
        {
            return -c / 2f * (Mathf.Cos(Mathf.PI * t / d) - 1f) + b;
        }
    }
}
