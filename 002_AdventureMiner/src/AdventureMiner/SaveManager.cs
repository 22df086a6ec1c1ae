/*
 * Tracks the zone loaded last. LoadZone gathers every mining block of its terrains into SaveZone,
 * and SaveWorld writes that zone's completion to PlayerPrefs. SaveWorld does nothing before the
 * first LoadZone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The loaded zone's blocks, and the saving of the zones' completion.
    /// </summary>
    public class SaveManager
    {
        public static SaveManager Current { get; } = new SaveManager();

        public ZoneSave SaveZone { get; private set; } = new ZoneSave();

        private Zone zone;

        public class ZoneSave
        {
            public List<MiningBlock> miningBlocks = new List<MiningBlock>();
        }

        public void LoadZone(Zone zone)
        {
            this.zone = zone;
            // A new ZoneSave replaces the old one, so the blocks of a previously loaded zone are
            // dropped.
            SaveZone = new ZoneSave { miningBlocks = zone.GetComponentsInChildren<MiningTerrain>().SelectMany(t => t.MiningBlocks).ToList() };
        }

        public void SaveWorld()
        {
            if (zone == null)
                return;
            PlayerPrefs.SetFloat("ZONE_" + zone.id + "_COMPLETION", zone.ZoneCompletionBinary);
            PlayerPrefs.Save();
        }
    }
}
