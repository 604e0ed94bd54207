// Helpers the scene builders use to put objects together as a scene file would.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers, imported with using static by the scene builders; each returns the new object or
/// component so calls can nest.
/// </summary>
public static class Build
{
    /// <summary>A world object at (x, y), under parent if given.</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the local values, so the position set next
        // is relative to the parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>A UI object: its position is in screen pixels, its size is w x h.</summary>
    public static RectTransform Ui(string name, Transform parent, float x, float y, float w = 100, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        var rt = (RectTransform)go.transform;
        // Sets the world position, not the local one, so x and y stay screen pixels whatever the
        // parent is.
        rt.position = new Vector3(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        // An existing component of type T is reused rather than a second one added, and set runs
        // on whichever one is returned.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    public static SpriteRenderer Sprite(GameObject go, string sprite) => go.Add<SpriteRenderer>(s => s.sprite = UnityEngine.Sprite.Placeholder(sprite));

    public static Image Image(RectTransform rt, string sprite) => rt.gameObject.Add<Image>(i => i.sprite = UnityEngine.Sprite.Placeholder(sprite));

    public static Text Text(Transform parent, string name, float x, float y, string text) =>
        Ui(name, parent, x, y, 400, 80).gameObject.Add<Text>(t => t.text = text);

    public static Button Button(Transform parent, string name, float x, float y, string label, float w = 300, float h = 120)
    {
        var rt = Ui(name, parent, x, y, w, h);
        Image(rt, "button");
        // The label sits at the button's own position and takes no raycasts, so taps land on the
        // button beneath it.
        Text(rt, name + "Label", x, y, label).raycastTarget = false;
        return rt.gameObject.Add<Button>();
    }

    /// <summary>
    /// A full-screen canvas: centred at 540, 960 and sized 1080 x 1920, the screen Host.Start sets.
    /// </summary>
    public static Canvas Canvas(string name) => Ui(name, null, 540, 960, 1080, 1920).gameObject.Add<Canvas>();

    public static Camera Camera(float x = 0, float y = 0)
    {
        var go = Obj("Main Camera", null, x, y);
        go.tag = "MainCamera";
        // Obj placed the camera at z 0; it is moved back to z -10 here.
        go.transform.localPosition = new Vector3(x, y, -10);
        go.Add<AudioListener>();
        return go.Add<Camera>();
    }

    /// <summary>A prefab: an asset built by build, never awake, ready for Instantiate.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build, bool ui = false)
    {
        GameObject go = null;
        Engine.Build(() =>
        {
            // A ui prefab gets a full-screen RectTransform root; the object is assigned inside the
            // callback and marked as an asset by Engine.Asset once build has filled it.
            go = ui ? Ui(name, null, 540, 960, 1080, 1920).gameObject : new GameObject(name);
            build(go);
            Engine.Asset(go);
        });
        return go;
    }
}
