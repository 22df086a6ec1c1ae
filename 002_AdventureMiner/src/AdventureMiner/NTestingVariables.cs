/*
 * Reads each tuning value straight from PlayerPrefs on every access and returns the given default
 * when the key is absent; nothing is cached.
 */
using UnityEngine;
using AdventureMiner;

namespace AdventureMiner
{
    public class NTestingVariables
    {
        public static float InterstitialDuration => PlayerPrefs.GetFloat( "InterstitialDuration", 15.0f );
        /// <summary>
        /// Flags are stored as ints and only an exact 1 counts as true, so 0, 2 or a missing key
        /// all read as false.
        /// </summary>
        public static bool InterstitialObelisk => PlayerPrefs.GetInt( "InterstitialObelisk", 0 ) == 1;
        /// <summary>
        /// With no default given, a missing key reads as 0.
        /// </summary>
        public static int CharacterModel => PlayerPrefs.GetInt( "CharacterModel" );
        public static float CharacterMoveSpeed => PlayerPrefs.GetFloat( "CharacterMoveSpeed", 1.3f );
        public static int StackCapacity => PlayerPrefs.GetInt( "StackCapacity", 5 );
        public static int StackCapacityPrice => PlayerPrefs.GetInt( "StackCapacityPrice", 50 );
        public static int PowerUpSpawnExtratime => PlayerPrefs.GetInt( "PowerUpSpawnExtratime", 0 );
        public static bool HasStackLimit => PlayerPrefs.GetInt( "HasStackLimit", 0 ) == 1;
        public static bool HasCalloutToSellOres => PlayerPrefs.GetInt( "HasCalloutToSellOres", 0 ) == 1;
        public static int InterstitialZoneObelisk => PlayerPrefs.GetInt( "InterstitialZoneObelisk", 1 );
        public static int InterstitialZoneBarrel => PlayerPrefs.GetInt( "InterstitialZoneBarrel", 1 );
    }
}
