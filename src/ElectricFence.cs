/*
 * Runs a zap line between two nodes: each Step optionally toggles it on a timer, raycasts along it
 * for the player while it is on, and redraws a jittered line between the nodes. Periodic fences
 * start active with a full active period and use their own colour.
 */
using Pelnelin;
using UnityEngine;
using UnityEngine.Rendering;

public class ElectricFence : MonoBehaviour
{
    public Transform node1;
    public Transform node2;
    public LayerMask playerMask;
    public LineRenderer lineRenderer;

    public bool periodic;
    public float activePeriodDuration = 0.5f;
    public float inactivePeriodDuration = 0.5f;
    /// <summary>
    /// Only the periodic toggle changes this, so a fence that is not periodic stays active.
    /// </summary>
    bool active = true;

    float timer;

    public bool Active {
        get {
            return active;
        }
    }

    public Color electricColor;
    public Color periodicElectricColor;

    public bool CollidingWithPlayer { get; private set; }

    void Awake() {
        if (periodic) {
            timer = activePeriodDuration;
            lineRenderer.startColor = periodicElectricColor;
            lineRenderer.endColor = periodicElectricColor;
        } else {
            lineRenderer.startColor = electricColor;
            lineRenderer.endColor = electricColor;
        }
    }

    public void Step(float deltaTime) {
        if (periodic) {
            timer -= Time.fixedDeltaTime;

            if (timer < 0.0f) {
                // The next duration is added rather than assigned so overshoot carries over: with
                // 0.5 s periods and the timer at -0.02, it flips and resumes at 0.48.
                active = !active;

                if (active) {
                    timer += activePeriodDuration;
                } else {
                    timer += inactivePeriodDuration;
                }
            }
        }

        lineRenderer.enabled = active;

        if (active) {
            SendRay();
        } else {
            // An inactive fence casts no ray, so the flag is cleared here instead.
            CollidingWithPlayer = false;
        }

        UpdateLineRenderer(node1.transform.position, node2.transform.position);
    }

    void SendRay() {
        var startPos = (Vector2)node1.transform.position;
        var endPos = (Vector2)node2.transform.position;
        var diff = endPos - startPos;

        // Casting over exactly the node distance limits hits to the segment between the nodes.
        var hit = Physics2D.Raycast(startPos, diff.normalized, diff.magnitude, playerMask.value);
        CollidingWithPlayer = hit.collider != null;
    }

    void UpdateLineRenderer(Vector2 startPos, Vector2 endPos) {
        Vector2 dir = Quaternion.Euler(0, 0, 90) * (startPos - endPos).normalized;
        // One point per 0.25 units, at least two: nodes 2 units apart give 8 points.
        var nPoints = (int)(Vector2.Distance(startPos, endPos) / 0.25f);
        nPoints = Mathf.Max(2, nPoints);

        lineRenderer.positionCount = nPoints;
        lineRenderer.SetPosition(0, startPos);
        lineRenderer.SetPosition(nPoints - 1, endPos);

        for (int i = 1; i < nPoints - 1; i++) {
            var t = i / (float)(nPoints - 1);
            var pos = Vector2.Lerp(startPos, endPos, t);

            // Interior points shift sideways by up to 0.1 along the perpendicular on every Step,
            // so the line flickers while its end points stay on the nodes.
            pos += dir * Random.Range(-0.1f, 0.1f);
            lineRenderer.SetPosition(i, pos);
        }
    }

    public Vector2 GetClosestPoint(Vector2 pos) {
        return DalMath.GetClosestPointOnLineSegment(pos, node1.position, node2.position);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(node2.transform.position, node1.transform.position);
    }
}
