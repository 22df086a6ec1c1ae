/*
 * Only while DebugUtils.debugActive is set, it reads the keyboard every frame and broadcasts cheat
 * hacks through the static OnMustHack event; listeners carry out their effects. F7 to F11 send
 * fixed hacks from HackLibrary, and the inspector's key mappings add more.
 */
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
                OnMustHack?.Invoke(HackLibrary.SCENE_KEY);
            }

            if (Input.GetKeyDown(KeyCode.F10))
            {
                OnMustHack?.Invoke(HackLibrary.SPAWN_INFINITE_KEYS);
                // F10 sends two hacks, in this order.
                OnMustHack?.Invoke(HackLibrary.SENSITIVITY_UP);
            }

            if (Input.GetKeyDown(KeyCode.F9))
            {
                OnMustHack?.Invoke(HackLibrary.MONEY);
            }
            if (Input.GetKeyDown(KeyCode.F8))
            {
                OnMustHack?.Invoke(HackLibrary.TIME_SCALE);
            }
            if (Input.GetKeyDown(KeyCode.F7))
            {
                OnMustHack?.Invoke(HackLibrary.MULTIPLIER);
            }

            foreach (HackKeyMapping hackMapping in hackKeyMappings)
            {
                // Null mappings are skipped. A mapping on F7 to F11 fires alongside the fixed
                // hack, and several mappings on one key all fire.
                if (hackMapping != null && Input.GetKeyDown(hackMapping.InputKeyCode))
                    OnMustHack?.Invoke(hackMapping.Hack);
            }
        }
        #endregion
    }
}
