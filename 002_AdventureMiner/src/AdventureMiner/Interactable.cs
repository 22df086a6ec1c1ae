/*
 * Reports player-tagged colliders entering or leaving its trigger, both through static events that
 * carry the serialized InteractableType and through per-instance callbacks with no arguments.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class Interactable : MonoBehaviour
    {
        [SerializeField]
        private InteractableType type;

        public static Action<InteractableType> OnPlayerEnterRange;
        public Action OnPlayerEnterRangeInstance;
        public static Action<InteractableType> OnPlayerExitRange;
        public Action OnPlayerExitRangeInstance;

        // The player's miner who came
        public Miner currentMiner => Miner.Instance;

        private void OnTriggerEnter(Collider other)
        {
            // The tag is compared by string equality, and colliders with any other tag are
            // ignored, so static and instance listeners both hear only the player.
            if (!other.tag.Equals(AppConfig.PLAYER_TAG))
                return;
            
            OnPlayerEnterRange?.Invoke(type);
            OnPlayerEnterRangeInstance?.Invoke();
        }
        
        private void OnTriggerExit(Collider other)
        {
            if (!other.tag.Equals(AppConfig.PLAYER_TAG))
                return;

            OnPlayerExitRange?.Invoke(type);
            OnPlayerExitRangeInstance?.Invoke();
        }
    }
}
