/*
 * Computes the screen's safe rectangle from four RectTransforms that cover the unsafe top, bottom,
 * left and right edges. Bounds are recomputed on every GetSafeAreaScreenSpace call so that they
 * follow the current layout.
 */
using UnityEngine;
using Pelnelin;

[UnitySingleton(UnitySingletonAttribute.Type.ExistsInScene)]
public class GameUISafeArea : UnitySingleton<GameUISafeArea>
{
    public RectTransform topUnsafeTransform;
    public RectTransform bottomUnsafeTransform;
    public RectTransform leftUnsafeTransform;
    public RectTransform rightUnsafeTransform;

    private Vector2 min;
    private Vector2 max;

    public static void GetSafeAreaScreenSpace(out Vector2 min, out Vector2 max)
    {
        Instance.UpdateBounds();
        min = Instance.min;
        max = Instance.max;
    }

    private void UpdateBounds()
    {
        min = Vector2.zero;
        max = Vector2.zero;

        var corners = new Vector3[4];

        GetCorners(topUnsafeTransform, corners);
        // The lowest corner of the top strip becomes the safe maximum y. The highest corner of the
        // bottom strip becomes the minimum y, and the sides are handled the same way on x.
        max.y = Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y);

        GetCorners(bottomUnsafeTransform, corners);
        min.y = Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y);

        GetCorners(leftUnsafeTransform, corners);
        min.x = Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x);

        GetCorners(rightUnsafeTransform, corners);
        max.x = Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x);
    }

    private static void GetCorners(RectTransform t, Vector3[] corners)
    {
        // World corners are used directly as screen-space values, which holds only when these
        // transforms sit on a canvas whose world units are screen pixels.
        t.GetWorldCorners(corners);
    }
}
