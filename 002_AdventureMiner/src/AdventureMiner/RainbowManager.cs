using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The miner's rainbow effect holder; the Miner requires one on its object.
    /// </summary>
    public class RainbowManager : MonoBehaviour
    {
    }
}
