using System;
using HSVPicker;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    /// <summary>
    /// ColorPickerUser is for manipulating and saving the color of all images, via only one script and one color picker per GameObject
    /// </summary>
    public class ColorPickerUser : MonoBehaviour
    {
        #region Actions
        public static Action<ColorPickerUser> OnTakingColorPicker = default;
        public static Action<Image> OnColorChange = default;
        #endregion

        #region Inspector Fields
        [SerializeField] ColorPicker colorPicker = default;
        #endregion

        #region Private Fields
        GameObject colorPickerMenu = default;
        bool usingColorPicker = false;
        Image image = default;
        #endregion

        #region Init
        void Awake()
        {
            colorPickerMenu = CharacterSettings.ColorPicker.gameObject;
        }

        void OnDestroy()
        {
            CharacterSettings.ColorPicker.onValueChanged.RemoveListener(HandleColorChange);
            OnTakingColorPicker -= HandleColorPickerTaken;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Open/Close color picker menu, and add the listener to the color picker value change
        /// </summary>
        public void HandleClick()
        {
            if (colorPickerMenu.activeInHierarchy)
            {
                CharacterSettings.ColorPicker.onValueChanged.RemoveListener(HandleColorChange);
                OnTakingColorPicker -= HandleColorPickerTaken;
                usingColorPicker = false;
            }
            else
            {
                CharacterSettings.ColorPicker.onValueChanged.AddListener(HandleColorChange);
                usingColorPicker = true;
                OnTakingColorPicker += HandleColorPickerTaken;
                OnTakingColorPicker?.Invoke(this);
            }
            colorPickerMenu.SetActive(!colorPickerMenu.activeInHierarchy);
        }

        void HandleColorChange(Color color)
        {
            if (colorPicker.image == image)
                OnColorChange?.Invoke(image);
        }
        #endregion

        /// <summary>
        /// Called so as not override material colors
        /// </summary>
        void HandleColorPickerTaken(ColorPickerUser user)
        {
            if (usingColorPicker && user != this)
            {
                CharacterSettings.ColorPicker.onValueChanged.RemoveListener(HandleColorChange);
                OnTakingColorPicker -= HandleColorPickerTaken;
            }
        }
    }
}
