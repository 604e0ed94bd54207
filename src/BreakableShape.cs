/*
 * Sets up a breakable obstacle on the "Obstacle" layer with its own tag, and on Shake punches its
 * position briefly and emits particles.
 */
using UnityEngine;
using DG.Tweening;
using Pelnelin;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(PolygonCollider2D))]
public class BreakableShape : MonoBehaviour {
    public const string Tag = "BreakableShape";

    [System.NonSerialized]
    public Vector2 playerVel;
    [System.NonSerialized]
    public Vector2 collisionNormal;
    public ParticleSystem particleSystem;

    public bool CollidingWithPlayer { get; set; }

    [System.NonSerialized]
    public float health = 30.0f;

    /// <summary>
    /// ExecuteInEditMode makes this also run in the editor, so layer and tag are set there too.
    /// </summary>
    void Awake() {
        gameObject.layer = LayerMask.NameToLayer("Obstacle");
        gameObject.tag = Tag;
    }

    public void Shake(Vector2 force) {
        transform.DOPunchPosition(force.normalized * 0.05f, 0.1f , 10, 1);

        particleSystem.Emit(100);
    }
}
