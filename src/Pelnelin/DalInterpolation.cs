/*
 * A start and an end value with an easing, interpolated forwards, backwards or back and forth.
 */
using System;
using UnityEngine;

namespace Pelnelin
{
    public class DalInterpolation
    {
        readonly float start;
        readonly float end;
        readonly Func<float, float> easing;

        public DalInterpolation(float start, float end, Func<float, float> easing) {
            this.start = start;
            this.end = end;
            this.easing = easing;
        }

        public float Interpolate(float t) {
            return DalEasing.Interpolate(start, end, t, easing);
        }

        public float InterpolateReverse(float t) {
            return Interpolate(1 - t);
        }

        /// <summary>
        /// t runs 0 to 2, forward until 1 and then back, so 1.5 gives Interpolate(0.5).
        /// </summary>
        public float InterpolatePingPong(float t) {
            return t <= 1 ? Interpolate(t) : Interpolate(2 - t);
        }

        /// <summary>
        /// Pairs with the counter of PlayAnimationLoopRepeat: even passes run start to end and odd
        /// passes run end to start.
        /// </summary>
        public float InterpolatePingPong(float t, int counter) {
            return counter % 2 == 0 ? Interpolate(t) : InterpolateReverse(t);
        }
    }

    /// <summary>
    /// The Vector2 counterpart, without the reverse and counter overloads.
    /// </summary>
    public class DalInterpolationV2
    {
        readonly Vector2 start;
        readonly Vector2 end;
        readonly Func<float, float> easing;

        public DalInterpolationV2(Vector2 start, Vector2 end, Func<float, float> easing) {
            this.start = start;
            this.end = end;
            this.easing = easing;
        }

        public Vector2 Interpolate(float t) {
            return DalEasing.Interpolate(start, end, t, easing);
        }

        public Vector2 InterpolatePingPong(float t) {
            return t <= 1 ? Interpolate(t) : Interpolate(2 - t);
        }
    }
}
