using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace AdventureMiner
{
    public class Building_Secret : Building
    {
        [Space]
        [SerializeField] private LayerMask revealingMask;

        [SerializeField] private int blockPrice;
        [SerializeField] private TMP_Text priceHud;

        [Space]
        [SerializeField] private GameObject unfinishedObj;
        [SerializeField] private GameObject finishedObj;
        [SerializeField] private GameObject interactableCircle;
        [SerializeField] private ParticleSystem buildingFX;
        
        [Space]
        [SerializeField] private UnityEvent revealingEvent;
        [SerializeField] private UnityEvent constructingEvent;

        private Interactable interactable;

        // Local variables.
        private Miner playerMiner;
        private bool fixedUpdate;
        private bool collidingWithBlocks;
        
        protected override void Awake()
        {
            base.Awake();
        }

        private void FixedUpdate(){
        }

        private void OnTriggerStay(Collider other){
        }

        private void Update(){
        }

        private void OnDestroy(){
        }

        // Trigger on player entering circle.
        private void PlayerEnter(){
        }

        private void PlayerExit(){
        }
    }
}
