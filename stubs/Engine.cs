// Engine stand-in: a plain replacement for the mobile game engine's scripting API, so that the
// game's scripts run in a console host. It holds the object model (objects, components, the
// transform hierarchy, tags, active state, Find*, Destroy at the end of the frame, fake null),
// script messages by reflection, coroutines, Invoke, simulated time, touches fed by the host,
// scenes built by the host and the host's prefabs. Nothing is drawn and nothing sleeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The frame loop and the scene registry; the host drives it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool building;
        internal static int frame;
        static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds the scene of that name, or is null for a name the game doesn't have.</summary>
        public static Func<string, Action> Scenes = name => null;
        public const float FrameTime = 0.02f;

        /// <summary>Unloads every object and forgets the prefabs and the engine's state: a fresh process.</summary>
        public static void Reset()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(o);
            foreach (var o in prefabs.Values) o.destroyed = true;
            toDestroy.Clear(); routines.Clear(); invokes.Clear(); touchFrames.Clear(); prefabs.Clear();
            pendingScene = null; frame = 0; Time.time = 0; SceneManager.active = default; Debug.lines.Clear();
        }

        /// <summary>Queues a swipe: a touch that begins at one point and ends at the other a frame later.</summary>
        public static void Swipe(Vector2 from, Vector2 to)
        {
            touchFrames.Enqueue(new[] { new Touch { phase = TouchPhase.Began, position = from } });
            touchFrames.Enqueue(new[] { new Touch { phase = TouchPhase.Ended, position = to } });
        }

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        internal static void LoadScene(string name)
        {
            if (Scenes(name) == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        /// <summary>Unloads every object not kept across loads and builds the named scene.</summary>
        public static void OpenScene(string name)
        {
            foreach (var go in objects.Where(o => !o.transform.root.gameObject.kept && o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            SceneManager.active = new Scene { name = name };
            building = true;
            int first = objects.Count;
            try
            {
                Scenes(name)();
            }
            finally
            {
                building = false;
            }
            AwakenAll(objects.Skip(first).ToList());
        }

        /// <summary>Awakens the components of the new objects that are active, in creation order.</summary>
        internal static void AwakenAll(List<GameObject> created)
        {
            foreach (var go in created)
            {
                foreach (var c in go.components.ToList())
                {
                    if (!c.awoken && go.activeInHierarchy && !go.destroyed) Awaken(c);
                }
            }
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly FrameTime, and FixedUpdate runs exactly once per frame
            // with that same step; in Unity, deltaTime follows real frame time and FixedUpdate may
            // run zero or several times a frame.
            Time.deltaTime = Time.fixedDeltaTime = FrameTime;
            Time.time += FrameTime;
            Input.current = touchFrames.Count > 0 ? touchFrames.Dequeue() : new Touch[0];
            var live = Behaviours().ToList();
            foreach (var b in live) if (Live(b) && b.started) Send(b, "FixedUpdate");
            foreach (var b in live) if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (var b in live) if (Live(b)) Send(b, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time + 1e-4f).OrderBy(i => i.at).ToList())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Send(inv.target, inv.method);
            }
            foreach (var r in routines.Where(r => !r.endOfFrame && r.frame < frame && r.at <= Time.time + 1e-4f).ToList()) r.Step();
            Input.current = new Touch[0];
            foreach (var o in toDestroy.ToList())
            {
                if (o is GameObject go) DestroyNow(go);
                else DestroyNow((Component)o);
            }
            toDestroy.Clear();
            foreach (var r in routines.Where(r => r.endOfFrame).ToList()) r.Step();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                OpenScene(name);
            }
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled));

        internal static IEnumerable<Component> ActiveComponents() =>
            objects.Where(o => o.activeInHierarchy && !o.destroyed).SelectMany(o => o.components);

        internal static bool Enabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void Awaken(Component c)
        {
            c.awoken = true;
            Send(c, "Awake");
            if (c.gameObject.activeInHierarchy && Enabled(c)) Send(c, "OnEnable");
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyNow(c);
            go.destroyed = true;
            go.transform._parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyNow(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c.gameObject.activeInHierarchy && Enabled(c)) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            routines.RemoveAll(r => r.owner == c);
        }

        /// <summary>Calls a script message (Awake, Start, Update, ...) if the script declares it.</summary>
        public static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour)) return;
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    internal class Routine : Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator body;
        internal float at;
        internal int frame;
        internal bool endOfFrame;

        internal Routine(MonoBehaviour owner, IEnumerator body) { this.owner = owner; this.body = body; }

        internal void Step()
        {
            bool more;
            try
            {
                more = body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Engine.routines.Remove(this);
                return;
            }
            endOfFrame = body.Current is WaitForEndOfFrame;
            frame = Engine.frame;
            // Only WaitForSeconds and WaitForEndOfFrame are recognised here; any other yielded
            // value resumes next frame, including the Coroutine that StartCoroutine returns,
            // whereas Unity waits for a yielded coroutine to finish.
            at = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object o)
        {
            if (!IsNull(o)) Engine.toDestroy.Add(o);
        }

        /// <summary>
        /// The root of the hierarchy is kept, whatever object is passed; Unity keeps only root
        /// objects and logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type) => Engine.ActiveComponents().FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject original works here, and a component throws InvalidCastException;
            // Unity clones the component's object and returns the matching component.
            GameObject clone = Instantiate((GameObject)original);
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            return clone;
        }

        /// <summary>Clones the object with its children and its components' field values; references
        /// into the cloned hierarchy point at the clones.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<object, object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Copy(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied, private and non-serialized ones too; Unity
                    // copies only serialized fields and leaves the rest at their defaults.
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        object v = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, v != null && map.TryGetValue(v, out var mapped) ? mapped : v);
                    }
                }
            }
            if (!Engine.building) Engine.AwakenAll(map.Values.OfType<GameObject>().ToList());
            return original is GameObject ? (T)(Object)clone : (T)(Object)clone.GetComponent(original.GetType());
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            // The clone keeps the source's name; Unity appends "(Clone)".
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in source.transform) Copy(child.gameObject, go.transform, map);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Each object gets a RectTransform, whereas Unity gives a plain Transform to objects
            // outside the UI.
            transform = (Transform)Attach(new RectTransform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null) AddComponent(r.type);
            }
            var c = Attach((Component)Activator.CreateInstance(type));
            if (!Engine.building && activeInHierarchy && Engine.objects.Contains(this)) Engine.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Subtree().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var wasActive = Subtree().Where(o => o.activeInHierarchy).ToList();
            active = value;
            if (Engine.building || !Engine.objects.Contains(this)) return;
            foreach (var go in value ? Subtree().Where(o => o.activeInHierarchy).ToList() : wasActive)
            {
                foreach (var c in go.components.ToList())
                {
                    if (value && !c.awoken) Engine.Awaken(c);
                    else if (c.awoken && Engine.Enabled(c)) Engine.Send(c, value ? "OnEnable" : "OnDisable");
                }
                if (!value) Engine.routines.RemoveAll(r => r.owner.gameObject == go);
            }
        }

        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Subtree()));

        /// <summary>
        /// Only an exact name is matched; Unity also accepts a path with '/' separators.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && !o.destroyed);

        /// <summary>
        /// A tag that is not defined gives null here; Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy && !o.destroyed);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var r = new Routine(this, routine);
            Engine.routines.Add(r);
            r.Step();
            return r;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.body == routine);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>World position: the parent's position plus the local offset (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        /// <summary>
        /// The rect comes from sizeDelta alone, placed as for a centred pivot; in Unity the rect
        /// also depends on the anchors and the parent's size, and equals sizeDelta only when the
        /// anchors meet.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow }

    /// <summary>Touches come from the host (Engine.Swipe); there is no keyboard.</summary>
    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        public static Touch[] touches => current;
        public static Touch GetTouch(int index) => current[index];
        public static bool GetKeyDown(KeyCode key) => false;
    }

    public static class Debug
    {
        /// <summary>Everything logged, for the host to show.</summary>
        public static readonly List<string> lines = new List<string>();
        public static void Log(object message) => lines.Add(message + string.Empty);
        public static void LogError(object message) => lines.Add("Error: " + message);
        public static void LogException(Exception e) => lines.Add("Exception: " + e);
    }

    public static class Resources
    {
        /// <summary>The host's prefab: an object outside every scene, never awakened.</summary>
        public static void Add(string name, GameObject prefab)
        {
            foreach (var go in prefab.Subtree()) Engine.objects.Remove(go);
            Engine.prefabs[name] = prefab;
        }

        public static Object Load(string path) => Engine.prefabs.TryGetValue(path, out var p) ? p : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}
