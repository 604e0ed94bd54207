/*
 * Casts a 50-unit ray along the object's up axis each Step, flags contact when the first hit is on
 * the Player layer, and ends the line and particle effect at the hit point or at full range.
 */
using UnityEngine;

public class Laser : MonoBehaviour
{
    public ParticleSystem parSystem;
    public LineRenderer lineRenderer;
    public bool CollidingWithPlayer { get; private set; }
    const float Range = 50.0f;

    public LayerMask mask;
    public Transform laserStartPoint;

    public void Step(float deltaTime) {
        var hit = Physics2D.Raycast(laserStartPoint.position, transform.up, Range, mask.value);
        // Reset first so that a miss or a non-player hit clears the flag.
        CollidingWithPlayer = false;
        if (hit.collider != null) {
            if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
                CollidingWithPlayer = true;
            }
            lineRenderer.SetPosition(0, laserStartPoint.position);
            lineRenderer.SetPosition(1, hit.point);

            parSystem.transform.position = hit.point;
        } else {
            lineRenderer.SetPosition(0, laserStartPoint.position);
            lineRenderer.SetPosition(1, laserStartPoint.position + transform.up * Range);

            parSystem.transform.position = laserStartPoint.position + transform.up * Range;
        }
    }
}
