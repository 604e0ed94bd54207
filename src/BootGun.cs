/*
 * Gun boot pickup whose Picked flag is true while the player touches it and false once contact
 * ends. It holds attached, shootingTimer and a fixed 0.25 second ShootingInterval, none of which
 * this class changes.
 */
using Pelnelin;
using UnityEngine;

public class BootGun : MonoBehaviour, IPlayerContactListener
{
    public bool Picked { get; private set; }
    
    public Transform bootTransform;

    // Flag to mark player with this boot gun
    [System.NonSerialized]
    public bool attached;
    [System.NonSerialized]
    public float shootingTimer;
    [System.NonSerialized]
    public const float ShootingInterval = 0.25f;

    public GameObject bulletPrefab;

    public void OnPlayerEnter(Player player, PlayerContactInfo info)
    {
        Picked = true;
    }
    

    public void OnPlayerExit(Player player, PlayerContactInfo info)
    {
        Picked = false;
    }
}
