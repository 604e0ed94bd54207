// Stand-in for the Unity engine: the host-facing player loop (not Unity API). One Step call runs one
// frame: fixed steps, input, Start, Update, coroutines, tweens, particles, LateUpdate, one silent
// block of audio to OnAudioFilterRead on the active AudioListener's object, end-of-frame
// coroutines, destroys, then a pending scene load. It also builds scenes through host-registered
// builders, clones objects for Instantiate and lists what is on screen as text (the Main Camera's
// position and size, then each object that draws, with its rotation and scale where not the default).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Stack<List<Behaviour>> scopes = new Stack<List<Behaviour>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static float fixedTime;
        static bool endOfFrame;
        internal static Scene activeScene;
        internal static Action tweenStep, tweenReset;

        /// <summary>Where Debug lines go; the host prints them. Every line is also kept in Log.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested { get; internal set; }

        internal static void Write(string line)
        {
            lock (Log)
            {
                Log.Add(line);
                Output?.Invoke(line);
            }
        }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Runs the action with Awake and OnEnable held back until it returns, as a scene load does.</summary>
        public static void Build(Action build)
        {
            scopes.Push(new List<Behaviour>());
            try { build(); }
            finally
            {
                foreach (var b in scopes.Pop())
                {
                    b.pending = false;
                    Wake(b);
                }
            }
        }

        /// <summary>Turns a built object into an asset (a prefab): no messages, not found by FindObjectsOfType.</summary>
        public static GameObject Asset(GameObject go)
        {
            MakeAsset(go);
            return go;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            gameObjects.Remove(go);
            foreach (var c in go.components) components.Remove(c);
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
        }

        /// <summary>Destroys every object and forgets scenes, time, input and loaded resources.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            destroys.Clear();
            scopes.Clear();
            builders.Clear();
            Log.Clear();
            Resources.cache.Clear();
            tweenReset?.Invoke();
            pendingScene = null;
            activeScene = default;
            fixedTime = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Physics2D.Reset();
            Random.InitState(1);
        }

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // Realtime here advances only by each step's dt, so WaitForSecondsRealtime follows the
            // host's steps, while Unity's realtimeSinceStartup follows the wall clock.
            Time.realtimeSinceStartup += dt;
            float scaled = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            float frameTime = Time.time + scaled;

            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
            }
            Time.time = frameTime;
            Time.deltaTime = scaled;

            Input.NewFrame();
            RunStarts();
            SendAll("Update");
            RunCoroutines(false);
            tweenStep?.Invoke();
            foreach (var ps in components.OfType<ParticleSystem>().ToList()) ps.Age(scaled);
            SendAll("LateUpdate");
            var listener = components.OfType<AudioListener>().FirstOrDefault(l => l.isActiveAndEnabled);
            int channels = (int)AudioSettings.speakerMode;
            // Unity calls OnAudioFilterRead on its audio thread with the mixed sound in blocks of
            // its DSP buffer size. Here the listener's object gets one zero-filled buffer per
            // frame on the stepping thread, sized round(outputSampleRate × dt) frames times the
            // channel count, so 48000 Hz at dt 0.02 gives 960 frames per channel.
            if (listener != null) SendToObject(listener.gameObject, "OnAudioFilterRead", new float[(int)Math.Round(AudioSettings.outputSampleRate * dt) * channels], channels);
            endOfFrame = true;
            RunCoroutines(true);
            endOfFrame = false;
            RunDestroys();
            if (pendingScene != null) LoadPendingScene();
        }

        internal static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        static void LoadPendingScene()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in gameObjects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(go);
            var old = activeScene;
            activeScene = new Scene(name);
            Build(builders[name]);
            SceneManager.RaiseActiveSceneChanged(old, activeScene);
        }

        // ---- components and messages ----

        internal static Component Attach(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.type.IsAbstract && go.GetComponent(req.type) == null) Attach(go, req.type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (!go.isAsset) components.Add(c);
            if (c is Behaviour b && !go.isAsset)
            {
                if (scopes.Count > 0)
                {
                    b.pending = true;
                    scopes.Peek().Add(b);
                }
                else Wake(b);
            }
            return c;
        }

        static void Wake(Behaviour b)
        {
            if (b.awoken || b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active)
                {
                    if (!b.awoken) { if (!b.pending) Wake(b); }
                    else if (b.enabled) Send(b, "OnEnable");
                }
                else if (b.awoken && b.enabled) Send(b, "OnDisable");
            }
            if (!active) StopCoroutines(go);
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            }
            return messages[(type, name)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            var m = FindMessage(c.GetType(), name);
            // A method whose parameter count differs from the arguments is skipped here, while
            // Unity also calls collision messages that are declared with no parameter.
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                var result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, name, args);
            }
        }

        static void SendAll(string name)
        {
            foreach (var c in components.ToList())
            {
                if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, name);
            }
        }

        static void RunStarts()
        {
            foreach (var c in components.ToList())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (var co in coroutines) if (co.owner.gameObject == (object)go) co.done = true;
        }

        static void RunCoroutines(bool atEndOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != atEndOfFrame || Time.frameCount < co.resumeFrame || Time.time < co.resumeTime) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                co.waitFor = null;
                co.endOfFrame = false;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is Coroutine other && other.done) continue;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0;
                if (current is Coroutine waited) co.waitFor = waited;
                else if (current is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                else if (current is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                    if (!endOfFrame) co.resumeFrame = Time.frameCount;
                }
                break;
            }
        }

        // ---- instantiate and destroy ----

        internal static Object Instantiate(Object original, Transform parent, (Vector3, Quaternion)? place)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (place != null)
                {
                    clone.transform.position = place.Value.Item1;
                    clone.transform.rotation = place.Value.Item2;
                }
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, Object> map)
        {
            var from = source.transform;
            var go = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfValue = source.activeSelfValue;
            go.layer = source.layer;
            go.tag = source.tag;
            var to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            // Beyond local position, rotation and scale, only sizeDelta and pivot are copied from
            // a RectTransform here, while Unity's Instantiate copies every serialized
            // RectTransform property.
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.sizeDelta = rf.sizeDelta;
                rt.pivot = rf.pivot;
            }
            map[source] = go;
            map[from] = to;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                components.Add(copy);
                if (copy is Behaviour b)
                {
                    b.enabled = ((Behaviour)c).enabled;
                    b.pending = true;
                    scopes.Peek().Add(b);
                }
                map[c] = copy;
            }
            foreach (var child in from.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(to, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f, engineType)) f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f, bool engineType)
        {
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (engineType) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && IsSerializable(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]))
            || (t.IsClass && !t.IsGenericType && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));

        static object Copy(object value, Dictionary<object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Copy(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return value;
            var instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map);
            return instance;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroys.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = destroys.Where(d => d.time <= Time.time + 1e-5f).ToList();
            destroys.RemoveAll(d => d.time <= Time.time + 1e-5f);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components)
            {
                if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            }
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                components.Remove(c);
            }
            gameObjects.Remove(go);
        }

        // ---- host input ----

        /// <summary>A pointer pressed on the object: its IPointerDownHandlers are called.</summary>
        public static void PointerDown(GameObject go)
        {
            foreach (var h in go.GetComponents<EventSystems.IPointerDownHandler>()) h.OnPointerDown(new EventSystems.PointerEventData(EventSystems.EventSystem.current));
        }

        public static void PointerUp(GameObject go)
        {
            foreach (var h in go.GetComponents<EventSystems.IPointerUpHandler>()) h.OnPointerUp(new EventSystems.PointerEventData(EventSystems.EventSystem.current));
        }

        // ---- the text renderer ----

        /// <summary>What would be on screen: the scene's name, then every active object that draws.</summary>
        public static string Render()
        {
            var sb = new StringBuilder("scene " + activeScene.name + "\n");
            var cam = Camera.main;
            if (cam != null) sb.Append($"  {cam.name} ({cam.transform.position.x:0.##}, {cam.transform.position.y:0.##}) size={cam.orthographicSize:0.##}\n");
            foreach (var go in gameObjects.Where(g => g.transform.parent == null).ToList()) Render(go, sb);
            return sb.ToString();
        }

        static void Render(GameObject go, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            var parts = go.components.Select(c => c.Describe()).Where(d => d != null).ToList();
            if (parts.Count > 0)
            {
                var p = go.transform.position;
                double angle = Math.Round(go.transform.rotation.eulerAngles.z, 1) % 360;
                var scale = go.transform.lossyScale;
                if (scale.x != 1 || scale.y != 1) parts.Insert(0, $"scale=({scale.x:0.##}, {scale.y:0.##})");
                if (angle != 0) parts.Insert(0, $"rot={angle:0.#}");
                sb.Append($"  {go.name} ({p.x:0.##}, {p.y:0.##}) {string.Join(" ", parts)}\n");
            }
            foreach (var child in go.transform.children.ToList()) Render(child.gameObject, sb);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitFor;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
}
