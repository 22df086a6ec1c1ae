/*
 * Keeps doubles in PlayerPrefs as invariant-culture strings, so saved values read back the same
 * under any device locale.
 */
using System.Globalization;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// PlayerPrefs for doubles, kept as text.
    /// </summary>
    public static class PlayerPrefsLib
    {
        public static double GetDouble(string key, double defaultValue = 0)
        {
            return PlayerPrefs.HasKey(key) ? double.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetDouble(string key, double value)
        {
            // The round-trip "R" format writes every digit needed, so GetDouble parses back
            // exactly the same double.
            PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
