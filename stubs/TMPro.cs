// Stand-in for TextMeshPro (TMPro): text components keep their text and style; the input field keeps
// its text and raises onValueChanged. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2 }

    /// <summary>A font; the text keeps which one it is set in.</summary>
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TMP_Text : Graphic
    {
        public TMP_FontAsset font;
        /// <summary>The material the text is drawn with (Unity names it after the font).</summary>
        public Material fontMaterial => new Material { name = font == null ? "" : font.name + " Material" };
        public void SetText(string sourceText) => text = sourceText ?? "";
        public string text = "";
        public FontStyles fontStyle;
        public TextOverflowModes overflowMode;
        public bool autoSizeTextContainer = true;
        /// <summary>The canvas the text is drawn on: the nearest one above it.</summary>
        public Canvas canvas => GetComponentInParent<Canvas>();
    }

    public enum TextOverflowModes { Overflow, Ellipsis, Truncate }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        /// <summary>Raised when the player presses Enter in the field.</summary>
        public SubmitEvent onSubmit = new SubmitEvent();
        /// <summary>Raised when the player leaves the field after editing it.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public bool interactable = true;
        string current = "";

        public void SetTextWithoutNotify(string input) => current = input ?? "";

        public string text
        {
            get => current;
            set
            {
                value ??= "";
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>A drop-down list: the chosen option's index, raising onValueChanged when it changes.</summary>
    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;
        public bool interactable = true;

        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        public List<OptionData> options = new List<OptionData>();
        public void ClearOptions() { options.Clear(); current = 0; }
        public void AddOptions(List<OptionData> options) => this.options.AddRange(options);
        public void SetValueWithoutNotify(int input) => current = input;

        public int value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
