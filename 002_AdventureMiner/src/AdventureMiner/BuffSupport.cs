using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The boost events analytics follows: the Miner's, under the names the buff HUD uses.
    /// </summary>
    public class GameAnalyticsManager
    {
        public static GameAnalyticsManager Instance { get; } = new GameAnalyticsManager();

        public Action<int> OnSpeedBoostStarted { get => Miner.OnSpeedBoostStarted; set => Miner.OnSpeedBoostStarted = value; }
        public Action<int> OnStrengthBoostStarted { get => Miner.OnStrengthBoostStarted; set => Miner.OnStrengthBoostStarted = value; }
        public Action<int> OnDoubleOresBoostStarted { get => Miner.OnDoubleOreBoostStarted; set => Miner.OnDoubleOreBoostStarted = value; }
        public Action<int> OnReachBoostStarted { get => Miner.OnReachBoostStarted; set => Miner.OnReachBoostStarted = value; }
        public Action<int> OnMagnetBoostStarted { get => Miner.OnMagnetBoostStarted; set => Miner.OnMagnetBoostStarted = value; }
    }

    /// <summary>
    /// A buff the shop sells: its effect, time and whether it is mutated into a rewarded callout.
    /// </summary>
    [Serializable]
    public class BuffConsumableData
    {
        public SpecialEffectType SpecialEffectType;
        public int EffectDuration = 300;
        public bool IsMutated;
        public float MutationMultiplier = 2;
    }

    [Serializable]
    public class BuffShopItem
    {
        public BuffConsumableData data = new BuffConsumableData();

        /// <summary>
        /// The item's data is the item itself.
        /// </summary>
        public BuffShopItem ItemData => this;

        public BuffConsumableData GetBuffData() => data;
    }

    public class BuffsShop
    {
        public BuffShopItem speedBuff = Item(SpecialEffectType.SpeedBoost);
        public BuffShopItem strengthBuff = Item(SpecialEffectType.StrengthBoost);
        public BuffShopItem doubleOresBuff = Item(SpecialEffectType.DoubleOresBoost);
        public BuffShopItem reachBuff = Item(SpecialEffectType.ReachBoost);
        public BuffShopItem magnetBuff = Item(SpecialEffectType.MagnetBoost);

        private static BuffShopItem Item(SpecialEffectType effect) =>
            new BuffShopItem { data = new BuffConsumableData { SpecialEffectType = effect } };
    }

    public class Shop
    {
        public static Shop Instance { get; } = new Shop();

        public BuffsShop buffsShopReference = new BuffsShop();
    }

    /// <summary>
    /// The idle miner building, as the free-upgrade screen counts its levels.
    /// </summary>
    public static class Generator
    {
        public static Building_Upgradable Current => UnityEngine.Object.FindObjectOfType<Building_IdleMiner>();
    }

    /// <summary>
    /// The stack upgrader building, as the free-upgrade screen counts its levels.
    /// </summary>
    public static class Stack
    {
        public static Building_Upgradable Current => UnityEngine.Object.FindObjectOfType<Building_StackCapacity>();
    }

    /// <summary>
    /// An idle miner level, as the free-upgrade screen shows it.
    /// </summary>
    public abstract class MineratorLevelData : UpgradeData
    {
        public int Level => level;
        public abstract string MineRate { get; }
    }

    public abstract class PickaxeLevelData : UpgradeData
    {
        /// <summary>
        /// Levels a free pickaxe upgrade gives.
        /// </summary>
        public static int Quantity = 1;

        public int Level => level;
        public abstract double BaseAttack { get; }
    }

    public abstract class StackData : UpgradeData
    {
        public int Level => level;
        public abstract int Capacity { get; }
    }

    public static class DurationLabels
    {
        public static string DurationLabel(this string rate) => rate ?? "";
    }

    /// <summary>
    /// The free-pickaxe reward screen.
    /// </summary>
    public class PickaxeRewardScreen : MonetizationScreen
    {
    }
}
