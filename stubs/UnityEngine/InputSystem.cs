// Stand-in for the Input System package (UnityEngine.InputSystem): action assets, maps and actions. An action
// raises started, performed and canceled when the host or a test triggers it while it is enabled; ReadValue
// returns the last value given. No devices are read.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public interface IInputActionCollection2 : IEnumerable<InputAction> { }

    public struct InputBinding { }
    public struct InputControlScheme { }
    public class InputDevice { }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }

        public readonly string name;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;
        object value;

        public InputAction(string name = null) { this.name = name; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => value is T t ? t : default;

        /// <summary>What a device does: the action starts, performs and ends with this value, if enabled.</summary>
        public void Trigger(object value = null)
        {
            this.value = value;
            if (!enabled) return;
            var context = new CallbackContext { action = this };
            started?.Invoke(context);
            performed?.Invoke(context);
            canceled?.Invoke(context);
        }
    }

    public sealed class InputActionMap
    {
        public readonly string name;
        internal readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public InputAction FindAction(string actionName) => actions.Find(a => a.name == actionName);
        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    public sealed class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap FindActionMap(string mapName) => maps.Find(m => m.name == mapName);
        public void Enable() => maps.ForEach(m => m.Enable());
        public void Disable() => maps.ForEach(m => m.Disable());
    }

    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap(name);
            asset.maps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name)
        {
            var action = new InputAction(name);
            map.actions.Add(action);
            return action;
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> { }
}
