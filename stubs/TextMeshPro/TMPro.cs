// Stand-in for TextMeshPro (TMPro), which no registry serves: the text, dropdown and input field
// members the scripts call, as state holders on top of the engine stand-in's uGUI.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>Picks one of its options; a change raises onValueChanged.</summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable]
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
    }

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
