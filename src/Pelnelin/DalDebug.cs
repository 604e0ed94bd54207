/*
 * Debug drawing: a circle in the XY plane made of line segments.
 */
using UnityEngine;

namespace Pelnelin
{
    public static class DalDebug
    {
        const int CircleSegments = 16;

        /// <summary>
        /// Walks 16 points from angle 0 round to 2π, so the last segment closes the circle.
        /// Debug.DrawLine with no duration shows in the Scene view for one frame only.
        /// </summary>
        public static void DrawCircle(Vector3 center, float radius, Color color) {
            Vector3 prev = center + new Vector3(radius, 0, 0);
            for (int i = 1; i <= CircleSegments; i++) {
                float angle = i * 2 * Mathf.PI / CircleSegments;
                Vector3 next = center + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);
                Debug.DrawLine(prev, next, color);
                prev = next;
            }
        }
    }
}
