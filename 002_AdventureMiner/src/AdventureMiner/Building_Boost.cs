using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Abstract, so only subclasses that implement GiveBoost can be attached.
    /// </summary>
    public abstract class Building_Boost : MonoBehaviour
    {
        public static Building_Boost Instance;

        /// <summary>
        /// What the boost gives.
        /// </summary>
        [Serializable]
        public class BoostData
        {
            public double amount;
        }

        [SerializeField] protected BoostData data;

        /// <summary>
        /// The player's miner, who takes the boost.
        /// </summary>
        protected Miner miner => Player.Instance.miner;

        public abstract void GiveBoost();
    }
}
