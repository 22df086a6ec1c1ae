/*
 * Reports a pickup when an object tagged Player enters its trigger. It raises the static
 * OnCollectableCollected and then this instance's event, both with the configured value.
 */
using Common;
using DG.Tweening;
using System;
using UnityEngine;

namespace AdventureMiner {

    public class Collectable : MonoBehaviour {
        public static Action<int> OnCollectableCollected;
        public Action<int> OnCollectableInstanceCollected;
        [SerializeField] int value;
        [SerializeField] GameObject collectFX;
        [HideInInspector] public bool isBackpack;

        public BackpackMaster Controller => BackpackMaster.Instance;

        private void OnTriggerEnter (Collider other) {
            if (other.tag == "Player") {
                OnCollectableCollected?.Invoke (value);
                OnCollectableInstanceCollected?.Invoke (value);
            }
        }
    }
}
