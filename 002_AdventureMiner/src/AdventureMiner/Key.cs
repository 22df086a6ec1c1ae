using System;
using UnityEngine;

namespace AdventureMiner
{
    public class Key : MonoBehaviour
    {
        public static Action OnKeyCollected;

        private bool reachedDestination;

        private void OnEnable()
        {
            reachedDestination = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            OnKeyCollected?.Invoke();
        }
    }
}
