namespace AdventureMiner
{
    /// <summary>
    /// The player's coins (CurrencyManager's currency) and how many ores the stack holds.
    /// </summary>
    public class PlayerInventory
    {
        public int StackCapacity { get; private set; }

        public double currentCoins => CurrencyManager.Currency;

        public void AddCoins(double amount)
        {
            Cash.AddCoins(amount);
        }

        /// <summary>
        /// The stack takes the upgrade's capacity and the backpack grows with the level reached (the data's
        /// level is the one being left), up to 4.
        /// </summary>
        public void ChangeStackCapacity(StackUpgradeData data)
        {
            StackCapacity = data.capacity;
            BackpackMaster.SetCapacity(System.Math.Min(data.level + 2, 4));
        }

        /// <summary>
        /// Coins never start below zero.
        /// </summary>
        public void SetMinValues()
        {
            if (currentCoins < 0)
                AddCoins(-currentCoins);
        }
    }

    public enum PToolType
    {
        MINER_PICK,
        KATANA
    }

    /// <summary>
    /// The pickaxe in the player's hand.
    /// </summary>
    public class Pickaxe
    {
        public PToolType type = PToolType.MINER_PICK;
        public PickaxeUpgradeData data = new PickaxeUpgradeData();
        public int currentLevel;
        public PickaxeTable pickaxeTable;
    }

    public class PickaxeHand
    {
        public Pickaxe CurrentPickaxe { get; } = new Pickaxe();

        /// <summary>
        /// Takes a copy of the upgrade's level and damage, and tells the miner the new damage.
        /// </summary>
        public void ChangePickaxe(PickaxeUpgradeData data)
        {
            CurrentPickaxe.data = new PickaxeUpgradeData();
            CurrentPickaxe.data.Set(data.level, data.damage);
            CurrentPickaxe.currentLevel = data.level;
            Building_ToolUpgrade.OnCurrentDamageChanged?.Invoke(data.damage);
        }
    }
}
