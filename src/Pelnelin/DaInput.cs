/*
 * Input helpers: whether a pointer is over a UI element.
 */
using UnityEngine.EventSystems;

namespace Pelnelin
{
    public static class DaInput
    {
        public static bool IsOnUI(int pointerId) {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(pointerId);
        }
    }
}
