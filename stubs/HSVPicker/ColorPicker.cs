// Stand-in for HSVPicker, which no registry serves: a colour picker that holds its colour and, when it
// changes, tints its image and tells its listeners.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HSVPicker
{
    public class ColorPicker : MonoBehaviour
    {
        [Serializable] public class ColorChangedEvent : UnityEvent<Color> { }

        /// <summary>Raised with the picker's image after every colour change.</summary>
        public static event Action<Image> HexColorChange;

        public Image image;
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();
        Color current = Color.white;

        public Color CurrentColor
        {
            get => current;
            set
            {
                current = value;
                if (image != null) image.color = value;
                onValueChanged.Invoke(value);
                HexColorChange?.Invoke(image);
            }
        }
    }
}
