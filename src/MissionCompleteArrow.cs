/*
 * Bobs the arrow between its starting height and 0.4 units below it, easing in, in repeating
 * 0.5-second swings.
 */
using System.Collections;
using UnityEngine;
using Pelnelin;

public class MissionCompleteArrow : MonoBehaviour
{
    private Vector3 startPos;
    private void Awake()
    {
        // startPos is captured in Awake, before Start begins the animation, so the bob is measured
        // from the placed position.
        startPos = transform.position;
    }

    private void Start()
    {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        var yOffset = new DalInterpolation(0, -0.4f, DalEasing.SmoothStart2);

        yield return DalCoroutines.PlayAnimationLoopRepeat(0.5f, delegate (float nTime, int counter)
       {
           Vector3 pos = startPos;
           // The base height is first capped at the y of Camera.main.DalTopRight(), recomputed
           // every frame.
           pos.y = Mathf.Min(pos.y, Camera.main.DalTopRight().y);

           pos.y += yOffset.InterpolatePingPong(nTime, counter);
           this.transform.position = pos;
           return true;
       });
    }
}
