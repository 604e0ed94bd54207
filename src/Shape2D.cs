/*
 * Marks a polygon obstacle; Awake, which also runs in edit mode, puts the object on the Obstacle
 * layer.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(PolygonCollider2D))]
public class Shape2D : MonoBehaviour
{
    public Vector2[] localPoints;
    public Vector2[] normals;

    private void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("Obstacle");

    }
}
