/*
 * Spawns quantity ores of the set type at the building, then raises OnBurst; a fractional quantity
 * rounds up, so 2.5 spawns 3.
 */
using UnityEngine;
using System;

namespace AdventureMiner
{
    public class Building_OreBurst : Building_Boost
    {
        [SerializeField] private string oreType;
        [SerializeField] private double quantity;
        public static Action OnBurst;

        public override void GiveBoost(){
            for (int i = 0; i < quantity; i++)
                CollectableOre.GetOre(oreType, transform.position, Quaternion.identity, false);
            OnBurst?.Invoke();
        }
    }
}
