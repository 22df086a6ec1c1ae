using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The game's saved progress that scripts reach without a reference.
    /// </summary>
    public class GameManager
    {
        public const string userZoneIdKey = "USER_ZONE_ID";

        public static GameManager Instance { get; } = new GameManager();

        public FossilCollection FossilCollectionData { get; } = new FossilCollection();

        public float playedTime;

        /// <summary>
        /// Alien facilities by key: known once saved, complete when saved as 1.
        /// </summary>
        public class FossilCollection
        {
            public bool FacilityExists(string key)
            {
                return PlayerPrefs.HasKey(key);
            }

            public bool FacilityComplete(string key)
            {
                return PlayerPrefs.GetInt(key, 0) == 1;
            }
        }
    }
}
