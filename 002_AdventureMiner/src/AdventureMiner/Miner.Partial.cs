using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner {
    public partial class Miner {
        public Zone ZoneActive { get; set; }

        public Stats Stats { get; } = new Stats ();

        public float ReachMultiplier { get => reachMultiplier; set => reachMultiplier = value; }
        public float StrengthMultiplier { get => strengthMultiplier; set => strengthMultiplier = value; }
        public float SpeedMultiplier { get => speedMultiplier; set => speedMultiplier = value; }

        /// <summary>
        /// Every ore piece in the backpack, by ore name.
        /// </summary>
        public readonly List<string> oresCollected = new List<string> ();
        private Action<string> addOre, removeOre;

        private float walkedRow = float.NaN;
        private bool maxCapacityReached;

        private void OnEnable () {
            addOre = ore => { oresCollected.Add (ore); CheckStackFull (); };
            removeOre = ore => { oresCollected.Remove (ore); CheckStackFull (); };
            CollectableOre.OnBlockCollected += CollectBlock;
            OnOreCollected += addOre;
            OnOreRemoved += removeOre;
            Building_ToolUpgrade.OnCurrentDamageChanged += SetCurrentDamage;
            Building_ToolUpgrade.OnUpgradeAnimationStarted += UpgradeAnimationStarted;
            Building_ToolUpgrade.OnUpgradeAnimationEnded += UpgradeAnimationEnded;
        }

        private void OnDisable () {
            CollectableOre.OnBlockCollected -= CollectBlock;
            OnOreCollected -= addOre;
            OnOreRemoved -= removeOre;
            Building_ToolUpgrade.OnCurrentDamageChanged -= SetCurrentDamage;
            Building_ToolUpgrade.OnUpgradeAnimationStarted -= UpgradeAnimationStarted;
            Building_ToolUpgrade.OnUpgradeAnimationEnded -= UpgradeAnimationEnded;
        }

        /// <summary>
        /// Tells the rows at the loading distance ahead of and behind the miner when it reaches a new row.
        /// </summary>
        private void LateUpdate () {
            float row = Mathf.Round (transform.position.z);
            if (row == walkedRow) return;
            walkedRow = row;
            OnMinerWalk?.Invoke (row + loadingBlocksDistance, row - loadingBlocksDistance);
        }

        /// <summary>
        /// The pickaxe lands: the swing that Mine started is over.
        /// </summary>
        private void HitOreBlock () {
            OnStopMining?.Invoke ();
        }

        /// <summary>
        /// Whether the stack holds the player's stack capacity of ores (none is set before the first stack upgrade);
        /// tells when it fills up and when it has room again.
        /// </summary>
        public bool CheckStackFull () {
            int capacity = Player.Instance ? Player.Instance.inventory.StackCapacity : 0;
            bool full = capacity > 0 && oresCollected.Count >= capacity;
            if (full && !maxCapacityReached) {
                OnMaxCapacityReached?.Invoke ();
                OreHunter.onStorageLimitReachedEvent.Invoke ();
            } else if (!full && maxCapacityReached) {
                OnMaxCapacityLiberated?.Invoke ();
            }
            maxCapacityReached = full;
            return full;
        }

        private IEnumerator WaitAndSave () {
            yield return new WaitForSeconds (miningDelayAfterAnimation);
            SaveMiner ();
        }

        private IEnumerator WaitAndDeactivateSellOresBalloon () {
            sellOresBalloonShown = true;
            yield return new WaitForSeconds (balloonTime);
            sellOresBalloon.SetActive (false);
        }

        private IEnumerator WaitAndDeactivateUpgradeBalloon () {
            upgradeBalloonShown = true;
            yield return new WaitForSeconds (balloonTime);
            upgradeBalloon.SetActive (false);
        }

        public void AddBuff (Buff buff) {
            buff.Apply (this);
        }
    }
}
