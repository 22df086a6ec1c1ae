/*
 * Reads the saved count of ores not collected, and gives zero when it was never saved.
 */
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Saved counters.
    /// </summary>
    public static class Prefs
    {
        public static int IntOresNotCollected => PlayerPrefs.GetInt("OresNotCollected", 0);
    }
}
