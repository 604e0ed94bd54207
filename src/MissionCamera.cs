/*
 * Fits an orthographic camera to a mission's wall width and lets it follow the player. Setup must
 * run first: it sizes the camera and builds the rectangle that the camera centre may occupy.
 * FollowPlayer then eases toward the player, clamped to that rectangle.
 */
using UnityEngine;
using Pelnelin;

public class MissionCamera : MonoBehaviour {

    public Camera cam;

    private float cameraWidth;
    private float cameraHeight;

    private Rect visibleArea;
    private Rect cameraCenterBounds;
    private Bounds bounds;

    public void Setup(Rect missionWallWorldBounds, Vector2 safeAreaMinScreenSpace, Vector2 safeAreaMaxScreenSpace)
    {
        cameraWidth = missionWallWorldBounds.size.x;
        // Height comes from width and aspect. For example, a 10-unit-wide wall at aspect 0.5 gives
        // a height of 20 and an orthographicSize of 10.
        cameraHeight = cameraWidth * (1 / cam.aspect);

        cam.orthographicSize = cameraHeight / 2; //sets in terms of camera height.

        Vector2 minSafeAreaViewport = cam.ScreenToViewportPoint(safeAreaMinScreenSpace);
        Vector2 maxSafeAreaViewport = cam.ScreenToViewportPoint(safeAreaMaxScreenSpace);

        // Safe-area fractions become world margins. A safe minimum at viewport x 0.1 on a
        // 10-unit-wide camera means 1 unit of the view lies under the left unsafe strip.
        float left = minSafeAreaViewport.x * cameraWidth;
        float right = (1-maxSafeAreaViewport.x) * cameraWidth;
        float up = (1 - maxSafeAreaViewport.y) * cameraHeight;
        float down = minSafeAreaViewport.y * cameraHeight;

        Vector2 visibleAreaPos = missionWallWorldBounds.position;
        Vector2 visibleAreaSize = missionWallWorldBounds.size;

        // The wall is widened by those margins so that, at the clamp limits, the wall's edges line
        // up with the safe-area edges rather than the screen edges.
        visibleAreaPos.x = visibleAreaPos.x - left;
        visibleAreaSize.x = visibleAreaSize.x + right + left;

        visibleAreaPos.y = visibleAreaPos.y - down;
        visibleAreaSize.y = visibleAreaSize.y + up + down;

        visibleArea = new Rect(visibleAreaPos, visibleAreaSize);

        cameraCenterBounds = new Rect(visibleArea.position, visibleArea.size);
        // Shrinking the visible area by the camera's own size and recentring it gives the range of
        // camera centres that keep the view inside the visible area.
        cameraCenterBounds.size = cameraCenterBounds.size - new Vector2(cameraWidth, cameraHeight);
        cameraCenterBounds.center = visibleArea.center;
    }

    public void FollowPlayer(Transform playerTransform)
    {
        var playerPos = (Vector2)playerTransform.position;
        playerPos.x = Mathf.Clamp(playerPos.x, cameraCenterBounds.xMin, cameraCenterBounds.xMax);
        playerPos.y = Mathf.Clamp(playerPos.y, cameraCenterBounds.yMin, cameraCenterBounds.yMax);

        Vector2 currentCamPos = transform.position;

        //lerp

        Vector2 dir = playerPos - currentCamPos;
        // Each frame the camera covers 5 × deltaTime of the remaining gap; at 0.02 seconds per
        // frame that is 10%.
        Vector2 changeVector = dir * 5 * Time.deltaTime;
        Vector2 newCamPos = currentCamPos + changeVector;

        //stop lerping if lerped beyond player position
        float currentDistance = Vector2.Distance(currentCamPos, playerPos);
        float lerpedDistance = Vector2.Distance(newCamPos, playerPos);
        // The step is kept only if it brings the camera closer. With a factor of 2 or more (a
        // frame of 0.4 seconds or longer) it would overshoot, so the camera holds still for that
        // frame.
        if (lerpedDistance < currentDistance)
        {
            currentCamPos = newCamPos;
        }

        transform.SetXY(currentCamPos.x, currentCamPos.y);
    }

    void OnDrawGizmos()
    {
        // Blue outlines the visible area and red outlines the allowed camera-centre range.
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(visibleArea.center, visibleArea.size);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(cameraCenterBounds.center, cameraCenterBounds.size);
    }
}
