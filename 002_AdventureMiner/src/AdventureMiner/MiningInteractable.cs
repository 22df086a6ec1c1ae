using System;

namespace AdventureMiner
{
    /// <summary>
    /// Hits and mined blocks of anything that can be mined.
    /// </summary>
    public static class MiningInteractable
    {
        public static Action<MiningBlock, double, UnityEngine.Vector3> OnHit;

        /// <summary>
        /// The same event as MiningBlock.OnBlockMined.
        /// </summary>
        public static Action<MiningBlock> OnBlockMined
        {
            get => MiningBlock.OnBlockMined;
            set => MiningBlock.OnBlockMined = value;
        }
    }
}
