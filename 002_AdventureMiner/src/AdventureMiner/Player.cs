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

        private void Awake()
        {
            Instance = this;
        }
    }
}
