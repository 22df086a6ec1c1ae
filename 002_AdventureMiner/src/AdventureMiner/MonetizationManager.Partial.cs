/*
 * Ties the monetization manager to buff, level and special pickaxe events while it is enabled, and
 * OnDisable removes exactly the handlers OnEnable added. A level start starts the time count, and
 * both level success and level failure stop it. BuffTime maps a special effect type to its
 * configured duration.
 */
using UnityEngine;

namespace AdventureMiner
{
    public partial class MonetizationManager
    {
        /// <summary>
        /// This reads the singleton's field, so the instance must exist before any caller asks for
        /// it.
        /// </summary>
        public static float CoinMultiplier => instance.coinMultiplier;

        private void OnEnable()
        {
            BuffOnUI.OnMustGetBuffFromRVCallout += ReceiveBuff;
            GameController.onLevelStarted += StartCountingTime;
            GameController.onLevelSuccess += StopCountingTime;
            GameController.onLevelFailed += StopCountingTime;
            SpecialPickaxe.OnMustShowSpecialPickaxeScreen += HandleSpecialGrabbed;
            SpecialPickaxeScreen.OnMustGetSpecialPickaxe += ReceiveSpecialPickaxe;
        }

        private void OnDisable()
        {
            BuffOnUI.OnMustGetBuffFromRVCallout -= ReceiveBuff;
            GameController.onLevelStarted -= StartCountingTime;
            GameController.onLevelSuccess -= StopCountingTime;
            GameController.onLevelFailed -= StopCountingTime;
            SpecialPickaxe.OnMustShowSpecialPickaxeScreen -= HandleSpecialGrabbed;
            SpecialPickaxeScreen.OnMustGetSpecialPickaxe -= ReceiveSpecialPickaxe;
        }

        /// <summary>
        /// The player can call the ship from the headquarters again.
        /// </summary>
        private void EnsureShipCallOption()
        {
            BuyableHeadquarters.ShowStackBoat = true;
        }

        private int BuffTime(SpecialEffectType type)
        {
            switch (type)
            {
                case SpecialEffectType.Reach: return reachBuffTime;
                case SpecialEffectType.Strength: return strengthBuffTime;
                case SpecialEffectType.Magnet: return magnetBuffTime;
                case SpecialEffectType.Speed: return speedBuffTime;
                // Any type not listed above, double ores among them, gets the double ores time.
                default: return doubleOresBuffTime;
            }
        }
    }
}
