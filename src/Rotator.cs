/*
 * Step turns the object about Z by speed degrees per second of deltaTime.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed = 30f;

    public void Step(float deltaTime)
    {
        Quaternion degreeQuaternion = Quaternion.Euler(0, 0, speed * deltaTime);
        transform.rotation = degreeQuaternion * transform.rotation;
    }
}
