using System;

namespace AdventureMiner
{
    /// <summary>
    /// The player's coins: CurrencyManager's currency, under the name the buildings use.
    /// </summary>
    public static class Cash
    {
        /// <summary>
        /// The same event as CurrencyManager.OnCurrencyUpdate, with the old and new amounts.
        /// </summary>
        public static Action<double, double> OnChange
        {
            get => CurrencyManager.OnCurrencyUpdate;
            set => CurrencyManager.OnCurrencyUpdate = value;
        }

        public static void AddCoins(double amount)
        {
            CurrencyManager.Currency += amount;
        }
    }
}
