using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The miner's running state that buildings read.
    /// </summary>
    public static class MinerData
    {
        /// <summary>
        /// 1 once the mystery boost has been given.
        /// </summary>
        public static int isBoosted;

        /// <summary>
        /// Whether money shows as a trail of coins instead of the money effect.
        /// </summary>
        public static bool useClassicMoneyTrail;

        public static double Cash => CurrencyManager.Currency;

        public static int totalOreCollected => Miner.Instance ? Miner.Instance.oresCollected.Count : 0;

        /// <summary>
        /// Ores the idle miner has mined and not yet handed over, kept in PlayerPrefs.
        /// </summary>
        public static int idleOre => PlayerPrefs.GetInt("IDLE_ORE", 0);

        public static void SetTotalIdleOre(int ores)
        {
            PlayerPrefs.SetInt("IDLE_ORE", ores);
        }
    }
}
