/*
 * Game menu whose back button hides it, then finds a MenuHome, even an inactive one, and displays
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SytaVex
{
    public class MenuGame : AMenu
    {
        public Button bBack;

        // Back returns to the home menu
        void Start()
        {
            bBack.onClick.AddListener(() =>
            {
                Hide();
                FindObjectOfType<MenuHome>(true).Display();
            });
        }
    }
}
