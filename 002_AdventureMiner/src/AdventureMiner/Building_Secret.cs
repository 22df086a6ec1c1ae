/*
 * Hides a building until no block on the revealing layers overlaps its trigger, then builds it
 * when the player enters its range with enough coins. FixedUpdate clears the overlap flag each
 * physics step, OnTriggerStay sets it again, and Update reads the result once per step. Revealing
 * turns on the interaction circle and fires revealingEvent. Building charges blockPrice, swaps the
 * unfinished model for the finished one, plays the effect and fires constructingEvent.
 */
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
        private bool revealed;
        private bool built;
        
        protected override void Awake()
        {
            base.Awake();
            interactable = GetComponentInChildren<Interactable>();
            interactable.OnPlayerEnterRangeInstance += PlayerEnter;
            interactable.OnPlayerExitRangeInstance += PlayerExit;
            priceHud.text = blockPrice.ToString();
            finishedObj.SetActive(false);
            interactableCircle.SetActive(false);
        }

        // Each physics step starts without blocks; the blocks still over the building say so.
        private void FixedUpdate(){
            fixedUpdate = true;
            collidingWithBlocks = false;
        }

        private void OnTriggerStay(Collider other){
            // Tests the layer's bit in the mask; layer 9 checks bit 1 << 9 = 512.
            if ((revealingMask.value & (1 << other.gameObject.layer)) != 0)
                collidingWithBlocks = true;
        }

        // Once a physics step finds no block over it, the building shows.
        private void Update(){
            // The fixedUpdate flag makes each physics step's result be read once, after its
            // trigger callbacks ran.
            if (!fixedUpdate || revealed)
                return;
            fixedUpdate = false;
            if (collidingWithBlocks)
                return;
            revealed = true;
            interactableCircle.SetActive(true);
            revealingEvent.Invoke();
        }

        private void OnDestroy(){
            interactable.OnPlayerEnterRangeInstance -= PlayerEnter;
            interactable.OnPlayerExitRangeInstance -= PlayerExit;
        }

        // Trigger on player entering circle: a revealed building is built for its price.
        private void PlayerEnter(){
            playerMiner = Miner.Instance;
            // A building that is hidden, already built or unaffordable ignores the player; built
            // stops a second charge.
            if (!revealed || built || CurrencyManager.Currency < blockPrice)
                return;
            built = true;
            Cash.AddCoins(-blockPrice);
            unfinishedObj.SetActive(false);
            finishedObj.SetActive(true);
            interactableCircle.SetActive(false);
            buildingFX.Play();
            constructingEvent.Invoke();
        }

        private void PlayerExit(){
            playerMiner = null;
        }
    }
}
