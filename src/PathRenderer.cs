/*
 * Draws a follower's full waypoint path once at Start, closing the line for loop paths.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class PathRenderer : MonoBehaviour
{
    PathFollower pathFollower;

    void Start()
    {
        pathFollower = GetComponent<PathFollower>();
        var lr = GetComponent<LineRenderer>();
        // World space, because Awake has already turned the waypoints into world positions by the
        // time Start runs.
        lr.useWorldSpace = true;
        lr.positionCount = pathFollower.wayPoints.Length;

        for(int i = 0; i < pathFollower.wayPoints.Length; i++)
        {
            lr.SetPosition(i, pathFollower.wayPoints[i]);
        }

        lr.loop = (pathFollower.movementType == PathFollower.MovementType.Loop);
    }
}
