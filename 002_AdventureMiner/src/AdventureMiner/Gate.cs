using UnityEngine;

namespace AdventureMiner
{
    public class Gate : MonoBehaviour
    {
        // Portal exit gate driven by an Animator's Trigger parameter.
        [SerializeField]
        private Animator animator;

        // Breakable wall blocking the portal exit until the key is collected.
        [SerializeField]
        private MiningStructure breakableWall;

        // Cached collider for the facility exit trigger (set on start/enable).
        private Collider gateCollider;

        // Whether the facility key has been collected (used to unlock the gate).
        private bool isKeyCollected;

        // Whether the open sound has already been played to prevent spam.
        private bool soundPlayed;

        // Unity lifecycle overrides

        // Called when the gate is enabled. Caches the collider for player interaction checks.
        public void OnEnable()
        {
            gateCollider = GetComponent<Collider>();
            
            // Cache the key collection state for this facility.
            string keyFragmentKey = PrefsUtil.GetAlienNamePrefKey(gameObject.name);
            isKeyCollected = GameManager.Instance.FossilCollectionData.FacilityComplete(keyFragmentKey);
        }

        // Called when a player collider enters this trigger. Prevents multiple sounds.
        public void OnTriggerStay(Collider other)
        {
            // Play confirmation sound if key is already collected and sound hasn't been played.
            if (isKeyCollected && !soundPlayed)
            {
                GameEvents.SoundEvent(SoundEvent.CONFIRMATION);
                soundPlayed = true;
            }
        }

        // Gate interaction methods

        // Trigger the portal gate animation to open the exit.
        public void OpenWithAnimation()
        {
            animator.SetTrigger("OpenGate");
        }

        // Mark the facility key as collected.
        public void SetKeyCollected()
        {
            isKeyCollected = true;
        }

        // Animation event callback that runs when portal opening animation completes.
        // Deactivates the breakable wall collider to allow player passage.
        public void SetAsOpen()
        {
            breakableWall.gameObject.GetComponent<Collider>().enabled = false;
        }
    }
}
