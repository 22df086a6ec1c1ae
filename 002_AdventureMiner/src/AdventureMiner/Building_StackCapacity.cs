/*
 * Keeps a stack-capacity upgrade level and pushes the capacity for each level from a table into
 * the player's inventory. LoadGame reads the saved level and resets the level to zero. It then
 * calls Upgrade once per saved level, so each level's capacity reaches the inventory in order.
 * Each Upgrade advances the level, recomputes both prices, copies level and prices into static
 * fields, raises OnStackCapacityChanged and saves. The static methods apply a given capacity, or
 * one from the primary or secondary table, to every instance in Instances.
 */
using TMPro;
using UnityEngine;

namespace AdventureMiner {
    /* Current signature: Buildings->Building_StackCapacity-> StackTable/ upgradeText */
    public class Building_StackCapacity : Building_Upgradable {
        public static System.Action<int> OnStackCapacityChanged;
        public static int sharedCurrentLevel;
        public static double sharedCurrentPrice;
        public static double sharedCurrentPriceFull;
        [SerializeField] StackCapacityTable stackTable;
        [SerializeField] StackCapacityTable secondaryStackTable;
        [SerializeField] TMP_Text upgradeText;
        [SerializeField] string costAdditionalText;
        StackUpgradeData data = new StackUpgradeData ();

        public float inflationMultiplier { get => side_Global.SideInflation (stackTable.inflationMultiplier); }
        /// <summary>
        /// Reads the raw table multiplier of the first instance, unlike inflationMultiplier, which
        /// passes it through side_Global.SideInflation.
        /// </summary>
        public static float InflationMultiplier { get => Instances[0].stackTable.inflationMultiplier; }
        public static Building_StackCapacity[] Instances { get; private set; }

        protected override void Update () {
            base.Update ();
            UpdateText ();
        }

        protected override void LoadGame () {
            var level = 0;
            // Uses the same key that SaveGame writes, built from the building type.
            currentLevel = PlayerPrefs.GetInt (type + "_L", 0);
            // A saved level above the price count is capped, e.g. saved 12 with 10 prices replays
            // only 10 levels.
            currentLevel = Mathf.Min (currentLevel, stackTable.prices.Count);
            var savedLevel = currentLevel;
            currentLevel = 0;

            // Upgrade increments currentLevel, so level and currentLevel advance together. A saved
            // level of 3 replays steps 0, 1 and 2 and ends at 3.
            while (level < savedLevel) {
                data.Set (level, stackTable.values[level]);
                Upgrade ();
                level++;
            }
            // At the top level there is no price row, so currentPrice keeps what the last Upgrade
            // computed.
            if (currentLevel < stackTable.prices.Count) currentPrice = stackTable.prices[currentLevel];
            currentPriceFull = stackTable.GetUpgradeCost (currentLevel);

            UpdateText ();
        }

        protected override void SaveGame () {
            PlayerPrefs.SetInt (type + "_L", currentLevel);
        }

        protected override void Upgrade () {
            // The bought level is kept before the increment, because both the capacity row and the
            // price lookup need it.
            var step = currentLevel;
            data.Set (step, stackTable.values[step]);
            Player.Instance.inventory.ChangeStackCapacity (data);

            ++currentLevel;

            currentPrice = stackTable.GetValue (step, currentLevel);
            currentPriceFull = stackTable.GetUpgradeCost (currentLevel);

            // These statics are shared by every instance, so the last instance to upgrade or
            // update its text sets what readers see.
            sharedCurrentLevel = currentLevel;
            sharedCurrentPrice = currentPrice;
            sharedCurrentPriceFull = currentPriceFull;
            OnStackCapacityChanged?.Invoke (currentLevel);
            UpdateText ();
            SaveGame ();
        }

        protected override void UpdateText () {
            // Shows the full cost when it is positive. Otherwise it shows currentPrice, which the
            // base Update lowers as coins are paid.
            if (currentPriceFull > 0) upgradeText.text = $"{costAdditionalText} {StringFormat.ShortNumber (currentPriceFull)}";
            else upgradeText.text = $"{costAdditionalText} {StringFormat.ShortNumber (currentPrice)}";
            sharedCurrentLevel = currentLevel;
            sharedCurrentPrice = currentPrice;
            sharedCurrentPriceFull = currentPriceFull;
        }

        protected override UpgradeData GetUpgradeData () => data;

        // The upgrade screen shows the next level's capacity, from the table
        protected override void PlayerEnter () {
            // The base call then sets the data's level to currentLevel + 1 and passes this same
            // object to OnMustShowScreen.
            data.Set (currentLevel, stackTable.values[currentLevel]);
            base.PlayerEnter ();
        }

        public static void SetInitialStackValues (int capacity, int price) {
            // The price and shared values come from the first instance only, but the capacity goes
            // to every instance at its own level.
            var mine = Instances[0];
            mine.currentPrice = price;
            sharedCurrentLevel = mine.currentLevel;
            sharedCurrentPrice = mine.currentPrice;
            for (int i = 0; i < Instances.Length; i++) {
                var data = Instances[i].data;
                data.Set (Instances[i].currentLevel, capacity);
                Player.Instance.inventory.ChangeStackCapacity (data);
            }
        }

        /// <summary>
        /// True takes each instance's capacity from secondaryStackTable and false from stackTable,
        /// both at that instance's current level.
        /// </summary>
        public static void SetStackCapacity (bool b) {
            if (b) {
                for (int i = 0; i < Instances.Length; i++) {
                    var data = Instances[i].data;
                    data.Set (Instances[i].currentLevel, Instances[i].secondaryStackTable.values[Instances[i].currentLevel]);
                    Player.Instance.inventory.ChangeStackCapacity (data);
                }
            } else {
                for (int i = 0; i < Instances.Length; i++) {
                    var data = Instances[i].data;
                    data.Set (Instances[i].currentLevel, Instances[i].stackTable.values[Instances[i].currentLevel]);
                    Player.Instance.inventory.ChangeStackCapacity (data);
                }
            }
        }
    }

    [System.Serializable]
    public class StackUpgradeData : StackData {
        public int capacity;
        public override int Capacity => capacity;
        /// <summary>
        /// The capacity is written after the Set(level) call, so Capacity returns the given value
        /// whatever that call does.
        /// </summary>
        public void Set (int level, int capacity) {
            this.level = level;
            Set (level);
            this.capacity = capacity;
        }
    }
}
