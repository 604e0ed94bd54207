/*
 * On-screen button that reports through Down whether a pointer is pressed on it. Its icon shrinks
 * to 90% while pressed and returns to full size on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControllerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Image buttonIcon;

        public bool Down { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            buttonIcon.transform.localScale = Vector3.one * .9f;
            Down = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            buttonIcon.transform.localScale = Vector3.one * 1f;
            Down = false;
        }
    }
