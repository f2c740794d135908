// Stand-in for UnityEngine.Events: UnityEvent and UnityAction, holding runtime listeners and the persistent
// ones a scene sets (UnityEditor.Events.UnityEventTools), which RemoveAllListeners keeps, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Serialized data that Instantiate copies into the clone instead of sharing it; calls on the original's own objects go to their copies.</summary>
    internal interface ICopiedOnInstantiate { object Copy(Func<Delegate, Delegate> retarget); }

    [Serializable]
    public class UnityEvent : ICopiedOnInstantiate
    {
        List<UnityAction> listeners = new List<UnityAction>();
        internal List<UnityAction> persistent = new List<UnityAction>();

        // The clone keeps the listeners the original had (as a prefab's persistent ones), in a list of its own.
        object ICopiedOnInstantiate.Copy(Func<Delegate, Delegate> retarget)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.ConvertAll(l => (UnityAction)retarget(l));
            copy.persistent = persistent.ConvertAll(l => (UnityAction)retarget(l));
            return copy;
        }
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in persistent.Concat(listeners).ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : ICopiedOnInstantiate
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        internal List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();

        object ICopiedOnInstantiate.Copy(Func<Delegate, Delegate> retarget)
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = listeners.ConvertAll(l => (UnityAction<T0>)retarget(l));
            copy.persistent = persistent.ConvertAll(l => (UnityAction<T0>)retarget(l));
            return copy;
        }
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in persistent.Concat(listeners).ToArray()) l(arg0); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>How a scene wires an event in the inspector: a persistent listener, a method of a scene object (or a static one), with or without an argument set there.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.persistent.Add(Checked(call));
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.persistent.Add(Checked(call));
        public static void AddBoolPersistentListener(UnityEvent unityEvent, UnityAction<bool> call, bool argument) => unityEvent.persistent.Add(Bound(Checked(call), argument));
        public static void AddStringPersistentListener(UnityEvent unityEvent, UnityAction<string> call, string argument) => unityEvent.persistent.Add(Bound(Checked(call), argument));

        static UnityAction Bound<T>(UnityAction<T> call, T argument) => () => call(argument);

        /// <summary>As in Unity, a method of anything but a UnityEngine.Object (a closure, a plain object) is refused.</summary>
        static T Checked<T>(T call) where T : Delegate => call.Method.IsStatic || call.Target is UnityEngine.Object ? call
            : throw new ArgumentException($"Could not register callback {call.Method.Name} on {call.Target}. The class {call.Target?.GetType()} does not derive from UnityEngine.Object");
    }
}
