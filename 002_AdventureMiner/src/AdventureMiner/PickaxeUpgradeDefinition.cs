/*
 * One pickaxe upgrade level: the damage it gives and its price.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    [Serializable]
    public class PickaxeUpgradeDefinition
    {
        public double damage;
		
		public double price;
    }
}
