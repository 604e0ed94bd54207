/*
 * Bullet that sets its CollidingWithGround flag on any collision. When it hits something on the
 * Monster layer, it also sets that Monster's collidingWithBullet flag for the monster to read.
 */
using UnityEngine;

public class BootBullet : MonoBehaviour
{
    public Rigidbody2D rigBody2D;

    public bool CollidingWithGround { get; private set; }

    private void OnCollisionEnter2D(Collision2D other)
    {
        CollidingWithGround = true;
        
        // If we collided with monster, set "collidingWithBullet"
        if (other.gameObject.layer == LayerMask.NameToLayer("Monster"))
        {
            other.gameObject.GetComponent<Monster>().collidingWithBullet = true;
        }
    }
}
