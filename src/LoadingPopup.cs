/*
 * Loading overlay kept as a singleton loaded from resources. Show creates it, Hide destroys it,
 * and Visible is true while an instance exists.
 */
using Pelnelin;
using UnityEngine;

[UnitySingleton (UnitySingletonAttribute.Type.LoadedFromResources, false, "LoadingPopup")]
public class LoadingPopup : UnitySingleton<LoadingPopup> {

    void Awake () {
        GetComponent<Canvas> ().sortingOrder = 3;
    }

    public static void Show () {
        TouchInstance ();
    }

    public static void Hide () {
        if (InstanceExists) {
            Destroy (Instance.gameObject);
        }
    }

    public static bool Visible {
        get {
            return InstanceExists;
        }
    }

}
