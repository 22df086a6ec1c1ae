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
