/*
 * 2D geometry for the rope and the shapes it wraps around: point in triangle, sweep angle, and
 * edge normals.
 */
using UnityEngine;

public static class GameMath
{
    /// <summary>
    /// Uses the same-sign test: p is inside when the three edge cross products are not a mix of
    /// negative and positive. This works for either winding, and a point on an edge counts as
    /// inside.
    /// </summary>
    public static bool DoesTriangleContains(Vector2 t1, Vector2 t2, Vector2 t3, Vector2 p)
    {
        float d1 = Cross(t2 - t1, p - t1);
        float d2 = Cross(t3 - t2, p - t2);
        float d3 = Cross(t1 - t3, p - t3);

        bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
        bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
        return !(hasNegative && hasPositive);
    }

    public static float AngleBetweenLineAndPoint(Vector2 a, Vector2 b, Vector2 p)
    {
        // Vector2.Angle is unsigned, so the result is 0 to 180 degrees and does not tell which
        // side of the line p is on.
        return Vector2.Angle(b - a, p - a);
    }

    /// <summary>
    /// Returns the unit perpendicular of a-b that points away from c. With a (0,0), b (1,0) and c
    /// (0,2), the normal (0,1) gives side 2, so (0,-1) is returned. It is zero when c lies on the
    /// line.
    /// </summary>
    public static Vector2 GetNormal(Vector2 a, Vector2 b, Vector2 c)
    {
        Vector2 dir = b - a;
        Vector2 normal = new Vector2(-dir.y, dir.x).normalized;
        float side = Vector2.Dot(normal, c - a);
        if (side > 0)
        {
            return -normal;
        }
        if (side < 0)
        {
            return normal;
        }
        return Vector2.zero;
    }

    public static Vector2 FixNormal(Vector2 normal, Vector2 surfaceNormal)
    {
        // Flips normal into surfaceNormal's half-plane; a perpendicular normal, with a dot of 0,
        // is kept as it is.
        return Vector2.Dot(normal, surfaceNormal) < 0 ? -normal : normal;
    }

    static float Cross(Vector2 u, Vector2 v)
    {
        return u.x * v.y - u.y * v.x;
    }
}
