/*
 * After each frame's updates, this shows an arrow at the screen edge pointing toward a target
 * while the target is off screen, and hides it otherwise. The edge point comes from intersecting
 * the camera-to-target direction with the viewport rectangle.
 */
using UnityEngine;

public class PetTrackingArrow : MonoBehaviour {
    public Transform target;
    public GameObject arrow;
    private Camera cam;
    public float radius;

    void Start () {
        cam = Camera.main;
    }

    void LateUpdate () {

        if (cam == null) {
            return;
        }

        Vector3 camDiff = target.transform.position - cam.transform.position;

        // The test point sits radius units nearer the camera than the target, so the arrow appears
        // only once that nearer point has also left the view.
        Vector2 viewportPosRadius = cam.WorldToViewportPoint (target.position - camDiff.normalized * radius);
        if (viewportPosRadius.x < 0 || viewportPosRadius.x > 1 ||
            viewportPosRadius.y < 0 || viewportPosRadius.y > 1) {
            arrow.SetActive (true);

            //origin
            Vector2 targetPos = target.position;
            Vector2 origin = cam.transform.position;

            //scale
            float slope = (targetPos.x - origin.x) / (targetPos.y - origin.y);
            // When the slope dx/dy exceeds the aspect, the line meets a side edge; otherwise it
            // meets the top or bottom. Example: with aspect 1.5, dx 3 and dy 1, the slope is 3, so
            // x = 0.5 and y = 0.5 / (3 / 1.5) = 0.25, which becomes viewport (1, 0.75) after
            // recentring.
            float camAspect = cam.aspect;

            float maxOffset = 1.0f;
            Vector2 viewportPos = Vector2.zero;

            if (Mathf.Abs (slope) > camAspect) {
                viewportPos.x = 0.5f * Mathf.Sign (targetPos.x - origin.x);
                viewportPos.y = viewportPos.x * (1.0f / (slope / camAspect));
                viewportPos.y = Mathf.Min (viewportPos.y, maxOffset);
                    
            } else {
                viewportPos.y = 0.5f * Mathf.Sign (targetPos.y - origin.y);
                viewportPos.y = Mathf.Min (viewportPos.y, maxOffset);
                viewportPos.x = viewportPos.y * (slope) / camAspect;

            }

            //move to center
            viewportPos += new Vector2 (0.5f, 0.5f);
            Debug.DrawLine (Vector2.zero, viewportPos * 10, Color.red);

            //set position
            Vector2 pointOnCircle = cam.ViewportToWorldPoint (viewportPos);
            transform.rotation = Quaternion.Euler (0, 0, Vector2.SignedAngle (Vector2.up, camDiff));
            // Moves the arrow radius units further along the line from the target through the edge
            // point.
            transform.position = pointOnCircle + (pointOnCircle - (Vector2)target.transform.position).normalized * radius;
                    
        } else {
            arrow.SetActive (false);
        }
    }
}
