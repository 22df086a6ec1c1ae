using System;
using UnityEngine;

namespace AdventureMiner
{
    [Serializable]
    public class IdleMinerDefinition
    {
        /// <summary>
        /// A double price holds values far beyond the int range.
        /// </summary>
        public double price;
		
		public string miningOre;
		
		public int maxCapacity;
		
		public float timeToFillUp;

		// Ores mined each time the conveyor fills, and the price of the next level
		public int numberOfOre;

		public double levelUpPrice;
    }
}
