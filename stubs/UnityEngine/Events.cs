// Stand-in for UnityEngine.Events: UnityEvent and UnityAction, holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Serialized data that Instantiate copies into the clone instead of sharing it; calls on the original's own objects go to their copies.</summary>
    internal interface ICopiedOnInstantiate { object Copy(Func<Delegate, Delegate> retarget); }

    [Serializable]
    public class UnityEvent : ICopiedOnInstantiate
    {
        List<UnityAction> listeners = new List<UnityAction>();

        // The clone keeps the listeners the original had (as a prefab's persistent ones), in a list of its own.
        object ICopiedOnInstantiate.Copy(Func<Delegate, Delegate> retarget)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.ConvertAll(l => (UnityAction)retarget(l));
            return copy;
        }
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : ICopiedOnInstantiate
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        object ICopiedOnInstantiate.Copy(Func<Delegate, Delegate> retarget)
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = listeners.ConvertAll(l => (UnityAction<T0>)retarget(l));
            return copy;
        }
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
    }
}
