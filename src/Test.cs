/*
 * On Awake, logs false and the X of an unset vector, which defaults to zero.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

    Vector2 asd;

    void Awake() {
        Debug.Log(false);
        Debug.Log(asd.x);
    }

}
