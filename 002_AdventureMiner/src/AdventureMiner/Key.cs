using System;
using UnityEngine;

namespace AdventureMiner
{
    public class Key : MonoBehaviour
    {
        public static Action OnKeyCollected;

        // What collecting this key tells besides the static event
        public Action onCollected;

        private bool reachedDestination;

        private void OnEnable()
        {
            reachedDestination = false;
        }

        // The player collects the key once
        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag(AppConfig.PLAYER_TAG)) return;
            OnKeyCollected?.Invoke();
            onCollected?.Invoke();
            gameObject.SetActive(false);
        }
    }
}
