using System.Collections;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The corners of the mining terrains' top area, and the magnet's pull on ores.
    /// </summary>
    public static class TopUpgradeManager
    {
        public static Vector2 NorthTopSpace, EastTopSpace, SouthTopSpace, WestTopSpace;

        /// <summary>
        /// Pulls the ore to the miner at the given speed in units per second.
        /// </summary>
        public static void AbsorbOre(OreCollector collector, float speed)
        {
            collector.StartCoroutine(Pull(collector.transform, speed));
        }

        private static IEnumerator Pull(Transform ore, float speed)
        {
            while (Miner.Instance && Vector3.Distance(ore.position, Miner.Instance.transform.position) > 0.1f)
            {
                ore.position = Vector3.MoveTowards(ore.position, Miner.Instance.transform.position, speed * Time.deltaTime);
                yield return null;
            }
        }
    }
}
