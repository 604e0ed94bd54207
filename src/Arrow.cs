/*
 * Moves an arrow in a straight line at a fixed speed, one externally driven Step at a time, and
 * raycasts ahead on each step to record a hit on the player or on other masked geometry and to
 * show dust. Setup places, orients and aims it.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

    private const float Speed = 30;

    public LayerMask mask;
    public GameObject dustParticle;
    public Transform arrowSpriteTransform;

    public Vector2 dir;
    public Vector2 lastPos;

    public bool killedPlayer;
    public bool CollideWithGround { get; private set; }
    public bool CollidingWithPlayer { get; private set; }

    public void Step (float deltaTime) {
        Vector2 pos = transform.position;
        
        // The ray is exactly as long as this step's travel, e.g. 30 * 0.02 = 0.6 units for a 0.02
        // s step, so only hits within the coming move count. Player hits let the arrow fly on,
        // while other hits snap it onto the contact point.
        RaycastHit2D hit = Physics2D.Raycast (pos, dir , Speed * deltaTime, mask);
        if (hit.collider != null) {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer ("Player")) {
                CollidingWithPlayer = true;
                lastPos = pos;
                transform.position = pos + dir * Speed * deltaTime;
            } else {
                CollideWithGround = true;
                transform.position = hit.point;
            }
            dustParticle.SetActive (true);
        } else {
            lastPos = pos;
            transform.position = pos + dir * Speed * deltaTime;
        }
    }

    public void Setup (Vector2 pos, Vector2 dir) {
        transform.position = pos;
        transform.rotation = Quaternion.Euler (0, 0, Vector2.SignedAngle (Vector2.up, dir));
        this.dir = dir;
    }
}
