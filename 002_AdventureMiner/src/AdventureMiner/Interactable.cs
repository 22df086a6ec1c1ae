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

        // The same events under the names the ore buyer uses, and the player's miner who came
        public Action onCursorEnter { get => OnPlayerEnterRangeInstance; set => OnPlayerEnterRangeInstance = value; }
        public Action onCursorExit { get => OnPlayerExitRangeInstance; set => OnPlayerExitRangeInstance = value; }
        public Miner currentMiner => Miner.Current;

        private void OnTriggerEnter(Collider other)
        {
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
