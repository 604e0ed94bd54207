/*
 * Moves a cloud sideways at a fixed speed, starting left or right with even odds, and keeps it
 * between two x limits set once from the camera. When it passes a limit it is clamped there. Then,
 * with even odds, it either turns back or jumps to the opposite limit and keeps moving the same
 * way.
 */
using Pelnelin;
using UnityEngine;

public class CloudMover : MonoBehaviour
{
    public float speed;

    private Vector2 dir;

    private float leftmostPos;
    private float rightmostPos;

    private void Start()
    {
        if (Random.value <= 0.5f)
            dir = Vector2.left;
        else
            dir = Vector2.right;

        var dalSize = Camera.main.DalSize();
        // The limits are three quarters of Camera.main.DalSize().x either side of zero, so an x of
        // 20 gives -15 and 15.
        leftmostPos = -1 * dalSize.x * .75f;
        rightmostPos = dalSize.x * .75f;
    }

    private void Update()
    {
        var pos = (Vector2) transform.position;
        pos = pos + speed * dir * Time.deltaTime;

        if (pos.x < leftmostPos)
        {
            pos.x = leftmostPos;
            dir = Vector2.right;
            if (Random.value <= 0.5f)
            {
                pos.x = rightmostPos;
                dir = Vector2.left;
            }
        }
        else if (pos.x > rightmostPos)
        {
            pos.x = rightmostPos;
            dir = Vector2.left;
            if (Random.value <= 0.5f)
            {
                pos.x = leftmostPos;
                dir = Vector2.right;
            }
        }

        transform.position = pos;
    }
}
