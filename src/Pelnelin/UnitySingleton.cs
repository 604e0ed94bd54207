/*
 * A component with one shared instance per type. The UnitySingleton attribute on the type says
 * how the instance is made when first asked for, and whether it is kept across scene loads.
 */
using System;
using UnityEngine;

namespace Pelnelin
{
    /// <summary>
    /// Every UnitySingleton subclass needs this attribute. The lookup reads element 0 of the found
    /// attributes, so a type without it throws IndexOutOfRangeException on first use of Instance or
    /// in Awake.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UnitySingletonAttribute : Attribute
    {
        public enum Type
        {
            CreateOnNewGameObject,
            LoadedFromResources,
            ExistsInScene
        }

        public readonly Type type;
        public readonly bool destroyOnLoad;
        public readonly string resourcesPath;

        /// <summary>
        /// resourcesPath is only read for LoadedFromResources.
        /// </summary>
        public UnitySingletonAttribute(Type type, bool destroyOnLoad = true, string resourcesPath = "") {
            this.type = type;
            this.destroyOnLoad = destroyOnLoad;
            this.resourcesPath = resourcesPath;
        }
    }

    /// <summary>
    /// T is the subclass itself, so each closed type such as UnitySingleton&lt;Foo&gt; has its own
    /// static instance.
    /// </summary>
    public abstract class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
    {
        static T instance;

        /// <summary>
        /// The inherit argument of true lets an attribute on a base class count for T.
        /// </summary>
        static UnitySingletonAttribute Attribute {
            get {
                return (UnitySingletonAttribute) typeof(T).GetCustomAttributes(typeof(UnitySingletonAttribute), true)[0];
            }
        }

        public static T Instance {
            get {
                // Unity's == null also treats a destroyed instance as missing, so a new one is
                // made on the next access. With CreateOnNewGameObject, AddComponent runs Awake at
                // once, which already sets instance, and the assignment below then stores the same
                // object.
                if (instance == null) {
                    var attribute = Attribute;
                    T created = null;
                    switch (attribute.type) {
                        case UnitySingletonAttribute.Type.CreateOnNewGameObject:
                            created = new GameObject(typeof(T).Name).AddComponent<T>();
                            break;
                        case UnitySingletonAttribute.Type.LoadedFromResources:
                            created = Instantiate(Resources.Load(attribute.resourcesPath) as GameObject).GetComponent<T>();
                            break;
                        case UnitySingletonAttribute.Type.ExistsInScene:
                            created = FindObjectOfType<T>();
                            break;
                    }
                    instance = created;
                    if (!attribute.destroyOnLoad) {
                        DontDestroyOnLoad(instance.gameObject);
                    }
                }
                return instance;
            }
        }

        public static bool InstanceExists {
            get {
                // Does not create an instance, unlike Instance.
                return instance != null;
            }
        }

        public static void TouchInstance() {
            // Reading Instance forces creation; the result is discarded.
            _ = Instance;
        }

        protected virtual void OnAwake() { }

        void Awake() {
            // Whichever instance wakes last becomes the shared one. OnAwake is the hook for
            // subclasses, since this Awake is private.
            instance = (T) this;
            if (!Attribute.destroyOnLoad) {
                DontDestroyOnLoad(gameObject);
            }
            OnAwake();
        }
    }
}
