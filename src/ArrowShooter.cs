/*
 * Raises Shoot for one Step each time a countdown runs out, and squashes the sprite by how much of
 * the period remains.
 */
using UnityEngine;

public class ArrowShooter : MonoBehaviour
{
    public GameObject arrowPrefab;
    public Transform arrowPoint;
    public Transform spriteTransform;

    public bool Shoot {
        get;
        private set;
    }

    float timer = 0;

    public float shootPeriod = 1.0f;
    
    public void Step(float deltaTime) {
        timer -= deltaTime;
        if(timer <= 0.0f) {
            Shoot = true;
            timer += shootPeriod;
        } else {
            Shoot = false;
        }

        Wait(shootPeriod);
    }

    void Wait(float duration) {
        // Right after a shot alpha is near 1, giving scale (0.8, 1.2); the sprite relaxes to (1,
        // 1) as the timer nears zero.
        var alpha = timer / duration;
        var xscale = 1.0f - alpha * 0.2f;
        var yscale = 1.0f + alpha * 0.2f;
        
        spriteTransform.transform.localScale = new Vector3(xscale, yscale, 1.0f);
    }
}
