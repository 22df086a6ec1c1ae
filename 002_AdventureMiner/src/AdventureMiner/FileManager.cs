using System;
using System.Globalization;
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
        /// Writes each block of the terrain as its prefab's index in its ore table, its name and its position.
        /// </summary>
        public static void WriteFile(string fileName, MiningTerrain terrain)
        {
            WriteFile(fileName, string.Concat(terrain.MiningBlocks.Select(block =>
                OreTable.GetOreTable(block.OreName).miningBlocks.FindIndex(prefab => prefab.OreName == block.OreName) + "|" + block.name.Split('|')[0] + "|"
                + FormattableString.Invariant($"{block.transform.position.x}|{block.transform.position.y}|{block.transform.position.z}|"))));
        }

        /// <summary>
        /// The position written as three fields from the given one.
        /// </summary>
        public static Vector3 ReadPosition(string[] fields, int first)
        {
            return new Vector3(float.Parse(fields[first], CultureInfo.InvariantCulture), float.Parse(fields[first + 1], CultureInfo.InvariantCulture),
                float.Parse(fields[first + 2], CultureInfo.InvariantCulture));
        }

        public static string LoadFile(string fileName, bool mustExist)
        {
            return File.Exists(PathOf(fileName)) || mustExist ? File.ReadAllText(PathOf(fileName)) : "";
        }
    }
}
