using System;
using UnityEngine;

namespace AdventureMiner
{
    public class HapticsButton : MonoBehaviour
    {
        public static Action<bool> ChangeHapticsState;

        [SerializeField] private GameObject buttonOn;
        [SerializeField] private GameObject buttonOff;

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
