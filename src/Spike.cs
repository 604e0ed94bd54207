/*
 * A PlayerKiller that pushes along its local up axis with magnitude 400.
 */
using UnityEngine;

public class Spike : PlayerKiller {
    public Vector2 PushForce {
        get {
            return transform.up * 400;
        }
    }
}
