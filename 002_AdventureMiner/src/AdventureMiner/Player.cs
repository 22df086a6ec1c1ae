using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The player, reached by buildings without a reference.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static Player Instance { get; private set; }

        public Miner miner;
        public PlayerInventory inventory = new PlayerInventory();
        public PickaxeHand pickaxeHand = new PickaxeHand();

        /// <summary>
        /// The miner takes the player's buffs.
        /// </summary>
        public Miner buffs => miner;

        private void Awake()
        {
            Instance = this;
        }
    }
}
