/*
 * Toggles haptics on each click, switches which of two button objects is shown, and passes the new
 * state to NiceVibrations.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class HapticsButton : MonoBehaviour
    {
        // NiceVibrations' own switch hears the button
        public static Action<bool> ChangeHapticsState = MoreMountains.NiceVibrations.MMVibrationManager.SetHapticsActive;

        [SerializeField] private GameObject buttonOn;
        [SerializeField] private GameObject buttonOff;

        /// <summary>
        /// Starts off, so the first click turns haptics on.
        /// </summary>
        private bool hapticsOn = false;

        public void Click()
        {
            hapticsOn = !hapticsOn;

            buttonOn.SetActive(hapticsOn);
            buttonOff.SetActive(!hapticsOn);

            ChangeHapticsState?.Invoke(hapticsOn);
        }
    }
}
