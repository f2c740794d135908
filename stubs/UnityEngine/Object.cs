// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform/RectTransform,
// Behaviour, MonoBehaviour and coroutines. Lifecycle timing lives in StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;
        static int nextId;
        [NonSerialized] readonly int id = ++nextId;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => id;

        /// <summary>
        /// Gives the bare name in this stub, whereas Unity adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // The root of the target's hierarchy is flagged even when the target is a child,
            // whereas Unity applies this only to root objects and warns otherwise.
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        /// <summary>
        /// The worldPositionStays argument is ignored in this stub, whereas Unity uses it to choose
        /// whether the clone keeps its world position or its local one under the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Placed(Instantiate(original), position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Placed(Instantiate(original, parent), position, rotation);

        static T Placed<T>(T clone, Vector3 position, Quaternion rotation) where T : Object
        {
            Transform t = clone is Component c ? c.transform : (clone as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        internal static IEnumerable<T> Live<T>(bool includeInactive)
        {
            foreach (var c in Engine.components)
                if (c is T t && !c.destroyed && (includeInactive || c.gameObject.activeInHierarchy)) yield return t;
        }

        public static T FindObjectOfType<T>() where T : Object => Live<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Live<T>(false).ToArray();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => Live<T>(includeInactive).FirstOrDefault();

        public static T FindAnyObjectByType<T>() where T : Object => Live<T>(false).FirstOrDefault();

    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] bool active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            // Every object gets a RectTransform in this stub, whereas in Unity a new GameObject
            // gets a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            if (!value) Walk(Engine.Deactivate);
            active = value;
            if (value && !before) Walk(Engine.Activate);
        }

        // Runs over the components of this object and its children that are active in the hierarchy.
        void Walk(Action<Component> action)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToList()) action(c);
            foreach (Transform child in transform.children.ToList()) child.gameObject.Walk(action);
        }

        internal void Attach(Component c, bool wake = true)
        {
            c.gameObject = this;
            components.Add(c);
            if (wake) Engine.Added(c);
            else Engine.components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found, includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.Objects)
                if (go.activeInHierarchy && (go.name == name || Path(go) == name.TrimStart('/'))) return go;
            return null;
        }

        static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        [NonSerialized] internal bool awakened;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner?.name; set => owner.name = value; }

        public bool CompareTag(string value) => owner.tag == value;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The first T on this object or one of its parents that is active.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (found != null) return found;
            }
            return default;
        }
    }

    /// <summary>A data asset that lives outside scenes.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>
        /// Adds a new() constraint and builds the asset with new, whereas Unity's
        /// CreateInstance&lt;T&gt; only requires T to be a ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enableCalled;
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || Engine.Building(this)) return;
                if (value) Engine.Activate(this);
                else if (enableCalled) { enableCalled = false; Engine.Call(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Resume();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
                if (ReferenceEquals(co.owner, this)) co.done = true;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        object waitingOn;
        int resumeFrame;
        float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (owner is not null && (owner.destroyed || !owner.gameObject.activeInHierarchy)) { done = true; return false; }
            switch (waitingOn)
            {
                case Coroutine other: return other.done;
                case WaitForSecondsRealtime real: return Time.realtimeSinceStartup >= resumeTime;
                case WaitForSeconds: return Time.time >= resumeTime;
                default: return Time.frameCount >= resumeFrame;
            }
        }

        internal void Resume()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more = false;
                Engine.Guard(() => more = top.MoveNext());
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                waitingOn = y;
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSecondsRealtime real: resumeTime = Time.realtimeSinceStartup + real.seconds; break;
                    case WaitForSeconds wait: resumeTime = Time.time + wait.seconds; break;
                    case WaitForEndOfFrame: endOfFrame = true; break;
                    default: resumeFrame = Time.frameCount + 1; break;
                }
                return;
            }
            done = true;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Derives from WaitForSeconds in this stub, so a realtime wait also matches checks for
    /// WaitForSeconds, whereas Unity's WaitForSecondsRealtime derives from CustomYieldInstruction.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

}
