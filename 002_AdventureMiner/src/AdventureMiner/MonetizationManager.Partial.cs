using UnityEngine;

namespace AdventureMiner
{
    public partial class MonetizationManager
    {
        private void OnEnable()
        {
            GameController.onLevelStarted += StartCountingTime;
            GameController.onLevelSuccess += StopCountingTime;
            GameController.onLevelFailed += StopCountingTime;
            SpecialPickaxe.OnMustShowSpecialPickaxeScreen += HandleSpecialGrabbed;
            SpecialPickaxeScreen.OnMustGetSpecialPickaxe += ReceiveSpecialPickaxe;
        }

        private void OnDisable()
        {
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
                default: return doubleOresBuffTime;
            }
        }
    }
}
