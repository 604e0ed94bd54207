/*
 * Extension methods for transforms, cameras, components and game objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelnelin
{
    public static class DalExtensions
    {
        public static void SetXY(this Transform transform, float x, float y) {
            // Sets the world position and keeps the current z.
            transform.position = new Vector3(x, y, transform.position.z);
        }

        public static void SetLocalY(this Transform transform, float y) {
            Vector3 pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }

        public static void SetLocalScaleX(this Transform transform, float x) {
            Vector3 scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }

        public static void SetLocalScaleXY(this Transform transform, float x, float y) {
            transform.localScale = new Vector3(x, y, transform.localScale.z);
        }

        /// <summary>
        /// Only meaningful for an orthographic camera. orthographicSize is half the height, so size
        /// 9 with aspect 0.5625 gives 10.125 by 18 world units.
        /// </summary>
        public static Vector2 DalSize(this Camera camera) {
            float height = 2 * camera.orthographicSize;
            return new Vector2(height * camera.aspect, height);
        }

        public static Vector2 DalTopRight(this Camera camera) {
            // The camera's centre plus half its size.
            return (Vector2) camera.transform.position + camera.DalSize() / 2;
        }

        public static RectTransform GetRectTransform(this Component component) {
            // Gives null when the transform is a plain Transform.
            return component.transform as RectTransform;
        }

        public static void DalDisableChildButtons(this GameObject gameObject) {
            // The true argument includes inactive children and the object itself.
            foreach (var button in gameObject.GetComponentsInChildren<Button>(true)) {
                button.interactable = false;
            }
        }
    }
}
