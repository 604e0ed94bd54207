/*
 * Implemented by objects that react when the player touches them, and the state of the player
 * just before the contact.
 */
using UnityEngine;

public interface IPlayerContactListener
{
    void OnPlayerEnter(Player player, PlayerContactInfo info);
    void OnPlayerExit(Player player, PlayerContactInfo info);
}

public class PlayerContactInfo
{
    public Vector2 beforeContactPos;
    public Vector2 beforeContactVel;
}
