using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Marks the miner's magnet aura object.
    /// </summary>
    public class OreMagnetAuraProperty : MonoBehaviour
    {
    }

    /// <summary>
    /// Marks the aura shown while a bonus is on.
    /// </summary>
    public class OreMagnetBonusAura : MonoBehaviour
    {
    }
}
