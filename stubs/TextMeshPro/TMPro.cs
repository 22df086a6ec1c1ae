// Stand-in for TextMeshPro (TMPro), which no registry serves: the text, dropdown and input field
// members the scripts call, as state holders on top of the engine stand-in's uGUI.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>Picks one of its options as uGUI's dropdown does; a change raises onValueChanged.</summary>
    public class TMP_Dropdown : Dropdown { }

    /// <summary>A text field; setting the text raises onValueChanged, Submit and Deselect raise theirs.</summary>
    public class TMP_InputField : Selectable
    {
        [Serializable] public class TextEvent : UnityEvent<string> { }
        string current = "";
        public TextEvent onSubmit { get; set; } = new TextEvent();
        public TextEvent onDeselect { get; set; } = new TextEvent();
        public TextEvent onValueChanged { get; set; } = new TextEvent();
        public string text
        {
            get => current;
            set { if (value == current) return; current = value ?? ""; onValueChanged.Invoke(current); }
        }
        public void Submit() => onSubmit.Invoke(current);
        public void Deselect() => onDeselect.Invoke(current);
    }
}
