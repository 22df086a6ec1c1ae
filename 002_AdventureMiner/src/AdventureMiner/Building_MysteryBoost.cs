/*
 * Pays the boost amount in coins once, guarded by MinerData.isBoosted, which it sets to 1; the
 * money effect plays unless the classic trail is on.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class Building_MysteryBoost : Building_Boost
    {
        private Building_Boost[] availableBoosts;

        private void Awake(){
            if (Instance == null)
                Instance = this;
        }

        public override void GiveBoost(){
            if (MinerData.isBoosted == 0){
                Cash.AddCoins(data.amount);
                if(!MinerData.useClassicMoneyTrail) MoneyVisual.Instance.PlayMoneyEffect();

                MinerData.isBoosted = 1;
            }
        }
    }
}
