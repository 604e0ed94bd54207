/*
 * Easing curves over a normalised time 0..1, and interpolation through them.
 */
using System;
using UnityEngine;

namespace Pelnelin
{
    public static class DalEasing
    {
        public static float Linear(float t) {
            return t;
        }

        public static float SmoothStart2(float t) {
            return t * t;
        }

        public static float SmoothStop2(float t) {
            return 1 - (1 - t) * (1 - t);
        }

        /// <summary>
        /// Weights the two curves by t, which works out to 3t² - 2t³. At t 0.5 it gives 0.5 × 0.25
        /// + 0.5 × 0.75 = 0.5.
        /// </summary>
        public static float SmoothStart2Stop2(float t) {
            return (1 - t) * SmoothStart2(t) + t * SmoothStop2(t);
        }

        public static float SmoothStart6(float t) {
            float t2 = t * t;
            return t2 * t2 * t2;
        }

        /// <summary>
        /// t is not clamped, so values outside 0..1 extrapolate past a and b.
        /// </summary>
        public static float Interpolate(float a, float b, float t, Func<float, float> easing) {
            return a + (b - a) * easing(t);
        }

        public static Vector2 Interpolate(Vector2 a, Vector2 b, float t, Func<float, float> easing) {
            return a + (b - a) * easing(t);
        }
    }
}
