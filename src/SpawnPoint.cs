/*
 * Marks a spawn position, drawn in the editor as a red gizmo circle of radius 0.75.
 */
using UnityEngine;
using Pelnelin;

public class SpawnPoint : MonoBehaviour
{
    public bool hasPet = false;

    void OnDrawGizmos()
    {
        DalDebug.DrawCircle(this.transform.position, 0.75f, Color.red);
    }
}
