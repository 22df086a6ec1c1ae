/*
 * One stack upgrade level: the capacity it sets and its price.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    [Serializable]
    public class StackUpgradeDefinition
    {
        public int capacity;
		
		public double price;
    }
}
