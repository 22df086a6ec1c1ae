using System.Collections;
using System.Linq;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The ores the miner carries, and their sale.
    /// </summary>
    public static class OreUtils
    {
        public static string[] GetCollectedOres()
        {
            return Miner.Instance ? Miner.Instance.oresCollected.ToArray() : new string[0];
        }

        /// <summary>
        /// The ore's place in the loaded tables by value, counted from 1.
        /// </summary>
        public static int GetOreByName(string oreName)
        {
            return OreTable.LoadedOres.OrderBy(ore => ore.Value.blockOreWorth).ToList().FindIndex(ore => ore.Key == oreName) + 1;
        }

        /// <summary>
        /// Takes each ore out of the miner's backpack for its price, one a moment unless instant,
        /// then pays the total, multiplied while the coins power-up runs, through Building_OreBuyer.OnExchangeOres.
        /// </summary>
        public static IEnumerator ExchangeOres(string[] ores, bool instant)
        {
            double total = 0;
            foreach (string ore in ores)
            {
                total += OreTable.LoadedOres.First(o => o.Key == ore).Value.price;
                Miner.OnOreRemoved?.Invoke(ore);
                if (!instant)
                    yield return new WaitForSeconds(0.05f);
            }
            if (Miner.Instance)
                Miner.Instance.blocksCollected.Clear();
            if (GameManager.Instance.UI.MineOres.MustMultiply)
                total *= MonetizationManager.CoinMultiplier;
            Building_OreBuyer.OnExchangeOres?.Invoke(total);
        }
    }
}
