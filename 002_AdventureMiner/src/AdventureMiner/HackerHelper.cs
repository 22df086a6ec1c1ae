using System;
using UnityEngine;
using HackCode = AdventureMiner.Keyboard.HackCode;
using Key = AdventureMiner.Keyboard.Key;

namespace AdventureMiner
{
    public class HackerHelper : MonoBehaviour
    {
        public static Action<Hack> OnMustHack;

        [SerializeField] private HackKeyMapping[] hackKeyMappings;
        [Header("Only works in debug")]
        [SerializeField] private bool logHacks = false;

        #region Update
        private void Update()
        {
            if (!DebugUtils.debugActive) return;

            if (Input.GetKeyDown(KeyCode.F11))
            {
                OnMustHack?.Invoke(new Hack(HackLibrary.SCENE_KEY, HackCode.All));
            }

            if (Input.GetKeyDown(KeyCode.F10))
            {
                OnMustHack?.Invoke(new Hack(HackLibrary.SPAWN_INFINITE_KEYS, HackCode.All));
                OnMustHack?.Invoke(new Hack(HackLibrary.SENSITIVITY_UP, HackCode.All));
            }

            if (Input.GetKeyDown(KeyCode.F9))
            {
                OnMustHack?.Invoke(new Hack(HackLibrary.MONEY));
            }
            if (Input.GetKeyDown(KeyCode.F8))
            {
                OnMustHack?.Invoke(new Hack(HackLibrary.TIME_SCALE));
            }
            if (Input.GetKeyDown(KeyCode.F7))
            {
                OnMustHack?.Invoke(new Hack(HackLibrary.MULTIPLIER));
            }

            foreach (HackKeyMapping hackMapping in hackKeyMappings)
            {
                if (hackMapping != null && Input.GetKeyDown(hackMapping.key))
                    OnMustHack?.Invoke(hackMapping.hack);
            }
        }
        #endregion
    }
}
