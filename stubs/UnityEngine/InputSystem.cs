// Stand-in for the Input System package (UnityEngine.InputSystem): action assets, maps and actions. An action
// raises started, performed and canceled when the host or a test triggers it while it is enabled; ReadValue
// returns the value it was pressed with, and its default once released. No devices are read.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public interface IInputActionCollection2 : IEnumerable<InputAction> { }

    public struct InputBinding { }
    public struct InputControlScheme { }
    public class InputDevice
    {
        public string displayName;
    }

    public class InputControl
    {
        public InputDevice device;
    }

    public interface IInputInteraction { }

    /// <summary>A pointer position the host or a test moves.</summary>
    public class Vector2Control
    {
        Vector2 value;
        public Vector2 ReadValue() => value;
        public void Set(Vector2 position) => value = position;
    }

    /// <summary>A button the host or a test presses and releases; "this frame" is the frame it changed in.</summary>
    public class ButtonControl
    {
        int changedFrame = -1;
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => isPressed && changedFrame == Time.frameCount;
        public bool wasReleasedThisFrame => !isPressed && changedFrame == Time.frameCount;

        // Between frames the change lands in the next frame.
        public void Press() { isPressed = true; changedFrame = Time.frameCount + (StandIn.Engine.inFrame ? 0 : 1); }
        public void Release() { isPressed = false; changedFrame = Time.frameCount + (StandIn.Engine.inFrame ? 0 : 1); }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse { displayName = "Mouse" };
        public readonly Vector2Control position = new Vector2Control();
        public readonly ButtonControl leftButton = new ButtonControl(), rightButton = new ButtonControl();
    }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action;
            public IInputInteraction interaction;
            public InputControl control;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }

        public readonly string name;
        /// <summary>How the action is read (tap, hold, multi-tap), as the action asset sets it.</summary>
        public readonly IInputInteraction interaction;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;
        object value;
        bool pressed;

        public InputAction(string name = null, IInputInteraction interaction = null) { this.name = name; this.interaction = interaction; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => value is T t ? t : default;
        public bool IsPressed() => enabled && pressed;

        /// <summary>What a device does: the action starts, performs and ends with this value, if enabled.</summary>
        public void Trigger(object value = null, string device = "Keyboard")
        {
            Press(value, device);
            Release(device);
        }

        /// <summary>A control goes down with this value: the action starts and performs, and stays pressed.</summary>
        public void Press(object value = null, string device = "Keyboard")
        {
            this.value = value;
            if (!enabled) return;
            pressed = true;
            started?.Invoke(Context(device));
            performed?.Invoke(Context(device));
        }

        /// <summary>The control comes back up: the action ends.</summary>
        public void Release(string device = "Keyboard")
        {
            if (!pressed) return;
            pressed = false;
            value = null;
            canceled?.Invoke(Context(device));
        }

        CallbackContext Context(string device) =>
            new CallbackContext { action = this, interaction = interaction, control = new InputControl { device = new InputDevice { displayName = device } } };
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

        public static InputAction AddAction(this InputActionMap map, string name, IInputInteraction interaction = null)
        {
            var action = new InputAction(name, interaction);
            map.actions.Add(action);
            return action;
        }
    }
}

namespace UnityEngine.InputSystem.Interactions
{
    public class TapInteraction : IInputInteraction { }
    public class HoldInteraction : IInputInteraction { }
    public class MultiTapInteraction : IInputInteraction
    {
        public int tapCount = 2;
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>The UI input module: the event system reads the pointer through the actions.</summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> { }
}
