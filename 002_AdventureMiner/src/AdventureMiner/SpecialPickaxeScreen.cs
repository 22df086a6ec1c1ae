/*
 * A monetization screen shown when a special pickaxe is picked up. It starts hidden, opens through
 * PowerUpGot, shows one image that matches a randomly chosen stacked pickaxe type, and fires
 * OnMustGetSpecialPickaxe on reward. The isFreePowerup flag stored on opening decides the button
 * paths: free pickups grant the reward or close at once, while paid ones go through an ad and a
 * two-step miss.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AdventureMiner
{
    public class SpecialPickaxeScreen : MonetizationScreen
    {
        public static Action OnMustGetSpecialPickaxe;

        [SerializeField] private List<SpecialEffectAndObject> pickaxeImages;
        [SerializeField] private TMP_Text coinBuffTxt;
        [SerializeField] private TMP_Text txtReward;
        [SerializeField] private UnityEngine.UI.Button missButton;

        private bool isFreePowerup;

        private void Awake()
        {
            gameObject.SetActive(false);
            SpecialPickaxe.OnMustShowSpecialPickaxeScreen += PowerUpGot;
        }
        
        private void OnDestroy()
        {
            SpecialPickaxe.OnMustShowSpecialPickaxeScreen -= PowerUpGot;
        }
        
        private void PowerUpGot(bool isFree)
        {
            isFreePowerup = isFree;
            Show();
        }

        private void HideOpenScreen()
        {
            // A missing key reads as 0, so the screen closes only when a positive count is stored.
            int rewardedScreen = PlayerPrefs.GetInt("RewardedTempurary");
            if(rewardedScreen > 0)
                HideScreen();
        }

        /// <summary>
        /// Missing a paid power-up first shows what it gives and a second miss button; missing again closes.
        /// </summary>
        private void TriggerChoice()
        {
            if (missButton.gameObject.activeSelf)
            {
                HideScreen();
                return;
            }
            txtReward.gameObject.SetActive(true);
            missButton.gameObject.SetActive(true);
        }

        #region MonetizationButtons
        public override void WatchAd()
        {
            // Free power-ups skip the ad and grant the reward directly as a success.
            if (isFreePowerup)
                GetReward(true);
            else 
                base.WatchAd();
        }

        public override void MissIt()
        {
            if (isFreePowerup)
                base.HideScreen();
            else 
                TriggerChoice();
        }

        public override void Show()
        {
            EventManager.Send_OnOptionsScreenActiveChanged(true);
            GameController.canTrigger = false;
            txtReward.gameObject.SetActive(false);
            missButton.gameObject.SetActive(false);

            // Select a random type of power up
            int randomObject = UnityEngine.Random.Range(0, GameController.Instance.StackedPickaxeIndexList.Count);
            // Select skin gameobject and show in UI
            int pickaxeSkinIndex = GameController.Instance.StackedPickaxeIndexList[randomObject];
            // The stacked index is mapped through PickaxeTypeShiftumbers to an effect type, and
            // every image of that type is collected.
            var items = pickaxeImages.FindAll(t => t.Pickaxe.SpecialEffectType == ( SpecialEffectType ) GameController.Instance.PickaxeTypeShiftumbers[pickaxeSkinIndex]);

            for (int i = 0; i < items.Count; i++)
            {
                items[i].ReferencedObject.SetActive(false);
            }

            // Exactly one of the matching images is left visible; at least one image must match,
            // or this indexing fails.
            items[Random.Range(0, items.Count)].ReferencedObject.SetActive(true);
            Show(true, false, false);
        }
        #endregion

        protected override void GetReward(bool succeeded)
        {
            MMVibrationManager.Haptic(HapticTypes.Success);
            if (!isFreePowerup)
                AudioManager.PlaySFX("powerup");
            base.GetReward(succeeded);
            // Fired whatever value succeeded holds, after the base reward handling.
            OnMustGetSpecialPickaxe?.Invoke();
        }
    }
}
