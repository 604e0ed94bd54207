/*
 * Moves an object along waypoints at a set speed. Awake converts local waypoints to world space
 * once and snaps to the first; each Step spends speed × deltaTime of distance, passing several
 * waypoints if needed, with GetNextIdx choosing the next index for one-time, patrol or loop
 * movement.
 */
using Pelnelin;
using UnityEngine;

public class PathFollower : MonoBehaviour
{
    public Vector2[] wayPoints;
    
    public int currentIdx;
    public MovementType movementType;
    public bool reverse;
    public float speed;

    [System.NonSerialized]
    public bool completed;
    [System.NonSerialized]
    public bool local = true;
    [System.NonSerialized]
    public int dir = 1;

    public enum MovementType {
        OneTime,
        Patrol,
        Loop
    }

    void Awake() {
        if (reverse) {
            dir = -1;
        } else {
            dir= 1;
        }

        // local starts true and is cleared here, so the conversion runs once and wayPoints hold
        // world positions afterwards.
        if (local) {
            local = false;

            for (int i = 0; i < wayPoints.Length; i++) {
                wayPoints[i] = transform.TransformPoint(wayPoints[i]);
            }
        }

        if (wayPoints != null && wayPoints.Length > 0) {
            transform.position = wayPoints[0];
        } else {
            // With no waypoints there is nothing to follow, so Step returns at once.
            completed = true;
        }
    }

    public void Step(float deltaTime) {
        if (completed)
            return;

        var pos = (Vector2)transform.position;
        float velocity = speed * deltaTime;

        // Speed 5 at deltaTime 0.1 gives 0.5 units: if the next waypoint is 0.3 away, the object
        // reaches it and moves 0.2 toward the one after.
        while(velocity > 0) {
            var next = GetNextIdx(currentIdx);

            // OneTime paths end here on passing either end, leaving the object on its last
            // waypoint.
            if (next >= wayPoints.Length || next < 0) {
                completed = true;
                transform.position = wayPoints[currentIdx];
                return;
            }

            var nextPos = wayPoints[next];
            var distance = (pos - nextPos).magnitude;
            

            if (velocity < distance) {
                pos += (nextPos - pos).normalized * velocity;
                break;
            }

            velocity -= distance;
            pos = nextPos;
            currentIdx = next;
        }

        transform.position = pos;
    }
    
    /// <summary>
    /// Patrol flips dir as a side effect: with four waypoints, moving forward from index 3 returns
    /// 2 and sets dir to -1.
    /// </summary>
    public int GetNextIdx(int idx) {
        idx += dir;

        if(movementType == MovementType.Loop) {
            if(idx >= wayPoints.Length) {
                idx = 0;
            } else if( idx < 0) {
                idx = wayPoints.Length - 1;
            }
        } else if(movementType == MovementType.Patrol) {
            if (idx >= wayPoints.Length) {
                idx = wayPoints.Length - 2;
                dir *= -1;
            } else if (idx < 0) {
                idx = 1;
                dir *= -1;
            }
        }

        return idx;
    }

    private void OnDrawGizmos() {
        // Editor-only preview; the waypoints are still local here, so each is transformed for
        // drawing.
        if (wayPoints == null || wayPoints.Length < 2 || Application.isPlaying)
            return;

        for (int i = 0; i < wayPoints.Length - 1; i++) {
            var wayPoint1 = (Vector2)transform.TransformPoint(wayPoints[i]);
            var wayPoint2 = (Vector2)transform.TransformPoint(wayPoints[i + 1]);

            if (i == currentIdx) {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(wayPoint1, 0.3f);
            }

            if (i + 1 == currentIdx) {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(wayPoint2, 0.3f);
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(wayPoint1, wayPoint2);
        }

        // Loop paths also draw the closing segment from the last waypoint back to the first.
        if (movementType == MovementType.Loop) {
            var wayPoint1 = (Vector2)transform.TransformPoint(wayPoints[wayPoints.Length - 1]);
            var wayPoint2 = (Vector2)transform.TransformPoint(wayPoints[0]);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(wayPoint1, wayPoint2);
        }
    }
}
