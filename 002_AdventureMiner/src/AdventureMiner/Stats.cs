namespace AdventureMiner
{
    /// <summary>
    /// Running totals of the game.
    /// </summary>
    public class Stats
    {
        public static double DamageDealt;

        /// <summary>
        /// Sets the tool upgraders to take the pickaxe the given levels up on their next upgrade.
        /// </summary>
        public void IncreaseLevel(int levels)
        {
            foreach (Building_ToolUpgrade upgrader in UnityEngine.Object.FindObjectsOfType<Building_ToolUpgrade>())
                upgrader.upgradeLevel = upgrader.currentLevel + levels;
        }
    }
}
