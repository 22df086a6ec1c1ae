using System;

namespace AdventureMiner
{
    /// <summary>
    /// The player's events.
    /// </summary>
    public static class PlayerEvents
    {
        /// <summary>
        /// The same event as MiningBoost.OnBoostFillChange.
        /// </summary>
        public static Action<float> OnMiningBoostFillChange
        {
            get => MiningBoost.OnBoostFillChange;
            set => MiningBoost.OnBoostFillChange = value;
        }

        // The capacity and key events, under the names the HUD uses
        public static Action<int> OnCapacityChanged { get => Building_StackCapacity.OnStackCapacityChanged; set => Building_StackCapacity.OnStackCapacityChanged = value; }
        public static Action<int> OnMaxCapacityChanged { get => BackpackMaster.OnCapacityChanged; set => BackpackMaster.OnCapacityChanged = value; }
        public static Action OnMaxCapacityCrossedFirstTime { get => Miner.OnMaxCapacityReached; set => Miner.OnMaxCapacityReached = value; }
        public static Action OnMaxCapacityLiberated { get => Miner.OnMaxCapacityLiberated; set => Miner.OnMaxCapacityLiberated = value; }
        public static Action<int, int> OnKeysCollectedChanged { get => Zone.OnZoneKeyCountChanged; set => Zone.OnZoneKeyCountChanged = value; }
        public static Action OnCollectedFirstOreOfSouthZone;

        /// <summary>
        /// The same event as CurrencyManager.OnCurrencyUpdate, with the old and new amounts.
        /// </summary>
        public static Action<double, double> OnCurrencyChanged
        {
            get => CurrencyManager.OnCurrencyUpdate;
            set => CurrencyManager.OnCurrencyUpdate = value;
        }
    }
}
