// Stand-in for UnityEngine.UI: the widgets keep their state and raise their events; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Canvas : Behaviour
    {
        /// <summary>Lays out dirty canvases in Unity; nothing is laid out here.</summary>
        public static void ForceUpdateCanvases() { }
        public Camera worldCamera;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor = 1f;
        public float matchWidthOrHeight;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight = -1f;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition = 1f;
    }


    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic;
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public Transition transition = Transition.ColorTint;
        public bool interactable = true;
        /// <summary>Which selectable the arrow keys move to.</summary>
        public Navigation navigation;
    }

    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown;
    }

    public class Toggle : Selectable
    {
        public bool interactable = true;
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;

        public bool isOn
        {
            get => value;
            set
            {
                // Turning a toggle off always succeeds here, even the group's only lit one, unlike
                // Unity, whose ToggleGroup with its default allowSwitchOff of false keeps that
                // toggle on.
                if (this.value == value) return;
                this.value = value;
                if (value && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Sets the state without raising onValueChanged.</summary>
        public void SetIsOnWithoutNotify(bool value) => this.value = value;

        ToggleGroup toggleGroup;

        /// <summary>At most one toggle of a group is on: turning one on turns the others off.</summary>
        public ToggleGroup group
        {
            get => toggleGroup;
            // Joining a group while on leaves the group's other toggles on here, unlike Unity,
            // which has the group turn them off.
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float current;

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly System.Collections.Generic.List<Toggle> toggles = new System.Collections.Generic.List<Toggle>();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in toggles.ToArray())
                if (t != on) t.isOn = false;
        }

        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);
        public Toggle GetFirstActiveToggle() => toggles.Find(t => t.isOn);
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class VerticalLayoutGroup : MonoBehaviour { }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f
        };
    }

    public static class LayoutRebuilder
    {
        /// <summary>Recomputes layout groups in Unity; nothing is laid out here.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
