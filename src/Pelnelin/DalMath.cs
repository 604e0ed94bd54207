/*
 * Vector helpers: the closest point on a segment, and projection onto a direction.
 */
using UnityEngine;

namespace Pelnelin
{
    public static class DalMath
    {
        public static Vector2 GetClosestPointOnLineSegment(Vector2 p, Vector2 a, Vector2 b) {
            Vector2 ab = b - a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return a + ab * t;
        }

        public static Vector2 Project(Vector2 v, Vector2 dir) {
            return dir * Vector2.Dot(v, dir);
        }
    }
}
