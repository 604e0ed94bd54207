/*
 * Marks a bouncing surface that reports player contact through listener callbacks, exposes a push
 * along its up axis, and loops a small drop animation on its arrow sprites.
 */
using System.Collections;
using Pelnelin;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Bouncer : MonoBehaviour, IPlayerContactListener {
    private const float BounceForceMagnitude = 2000.0f;

    public Transform[] arrowSpriteTransforms;

    /// <summary>
    /// Rest positions are captured once, and each raised position is 0.25 units above its rest
    /// position in local space.
    /// </summary>
    IEnumerator Start() {
        Vector2[] initPositions = new Vector2[arrowSpriteTransforms.Length];
        Vector2[] endPositions = new Vector2[arrowSpriteTransforms.Length];
        float[] randomVal = new float[arrowSpriteTransforms.Length];

        for (int i = 0; i < arrowSpriteTransforms.Length; i++) {
            initPositions[i] = arrowSpriteTransforms[i].localPosition;
            endPositions[i] = initPositions[i] + Vector2.up * 0.25f;
        }

        yield return DalCoroutines.PlayAnimationLoopRepeat(0.5f, (nTime, counter) => {
            for (int i = 0; i < arrowSpriteTransforms.Length; i++) {
                randomVal[i] = Random.Range(1.0f, 2.0f);
            }

            for (int i = 0; i < arrowSpriteTransforms.Length; i++) {
                // Feeding 1 - nTime means each cycle starts at the raised position and eases down
                // to the rest position.
                var localPos = DalEasing.Interpolate(initPositions[i], endPositions[i], 1.0f - nTime, DalEasing.SmoothStart2Stop2);
                arrowSpriteTransforms[i].localPosition = localPos;
            }

            return true;
        });
    }

    public Vector2 PushForce {
        get {
            // The magnitude is 2000 because transform.up is a unit vector, pointing wherever the
            // object's local up faces.
            return transform.up * BounceForceMagnitude;
        }
    }

    public bool CollidingWithPlayer { get; private set; }

    public void OnPlayerEnter(Player player, PlayerContactInfo info) {
        CollidingWithPlayer = true;
    }

    public void OnPlayerExit(Player player, PlayerContactInfo info) {
        CollidingWithPlayer = false;
    }
}
