/*
 * Shield pickup whose Picked flag follows player contact. It exposes the shield sprite, collider
 * and an attached flag, which this class never changes.
 */
using UnityEngine;

public class BubbleShield : MonoBehaviour, IPlayerContactListener
{
    public bool Picked { get; private set; }

    public SpriteRenderer shieldSpriteRenderer;
    public CircleCollider2D shieldCollider;

    // Flag to mark player with this shield
    [System.NonSerialized]
    public bool attached;

    public void OnPlayerEnter(Player player, PlayerContactInfo info)
    {
        Picked = true;
    }

    public void OnPlayerExit(Player player, PlayerContactInfo info)
    {
        Picked = false;
    }
}
