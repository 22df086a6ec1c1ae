/*
 * Raises the static OnPlayerEnter and OnPlayerExit events when any collider enters or leaves its
 * trigger; no tag or layer check filters them.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class ConfinerDisabler : MonoBehaviour
    {
        public static Action OnPlayerEnter;
        public static Action OnPlayerExit;
     
        private void OnTriggerEnter(Collider other)
        {
            OnPlayerEnter?.Invoke();
        }
        
        private void OnTriggerExit(Collider other)
        {
            OnPlayerExit?.Invoke();
        }

    }
}
