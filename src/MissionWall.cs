/*
 * Holds a mission area's local bounds and draws them as a gizmo.
 */
using UnityEngine;


public class MissionWall : MonoBehaviour
{
    [SerializeField]
    Rect missionBounds;

    public Rect WorldBounds
    {
        get
        {
            // Only the corner is transformed; the size stays as authored, so rotation and scale
            // are ignored.
            var pos = transform.TransformPoint(missionBounds.position);
            return new Rect(pos, missionBounds.size);
        }
    }

    public GameObject missionCompleteArrow;
    public GameObject playerBlock;

    void OnDrawGizmos() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.TransformPoint(missionBounds.center), missionBounds.size);
    }
}
