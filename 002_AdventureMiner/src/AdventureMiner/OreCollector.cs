using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Marks an ore that the miner's magnet can pull in.
    /// </summary>
    public class OreCollector : MonoBehaviour
    {
    }
}
