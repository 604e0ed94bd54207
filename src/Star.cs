/*
 * Star pickup that rocks between -5 and +5 degrees, each swing taking a quarter second, from the
 * moment it starts. Picked turns true on contact and stays true. AllStarsCollected is a nested
 * event type with no members of its own.
 */
using Pelnelin;
using UnityEngine;

public class Star : MonoBehaviour, IPlayerContactListener
{
    public bool Picked { get; private set; }
    public Transform starSpriteTransform;

    public void OnPlayerEnter(Player player, PlayerContactInfo info)
    {
        Picked = true;
    }

    public void OnPlayerExit(Player player, PlayerContactInfo info)
    {
    }

    private void Start()
    {
        StartCoroutine(StarAnimation());
    }

    System.Collections.IEnumerator StarAnimation()
    {
        var rot = new DalInterpolation(-5, 5, DalEasing.SmoothStart2Stop2);
        yield return DalCoroutines.PlayAnimationLoopRepeat(.25f, (nTime, counter) =>
        {
            transform.rotation =
                Quaternion.Euler(new Vector3(0, 0, rot.InterpolatePingPong(nTime, counter)));
            return true;
        });
    }

    public class AllStarsCollected : DalEvent<AllStarsCollected>
    {
    }
}
