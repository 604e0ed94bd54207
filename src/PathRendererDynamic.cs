/*
 * Redraws the part of a follower's path still ahead, updated every frame until the follower
 * completes.
 */
using Pelnelin;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class PathRendererDynamic : MonoBehaviour {
    public PathFollower pathFollower;

    IEnumerator Start() {
        gameObject.SetActive(true);

        var lineRenderer = GetComponent<LineRenderer>();
        var length = pathFollower.wayPoints.Length;

        yield return DalCoroutines.PlayUpdateLoop(this, () => {
            // Five waypoints with currentIdx 1 give 4 points: waypoints 4, 3 and 2, then this
            // object's position.
            int N = length - pathFollower.currentIdx;

            lineRenderer.positionCount = N;
            int i = length - 1;

            for (int j = 0; j < N - 1; j++) {
                lineRenderer.SetPosition(j, pathFollower.wayPoints[i--]);
            }

            lineRenderer.SetPosition(N - 1, transform.position);
            return !pathFollower.completed;
        });
    }
}
