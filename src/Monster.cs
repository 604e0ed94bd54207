/*
 * A player killer that boot bullets can hit.
 */
public class Monster : PlayerKiller
{
    [System.NonSerialized] public bool collidingWithBullet;
}
