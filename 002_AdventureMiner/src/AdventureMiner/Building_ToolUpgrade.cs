/*
 * Keeps a pickaxe upgrade level and swaps the player's pickaxe to the table damage for each level.
 * LoadGame replays the saved levels through Upgrade, in the same way as the stack building. Each
 * Upgrade changes the pickaxe, recomputes prices, mirrors them into static fields and raises
 * OnLevelSet. The static damage methods act on whatever pickaxe is in hand, not on the building.
 * LevelPrice takes the lowest price across all instances at the shared level.
 */
using System;
using TMPro;
using UnityEngine;

namespace AdventureMiner {
    /* Current signature: Buildings->Building_ToolUpgrade-> PickaxeTable/ UpgradeText */
    public class Building_ToolUpgrade : Building_Upgradable {
        public static Action<double> OnCurrentDamageChanged;
        public static Action<int> OnLevelSet;
        public static Action OnUpgradeAnimationStarted;
        public static Action OnUpgradeAnimationEnded;
        public static int sharedCurrentLevel;
        public static double sharedCurrentPrice;
        public static double sharedCurrentPriceFull;

        [Space (15)]
        [SerializeField] PickaxeTable pickaxeTable;
        [SerializeField] TMP_Text upgradeText;
        [SerializeField] string upgradeAdditionalText;
        [SerializeField] string costAdditionalText;

        PickaxeUpgradeData data = new PickaxeUpgradeData ();

        public static Building_ToolUpgrade[] Instances { get; private set; }

        protected override void Awake () {
            base.Awake ();
            // Scene objects get Awake before any Start, so by LoadGame in Start this array holds
            // the active tool buildings that LevelPrice scans.
            Instances = FindObjectsOfType<Building_ToolUpgrade> ();
        }
        protected override void Start () {
            base.Start ();
        }
        protected override void Update () {
            base.Update ();
            UpdateText ();
        }
        protected override void LoadGame () {
            var level = 0;
            currentLevel = PlayerPrefs.GetInt (type + "_L", 0);

            currentLevel = Mathf.Min (currentLevel, pickaxeTable.upgrades.Count);
            var savedLevel = currentLevel;
            currentLevel = 0;

            // The price is taken before the replay moves sharedCurrentLevel. OnLevelSet is raised
            // once more only if the cheapest price differs afterward, e.g. 100 at level 0 against
            // 400 at level 3.
            var startPrice = LevelPrice ();

            while (level < savedLevel) {
                data.Set (level, pickaxeTable.values[level]);
                Upgrade ();
                level++;
            }
            // With the level at the table's end there is no price row, so currentPrice keeps the
            // last computed value.
            if (currentLevel < pickaxeTable.prices.Count) currentPrice = pickaxeTable.prices[currentLevel];
            currentPriceFull = pickaxeTable.GetUpgradeCost (currentLevel);
            if (startPrice != LevelPrice ()) OnLevelSet?.Invoke (currentLevel);

            //init
            Player.Instance.inventory.SetMinValues ();

            UpdateText ();
        }
        protected override void SaveGame () {
            PlayerPrefs.SetInt (type + "_L", currentLevel);
        }
        protected override UpgradeData GetUpgradeData () => data;
        protected override void UpdateText () {
            // Shows the cost, then the damage now and the damage next, e.g. "Cost 1.2K / Damage 50
            // -> 80" for rows 50 and 80.
            upgradeText.text = $"{costAdditionalText} {StringFormat.ShortNumber (currentPriceFull)}\n{upgradeAdditionalText} {StringFormat.ShortNumber (pickaxeTable.values[currentLevel])} -> {StringFormat.ShortNumber (pickaxeTable.values[currentLevel+1])}";
            sharedCurrentLevel = currentLevel;
            sharedCurrentPrice = currentPrice;
            sharedCurrentPriceFull = currentPriceFull;
        }

        public static void IncreaseDamageStatic () {
            var pick = Player.Instance.pickaxeHand.CurrentPickaxe;
            // The miner pick doubles its damage. The katana moves up one table row unless it is on
            // the last row, e.g. level 2 of 5 rows becomes level 3 with values[3].
            if (pick.type == PToolType.MINER_PICK) pick.data.damage *= 2;
            else if (pick.type == PToolType.KATANA && pick.currentLevel + 1 != pick.pickaxeTable.values.Count) pick.data.damage = pick.pickaxeTable.values[++pick.currentLevel];
        }
        public static void DecreaseDamageStatic () {
            var pick = Player.Instance.pickaxeHand.CurrentPickaxe;
            // This mirrors IncreaseDamageStatic: halving undoes the miner pick's doubling, and the
            // katana steps down one row unless it is at row 0.
            if (pick.type == PToolType.MINER_PICK) pick.data.damage /= 2;
            else if (pick.type == PToolType.KATANA && pick.currentLevel > 0) pick.data.damage = pick.pickaxeTable.values[--pick.currentLevel];

        }

        protected override void Upgrade () {
            var step = currentLevel;

            data.Set (step, pickaxeTable.values[step]);
            // The pickaxe is changed before the level advances, so it gets the damage of the level
            // just bought.
            Player.Instance.pickaxeHand.ChangePickaxe (data);

            ++currentLevel;

            currentPrice = pickaxeTable.GetValue (step, currentLevel);
            currentPriceFull = pickaxeTable.GetUpgradeCost (currentLevel);

            sharedCurrentLevel = currentLevel;
            sharedCurrentPrice = currentPrice;
            sharedCurrentPriceFull = currentPriceFull;

            // This fires on every level, including each step of the load replay.
            OnLevelSet?.Invoke (currentLevel);
            UpdateText ();
            SaveGame ();
        }

        // The upgrade screen shows the next level's damage, from the table
        protected override void PlayerEnter () {
            data.Set (currentLevel, pickaxeTable.values[currentLevel]);
            base.PlayerEnter ();
        }

        // The level paid for plays the upgrade animation
        protected override void FreeIncreaseLevel (Building_Upgradable upgradable) {
            // Both events fire synchronously around the base call, in the same frame, with the
            // level gained in between.
            OnUpgradeAnimationStarted?.Invoke ();
            base.FreeIncreaseLevel (upgradable);
            OnUpgradeAnimationEnded?.Invoke ();
        }

        public static int LevelPrice () {
            // Every instance is indexed by the shared level, not its own. With prices 100 and 80
            // at that row, the result is 80.
            var price = Instances[0].pickaxeTable.prices[sharedCurrentLevel];
            foreach (var prefab in Instances) price = Math.Min (price, prefab.pickaxeTable.prices[sharedCurrentLevel]);
            return price;
        }
    }

    [System.Serializable]
    public class PickaxeUpgradeData : PickaxeLevelData {
        public double damage;
        public override double BaseAttack => damage;
        /// <summary>
        /// Sets level directly without calling the virtual Set(level). BaseAttack then returns the
        /// stored damage.
        /// </summary>
        public void Set (int level, double damage) {
            this.level = level;
            this.damage = damage;
        }
    }
}
