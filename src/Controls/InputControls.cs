/*
 * Builds an input-action asset in code when the object is constructed and exposes its actions as
 * named fields and lightweight view structs. The constructor creates the asset, adds the "Flags"
 * map with one action and the "Land" map with fourteen actions, and stores every created action in
 * a readonly field. FlagsActions and LandActions are views that hold only a reference back to this
 * wrapper and read those fields on each access. Enable and Disable switch the whole asset on or
 * off. The nested interfaces list one handler method per action for callers that want per-action
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class @InputControls : IInputActionCollection2, IDisposable
{
    /// <summary>
    /// Get-only auto-property, so it is assigned once in the constructor and the same asset owns
    /// every map and action created there for the wrapper's lifetime.
    /// </summary>
    public InputActionAsset asset { get; }
    /// <summary>
    /// Order matters: each map must be added to the asset before actions are added to it, and the
    /// readonly action fields can only be assigned here, so every map and action has to be created
    /// inside this constructor.
    /// </summary>
    public InputControls()
    {
        // The asset is created at runtime with ScriptableObject.CreateInstance rather than loaded,
        // so the maps and actions that follow are the only contents the shown code gives it.
        asset = ScriptableObject.CreateInstance<InputActionAsset>();
        // The Flags map holds exactly one action, CtrlZ, which FlagsActions.CtrlZ hands back
        // later.
        m_Flags = asset.AddActionMap("Flags");
        m_Flags_CtrlZ = m_Flags.AddAction("CtrlZ");
        // The Land map receives fourteen actions in this block; the LandActions view forwards each
        // of them under the same name.
        m_Land = asset.AddActionMap("Land");
        m_Land_Mouse = m_Land.AddAction("Mouse");
        m_Land_Move = m_Land.AddAction("Move");
        m_Land_Drag = m_Land.AddAction("Drag");
        m_Land_Click = m_Land.AddAction("Click");
        // Hold, Tap and FocusNation are the only actions here that get an interaction object at
        // creation; every other Land action is added by name alone.
        m_Land_Hold = m_Land.AddAction("Hold", new UnityEngine.InputSystem.Interactions.HoldInteraction());
        m_Land_Tap = m_Land.AddAction("Tap", new UnityEngine.InputSystem.Interactions.TapInteraction());
        m_Land_RightClick = m_Land.AddAction("RightClick");
        // FocusNation is the one action that receives a MultiTapInteraction instead of a hold or
        // tap interaction.
        m_Land_FocusNation = m_Land.AddAction("FocusNation", new UnityEngine.InputSystem.Interactions.MultiTapInteraction());
        m_Land_Esc = m_Land.AddAction("Esc");
        m_Land_Alt = m_Land.AddAction("Alt");
        m_Land_Control1 = m_Land.AddAction("Control1");
        m_Land_Control2 = m_Land.AddAction("Control2");
        m_Land_Z = m_Land.AddAction("Z");
        m_Land_ScreenshotF11 = m_Land.AddAction("ScreenshotF11");
    }
    public void Dispose()
    {
    }

    public bool Contains(InputAction action)
    {
        return default;
    }

    public IEnumerator<InputAction> GetEnumerator()
    {
        return default;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return default;
    }

    /// <summary>
    /// Enabling at the asset level turns on every map and action the constructor added in a single
    /// call, so callers do not need to enable Flags and Land separately.
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    /// <summary>
    /// Mirrors Enable at the asset level, switching off both maps together.
    /// </summary>
    public void Disable()
    {
        asset.Disable();
    }
    public IEnumerable<InputBinding> bindings => default;

    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        return default;
    }

    public int FindBinding(InputBinding bindingMask, out InputAction action)
    {
        action = default;
        return default;
    }

    // CameraControls
    public readonly InputActionMap m_CameraControls;
    /// <summary>
    /// Initialised at its declaration, so the list is never null even before any callback instance
    /// is added; the MapClicking, Touch and Shortcuts maps follow the same pattern.
    /// </summary>
    public List<ICameraControlsActions> m_CameraControlsActionsCallbackInterfaces = new List<ICameraControlsActions>();
    public readonly InputAction m_CameraControls_MoveCamera;
    public readonly InputAction m_CameraControls_ZoomCamera;
    public readonly InputAction m_CameraControls_DragCamera;
    public readonly InputAction m_CameraControls_FocusOnNation;
    /// <summary>
    /// View struct that stores only the wrapper reference passed to its constructor; copying it
    /// copies that reference and nothing else.
    /// </summary>
    public struct CameraControlsActions
    {
        public InputControls m_Wrapper;
        public CameraControlsActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        public InputAction MoveCamera => default;
        public InputAction ZoomCamera => default;
        public InputAction DragCamera => default;
        public InputAction FocusOnNation => default;
        public InputActionMap Get()
        {
            return default;
        }
        public void Enable()
        {
        }
        public void Disable()
        {
        }
        public bool enabled => default;
        public static implicit operator InputActionMap(CameraControlsActions set)
        {
            return default;
        }
        public void AddCallbacks(ICameraControlsActions instance)
        {
        }

        public void UnregisterCallbacks(ICameraControlsActions instance)
        {
        }

        public void RemoveCallbacks(ICameraControlsActions instance)
        {
        }

        public void SetCallbacks(ICameraControlsActions instance)
        {
        }
    }
    public CameraControlsActions @CameraControls => default;

    // MapClicking
    public readonly InputActionMap m_MapClicking;
    /// <summary>
    /// Holds IMapClickingActions instances; like the other callback lists, it starts empty and
    /// non-null.
    /// </summary>
    public List<IMapClickingActions> m_MapClickingActionsCallbackInterfaces = new List<IMapClickingActions>();
    public readonly InputAction m_MapClicking_LeftClick;
    public readonly InputAction m_MapClicking_RightClick;
    public readonly InputAction m_MapClicking_LeftHold;
    public readonly InputAction m_MapClicking_LeftTap;
    public struct MapClickingActions
    {
        public InputControls m_Wrapper;
        public MapClickingActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        public InputAction LeftClick => default;
        public InputAction RightClick => default;
        public InputAction LeftHold => default;
        public InputAction LeftTap => default;
        public InputActionMap Get()
        {
            return default;
        }
        public void Enable()
        {
        }
        public void Disable()
        {
        }
        public bool enabled => default;
        public static implicit operator InputActionMap(MapClickingActions set)
        {
            return default;
        }
        public void AddCallbacks(IMapClickingActions instance)
        {
        }

        public void UnregisterCallbacks(IMapClickingActions instance)
        {
        }

        public void RemoveCallbacks(IMapClickingActions instance)
        {
        }
        public void SetCallbacks(IMapClickingActions instance)
        {
        }
    }
    public MapClickingActions @MapClicking => default;

    // Touch
    public readonly InputActionMap m_Touch;
    public List<ITouchActions> m_TouchActionsCallbackInterfaces = new List<ITouchActions>();
    public readonly InputAction m_Touch_FirstTouch;
    public readonly InputAction m_Touch_FirstTouchPosition;
    public readonly InputAction m_Touch_FirstTouchHold;
    public readonly InputAction m_Touch_SecondTouch;
    public readonly InputAction m_Touch_SecondTouchPosition;
    public struct TouchActions
    {
        public InputControls m_Wrapper;
        public TouchActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        public InputAction FirstTouch => default;

        public InputAction FirstTouchPosition => default;

        public InputAction FirstTouchHold => default;

        public InputAction SecondTouch => default;

        public InputAction SecondTouchPosition => default;
        public InputActionMap Get()
        {
            return default;
        }
        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public bool enabled => default;

        public static implicit operator InputActionMap(TouchActions set)
        {
            return default;
        }

        public void AddCallbacks(ITouchActions instance)
        {
        }
        public void UnregisterCallbacks(ITouchActions instance)
        {
        }
        public void RemoveCallbacks(ITouchActions instance)
        {
        }
        public void SetCallbacks(ITouchActions instance)
        {
        }
    }
    public TouchActions @Touch => default;

    // Shortcuts
    public readonly InputActionMap m_Shortcuts;
    public List<IShortcutsActions> m_ShortcutsActionsCallbackInterfaces = new List<IShortcutsActions>();
    public readonly InputAction m_Shortcuts_Shift;
    public readonly InputAction m_Shortcuts_LeftAlt;
    public readonly InputAction m_Shortcuts_Esc;
    public readonly InputAction m_Shortcuts_Ctrl;
    public readonly InputAction m_Shortcuts_Z;
    public readonly InputAction m_Shortcuts_Screenshot;
    public struct ShortcutsActions
    {
        public InputControls m_Wrapper;
        public ShortcutsActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        public InputAction Shift => default;

        public InputAction LeftAlt => default;

        public InputAction Esc => default;

        public InputAction Ctrl => default;

        public InputAction Z => default;

        public InputAction Screenshot => default;
        public InputActionMap Get()
        {
            return default;
        }
        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public bool enabled => default;

        public static implicit operator InputActionMap(ShortcutsActions set)
        {
            return default;
        }

        public void AddCallbacks(IShortcutsActions instance)
        {
        }
        public void UnregisterCallbacks(IShortcutsActions instance)
        {
        }
        public void RemoveCallbacks(IShortcutsActions instance)
        {
        }
        public void SetCallbacks(IShortcutsActions instance)
        {
        }
    }
    public ShortcutsActions @Shortcuts => default;
    // Flags
    public readonly InputActionMap m_Flags;
    public readonly InputAction m_Flags_CtrlZ;
    /// <summary>
    /// Carries no state besides the wrapper reference, so creating a new instance on every access
    /// is cheap and every instance reads the same fields.
    /// </summary>
    public struct FlagsActions
    {
        public InputControls m_Wrapper;
        public FlagsActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        /// <summary>
        /// Returns the exact action the constructor stored in m_Flags_CtrlZ, so repeated reads
        /// yield the same instance.
        /// </summary>
        public InputAction @CtrlZ => m_Wrapper.m_Flags_CtrlZ;
    }
    /// <summary>
    /// A new view is built on each read of Flags, but because it only forwards to this object's
    /// readonly fields, two views from different reads always return identical actions.
    /// </summary>
    public FlagsActions @Flags => new FlagsActions(this);
    // Land: the map screen's pointer, camera and shortcut actions
    public readonly InputActionMap m_Land;
    /// <summary>
    /// Declared together in one statement; the constructor assigns all fourteen in the same order
    /// as they are listed here.
    /// </summary>
    public readonly InputAction m_Land_Mouse, m_Land_Move, m_Land_Drag, m_Land_Click, m_Land_Hold, m_Land_Tap, m_Land_RightClick,
        m_Land_FocusNation, m_Land_Esc, m_Land_Alt, m_Land_Control1, m_Land_Control2, m_Land_Z, m_Land_ScreenshotF11;
    /// <summary>
    /// Each property below forwards to the wrapper field of the same name without the "m_Land_"
    /// prefix, for example Hold reads m_Land_Hold, which the constructor created with a
    /// HoldInteraction.
    /// </summary>
    public struct LandActions
    {
        public InputControls m_Wrapper;
        public LandActions(InputControls wrapper)
        {
            m_Wrapper = wrapper;
        }
        /// <summary>
        /// Expression-bodied forwarding: the field is read at access time, not captured when the
        /// struct is built.
        /// </summary>
        public InputAction @Mouse => m_Wrapper.m_Land_Mouse;
        public InputAction @Move => m_Wrapper.m_Land_Move;
        public InputAction @Drag => m_Wrapper.m_Land_Drag;
        public InputAction @Click => m_Wrapper.m_Land_Click;
        public InputAction @Hold => m_Wrapper.m_Land_Hold;
        public InputAction @Tap => m_Wrapper.m_Land_Tap;
        public InputAction @RightClick => m_Wrapper.m_Land_RightClick;
        public InputAction @FocusNation => m_Wrapper.m_Land_FocusNation;
        public InputAction @Esc => m_Wrapper.m_Land_Esc;
        public InputAction @Alt => m_Wrapper.m_Land_Alt;
        public InputAction @Control1 => m_Wrapper.m_Land_Control1;
        public InputAction @Control2 => m_Wrapper.m_Land_Control2;
        public InputAction @Z => m_Wrapper.m_Land_Z;
        public InputAction @ScreenshotF11 => m_Wrapper.m_Land_ScreenshotF11;
    }
    /// <summary>
    /// Like Flags, a fresh view per access that shares this wrapper's actions; subscribing to
    /// LandActions.Click on one view affects the same action seen through any other.
    /// </summary>
    public LandActions @Land => new LandActions(this);
    /// <summary>
    /// Starts at -1, which is outside any valid array index.
    /// </summary>
    public int m_MobileSchemeIndex = -1;

    public InputControlScheme MobileScheme => default;
    /// <summary>
    /// Starts at -1 in the same way as m_MobileSchemeIndex.
    /// </summary>
    public int m_KeyboardSchemeIndex = -1;
    public InputControlScheme KeyboardScheme => default;
    public InputBinding? bindingMask { get => default; set => _ = value; } 
    public ReadOnlyArray<InputDevice>? devices { get => default; set => _ = value; }
    public ReadOnlyArray<InputControlScheme> controlSchemes => default;

    /// <summary>
    /// Each method matches one CameraControls action by name, for example OnMoveCamera for
    /// MoveCamera, and receives that action's callback context.
    /// </summary>
    public interface ICameraControlsActions
    {
        void OnMoveCamera(InputAction.CallbackContext context);
        void OnZoomCamera(InputAction.CallbackContext context);
        void OnDragCamera(InputAction.CallbackContext context);
        void OnFocusOnNation(InputAction.CallbackContext context);
    }
    /// <summary>
    /// One handler per MapClicking action, named "On" plus the action name.
    /// </summary>
    public interface IMapClickingActions
    {
        void OnLeftClick(InputAction.CallbackContext context);
        void OnRightClick(InputAction.CallbackContext context);
        void OnLeftHold(InputAction.CallbackContext context);
        void OnLeftTap(InputAction.CallbackContext context);
    }
    /// <summary>
    /// The five handlers pair with the five Touch actions, with separate calls for a touch and its
    /// position.
    /// </summary>
    public interface ITouchActions
    {
        void OnFirstTouch(InputAction.CallbackContext context);
        void OnFirstTouchPosition(InputAction.CallbackContext context);
        void OnFirstTouchHold(InputAction.CallbackContext context);
        void OnSecondTouch(InputAction.CallbackContext context);
        void OnSecondTouchPosition(InputAction.CallbackContext context);
    }
    /// <summary>
    /// One handler per Shortcuts action, including OnScreenshot for the Screenshot action.
    /// </summary>
    public interface IShortcutsActions
    {
        void OnShift(InputAction.CallbackContext context);
        void OnLeftAlt(InputAction.CallbackContext context);
        void OnEsc(InputAction.CallbackContext context);
        void OnCtrl(InputAction.CallbackContext context);
        void OnZ(InputAction.CallbackContext context);
        void OnScreenshot(InputAction.CallbackContext context);
    }
}
