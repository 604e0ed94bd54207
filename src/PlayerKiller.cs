/*
 * Contact listener that tracks the player's presence: entering sets CollidingWithPlayer and
 * exiting clears it.
 */
using UnityEngine;

[RequireComponent (typeof (Collider2D))]
public class PlayerKiller : MonoBehaviour, IPlayerContactListener {

    public bool CollidingWithPlayer { get; private set; }

    public void OnPlayerEnter (Player player, PlayerContactInfo info) {
        CollidingWithPlayer = true;
    }

    public void OnPlayerExit (Player player, PlayerContactInfo info) {
        CollidingWithPlayer = false;
    }
}
