/*
 * ScriptableObject asset holding one IdleMinerDefinition per idle miner level. Its getters read
 * one field of the entry at a given level, and SetData overwrites all four fields of an existing
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Level table of an idle miner
    /// </summary>
    [CreateAssetMenu(fileName = "IdleMinerTable", menuName = "Tables/IdleMinerTable")]
    public class IdleMinerTable : ScriptableObject
    {
        #region Public Fields
        public List<IdleMinerDefinition> idleMinerDefinitions;

        /// <summary>
        /// Builds a new array copy of the list on every read.
        /// </summary>
        public IdleMinerDefinition[] data => idleMinerDefinitions.ToArray();
        #endregion

        #region Methods
        /// <summary>
        /// The last list index is the max level: with 5 entries, level 4 and above return true.
        /// </summary>
        public bool IsMaxLevel(int level)
        {
            return level >= idleMinerDefinitions.Count - 1;
        }

        public double GetLevelPrice(int level)
        {
            // The level indexes the list directly, so a negative or too-large level throws
            // ArgumentOutOfRangeException.
            return idleMinerDefinitions[level].price;
        }

        public string GetLevelMiningOre(int level)
        {
            return idleMinerDefinitions[level].miningOre;
        }

        public int GetLevelMaxCapacity(int level)
        {
            return idleMinerDefinitions[level].maxCapacity;
        }

        public float GetLevelTimeToFillUp(int level)
        {
            return idleMinerDefinitions[level].timeToFillUp;
        }

        public void SetData(int level, double price, string miningOre, int maxCapacity, float timeToFillUp)
        {
            // Writes into the entry already at that level. The list is never resized, so the level
            // must already exist.
            idleMinerDefinitions[level].price = price;
            idleMinerDefinitions[level].miningOre = miningOre;
            idleMinerDefinitions[level].maxCapacity = maxCapacity;
            idleMinerDefinitions[level].timeToFillUp = timeToFillUp;
        }
        #endregion
    }
}
