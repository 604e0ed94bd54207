// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// images, texts and buttons that hold their state; a button's click calls its onClick listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            foreach (var call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        internal override string Describe() => enabled
            ? "image=" + (sprite != null ? sprite.name : "none") + (fillAmount < 1 ? $" fill={fillAmount:0.00}" : "") + (color != Color.white ? " color=" + color : "") : null;
    }

    public class Text : Graphic
    {
        public string text = "";

        internal override string Describe() => enabled ? "text=\"" + text + "\"" : null;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Button.ButtonClickedEvent onClick = new Button.ButtonClickedEvent();
        public Image image => GetComponent<Image>();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        /// <summary>
        /// The event data is ignored here, so any pointer button clicks, while Unity's Button
        /// reacts only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }

        internal override string Describe() => isActiveAndEnabled && interactable ? "[button]" : "[button off]";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>The pointer is over the UI when it lies on an active image or text that takes raycasts.</summary>
    public class EventSystem
    {
        /// <summary>
        /// This is never null here, while Unity's current is null until an EventSystem is enabled
        /// in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>
        /// The pointerId is ignored and the mouse is tested against the world rectangles of enabled
        /// raycast-target graphics, where Unity asks the input module's last raycast.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var p = Input.mousePosition;
            var corners = new Vector3[4];
            return Object.FindObjectsOfType<UI.Graphic>().Any(g =>
            {
                if (!g.enabled || !g.raycastTarget || g.rectTransform == null) return false;
                g.rectTransform.GetWorldCorners(corners);
                return p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y;
            });
        }
    }
}
