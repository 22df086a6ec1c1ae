using System.Collections;
using UnityEngine;

namespace AdventureMiner {
    public partial class Miner {
        public static Miner Current => instance;

        private void OnEnable () {
            CollectableOre.OnBlockCollected += CollectBlock;
        }

        private void OnDisable () {
            CollectableOre.OnBlockCollected -= CollectBlock;
        }

        /// <summary>
        /// The pickaxe lands: the swing that Mine started is over.
        /// </summary>
        private void HitOreBlock () {
            OnStopMining?.Invoke ();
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

        public void BuffMiner (Buff buff) {
            buff.Apply (this);
        }

        public void AddBuff (Buff buff) {
            buff.Apply (this);
        }
    }
}
