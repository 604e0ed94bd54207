/*
 * Shifts layer objects horizontally by a fraction of their distance from the camera, measured from
 * where they started.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float strength;

    public Transform[] transforms;

    Vector3[] positions;
    Camera cam;

    void Start()
    {
        cam = Camera.main;
        positions = new Vector3[transforms.Length];

        for(int i = 0; i < transforms.Length; i++)
        {
            positions[i] = transforms[i].position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < positions.Length; i++)
        {
            var offset = positions[i] - cam.transform.position;
            offset.y = 0;
            offset.z = 0;

            // Start x 10, camera x 4, strength 0.5: the offset is 6, so x becomes 13.
            transforms[i].position = positions[i] + offset* strength;
        }
    }
}
