using System.IO;
using System.Linq;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Text save files in the application's data folder, named after the save version.
    /// </summary>
    public static class FileManager
    {
        public static string VersionName { get; set; } = "v2";

        private static string PathOf(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName + VersionName + ".txt");
        }

        public static bool TXTExists(string fileName)
        {
            return File.Exists(PathOf(fileName));
        }

        public static void WriteFile(string fileName, string value)
        {
            File.WriteAllText(PathOf(fileName), value);
        }

        /// <summary>
        /// Writes each block of the terrain as its prefab's index in its ore table and its name.
        /// </summary>
        public static void WriteFile(string fileName, MiningTerrain terrain)
        {
            WriteFile(fileName, string.Concat(terrain.MiningBlocks.Select(block =>
                OreTable.GetOreTable(block.OreName).miningBlocks.FindIndex(prefab => prefab.OreName == block.OreName) + "|" + block.name.Split('|')[0] + "|")));
        }

        public static string LoadFile(string fileName, bool mustExist)
        {
            return File.Exists(PathOf(fileName)) || mustExist ? File.ReadAllText(PathOf(fileName)) : "";
        }
    }
}
