/*
 * Destroys its game object lifeTime seconds after it starts.
 */
using UnityEngine;

public class DestroyLater : MonoBehaviour
{
    public float lifeTime;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
