/*
 * Simulates a jetpack character swinging on a rope. Each externally called Step strips the
 * along-rope part from the input, gravity and velocity, sets the radial speed from pull or push,
 * and blends the result into the rigidbody velocity. It then drags the rope end along the player's
 * path in small steps. While constraintStrength is below 1 after ApplyForce, the override is
 * weaker and input is ignored. Detaching stops contact callbacks, frees the character and replaces
 * vertical input with a fixed drift toward the rope.
 */
using Pelnelin;
using UnityEngine;

public class Player : MonoBehaviour {

    public Rigidbody2D playerRigidBody2D;
    public Rope rope;

    /// <summary>
    /// Unit vector from the player toward the rope's pull position; swingDirLeft is this vector
    /// rotated 90 degrees counterclockwise.
    /// </summary>
    private Vector2 toRopeNorm;
    private Vector2 swingDirLeft;
    private Vector2 oldPos;
    private Vector2 beforeContactPos;
    private Vector2 beforeContactVel;

    public PlayerCharacter character;
    public Transform characterTransform;
    public CapsuleCollider2D characterCollider;

    /// <summary>
    /// Lies between 1 - duration and 1. ApplyForce lowers it and each Step adds deltaTime, so
    /// ApplyForce(…, 0.15) sets 0.85 and control returns after 0.15 s of steps.
    /// </summary>
    float constraintStrength = 1.0f;
    const float PullForceMagnitude = 6.0f;
    const float PullDetachedRopeMagnitude = 5.0f;
    const float SwingForceMagnitude = 12.0f;
    const float GravityForceMagnitude = 9.0f;
    const int JetPackParticleNumber = 10;

    private bool detached = false;
    private bool dizzy;

    //Particle
    public ParticleSystem leftParticleSystem, rightParticleSystem;

    void Start () {
        oldPos = transform.position;
    }

    public void Step (PlayerController.PlayerInput input, float deltaTime) {
        character.input = input;

        // Saved at the start of every step and handed to contact handlers as the state before
        // contact.
        beforeContactPos = playerRigidBody2D.position;
        beforeContactVel = playerRigidBody2D.velocity;

        Vector2 inputForce = Vector2.zero;

        constraintStrength += deltaTime;
        if (constraintStrength >= 1.0f) {
            constraintStrength = 1.0f;
            dizzy = false;
        } else {
            dizzy = true;
        }

        toRopeNorm = (rope.PullPos - (Vector2)transform.position).normalized;
        swingDirLeft = (Quaternion.Euler (0, 0, 90) * toRopeNorm).normalized;

        Vector2 force_horizontal = GetHorizontalInputForce (input.moveLeft, input.moveRight);
        inputForce += force_horizontal;

        //Gravity
        Vector2 gravity = Vector2.down * GravityForceMagnitude;
        inputForce += gravity;

        //Trim the force vectors to make them orthogonal to the rope
        inputForce = TrimVector (inputForce, toRopeNorm);

        // With gravity alone and the rope straight up, inputForce becomes zero. Velocity loses its
        // along-rope part as well, so the radial speed below is exactly ±6 with pull or push, 1.25
        // toward the rope when detached, or zero.
        Vector2 newForce = TrimVector (playerRigidBody2D.velocity, toRopeNorm);

        newForce += GetVerticalInputForce (input.pull, input.push);

        // Only at full control with horizontal input. If the pre-contact velocity opposes the
        // input force (dot <= 0), a quarter of the velocity's component along that force is
        // removed.
        if (Mathf.Approximately (constraintStrength, 1.0f)) {
            if (input.moveLeft || input.moveRight) {
                float dot = Vector2.Dot (beforeContactVel, inputForce);
               
                //Trim the velocities based to the angle change after colliding a surface
                if (dot <= 0) {
                    newForce = Vector2.Lerp (newForce, TrimVector (newForce, inputForce), 0.25f);
                }
            }
        }
        
        // At strength 1 the velocity is replaced outright; at 0.85, 15% of the old velocity
        // remains.
        playerRigidBody2D.velocity = Vector2.Lerp (playerRigidBody2D.velocity, newForce, constraintStrength);

        // MoveRope starts from oldPos of the previous step, so it must run before oldPos is
        // updated.
        MoveRope (playerRigidBody2D.position);

        if (!detached) {
            characterTransform.rotation = Quaternion.Euler (0, 0, Vector2.SignedAngle (Vector2.up, toRopeNorm));
        }

        oldPos = playerRigidBody2D.position;
        playerRigidBody2D.AddForce (inputForce);
    }

    private Vector2 GetHorizontalInputForce (bool moveLeft, bool moveRight) {
        Vector2 force = Vector2.zero;

        // Yields zero while detached or dizzy. Holding both directions cancels the force but still
        // emits both particle systems.
        if (detached || dizzy) {
            return force;
        }
        if (moveLeft) {
            rightParticleSystem.Emit (JetPackParticleNumber);
            force += swingDirLeft * SwingForceMagnitude;
            
        }
        if (moveRight) {
            leftParticleSystem.Emit (JetPackParticleNumber);
            force -= swingDirLeft * SwingForceMagnitude;
        }
        return force;
    }

    private Vector2 GetVerticalInputForce (bool pull, bool push) {
        Vector2 force = Vector2.zero;

        if (detached) {
            return toRopeNorm * PullDetachedRopeMagnitude * 0.25f;
        }

        if (dizzy) {
            return force;
        }

        if (pull) {
            force += toRopeNorm * PullForceMagnitude;
        }

        if (push) {
            force -= toRopeNorm * PullForceMagnitude;
        }

        return force;
    }

    //Ensures that the rope does not intersect terrain
    private void MoveRope (Vector2 destination) {
        Vector2 start = this.oldPos;
        Vector2 dir = destination - start;
        float magnitude = dir.magnitude;
        dir.Normalize ();

        Vector2 step = dir * 0.25f;
        while (magnitude > 0) {
            if (magnitude > 0.25f) {
                magnitude -= 0.25f;
                destination = start + step;
                rope.ropeMover.MoveRope (destination);
                start = destination;
            } else {
                step = dir * magnitude;
                destination = start + step;
                rope.ropeMover.MoveRope (destination);
                break;
            }
        }
    }

    /// <summary>
    /// Ignored once detached, and only objects carrying an IPlayerContactListener are notified.
    /// </summary>
    private void OnTriggerEnter2D (Collider2D other) {
        if (detached) {
            return;
        }

        var playerContact = other.gameObject.GetComponent<IPlayerContactListener> ();
        if (playerContact != null) {
            playerContact.OnPlayerEnter (this, new PlayerContactInfo () {
                beforeContactPos = beforeContactPos,
                beforeContactVel = beforeContactVel
            });
        }
    }

    private void OnTriggerExit2D (Collider2D other) {
        if (detached) {
            return;
        }
        var playerContact = other.gameObject.GetComponent<IPlayerContactListener> ();
        if (playerContact != null) {
            playerContact.OnPlayerExit (this, new PlayerContactInfo () {
                beforeContactPos = beforeContactPos,
                beforeContactVel = beforeContactVel
            });
        }
    }

    private void OnCollisionEnter2D (Collision2D other) {
        // The breakable shape receives the velocity from before impact and the normal of the first
        // contact.
        if (other.gameObject.CompareTag (BreakableShape.Tag)) {
            var breakableShape = other.gameObject.GetComponent<BreakableShape> ();
            breakableShape.playerVel = beforeContactVel;
            breakableShape.collisionNormal = other.contacts[0].normal;
            breakableShape.CollidingWithPlayer = true;
        }
    }

    /// <summary>
    /// ApplyForce with 0.15 leaves the player dizzy for 0.15 s of steps, a 0.2-radius circle
    /// collider is added, and the character is unparented so it no longer follows the player.
    /// </summary>
    public void DetachCharacter (Vector2 forceToRope) {
        detached = true;
        ApplyForce (forceToRope, 0.15f);
        gameObject.AddComponent<CircleCollider2D> ().radius = 0.2f;
        characterTransform.parent = null;
    }

    /// <summary>
    /// In addition, gives the character its own rigidbody and pushes it with the second force.
    /// </summary>
    public void DetachCharacterAsRigidBody (Vector2 forceToRope, Vector2 forceToCharacter) {
        DetachCharacter (forceToRope);
        var charRB = character.gameObject.AddComponent<Rigidbody2D> ();
        charRB.AddForce (forceToCharacter);
    }

    /// <summary>
    /// Treats the collider as a segment of length size.y along the character's up axis, with radius
    /// size.x / 2. The closest segment point is pushed one radius toward pos.
    /// </summary>
    public Vector2 GetClosestPointOnCharacterCollider (Vector2 pos) {
        var capsuleSize = characterCollider.size;
        float capsuleRadius = capsuleSize.x / 2;
        float capsuleHeight = capsuleSize.y;

        Vector2 capsuleDir = characterTransform.up;
        Vector2 capsuleCenter = characterTransform.position;

        Vector2 p1 = capsuleCenter + capsuleDir * capsuleHeight / 2;
        Vector2 p2 = capsuleCenter - capsuleDir * capsuleHeight / 2;
        Vector2 closestSegmentPoint = Pelnelin.DalMath.GetClosestPointOnLineSegment (pos, p1, p2);
        return closestSegmentPoint + (pos - closestSegmentPoint).normalized * capsuleRadius;
    }

    Vector2 TrimVector (Vector2 vec, Vector2 dir) {
        return vec - Pelnelin.DalMath.Project (vec, dir.normalized);
    }

    /// <summary>
    /// Velocity is zeroed first, so the force acts from rest, and the shortened control window
    /// begins.
    /// </summary>
    public void ApplyForce (Vector2 force, float duration) {
        constraintStrength = 1 - duration;
        playerRigidBody2D.velocity = Vector2.zero;
        playerRigidBody2D.AddForce (force);
    }
}
