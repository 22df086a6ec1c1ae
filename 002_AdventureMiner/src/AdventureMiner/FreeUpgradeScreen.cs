/*
 * Offers the player a free building upgrade in exchange for a rewarded video. Each subclass fills
 * in its own labels through UpdateInfo. In Awake every screen subscribes to the static
 * Building_Upgradable events: ShowForType stores the building and shows the matching screen,
 * ShowWithRV arms the ad request, and HideOpenScreen closes it. WatchAd starts the ad and MissIt
 * closes the screen, and both end in Hide. After a successful ad, GetReward raises the building's
 * level and calls UpgradeNow. Hide can open a follow-up pickaxe screen and raises
 * OnMustGetFreeUpgrade when this screen holds the reward request.
 */
using System;
using AdventureMiner;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    /*This is a monetization screen given to the player whenever a upgrade is unbordable for him.
     */
    public abstract class FreeUpgradeScreen : MonetizationScreen
    {
        // Requests the visualization logic given the UpgradeData
        protected abstract void UpdateInfo(UpgradeData upgradeData);
        
        #region Static 
        /// <summary>
        /// Raised at the end of Hide with the stored building, but only when RewardRequested refers
        /// to this screen.
        /// </summary>
        public static Action<Building_Upgradable> OnMustGetFreeUpgrade;
        #endregion
        
        /// <summary>
        /// Compared with the building's type in ShowForType and overwritten by ShowWithRV. It picks
        /// the branch taken in GetReward and in Hide.
        /// </summary>
        public BuildingType type;
        [SerializeField] private GameObject rvButtons;
        [SerializeField] private Image upgradeProgressFillImg;
        
        /// <summary>
        /// Stays null until SimpleShow first runs. WatchAd and Hide skip the building's ad button
        /// while it is null.
        /// </summary>
        private Building_Upgradable upgradable;
        /// <summary>
        /// Maps each building type to a rewarded-video placement id. It is built only when the
        /// placement relationships are not yet registered.
        /// </summary>
        private Dictionary<BuildingType, string> referencePlacementIDs;
        
        private void Awake()
        {
            Building_Upgradable.OnMustShowScreen += ShowForType;
            Building_Upgradable.OnMustShowFreeUpgradeScreen += ShowWithRV;
            Building_Upgradable.OnMustHideFreeUpgradeScreen += HideOpenScreen;
            Building_Upgradable.OnUpgradePctChange += UpgradePercentChange;
            // The placement relationships are shared, so a later screen skips this block once
            // EnumAttributesMap reports them as existing.
            if (!EnumAttributesMap.Exists<NorvoVikUnity.Scripts.AdsExtensions.CoreUnity.RewardedVideoAdPlacement>())
            {
                referencePlacementIDs = new Dictionary<BuildingType, string>()
                {
                    { BuildingType.Generator, "Reward-Offer-MineCapacity" },
                    { BuildingType.Stack, "Reward-Offer-MineMaxCapacity" },
                    { BuildingType.PickAxe, "Reward-Offer-Attack" }
                };
        
                // For each placement, the callback looks up its id by the building-type attribute
                // and marks it playable only when that id is non-empty. A type missing from the
                // dictionary throws KeyNotFoundException.
                EnumAttributesMap.AddRelationships<NorvoVikUnity.Scripts.AdsExtensions.CoreUnity.RewardedVideoAdPlacement, BuildingType>( (enumValue, attribute) =>
                {
                    enumValue.id = referencePlacementIDs[attribute];
                    enumValue.isPlayable = enumValue.id != "";
                    return enumValue;
                }, NorvoVikUnity.Scripts.AdsExtensions.CoreUnity.RewardedVideoAdPlacement.placements);
            }
        }

        /// <summary>
        /// Removes the same four handlers. It also clears the static placements collection, which
        /// every screen shares.
        /// </summary>
        private void OnDestroy()
        {
            Building_Upgradable.OnMustShowScreen -= ShowForType;
            Building_Upgradable.OnMustShowFreeUpgradeScreen -= ShowWithRV;
            Building_Upgradable.OnMustHideFreeUpgradeScreen -= HideOpenScreen;
            Building_Upgradable.OnUpgradePctChange -= UpgradePercentChange;
            NorvoVikUnity.Scripts.AdsExtensions.CoreUnity.RewardedVideoAdPlacement.placements.Clear();
        }
        
        // Each screen shows for the buildings of its type.
        private void ShowForType(UpgradeData upgradeData, Building_Upgradable upgradable)
        {
            // Every screen receives every show request, and only the screen whose type matches the
            // building responds.
            if (upgradable.type == type)
                SimpleShow(upgradeData, upgradable);
        }

        private void SimpleShow(UpgradeData upgradeData, Building_Upgradable upgradable)
        {
            // The building is stored before showing, so WatchAd, GetReward and Hide later act on
            // this same building.
            this.upgradable = upgradable;
            Show();
            UpdateInfo(upgradeData);
        }

        /// <summary>
        /// Does not call Show; it only sets the request flag and the type, and hides the progress
        /// fill.
        /// </summary>
        private void ShowWithRV(BuildingType type)
        {
            ShowRewardedVideoAdRequest = true;
            this.type = type;
            upgradeProgressFillImg.gameObject.SetActive(false);
        }

        private void UpgradePercentChange(float pct)
        {
            // The image is hidden when pct is 0 or less. A pct of 0.25 fills a quarter of it.
            upgradeProgressFillImg.gameObject.SetActive(pct > 0);
            
            upgradeProgressFillImg.fillAmount = pct;
        }
        
        private void HideOpenScreen()
        {
            // Does nothing when the screen is already closed.
            if (!IsShowing) return;
            rvButtons.SetActive(RewardRequested == this);
            
            Hide();
        }

        protected override void GetReward(bool succeeded)
        {
            // A failed or skipped ad grants nothing.
            if (!succeeded) return;
            
            switch (type)
            {
                case BuildingType.Generator:
                    // Sets the level to the next multiple of LevelsToUpgrade. With Level 7 and 5
                    // per step, 7/5 is 1, then (1+1)*5 gives 10; Level 10 gives 15.
                    // LevelsToUpgrade must not be zero.
                    upgradable.upgradeLevel = (Generator.Current.Level/Generator.Current.LevelsToUpgrade + 1) * Generator.Current.LevelsToUpgrade;
                    break;
                case BuildingType.Stack:
                    upgradable.upgradeLevel = (Stack.Current.Level/Stack.Current.LevelsToUpgrade + 1) * Stack.Current.LevelsToUpgrade;
                    break;
                case BuildingType.PickAxe:
                    Miner.Instance.Stats.IncreaseLevel(PickaxeLevelData.Quantity);
                    break;
            }
            
            // Runs for all three types, including the pickaxe case, which changes the miner's
            // stats instead of upgradeLevel.
            upgradable.UpgradeNow();
        }

        public override void WatchAd()
        {
            // When no ad is ready, the screen closes without the building's ad button being turned
            // off.
            if(!RewardedVideoAdManager.IsReady())
            {
                Hide();
                return;
            }

            if(upgradable != null)
            {
                upgradable.BoardTL.ADUpgradeBtn.SetActive(false);
            }
            RefreshPanelDataStatus();
            ForceClosePanelAfterwards = true;
            RewardedVideoAdManager.Display();
        }

        public override void MissIt()
        {
            ForceClosePanelAfterwards = true;
            Hide();
        }

        protected override void Hide()
        {
            // Turns the rewarded-video buttons off and turns the building's ad button back on,
            // undoing what WatchAd changed.
            rvButtons.SetActive(false);

            if (upgradable != null)
            {
                upgradable.BoardTL.ADUpgradeBtn.SetActive(true);
            }

            MonetizationScreen screenToAppear = null;

            switch (type)
            {
                case BuildingType.Generator:

                    screenToAppear = null;
                    break;
                case BuildingType.Stack:

                    screenToAppear = null;
                    break;
                case BuildingType.PickAxe:
                    // FindObjectOfType returns null when no such screen is in the scene, and then
                    // no follow-up screen appears.
                    screenToAppear = FindObjectOfType<PickaxeRewardScreen>();
                    break;
            }

            base.Hide();

            // The follow-up screen is shown after base.Hide, with its ForceClosePanelAfterwards
            // cleared first.
            if (screenToAppear != null)
            {
                screenToAppear.ForceClosePanelAfterwards = false;
                screenToAppear.Show();
            }

            // Raised last, after this screen and any follow-up screen have been handled.
            if (RewardRequested == this)
            {
                OnMustGetFreeUpgrade?.Invoke(upgradable);
                return;
            }
        }
    }
}
