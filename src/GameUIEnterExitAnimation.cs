/*
 * Slides a UI element between its placed position and the position of startReference whenever
 * EventShow is raised with true (in) or false (out). Each slide starts from the element's current
 * anchored position, so an interrupted slide reverses smoothly instead of jumping.
 */
using UnityEngine;
using System.Collections;
using Pelnelin;

public class GameUIEnterExitAnimation : MonoBehaviour
{
    public RectTransform startReference;
    private RectTransform recTransform;
    private Coroutine animationRoutine;
    private Vector2 inPos;
    private Vector2 outPos;

    /// <summary>
    /// Static, so it is shared by every instance: each one sets it true when its slide starts and
    /// false when that slide ends.
    /// </summary>
    public static bool Animating { get; set; }

    private void Awake()
    {
        recTransform = this.GetRectTransform();
    }

    private void Start()
    {
        // The position captured at Start is the "shown" position, so the element must be laid out
        // where it should appear.
        inPos = recTransform.anchoredPosition;
        outPos = startReference.anchoredPosition;
    }

    IEnumerator Animate(Vector2 startPos, Vector2 endPos)
    {
        Animating = true;

        yield return DalCoroutines.PlayAnimationLoop(0.2f, delegate (float nTime)
        {
            recTransform.anchoredPosition = DalEasing.Interpolate(startPos, endPos, nTime, DalEasing.SmoothStop2);
            return true;
        });

        animationRoutine = null;
        Animating = false;
    }

    public class EventShow : DalEvent<EventShow, bool> { }

    private void OnEnable()
    {
        // Registering in OnEnable and unregistering in OnDisable keeps disabled elements from
        // reacting to EventShow.
        EventShow.Register(StartAnimation);
    }

    private void OnDisable()
    {
        EventShow.Unregister(StartAnimation);
    }

    private void StartAnimation(bool show)
    {
        if (animationRoutine != null)
        {
            StopCoroutine(animationRoutine);
        }
        if (show)
        {
            animationRoutine = StartCoroutine(Animate(recTransform.anchoredPosition, inPos));
        }
        else
        {
            animationRoutine = StartCoroutine(Animate(recTransform.anchoredPosition, outPos));
        }
    }

}
