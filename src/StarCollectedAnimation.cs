/*
 * Moves a collected star toward a UI element over half a second with an ease that starts slowly,
 * then calls onComplete if one was given.
 */
using System;
using System.Collections;
using Pelnelin;
using UnityEngine;

public static class StarCollectedAnimation
{
    public static IEnumerator PlaySendAnimation(Transform starTransform, RectTransform target, Action onComplete)
    {
        var startPos = (Vector2) starTransform.position;
        // The end point is recomputed each frame from the target through
        // Camera.main.ScreenToWorldPoint, so the star keeps heading for the element even if the
        // camera moves.
        yield return DalCoroutines.PlayAnimationLoop(.5f, nTime =>
        {
            //For image
            var endPos = (Vector2) Camera.main.ScreenToWorldPoint(target.position);
            starTransform.position = DalEasing.Interpolate(startPos, endPos, nTime, DalEasing.SmoothStart2);

            return true;
        });

        onComplete?.Invoke();
    }
}
