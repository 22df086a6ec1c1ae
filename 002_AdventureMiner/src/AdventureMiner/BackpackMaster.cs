using System;

namespace AdventureMiner
{
    /// <summary>
    /// The backpack: its capacity level (1 to 4) and the collectables put into it.
    /// </summary>
    public class BackpackMaster
    {
        public static BackpackMaster Instance { get; } = new BackpackMaster();

        /// <summary>
        /// Raised with the capacity level counted from 0.
        /// </summary>
        public static Action<int> OnCapacityChanged;

        public static int CurrentCapacity { get; private set; } = 1;

        public Collectable LastItem { get; set; }

        public static void SetCapacity(int capacity)
        {
            CurrentCapacity = capacity;
            OnCapacityChanged?.Invoke(capacity - 1);
        }

        /// <summary>
        /// False, and the collectable stays out, while the miner's stack is full.
        /// </summary>
        public bool TryRegisterCollectable(Collectable collectable)
        {
            if (Miner.Instance && Miner.Instance.CheckStackFull())
                return false;
            LastItem = collectable;
            return true;
        }
    }
}
