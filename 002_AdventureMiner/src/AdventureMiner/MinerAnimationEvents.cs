/*
 * Forwards an animation event's Mine call to the assigned miner, and does nothing when no miner is
 * set.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class MinerAnimationEvents : MonoBehaviour
    {
        [SerializeField] private Miner miner;

        public void Mine()
        {
            if(miner!=null) miner.Mine();
        }
    }
}
