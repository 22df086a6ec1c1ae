using System.Collections.Generic;
using System.Linq;

namespace AdventureMiner
{
    /// <summary>
    /// Ore names and ore values, one for the other, by the loaded ore tables: an ore's value is its
    /// block ore worth, and a value names the most valuable ore it reaches.
    /// </summary>
    public static class OreCalculator
    {
        private static IEnumerable<KeyValuePair<string, OreDefinition>> Ores =>
            OreTable.LoadedOres.OrderBy(ore => ore.Value.blockOreWorth);

        public static string OreForValue(int value)
        {
            var reached = Ores.Where(ore => ore.Value.blockOreWorth <= value).ToList();
            return (reached.Count > 0 ? reached.Last() : Ores.First()).Key;
        }

        public static string ExtractOre(int value)
        {
            return OreForValue(value);
        }

        /// <summary>
        /// The ore of an entry of the collected list, which keeps ore names.
        /// </summary>
        public static string ExtractOre(string entry)
        {
            return entry;
        }

        public static int ValueForOre(string oreName)
        {
            return OreTable.LoadedOres.First(ore => ore.Key == oreName).Value.blockOreWorth;
        }

        public static int LeastValueOre(List<string> oreNames)
        {
            return oreNames.Min(ValueForOre);
        }
    }
}
