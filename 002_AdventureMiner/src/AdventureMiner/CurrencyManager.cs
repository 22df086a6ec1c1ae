/*
 * Stores the player's currency in PlayerPrefs under "CurrencyMoney" and raises OnCurrencyUpdate
 * with the old and new value on each set. The component saves and re-announces the balance when it
 * is destroyed or the app is paused.
 */
using System;
using UnityEngine;

namespace AdventureMiner {
    public class CurrencyManager : BaseInstance<CurrencyManager> {
        public static Action<double, double> OnCurrencyUpdate;

        public static double Currency {
            get => PlayerPrefsLib.GetDouble("CurrencyMoney");
            set {
                // The balance is read before the write so listeners receive the previous value.
                double old = Currency;
                PlayerPrefsLib.SetDouble("CurrencyMoney", value);
                OnCurrencyUpdate?.Invoke(old, value);
            }
        }

        [SerializeField] private double startingCurrency;

        private double currency;

        private void Awake() {
            // When the "Coins" flag is 1, the stored balance becomes the old value for Start's
            // event and the flag is cleared. Otherwise that field stays 0.
            if (PlayerPrefs.GetInt("Coins", 0) == 1) {
                currency = Currency;

                PlayerPrefs.SetInt("Coins", 0);
            }
        }

        private void Start() {
            OnCurrencyUpdate?.Invoke(currency, Currency);
        }

        private void SaveCoins() {
            OnCurrencyUpdate?.Invoke(currency, Currency);

            PlayerPrefsLib.SetDouble("CurrencyMoney", Currency);
            PlayerPrefs.Save();
        }

        public static void AddCurrency() {
            Currency += Instance.startingCurrency;
        }

        private void OnDestroy() {
            SaveCoins();
        }

        private void OnApplicationPause(bool pause) {
            if (!pause) return;
            SaveCoins();
        }
    }
}
