/*
 * Reparents this object under the pet's transform and destroys it once pet becomes null.
 */
using UnityEngine;

public class HelpText : MonoBehaviour
{
    public Transform petTransform;
    public Pet pet;


    private void Awake()
    {
        transform.parent = petTransform;
    }

    private void Update()
    {
        if (pet == null)
        {
            Destroy(this.gameObject);
        }
    }
}
