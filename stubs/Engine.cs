// Stand-in for the Unity player loop: frames, lifecycle messages, coroutines, destruction and scene loading.
// Not Unity: a plain deterministic loop (1/60 s a frame) that the host and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<UnityEngine.Object> destroyQueue = new List<UnityEngine.Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Component> building;
        static int pendingScene = -1;
        internal static bool ScenePending => pendingScene >= 0;
        internal static Scene activeScene;
        internal static bool inFrame;
        static int nextSceneHandle = 1;

        /// <summary>Exceptions thrown by game code during callbacks, logged as Unity does and kept for the tests.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));

        internal static readonly HashSet<(UnityEngine.Object, string)> unassigned = new HashSet<(UnityEngine.Object, string)>();

        /// <summary>A builder's word that the scene leaves this reference empty (an optional override).</summary>
        public static void LeaveUnassigned(Component component, string field) => unassigned.Add((component, field));

        public static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Clears every object, scene and clock: a fresh start for the host or a test.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); unassigned.Clear(); destroyQueue.Clear(); coroutines.Clear(); exceptions.Clear();
            scenes.Clear(); pendingScene = -1; building = null; inFrame = false; quit = false;
            UnityEngine.Input.Reset();
            activeScene = default;
            Time.Reset();
            DG.Tweening.DOTween.KillAll();
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Loads a scene now, outside a frame (the start), or at the end of the frame when called inside one or
        /// through SceneManager, which Unity never loads at once (a test's press stands for one made inside a frame).</summary>
        public static void LoadScene(int index, bool now = true)
        {
            // An unknown index or name throws an ArgumentException in this stub, whereas Unity
            // logs an error and loads nothing.
            if (index < 0 || index >= scenes.Count)
                throw new ArgumentException($"Scene with build index {index} couldn't be loaded because it has not been added to the host's builders");
            pendingScene = index;
            if (now && !inFrame) ProcessPendingScene();
        }

        public static void LoadScene(string name, bool now = true)
        {
            int index = SceneIndex(name);
            if (index < 0)
                throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the host's builders");
            LoadScene(index, now);
        }

        static void ProcessPendingScene()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (var go in objects.ToList())
                if (go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            Scene previous = activeScene;
            activeScene = new Scene(scenes[index].name, nextSceneHandle++);
            Time.levelLoadTime = Time.time;
            building = new List<Component>();
            try { scenes[index].build(); }
            finally
            {
                var built = building;
                building = null;
                SceneFiller.Fill(built);
                foreach (var c in built.ToList())
                    if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
            }
            // As in Unity: after the scene's Awake and OnEnable, before its first Start.
            Guard(() => SceneManager.RaiseLoaded(previous, activeScene));
        }


        internal static void Added(Component c)
        {
            components.Add(c);
            if (building != null) { building.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Activate(c);
        }

        /// <summary>Awake once, then OnEnable when enabled: what Unity does when an object becomes active.</summary>
        internal static void Activate(Component c)
        {
            if (Building(c)) return;
            if (c is not Behaviour b)
            {
                if (!c.awakened) { c.awakened = true; Call(c, "Awake"); }
                return;
            }
            if (!b.awakened) { b.awakened = true; Call(b, "Awake"); }
            if (b.destroyed || !b.enabled || b.enableCalled || !b.gameObject.activeInHierarchy) return;
            b.enableCalled = true;
            Call(b, "OnEnable");
        }

        internal static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static bool Building(Component c) => building != null && building.Contains(c);

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Call(Component c, string name)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return;
            object result = Guard(() => m.Invoke(c, null));
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        /// <summary>Runs game code as Unity does: an exception is logged and kept, and the frame goes on.</summary>
        internal static object Guard(Func<object> action)
        {
            try { return action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
                exceptions.Add(e);
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Guard(Action action) => Guard(() => { action(); return null; });

        /// <summary>Runs one frame: Start, Update, coroutines, tweens (DOTween), LateUpdate, end of frame, destruction, scene loads.</summary>
        public static void Step()
        {
            inFrame = true;
            Time.Advance();
            foreach (var c in Live())
                if (c is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled && mb.awakened)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (var c in Live())
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunCoroutines(false);
            DG.Tweening.DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var c in Live())
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            RunCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            inFrame = false;
            ProcessPendingScene();
        }

        /// <summary>Set when the game asks to quit: no further frames run.</summary>
        public static bool quit;

        internal static void Quit()
        {
            // The only thing that happens on quit is that OnApplicationQuit is sent and the flag
            // is set. Every object stays alive and no OnDisable or OnDestroy runs, unlike a Unity
            // player, which tears down its scene objects when it shuts down.
            foreach (var c in Live())
                if (c is MonoBehaviour) Call(c, "OnApplicationQuit");
            quit = true;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !quit; i++) Step();
        }

        static List<Component> Live() => components.Where(c => !c.destroyed).ToList();

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame || !co.Ready()) continue;
                co.endOfFrame = false;
                co.Resume();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(UnityEngine.Object o, float delay)
        {
            if (o is null || o.destroyed) return;
            if (delay > 0)
            {
                var later = new Coroutine(null, Wait());
                coroutines.Add(later);
                later.Resume();
                return;
                IEnumerator Wait()
                {
                    yield return new WaitForSeconds(delay);
                    Destroy(o, 0);
                }
            }
            // Outside a frame, such as during a scene build or a test's direct call, the object is
            // destroyed at once in this stub. Unity always defers Destroy until after the current
            // update loop.
            if (!inFrame) { DestroyNow(o); return; }
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(UnityEngine.Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                // As Unity does: the whole tree is disabled first, while every part is still there, then destroyed.
                var tree = new List<GameObject>();
                void Collect(GameObject g) { tree.Add(g); foreach (Transform child in g.transform.children) Collect(child.gameObject); }
                Collect(go);
                foreach (var g in tree)
                    if (g.activeInHierarchy)
                        foreach (var c in g.components.ToList()) Deactivate(c);
                foreach (var g in Enumerable.Reverse(tree))
                {
                    foreach (var c in g.components.ToList())
                    {
                        if (c.awakened) Call(c, "OnDestroy");
                        c.destroyed = true;
                        components.Remove(c);
                    }
                    if (g == go) g.transform.SetParent(null, false);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                return;
            }
            if (o is Component comp)
            {
                if (comp.gameObject.activeInHierarchy) Deactivate(comp);
                if (comp.awakened) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        internal static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);
    }
}
