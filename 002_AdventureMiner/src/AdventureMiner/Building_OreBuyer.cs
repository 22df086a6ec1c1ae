/*
 * Sells the player's collected ores when they step into the buyer's range, optionally after an
 * interstitial ad, then switches the base animation on. The sale runs as a coroutine on Timer's
 * instance through OreUtils.ExchangeOres. Cash is paid when the static OnExchangeOres event fires.
 * Every buyer subscribes to that event, and only the one whose exchanging flag is set pays and
 * shows the coins.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Cinemachine;
using TMPro;
using System;

namespace AdventureMiner
{
    public class Building_OreBuyer : Building {
        
        public static Action<double> OnExchangeOres;
        /// <summary>
        /// Set through SetShowAdsOnOreSelling; a static bool starts false, so no ad shows until it
        /// is turned on.
        /// </summary>
        private static bool showAdsOnOreSelling;
        
        [SerializeField] private OreTable oreTable;
        [Space] [SerializeField] private Animator animator;
        
        private Interactable interactable;

        // Local variables.
        private Miner playerMiner;
        // Whether the ores being exchanged are sold here
        private bool exchanging;

        protected override void Awake(){
            base.Awake();
            OnExchangeOres += GiveCash;
        }

        private void Start(){
            interactable = GetComponentInChildren<Interactable>();
            interactable.OnPlayerEnterRangeInstance += PlayerEnter;
            interactable.OnPlayerExitRangeInstance += PlayerExit;
        }

        private void OnDestroy(){
            OnExchangeOres -= GiveCash;
            interactable.OnPlayerEnterRangeInstance -= PlayerEnter;
            interactable.OnPlayerExitRangeInstance -= PlayerExit;
        }

        // Trigger on player entering circle.
        private void PlayerEnter(){
            animator.SetBool("Activated", false);
            playerMiner = interactable.currentMiner;
            if(MinerData.totalOreCollected > 0){
                string[] collected = OreUtils.GetCollectedOres();
                if(collected.Length > 0){
                    if(InterstitialAd.Instance != null && showAdsOnOreSelling){
                        InterstitialAd.Instance.ShowAd(() => 
                        {
                            // Running the coroutine on Timer's instance keeps it independent of
                            // this buyer's active state.
                            Timer.Instance.StartCoroutine(ExchangeOresCoroutine(collected));
                        }, mustServeNoAds: false);
                    }else{
                        Timer.Instance.StartCoroutine(ExchangeOresCoroutine(collected));
                    }
                } else {
                    // With ore counted but none returned by GetCollectedOres, the base still
                    // activates, with an ad only in the VarianteGameplay scene.
                    if(InterstitialAd.Instance != null && SceneController.Instance.GetCurrentScene() == "VarianteGameplay" && showAdsOnOreSelling){
                        InterstitialAd.Instance.ShowAd(() => ActivateBase(), mustServeNoAds: false);
                    }else{
                        ActivateBase();
                    }
                }
            } else {
                ActivateBase();
            }
        }

        private void PlayerExit(){
            animator.SetBool("Activated", false);
        }

        // The ores were exchanged: the player gets their cash, shown as coins flying from the buyer.
        private void GiveCash(double currencyGained){
            // Ignores events meant for other buyers, and clearing the flag makes one exchange pay
            // once.
            if(!exchanging) return;
            exchanging = false;
            Cash.AddCoins(currencyGained);
            CreateAndMoveCoins(transform);
        }

        private IEnumerator ExchangeOresCoroutine(string[] collected){
            exchanging = true;
            // Steps through the exchange by hand so its yields pass through, and activates the
            // base only after it ends.
            var enume = OreUtils.ExchangeOres(collected, false);
            while(enume.MoveNext()) yield return enume.Current;
            
            ActivateBase();
        }

        private void ActivateBase()
        {
            animator.SetBool("Activated", true);
        }

        protected override void OnActivated()
        {
            animator.SetBool("Activated", false);
        }

        public static void SetShowAdsOnOreSelling(bool b){
            showAdsOnOreSelling = b;
        }
    }
}
